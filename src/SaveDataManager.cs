/*
 * Saves and loads the user record and the per-prefecture records as encrypted JSON files. Saving
 * appends an end marker to the JSON before encryption. Loading decrypts, cuts off the marker and
 * parses. A missing file makes the load return null.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Text;


public class SaveDataManager
{

    private const string USERDATA_NAME = "user.bin";
    private const string PREFECTURE_PREFIX = "p";
    private const string JSON_ENCODE_TAIL = "[END]";
    private const string JSON_ENCODE_TAIL_PATTERN = "\\[END\\].*$";

    public static void SaveUser(UserData user){
        string json = JsonUtil.ToJson(user);
        FileManager.Save (USERDATA_NAME, JsonToBytes(json));
    }

    public static UserData LoadUser(){
        // Null here means no save exists yet, and the caller gets null back rather than an empty
        // object.
        byte[] bytes = FileManager.Load (USERDATA_NAME);
        if (bytes == null)
        {
            return null;
        }
        return JsonUtil.ToObject<UserData> (BytesToJson(bytes));
    }

    public static void SavePrefecture(PrefectureInfo info){
        string json = JsonUtil.ToJson(info);
        FileManager.Save(GetPrefectureFileName(info.id), JsonToBytes(json));
    }

    public static PrefectureInfo LoadPrefecture(int id){
        byte[] bytes = FileManager.Load (GetPrefectureFileName(id));
        if (bytes == null)
        {
            return null;
        }
        return JsonUtil.ToObject<PrefectureInfo> (BytesToJson(bytes));
    }

    private static byte[] JsonToBytes(string json){
        return CryptUtil.Encrypt (Encoding.UTF8.GetBytes(json + JSON_ENCODE_TAIL));
    }

    private static string BytesToJson(byte[] bytes){
        string json = Encoding.UTF8.GetString (CryptUtil.Decrypt (bytes));
        // Removes the marker and the text after it, so only the JSON reaches the parser.
        json = Regex.Replace (json, JSON_ENCODE_TAIL_PATTERN, "");
        return json;
    }

    private static string GetPrefectureFileName(int id){
        // Pads to at least two digits: id 3 gives "p03.bin", id 12 gives "p12.bin" and id 123
        // gives "p123.bin".
        string idName = string.Format ("{0:D2}", id);
        return PREFECTURE_PREFIX + idName + ".bin";
    }
}
