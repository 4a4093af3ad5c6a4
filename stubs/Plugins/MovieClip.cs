// Stand-in for the Flash clip plug-in (pumpkin.display): draws nothing. A MovieClip counts its
// frames from 1, advances one frame per frame of the Stage it is on and loops to frame 1 after its
// last one. Its frame count comes from a placeholder file for the missing clip,
// Resources/<swf path>.json, e.g. swf/opening.swf.json = {"mc_opening": 330}.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace pumpkin.display
{
	public class MovieClip
	{
		private readonly string linkage;

		public float scaleX = 1f;
		public float scaleY = 1f;
		public float x;

		public int currentFrame { get; private set; }
		public int totalFrames { get; private set; }

		// linkage: "swf file:symbol", e.g. "swf/opening.swf:mc_opening".
		public MovieClip(string linkage)
		{
			this.linkage = linkage;
			string[] parts = linkage.Split(':');
			string path = Path.Combine(Resources.Root, parts[0] + ".json");
			Dictionary<string, int> frames = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path));
			this.totalFrames = frames[parts[1]];
			this.currentFrame = 1;
		}

		public void gotoAndPlay(int frame)
		{
			this.currentFrame = frame;
		}

		internal void NextFrame()
		{
			this.currentFrame = this.currentFrame >= this.totalFrames ? 1 : this.currentFrame + 1;
		}

		public override string ToString()
		{
			return this.linkage;
		}
	}

	public class Stage
	{
		private readonly List<MovieClip> children = new List<MovieClip>();

		public void addChild(MovieClip child)
		{
			this.children.Add(child);
			Debug.Log("[Clip] " + child + " plays (" + child.totalFrames + " frames)");
		}

		public void removeChild(MovieClip child)
		{
			this.children.Remove(child);
			Debug.Log("[Clip] " + child + " removed at frame " + child.currentFrame);
		}

		internal void NextFrame()
		{
			foreach (MovieClip child in this.children.ToArray())
			{
				child.NextFrame();
			}
		}
	}

	// Sits in the main scene; its Update advances the stage one frame per game frame.
	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static MovieClipOverlayCameraBehaviour instance;

		private readonly Stage mStage = new Stage();

		public Stage stage
		{
			get { return this.mStage; }
		}

		private void Awake()
		{
			instance = this;
		}

		private void Update()
		{
			this.mStage.NextFrame();
		}
	}
}
