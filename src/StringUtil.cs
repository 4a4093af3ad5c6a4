using System.Globalization;

/// <summary>
/// Reads the numbers that the master tables keep as text.
/// </summary>
public class StringUtil
{
	/// <summary>
	/// Text that is not a whole number gives 0.
	/// </summary>
	public static int ToInt(string text)
	{
		int value;
		int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	/// <summary>
	/// Text that is not a number gives 0.
	/// </summary>
	public static float ToFloat(string text)
	{
		float value;
		float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}
}
