/*
 * Builds share posts for three social services from a message plus the link, title and tag
 * constants in ConstantsMaster. The first method saves the image as a PNG cache file and passes
 * its path to a native share call. The other two escape their text into a web URL and open it.
 */
using UnityEngine;

public class SnsUtil {
	public static void OpenTwitter(string message, Texture2D texture, int id)
	{
		// The cache file name is keyed by the two-digit id, so sharing the same id again
		// overwrites it.
		string idStr = string.Format("tsuchinoko_{0:D2}.png", id);
		byte[] bytes = texture.EncodeToPNG();
		FileManager.SaveCache(idStr, bytes);

		string link = ConstantsMaster.GetValue("SNS_LINK_URL");
		string title = ConstantsMaster.GetValue("SNS_APP_TITLE");
		string tag = ConstantsMaster.GetValue("TWITTER_TAG");

		// The title goes on its own line after the message, and the hashtag follows the link.
		message = message + "\n" + title;
		link = link + " #" + tag;
		SocialConnector.Share(message, link, FileManager.GetCachePath(idStr));
	}

	public static void OpenLine(string message)
	{
		string link = ConstantsMaster.GetValue("SNS_LINK_URL");
		string title = ConstantsMaster.GetValue("SNS_APP_TITLE");
		string lineUrl = "http://line.naver.jp/R/msg/text/";
		// Line breaks are removed from the message before escaping, and the title, a full-width
		// space and the link are appended.
		lineUrl += WWW.EscapeURL(message.Replace("\n", string.Empty) + title + "　" + link );
		Application.OpenURL(lineUrl);
	}

	public static void OpenFacebook(string message)
	{
		string link = WWW.EscapeURL(ConstantsMaster.GetValue("SNS_LINK_URL"));
		string fbUrl = "http://www.facebook.com/dialog/feed?";
		fbUrl += "app_id=" + ConstantsMaster.GetValue("FACEBOOK_APP_ID_ANDROID");
		fbUrl += "&link=" + link;
		fbUrl += "&caption=" + link;
		fbUrl += "&name=" + WWW.EscapeURL(message + ConstantsMaster.GetValue("SNS_APP_TITLE"));
		fbUrl += "&display=touch";
		fbUrl += "&redirect_uri=" + link;
		Application.OpenURL(fbUrl);
	}
}
