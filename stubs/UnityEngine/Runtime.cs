// Stand-in for the Unity engine's runtime services: Time, Debug (printed), Application (save and
// cache folders from settings, URLs printed), Screen, Input (keys and a location from a setting),
// WWW (a real HTTP GET, through the http_proxy setting) and the Android Java bridge (prints calls).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static int frameCount;
		public static float timeScale = 1f;
		/// <summary>
		/// Returns the game clock, not wall time, so it follows whatever the engine does to
		/// Time.time, while Unity's value is real time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	public static class Debug
	{
		/// <summary>Where the game's log goes; the example prints it, a test may keep it.</summary>
		public static Action<string> Output = Console.WriteLine;
		/// <summary>
		/// Always true here, while Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Output(Convert.ToString(message)); }
		public static void LogWarning(object message) { Output("WARNING: " + message); }
		public static void LogError(object message) { Output("ERROR: " + message); }
	}

	public enum RuntimePlatform { Android, IPhonePlayer, OSXEditor, WindowsEditor, LinuxPlayer }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Fixed to Android whatever machine runs it, unlike Unity, which reports the actual
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Folder("SAVE_DIR", "save"); } }
		public static string temporaryCachePath { get { return Folder("CACHE_DIR", "cache"); } }

		private static string Folder(string setting, string fallback)
		{
			string path = Path.GetFullPath(Environment.GetEnvironmentVariable(setting) ?? fallback);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }

		public static void Quit()
		{
			Debug.Log("[Application] quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public enum KeyCode { None, Escape, Return, Space }

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude;
		public float longitude;
	}

	/// <summary>The device's location: the LOCATION setting ("latitude,longitude"); without it location is off.</summary>
	public class LocationService
	{
		private LocationServiceStatus state = LocationServiceStatus.Stopped;

		public bool isEnabledByUser { get { return Setting() != null; } }
		public LocationServiceStatus status { get { return this.state; } }

		public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f)
		{
			// Goes straight to Running or Failed, while Unity passes through Initializing first.
			this.state = this.isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
		}

		public void Stop() { this.state = LocationServiceStatus.Stopped; }

		public LocationInfo lastData
		{
			get
			{
				string[] parts = (Setting() ?? "0,0").Split(',');
				return new LocationInfo { latitude = float.Parse(parts[0].Trim(), System.Globalization.CultureInfo.InvariantCulture), longitude = float.Parse(parts[1].Trim(), System.Globalization.CultureInfo.InvariantCulture) };
			}
		}

		private static string Setting()
		{
			string value = Environment.GetEnvironmentVariable("LOCATION");
			return string.IsNullOrEmpty(value) ? null : value;
		}
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static readonly LocationService location = new LocationService();

		/// <summary>Holds a key down for the next frame (the host's side: the example's `key`).</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
		/// <summary>
		/// Same test as GetKey; a key from PressKey lasts until EndFrame, so a key held over
		/// several frames is not modeled as in Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

		internal static void EndFrame() { pressed.Clear(); }
		internal static void Reset() { pressed.Clear(); location.Stop(); }
	}

	/// <summary>A real HTTP GET. The http_proxy setting, when set, routes it (to the stand-in server).</summary>
	public class WWW
	{
		public readonly string url;
		public string error;
		public string text = "";
		public byte[] bytes = new byte[0];
		public bool isDone;

		/// <summary>
		/// The request runs to completion inside the constructor, blocking the caller, and isDone
		/// is already true on return, while Unity's WWW runs in the background and finishes on a
		/// later frame.
		/// </summary>
		public WWW(string url)
		{
			this.url = url;
			var handler = new HttpClientHandler { UseProxy = false };
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (!string.IsNullOrEmpty(proxy)) handler = new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true };
			try
			{
				using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) })
				{
					HttpResponseMessage response = client.GetAsync(url).Result;
					this.bytes = response.Content.ReadAsByteArrayAsync().Result;
					this.text = System.Text.Encoding.UTF8.GetString(this.bytes);
					if (!response.IsSuccessStatusCode) this.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				this.error = (e.InnerException ?? e).Message;
			}
			Debug.Log("[WWW] GET " + url + " -> " + (this.error ?? "ok"));
			this.isDone = true;
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Debug.Log("[Android] new " + className + "(" + string.Join(", ", args) + ")");
		}

		protected AndroidJavaObject(string className) { this.className = className; }

		public void Call(string method, params object[] args) { Debug.Log("[Android] " + this.className + "." + method + "(" + string.Join(", ", args) + ")"); }

		/// <summary>
		/// Only logs the call and returns default(T), while Unity returns the Java method's result.
		/// </summary>
		public T Call<T>(string method, params object[] args) { this.Call(method, args); return default(T); }

		public T GetStatic<T>(string field)
		{
			object value = typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaClass(this.className + "." + field) : null;
			return (T)value;
		}

		public void CallStatic(string method, params object[] args) { this.Call(method, args); }

		public T CallStatic<T>(string method, params object[] args) { this.Call(method, args); return default(T); }

		public void Dispose() {}

		public override string ToString() { return this.className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) {}
	}
}

namespace UnityEngine
{
	/// <summary>A local notification (the device shows it at fireDate).</summary>
	public class LocalNotification
	{
		public DateTime fireDate;
		public string alertBody;
	}

	/// <summary>The device's notification service: prints what is scheduled and cancelled.</summary>
	public static class NotificationServices
	{
		public static readonly List<LocalNotification> scheduled = new List<LocalNotification>();

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			scheduled.Add(notification);
			Debug.Log("[Notification] " + notification.fireDate.ToString("yyyy/MM/dd HH:mm") + " " + notification.alertBody);
		}

		public static void CancelAllLocalNotifications()
		{
			scheduled.Clear();
			Debug.Log("[Notification] cancel all");
		}
	}
}
