using Newtonsoft.Json;

/// <summary>
/// JSON for the save data: every public field, dates included.
/// </summary>
public class JsonUtil
{
	public static string ToJson(object value)
	{
		return JsonConvert.SerializeObject(value);
	}

	public static T ToObject<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
	}
}
