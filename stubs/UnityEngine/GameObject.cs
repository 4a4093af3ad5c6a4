// Stand-in for the Unity engine: GameObject, Component, Behaviour and Transform (the transform tree
// with parent, local and world position, Find by path, root), active state and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal readonly HashSet<Component> awokenComponents = new HashSet<Component>();
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) : this(name, true) {}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			var t = new Transform();
			t.gameObjectValue = this;
			this.components.Add(t);
			if (register) Engine.Activate(this);
		}

		public Transform transform { get { return (Transform)this.components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return this.activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (this.isDestroyed || !Engine.IsLive(this)) return false;
				for (Transform t = this.transform; t != null; t = t.parent)
				{
					if (!t.gameObject.activeSelfValue) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (this.activeSelfValue == value) return;
			bool was = this.activeInHierarchy;
			this.activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		public T GetComponent<T>() { return (T)(object)this.GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in this.components)
			{
				if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
			}
			return null;
		}

		public Component GetComponent(string type) { return this.components.FirstOrDefault(c => c.GetType().Name == type); }

		public T[] GetComponents<T>() { return this.components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return this.GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			this.Collect(result, includeInactive);
			return result.ToArray();
		}

		private void Collect<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !this.activeSelfValue) return;
			result.AddRange(this.components.Where(c => !c.isDestroyed).OfType<T>());
			foreach (Transform child in this.transform.children) child.gameObject.Collect(result, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = this.transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)this.AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return this.AddComponent(Resources.FindType(className)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObjectValue = this;
			this.components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		/// <summary>
		/// The options argument is ignored here, so a message with RequireReceiver and no receiver
		/// passes silently, unlike Unity, which logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component c in this.components.ToArray())
			{
				var b = c as Behaviour;
				if (b == null || c.isDestroyed) continue;
				Engine.CallMessage(b, methodName, value);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options) { this.SendMessage(methodName, null, options); }

		public static GameObject Find(string path)
		{
			if (path.StartsWith("/"))
			{
				string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.Roots())
				{
					if (root.name != parts[0] || !root.activeSelf) continue;
					GameObject found = parts.Length == 1 ? root : root.transform.FindActive(parts[1]);
					if (found != null) return found;
				}
				return null;
			}
			foreach (GameObject root in Engine.Roots())
			{
				GameObject found = FindUnder(root, path);
				if (found != null) return found;
			}
			return null;
		}

		private static GameObject FindUnder(GameObject go, string path)
		{
			if (!go.activeSelf) return null;
			string[] parts = path.Split(new[] { '/' }, 2);
			if (go.name == parts[0])
			{
				GameObject found = parts.Length == 1 ? go : go.transform.FindActive(parts[1]);
				if (found != null) return found;
			}
			foreach (Transform child in go.transform.children)
			{
				GameObject found = FindUnder(child.gameObject, path);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject root in Engine.Roots())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.gameObject.tag == tag) return t.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return this.gameObjectValue; } }
		public Transform transform { get { return this.gameObjectValue.transform; } }
		public override string name { get { return this.gameObjectValue.name; } set { this.gameObjectValue.name = value; } }
		public string tag { get { return this.gameObjectValue.tag; } set { this.gameObjectValue.tag = value; } }

		public T GetComponent<T>() { return this.gameObjectValue.GetComponent<T>(); }
		public Component GetComponent(Type type) { return this.gameObjectValue.GetComponent(type); }
		public T[] GetComponents<T>() { return this.gameObjectValue.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return this.gameObjectValue.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return this.gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return this.gameObjectValue.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { this.gameObjectValue.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		private bool enabledValue = true;
		internal bool started;
		internal bool isOn;

		public bool enabled
		{
			get { return this.enabledValue; }
			set
			{
				if (this.enabledValue == value) return;
				this.enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return this.enabledValue && this.gameObject.activeInHierarchy; } }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentValue;
		/// <summary>
		/// These are public fields here, unlike Unity's properties, so code that sets a single
		/// component, such as localPosition.x, compiles against this stub but not against Unity.
		/// </summary>
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return this.parentValue; }
			set { this.SetParent(value); }
		}

		public void SetParent(Transform value, bool worldPositionStays = true)
		{
			Vector3 world = this.position;
			bool was = this.gameObject.activeInHierarchy;
			bool wasRoot = this.parentValue == null;
			this.SetParentRaw(value);
			if (worldPositionStays) this.position = world;
			Engine.ParentChanged(this.gameObject, was, wasRoot);
		}

		internal void SetParentRaw(Transform value)
		{
			if (this.parentValue != null) this.parentValue.children.Remove(this);
			this.parentValue = value;
			if (value != null) value.children.Add(this);
		}

		/// <summary>
		/// Parent rotation is ignored here: world position is only the parent's position plus the
		/// local position times the parent's lossy scale, while Unity also rotates by the parent's
		/// rotation.
		/// </summary>
		public Vector3 position
		{
			get
			{
				if (this.parentValue == null) return this.localPosition;
				Vector3 p = this.parentValue.position;
				Vector3 s = this.parentValue.lossyScale;
				return new Vector3(p.x + this.localPosition.x * s.x, p.y + this.localPosition.y * s.y, p.z + this.localPosition.z * s.z);
			}
			set
			{
				if (this.parentValue == null) { this.localPosition = value; return; }
				Vector3 p = this.parentValue.position;
				Vector3 s = this.parentValue.lossyScale;
				this.localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
			}
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 lossyScale
		{
			get
			{
				if (this.parentValue == null) return this.localScale;
				Vector3 s = this.parentValue.lossyScale;
				return new Vector3(s.x * this.localScale.x, s.y * this.localScale.y, s.z * this.localScale.z);
			}
		}

		/// <summary>
		/// World rotation is the local rotation in this stub, unlike Unity, which combines it with
		/// every parent's rotation.
		/// </summary>
		public Quaternion rotation { get { return this.localRotation; } set { this.localRotation = value; } }
		public Vector3 localEulerAngles { get { return this.localRotation.eulerAngles; } set { this.localRotation = Quaternion.Euler(value); } }

		public Transform root { get { return this.parentValue == null ? this : this.parentValue.root; } }
		public int childCount { get { return this.children.Count; } }
		public Transform GetChild(int index) { return this.children[index]; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part && !c.isDestroyed);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return this.Find(path); }

		internal GameObject FindActive(string path)
		{
			Transform t = this.Find(path);
			if (t == null) return null;
			for (Transform p = t; p != this; p = p.parent)
			{
				if (!p.gameObject.activeSelf) return null;
			}
			return t.gameObject;
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parent) if (t == other) return true;
			return false;
		}

		public IEnumerator GetEnumerator() { return this.children.ToList().GetEnumerator(); }
	}
}
