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
            for(int i = param.Length - 1; i >= 0; i--){
                // Replacement runs from the last, so "$10" is replaced before "$1" could rewrite its
                // start.
                text = text.Replace("$" + (i + 1), param[i]);
            }
        }

        return text;
    }
}
