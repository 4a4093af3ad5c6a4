using System.Collections.Generic;

public class TextMaster : UnityEngine.ScriptableObject
{

    public List<StringKeyValuePair> data = new List<StringKeyValuePair>();


    /// <summary>
    /// Placeholders are $1, $2 and so on; with param {"Tokyo"}, "Go to $1" becomes "Go to Tokyo".
    /// </summary>
    public static string GetText(string key, params string[] param)
    {
        // A missing key makes Find return null, and reading value then throws.
        string text = DataManager.textMaster.data.Find (c => c.key == key).value;

        if (param != null)
        {
            for(int i = 0; i < param.Length; i++){
                // Replacement runs in order, so with ten or more params, "$1" also rewrites the
                // start of "$10".
                text = text.Replace("$" + (i + 1), param[i]);
            }
        }

        return text;
    }
}
