// Stand-in for the SocialConnector share-sheet plug-in: opens no share sheet, prints the message,
// link and image it is asked to share and whether the image file exists.
using System.IO;
using UnityEngine;

public class SocialConnector
{
	public static void Share(string text, string url, string textureUrl)
	{
		Debug.Log("[Share] message: " + text);
		Debug.Log("[Share] link: " + url);
		Debug.Log("[Share] image: " + textureUrl + (File.Exists(textureUrl) ? " (file exists)" : " (file missing)"));
	}
}
