// Stand-in for the Unity engine: UnityEngine.Object (Unity's null rule, Instantiate, Destroy, DontDestroyOnLoad) and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name = "";
		internal bool destroyed;

		public string name {
			get { Component c = this as Component; return c != null && (object)c.m_go != null ? c.m_go.m_name : m_name; }
			set { Component c = this as Component; if (c != null && (object)c.m_go != null) c.m_go.m_name = value; else m_name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		/// <summary>
		/// Plain reference equality here, so a destroyed object does not equal null through Equals,
		/// unlike Unity, where Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// A destroyed object compares equal to null and is false in `if (obj)`.
		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return (object)x == (object)y;
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !EngineLoop.pendingDestroy.Contains(obj)) EngineLoop.pendingDestroy.Add(obj);
		}

		// Components of active scene objects.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in EngineLoop.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is T) list.Add((T)(Object)c);
			return list.ToArray();
		}

		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).m_go;
			// Keeps the whole root even when target is a child, unlike Unity, which warns and
			// keeps nothing for an object that is not a root.
			if (!IsNull(go)) go.m_transform.root.m_go.m_keep = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null) go.DestroyTree();
			else if (c != null) {
				if (c is Transform) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.Teardown();
				c.m_go.m_components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		// Clones a GameObject with its children and components; references inside the cloned
		// hierarchy are pointed at the clones; then Awake/OnEnable of the active clones.
		static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = comp != null ? comp.m_go : original as GameObject;
			if ((object)src == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> comps = new List<Component>();
			List<GameObject> nodes = new List<GameObject>();
			GameObject root = CloneTree(src, null, map, comps, nodes);
			foreach (Component c in comps) CopyFields(c, (Component)map[c], map);
			root.m_name = src.m_name + "(Clone)";
			root.m_transform.m_localPosition = position;
			root.m_transform.m_localRotation = rotation;
			GameObject.Apply(nodes, new bool[nodes.Count]);
			return comp != null ? map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> comps, List<GameObject> nodes)
		{
			GameObject go = new GameObject(src.m_name);
			go.m_active = src.m_active;
			go.m_tag = src.m_tag;
			go.m_layer = src.m_layer;
			Transform t = go.m_transform, st = src.m_transform;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (parent != null) {
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			nodes.Add(go);
			foreach (Component c in src.m_components) {
				if (c is Transform || c.destroyed) continue;
				map[c] = go.Attach(c.GetType());
				comps.Add(c);
			}
			foreach (Transform ch in st.m_children) CloneTree(ch.m_go, t, map, comps, nodes);
			return go;
		}

		// Game scripts: public and [SerializeField] fields of serializable types, as Unity saves
		// them. Stand-in components (this assembly): every instance field not [NonSerialized].
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!stub && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Saved(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool Saved(Type t)
		{
			if (t.IsArray) return Saved(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saved(t.GetGenericArguments()[0]);
			// A field whose type is a class or struct of the game assembly is not copied here,
			// unlike Unity, which also clones [Serializable] custom classes and structs.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.Assembly == typeof(Object).Assembly;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if ((object)o != null) {
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Array a = v as Array;
			if (a != null) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			return v;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}
}
