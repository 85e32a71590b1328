// Stand-in for the Unity engine: built-in components and assets (camera, audio, animator, renderers, colliders, bodies, joints, terrain). No rendering, sound or physics: they hold their properties.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class AudioClip : Object { }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// The enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (GameObject go in EngineLoop.objects)
					if (go.m_tag == "MainCamera" && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.m_enabled) return c;
					}
				return null;
			}
		}

		// Perspective projection onto Screen.width x Screen.height (pixels, z = depth).
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = Screen.height * 0.5f, k = h / ((float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (p.z == 0f ? 1e-6f : p.z));
			return new Vector3(Screen.width * 0.5f + p.x * k, h + p.y * k, p.z);
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	// Records each Play/PlayOneShot in EngineLoop.audioPlayed.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			EngineLoop.audioPlayed.Add((this, clip));
		}

		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { EngineLoop.audioPlayed.Add((this, clip)); }
	}

	// Keeps its parameters.
	public sealed class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();

		T Get<T>(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SkinnedMeshRenderer : Renderer { }

	public sealed class Terrain : Behaviour
	{
		public static Terrain activeTerrain {
			get {
				foreach (GameObject go in EngineLoop.objects)
					if (go.activeInHierarchy) {
						Terrain t = go.GetComponent<Terrain>();
						if (t != null) return t;
					}
				return null;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
	}

	public enum CollisionFlags { None = 0, CollidedBelow = 4 }
	public enum ForceMode { Force = 0, Impulse = 1 }

	// Moves the transform by the motion; the one thing it meets is a flat ground at y = 0, which stops
	// a move that is not upward there (CollidedBelow), so a controller with gravity stands on it.
	public sealed class CharacterController : Collider
	{
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position;
			Vector3 to = from + motion;
			if (motion.y <= 0 && from.y >= 0 && to.y <= 0)
			{
				transform.position = new Vector3(to.x, 0f, to.z);
				return CollisionFlags.CollidedBelow;
			}
			transform.position = to;
			return CollisionFlags.None;
		}
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool freezeRotation;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 connectedAnchor;
	}

	public sealed class HingeJoint : Joint { }

	public sealed class CharacterJoint : Joint
	{
		public bool enableProjection;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
	}

	public struct SoftJointLimit
	{
		public float limit { get; set; }
	}
}
