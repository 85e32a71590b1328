// Stand-in for the Unity engine: GameObject (activation, components, Find, tags, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Tracks every object in the engine loop's object list from construction until Kill removes
	/// it, and works out activity, component lookups, Find and SendMessage by walking that list,
	/// the component list and the transform children. Unlike Unity, AddComponent here honours no
	/// RequireComponent attribute and does not refuse a second Transform.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true, m_keep, m_asset;
		internal string m_tag = "Untagged";
		internal int m_layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_name = name;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			EngineLoop.objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool CompareTag(string tag) { return m_tag == tag; }

		public int layer {
			get { return m_layer; }
			set {
				if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
				else m_layer = value;
			}
		}

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy {
			get {
				if (m_asset || destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_go.m_active) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_active == value || destroyed) return;
			List<GameObject> nodes = Subtree();
			bool[] was = States(nodes);
			m_active = value;
			Apply(nodes, was);
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(list);
			return list;
		}

		void AddTree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform ch in m_transform.m_children) ch.m_go.AddTree(list);
		}

		internal static bool[] States(List<GameObject> nodes)
		{
			bool[] s = new bool[nodes.Count];
			for (int i = 0; i < s.Length; i++) s[i] = nodes[i].activeInHierarchy;
			return s;
		}

		// Delivers Awake/OnEnable to objects that became active and OnDisable to those that became
		// inactive (their coroutines end).
		internal static void Apply(List<GameObject> nodes, bool[] was)
		{
			for (int i = 0; i < nodes.Count; i++) {
				GameObject go = nodes[i];
				bool now = go.activeInHierarchy;
				if (now == was[i]) continue;
				foreach (Component c in go.m_components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) {
						if (!go.activeInHierarchy) break;
						mb.Wake();
					}
					else mb.Sleep();
				}
			}
		}

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) EngineLoop.behaviours.Add(mb);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			Component c = Attach(typeof(T));
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) mb.Wake();
			return (T)c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
				if (c is T) list.Add((T)(object)c);
			foreach (Transform ch in m_transform.m_children) ch.m_go.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }

		// Calls the method of that name (any access) on every script of this object; a method
		// without a parameter is called even when a value is passed; an IEnumerator result is
		// started as a coroutine. Inactive objects receive nothing.
		internal void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && EngineLoop.Invoke(mb, methodName, value, hasValue)) received = true;
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void DestroyTree()
		{
			Transform p = m_transform.m_parent;
			if (p != null) p.m_children.Remove(m_transform);
			m_transform.m_parent = null;
			Kill();
		}

		void Kill()
		{
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) mb.Teardown();
			}
			foreach (Transform ch in m_transform.m_children.ToArray()) ch.m_go.Kill();
			foreach (Component c in m_components) c.destroyed = true;
			destroyed = true;
			EngineLoop.objects.Remove(this);
		}

		/// <summary>
		/// Compares only the object's own name. A path with slashes, which Unity follows through
		/// the hierarchy, finds nothing here unless some object carries that exact name.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineLoop.objects)
				if (go.m_name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined simply gives null in this stub, unlike Unity, which throws for
		/// it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.objects)
				if (go.m_tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.objects)
				if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
