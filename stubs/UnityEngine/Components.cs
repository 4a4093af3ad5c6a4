// Stand-in for the Unity engine's built-in components and assets. Renderers draw nothing; an
// AudioSource prints what it plays at which volume, and each volume change while it plays, and
// reports isPlaying until its clip's length has passed;
// Texture2D.EncodeToPNG gives real PNG bytes of a blank image.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		/// <summary>
		/// The sample count always assumes 44100 Hz here, while Unity counts samples at the clip's
		/// own frequency.
		/// </summary>
		public int samples { get { return (int)(this.length * 44100); } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		/// <summary>
		/// timeSamples is a plain field that nothing updates here, unlike Unity, where it follows
		/// the playback position.
		/// </summary>
		public int timeSamples;
		private float startTime = -1f;
		private bool paused;
		private float mVolume = 1f;

		public float volume
		{
			get { return this.mVolume; }
			set
			{
				if (this.isPlaying && value != this.mVolume) Debug.Log("[Sound] " + this.clip.name + " vol " + Vol(value));
				this.mVolume = value;
			}
		}

		private static string Vol(float v) { return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }

		public bool isPlaying
		{
			get { return this.clip != null && this.startTime >= 0f && !this.paused && (this.loop || Time.time - this.startTime < this.clip.length); }
		}

		public void Play()
		{
			this.startTime = Time.time;
			this.paused = false;
			if (this.clip != null) Debug.Log("[Sound] play " + this.clip.name + " vol " + Vol(this.mVolume));
		}

		public void Pause() { this.paused = true; }
		public void Stop() { this.startTime = -1f; this.paused = false; }
	}

	public class Camera : Behaviour
	{
		public float depth;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour {}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public void Play(string stateName) { Debug.Log("[Animator] " + this.name + " " + stateName); }
		public void SetTrigger(string name) { Debug.Log("[Animator] " + this.name + " " + name); }
	}

	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D() {}
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>A PNG of the texture's size, blank (white), since no pixels are drawn here.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = 0; y < this.height; y++)
			{
				raw.WriteByte(0);
				for (int x = 0; x < this.width * 4; x++) raw.WriteByte(255);
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			WriteInt(header, this.width);
			WriteInt(header, this.height);
			header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }

		private static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			WriteInt(s, data.Length);
			s.Write(typeBytes, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xffffffff;
			foreach (byte b in Concat(typeBytes, data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}

		private static byte[] Concat(byte[] a, byte[] b)
		{
			var r = new byte[a.Length + b.Length];
			a.CopyTo(r, 0);
			b.CopyTo(r, a.Length);
			return r;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		/// <summary>
		/// The pivot and pixelsPerUnit arguments are ignored in this stub, unlike Unity, where they
		/// set the sprite's pivot and its size in world units.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}
}
