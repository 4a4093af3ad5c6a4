using System.IO;
using UnityEngine;

/// <summary>
/// Files in the save folder (Application.persistentDataPath) and the cache folder
/// (Application.temporaryCachePath).
/// </summary>
public class FileManager
{
	public static void Save(string name, byte[] bytes)
	{
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name), bytes);
	}

	/// <summary>
	/// A missing file gives null.
	/// </summary>
	public static byte[] Load(string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		if (!File.Exists(path))
		{
			return null;
		}
		return File.ReadAllBytes(path);
	}

	public static void SaveCache(string name, byte[] bytes)
	{
		File.WriteAllBytes(GetCachePath(name), bytes);
	}

	public static string GetCachePath(string name)
	{
		return Path.Combine(Application.temporaryCachePath, name);
	}
}
