// Stand-in for the Unity engine's Resources: assets are JSON files under the Resources folder
// (copied beside the build). A ScriptableObject file is {"$type": "Class", fields...}; a view is a
// tree of objects {"name", "active", "pos", "scale", "components": [{"type", fields...}], "children"}.
// References inside a view are paths from its root, "res:PATH" for another resource, and
// "sprite:NAME", "texture:NAME", "clip:NAME@SECONDS" for the blank placeholders of missing art and sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			Object asset;
			// The cache is keyed by path alone, so a later Load of the same path with another type
			// returns the first object, and Load<T> turns that into null when it is not a T; Unity
			// looks up an asset of the requested type.
			if (cache.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(Root, path + ".json");
			if (File.Exists(file))
			{
				JObject json = JObject.Parse(File.ReadAllText(file));
				asset = json["$type"] != null ? LoadAsset(json) : BuildView(json);
				asset.name = Path.GetFileName(path);
			}
			else
			{
				// Where Unity returns null for a missing file, this gives a blank Sprite,
				// Texture2D or AudioClip when one of those types is asked for, and caches it under
				// the path like a real asset.
				asset = Placeholder(type, Path.GetFileName(path));
				if (asset == null) return null;
			}
			cache[path] = asset;
			return asset;
		}

		/// <summary>Blank art and silent sound for the files the project does not have.</summary>
		private static Object Placeholder(Type type, string name)
		{
			if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D { name = name } };
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D { name = name };
			if (type == typeof(AudioClip))
			{
				string[] parts = name.Split('@');
				return new AudioClip { name = parts[0], length = parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f };
			}
			return null;
		}

		private static Object LoadAsset(JObject json)
		{
			var asset = (Object)Activator.CreateInstance(FindType((string)json["$type"]));
			SetFields(asset, json, null);
			return asset;
		}

		private static GameObject BuildView(JObject json)
		{
			var pending = new List<KeyValuePair<object, JObject>>();
			GameObject root = BuildObject(json, pending);
			Func<string, Type, object> resolve = (reference, type) => Resolve(root, reference, type);
			foreach (var pair in pending) SetFields(pair.Key, pair.Value, resolve);
			return root;
		}

		private static GameObject BuildObject(JObject json, List<KeyValuePair<object, JObject>> pending)
		{
			var go = new GameObject((string)json["name"], false);
			go.activeSelfValue = json["active"] == null || (bool)json["active"];
			if (json["pos"] != null) go.transform.localPosition = (Vector3)Convert(json["pos"], typeof(Vector3), null);
			if (json["scale"] != null) go.transform.localScale = (Vector3)Convert(json["scale"], typeof(Vector3), null);
			if (json["layer"] != null) go.layer = (int)json["layer"];
			if (json["tag"] != null) go.tag = (string)json["tag"];
			foreach (JObject c in (json["components"] as JArray ?? new JArray()).Cast<JObject>())
			{
				var component = (Component)Activator.CreateInstance(FindType((string)c["type"]));
				component.gameObjectValue = go;
				go.components.Add(component);
				pending.Add(new KeyValuePair<object, JObject>(component, c));
			}
			foreach (JObject child in (json["children"] as JArray ?? new JArray()).Cast<JObject>())
			{
				BuildObject(child, pending).transform.SetParentRaw(go.transform);
			}
			return go;
		}

		private static object Resolve(GameObject root, string reference, Type type)
		{
			if (reference.StartsWith("res:"))
			{
				Object asset = Load(reference.Substring(4), type);
				var go = asset as GameObject;
				return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : asset;
			}
			foreach (string kind in new[] { "sprite:", "texture:", "clip:" })
			{
				if (reference.StartsWith(kind)) return Placeholder(type, reference.Substring(kind.Length));
			}
			Transform t = reference == "." ? root.transform : root.transform.Find(reference);
			if (t == null) throw new Exception("view " + root.name + ": no object at " + reference);
			if (type == typeof(GameObject)) return t.gameObject;
			Component found = t.gameObject.GetComponent(type);
			if (found == null) throw new Exception("view " + root.name + ": no " + type.Name + " at " + reference);
			return found;
		}

		private static void SetFields(object target, JObject json, Func<string, Type, object> resolve)
		{
			foreach (JProperty p in json.Properties())
			{
				if ((p.Name == "type" && target is Component) || p.Name == "$type") continue;
				MemberInfo member = FindMember(target.GetType(), p.Name);
				if (member == null) throw new Exception(target.GetType().Name + " has no field " + p.Name);
				var field = member as FieldInfo;
				if (field != null) field.SetValue(target, Convert(p.Value, field.FieldType, resolve));
				else ((PropertyInfo)member).SetValue(target, Convert(p.Value, ((PropertyInfo)member).PropertyType, resolve));
			}
		}

		private static MemberInfo FindMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f;
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		private static object Convert(JToken token, Type type, Func<string, Type, object> resolve)
		{
			if (token.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(type)) return resolve((string)token, type);
			if (type == typeof(Vector3) || type == typeof(Vector2))
			{
				float[] v = token.ToObject<float[]>();
				var vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
				return type == typeof(Vector3) ? (object)vector : (Vector2)vector;
			}
			if (type == typeof(Color))
			{
				float[] c = token.ToObject<float[]>();
				return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				JToken[] items = token.ToArray();
				Array array = Array.CreateInstance(element, items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], element, resolve), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in token) list.Add(Convert(item, type.GetGenericArguments()[0], resolve));
				return list;
			}
			if (type == typeof(EventDelegate)) return EventDelegateFor(token, resolve);
			if (token is JObject && type.IsClass && type != typeof(string))
			{
				object value = Activator.CreateInstance(type);
				SetFields(value, (JObject)token, resolve);
				return value;
			}
			return token.ToObject(type);
		}

		private static EventDelegate EventDelegateFor(JToken token, Func<string, Type, object> resolve)
		{
			var go = (GameObject)resolve((string)token["target"], typeof(GameObject));
			string method = (string)token["method"];
			MonoBehaviour target = go.GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
			if (target == null) throw new Exception("no component on " + go.name + " has " + method);
			return new EventDelegate(target, method);
		}

		internal static Type FindType(string name)
		{
			Type type;
			if (types.TryGetValue(name, out type)) return type;
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null);
			if (type == null) throw new Exception("no class " + name);
			types[name] = type;
			return type;
		}
	}
}
