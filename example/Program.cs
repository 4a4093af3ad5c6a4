// The host's part (Unity's, on a phone): loads the main scene, runs frames at a fixed step and
// turns typed commands into what a player does. Commands, one a line, from standard input or a file:
//   tap [PATH]          press, release and click on the object (alone: a tap on empty screen);
//                       NAME#N in a PATH is the Nth active child of that name
//   drag PATH PATH...   press on the first object, drag over the others, release
//   wait SECONDS        run frames for that much game time
//   key escape          the Android back key
//   pause | resume      the app goes to the background / comes back
//   show [PATH]         print the active objects under PATH with their state
//   quit
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Engine.LoadScene("Main");
		Engine.Step(Engine.FRAME_TIME);
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "tap":
					if (rest.Length == 0) UICamera.Tap(null);
					else if (Find(rest) != null) UICamera.Tap(Find(rest));
					Engine.Step(Engine.FRAME_TIME);
					break;
				case "drag":
					GameObject[] path = SplitPaths(rest);
					if (path != null) UICamera.Drag(path);
					Engine.Step(Engine.FRAME_TIME);
					break;
				case "wait":
					Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "key":
					Input.PressKey(KeyCode.Escape);
					Engine.Step(Engine.FRAME_TIME);
					break;
				case "pause":
					Engine.Pause(true);
					break;
				case "resume":
					Engine.Pause(false);
					Engine.Step(Engine.FRAME_TIME);
					break;
				case "show":
					GameObject root = rest.Length > 0 ? Find(rest) : null;
					if (root != null) Show(root.transform, "");
					else if (rest.Length == 0) foreach (GameObject go in Engine.RootObjects()) Show(go.transform, "");
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
		return 0;
	}

	/// <summary>
	/// An active object by its path from a root object, e.g. "UI Root/TitleScene". NAME#N in a path
	/// is the Nth active child of that name, in the order `show` lists them.
	/// </summary>
	private static GameObject Find(string path)
	{
		GameObject go = Resolve(path);
		if (go == null) Console.WriteLine("no active object at " + path);
		return go;
	}

	private static GameObject Resolve(string path)
	{
		string[] parts = path.Trim('/').Split('/');
		Transform t = null;
		foreach (string part in parts)
		{
			string[] nameIndex = part.Split('#');
			int index = nameIndex.Length > 1 ? int.Parse(nameIndex[1]) : 1;
			var candidates = (t == null ? Engine.RootObjects().Select(go => go.transform) : t.Cast<Transform>())
				.Where(c => c.name == nameIndex[0] && c.gameObject.activeSelf).ToList();
			if (index < 1 || index > candidates.Count) return null;
			t = candidates[index - 1];
		}
		return t == null ? null : t.gameObject;
	}

	/// <summary>Paths separated by spaces, where a path may hold spaces too ("UI Root/...").</summary>
	private static GameObject[] SplitPaths(string text)
	{
		var result = new System.Collections.Generic.List<GameObject>();
		string current = "";
		foreach (string word in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			current = current.Length == 0 ? word : current + " " + word;
			GameObject go = Resolve(current);
			if (go == null) continue;
			result.Add(go);
			current = "";
		}
		if (current.Length == 0 && result.Count > 0) return result.ToArray();
		Console.WriteLine("no active object at " + (current.Length > 0 ? current : text));
		return null;
	}

	private static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeSelf) return;
		string state = "";
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			if (c is UILabel) state += " label=\"" + ((UILabel)c).text + "\"";
			else if (c is UISprite) state += " sprite=" + ((UISprite)c).spriteName;
			else if (c is UI2DSprite && ((UI2DSprite)c).sprite2D != null) state += " sprite=" + ((UI2DSprite)c).sprite2D.name;
			else if (c is SpriteRenderer && ((SpriteRenderer)c).sprite != null) state += " sprite=" + ((SpriteRenderer)c).sprite.name;
			else if (c is UIButton) state += ((UIButton)c).isEnabled ? " [button]" : " [button disabled]";
			if (c is UIWidget && ((UIWidget)c).alpha < 1f) state += " alpha=" + ((UIWidget)c).alpha.ToString("0.##");
		}
		Console.WriteLine(indent + t.name + state);
		foreach (Transform child in t) Show(child, indent + "  ");
	}
}
