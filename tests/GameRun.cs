using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game as the example host does it: the main scene loaded, frames stepped, a
/// player's taps, with its own save folder and the stand-in server on a free port.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly List<string> Log = new List<string>();
	public readonly StandInServer Server = new StandInServer();
	public readonly string SaveDir;

	public GameRun(string saveDir = null, bool server = true, long offsetSeconds = 0)
	{
		this.SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("SAVE_DIR", this.SaveDir);
		Environment.SetEnvironmentVariable("CACHE_DIR", Path.Combine(this.SaveDir, "cache"));
		Environment.SetEnvironmentVariable("LOCATION", null);
		this.Server.OffsetSeconds = offsetSeconds;
		this.Server.Start(0);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + this.Server.Port);
		if (!server) this.Server.Stop();
		Engine.Reset();
		UICamera.fallThrough = null;
		UnityEngine.Random.InitState(1);
		Debug.Output = line => this.Log.Add(line);
		Engine.LoadScene("Main");
		Engine.Step(Engine.FRAME_TIME);
	}

	public void Run(float seconds) { Engine.Run(seconds); }

	/// <summary>An active object by its path from a root object.</summary>
	public GameObject Find(string path)
	{
		GameObject go = GameObject.Find("/" + path);
		Assert.True(go != null, "no active object at " + path);
		return go;
	}

	public T Get<T>(string path) { return this.Find(path).GetComponent<T>(); }

	public bool IsActive(string path) { return GameObject.Find("/" + path) != null; }

	public void Tap(string path = null)
	{
		Assert.True(UICamera.Tap(path == null ? null : this.Find(path)), "tap on " + path + " reached nothing");
		Engine.Step(Engine.FRAME_TIME);
	}

	/// <summary>Runs until the condition holds, failing after the given game time.</summary>
	public void RunUntil(Func<bool> condition, float seconds, string what)
	{
		for (float t = 0; t < seconds && !condition(); t += Engine.FRAME_TIME) Engine.Step(Engine.FRAME_TIME);
		Assert.True(condition(), what + "\n" + string.Join("\n", this.Log.Skip(Math.Max(0, this.Log.Count - 30))));
	}

	/// <summary>Boots and waits for the title (the opening clip skipped by a returning player's tap, or run to its end).</summary>
	public void ToTitle()
	{
		this.RunUntil(() => this.IsActive("UI Root/TitleScene/Start"), 40f, "title not shown");
	}

	public bool Logged(string text) { return this.Log.Any(l => l.Contains(text)); }

	public void Dispose()
	{
		this.Server.Stop();
		Debug.Output = Console.WriteLine;
		Assert.Empty(Engine.Errors);
	}
}
