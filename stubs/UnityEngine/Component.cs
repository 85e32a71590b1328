// Stand-in for the Unity engine: Component, Behaviour and Transform (parent chain, world pose from local values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.m_transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
		public bool CompareTag(string tag) { return m_go.CompareTag(tag); }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || mb.destroyed || !m_go.activeInHierarchy) return;
				if (value) mb.CallEnable();
				else mb.CallDisable();
			}
		}
	}

	public class Transform : Component
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the parent chain's scales component by component and ignores rotations. Unity
		/// derives lossyScale from the world matrix, so a rotated child under a non-uniformly
		/// scaled parent gets a skewed scale in Unity but not here.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Transform root {
			get {
				Transform t = this;
				while (t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform ch in t.m_children)
					if (ch.m_go.m_name == part) { next = ch; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// Reparenting keeps the world pose (worldPositionStays) and updates the activation of the
		// moved subtree as Unity does.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (!parent) parent = null;
			if (parent == m_parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			List<GameObject> nodes = m_go.Subtree();
			bool[] was = GameObject.States(nodes);
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				m_localScale = parent == null ? scale : Div(scale, parent.lossyScale);
			}
			GameObject.Apply(nodes, was);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_localRotation) * (q - m_localPosition), m_localScale);
		}

		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
		public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
		}
	}
}
