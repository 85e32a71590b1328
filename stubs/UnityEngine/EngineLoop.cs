// Stand-in for the Unity engine: the player loop. EngineLoop is the stand-in's one addition to Unity's surface: hosts (example, tests) run frames, reset the engine, register resources and read what the engine recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float step = 0.02f;

		// Records (cleared by Reset).
		public static List<string> loadedLevels = new List<string>();
		public static bool quit;
		public static List<string> openedUrls = new List<string>();
		public static List<(Rect rect, string text)> guiLabels = new List<(Rect, string)>();
		public static List<(Rect rect, Texture texture)> guiTextures = new List<(Rect, Texture)>();
		public static List<(AudioSource source, AudioClip clip)> audioPlayed = new List<(AudioSource, AudioClip)>();
		public static List<string> errors = new List<string>();

		// The current scene's name: a host sets it when it builds a scene; a level load sets it.
		public static string levelName = "";

		// Input a host or test feeds in; the *Down sets last one frame.
		public static Vector3 mousePosition;
		public static HashSet<int> mouseButtons = new HashSet<int>(), mouseButtonsDown = new HashSet<int>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		// Settings: environment variables read on each access; Reset restores their process-start values.
		static readonly string[] settingNames = { "UNITY_PLATFORM", "UNITY_LANGUAGE", "UNITY_DEVICE_ID", "UNITY_SCREEN_WIDTH", "UNITY_SCREEN_HEIGHT", "UNITY_WWW_ORIGIN" };
		static readonly Dictionary<string, string> startSettings = new Dictionary<string, string>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static string pendingLevel;
		internal static int pendingLevelIndex;
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static Stopwatch clock = Stopwatch.StartNew();
		static double dspBase, dspMark, rate = 1;
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static event Action Resetting;
		internal static event Action BeforeUpdate;

#pragma warning disable CA2255
		[ModuleInitializer]
		internal static void SnapshotSettings()
		{
			foreach (string n in settingNames) startSettings[n] = Environment.GetEnvironmentVariable(n);
		}
#pragma warning restore CA2255

		internal static string Setting(string name, string def)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? def : v;
		}

		internal static T Setting<T>(string name, T def) where T : struct
		{
			T r;
			return Enum.TryParse(Setting(name, ""), true, out r) ? r : def;
		}

		internal static int Setting(string name, int def)
		{
			int r;
			return int.TryParse(Setting(name, ""), out r) ? r : def;
		}

		// The audio clock: real elapsed seconds times dspRate (a test may change the rate).
		public static double dspRate {
			get { return rate; }
			set {
				dspBase = DspTime();
				dspMark = clock.Elapsed.TotalSeconds;
				rate = value;
			}
		}

		internal static double DspTime() { return dspBase + (clock.Elapsed.TotalSeconds - dspMark) * rate; }

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (!go.m_asset && !go.destroyed) list.Add(go);
			return list;
		}

		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
			GameObject go = asset as GameObject;
			if ((object)go == null) return;
			List<GameObject> nodes = go.Subtree();
			bool[] was = GameObject.States(nodes);
			foreach (GameObject n in nodes) n.m_asset = true;
			go.m_active = true;
			GameObject.Apply(nodes, was);
		}

		public static void Reset()
		{
			// The old scene unloads first (OnDisable/OnDestroy clear the scripts' static instances).
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.m_transform.m_parent == null) go.DestroyTree();
			foreach (GameObject go in objects) {
				foreach (Component c in go.m_components) c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			pendingLevel = null;
			resources.Clear();
			AI.NavMeshAgent.all.Clear();
			step = 0.02f;
			Time.Reset();
			clock.Restart();
			dspBase = dspMark = 0;
			rate = 1;
			PlayerPrefs.DeleteAll();
			Random.InitState(0);
			AudioListener.volume = 1f;
			loadedLevels.Clear();
			levelName = "";
			quit = false;
			openedUrls.Clear();
			guiLabels.Clear();
			guiTextures.Clear();
			audioPlayed.Clear();
			errors.Clear();
			mousePosition = Vector3.zero;
			mouseButtons.Clear();
			mouseButtonsDown.Clear();
			keysDown.Clear();
			axes.Clear();
			foreach (KeyValuePair<string, string> kv in startSettings) Environment.SetEnvironmentVariable(kv.Key, kv.Value);
			if (Resetting != null) Resetting();
		}

		public static void Run(float seconds)
		{
			double end = Time.unscaledT + seconds - 1e-6;
			do Frame(); while (Time.unscaledT < end);
		}

		// One frame: Awake for new objects, Start before a script's first Update, BeforeUpdate
		// (Photon), Update, coroutines, NavMeshAgents, FixedUpdate, LateUpdate, OnGUI, then the
		// end-of-frame destroys and level load.
		public static void Frame()
		{
			Time.Advance(step);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && !mb.awoken && mb.m_go.activeInHierarchy) mb.Wake();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && !mb.started && mb.m_enabled && mb.m_go.activeInHierarchy) {
					mb.started = true;
					mb.Call("Start");
				}
			if (BeforeUpdate != null) {
				try { BeforeUpdate(); } catch (Exception e) { Debug.LogException(e); }
			}
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (!co.owner || !co.owner.m_go.activeInHierarchy) co.done = true;
				else if (Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			AI.NavMeshAgent.all.RemoveAll(a => a.destroyed);
			foreach (AI.NavMeshAgent a in AI.NavMeshAgent.all.ToArray()) a.Walk(Time.deltaTime);
			Each("FixedUpdate");
			Each("LateUpdate");
			guiLabels.Clear();
			guiTextures.Clear();
			Each("OnGUI");
			while (pendingDestroy.Count > 0) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) Object.DestroyNow(o);
			}
			if (pendingLevel != null) LoadLevel();
			keysDown.Clear();
			mouseButtonsDown.Clear();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.started && mb.m_enabled && mb.m_go.activeInHierarchy) mb.Call(message);
		}

		// Every object not kept by DontDestroyOnLoad goes; the survivors get OnLevelWasLoaded with
		// the index of the request in loadedLevels.
		static void LoadLevel()
		{
			levelName = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.m_transform.m_parent == null && !go.m_keep) go.DestroyTree();
			Time.levelLoadT = Time.t;
			foreach (GameObject go in SceneObjects()) go.Send("OnLevelWasLoaded", pendingLevelIndex, true, SendMessageOptions.DontRequireReceiver);
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is WaitForSeconds) return Time.t + 1e-6 >= co.resumeAt;
			if (co.wait is WWW) {
				((WWW)co.wait).WaitDone();
				return true;
			}
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			return Time.frameCount > co.frame;
		}

		// Runs a coroutine up to its next yield; a yielded IEnumerator runs nested.
		internal static void Step(Coroutine co)
		{
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) {
					Debug.LogException(e);
					co.done = true;
					break;
				}
				if (co.done) break;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds) co.resumeAt = Time.t + ((WaitForSeconds)y).m_Seconds;
				break;
			}
		}

		// Unity's message call: the named method of any access, most derived first; a method with
		// one parameter when the value fits it, else one with none.
		internal static bool Invoke(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo[] list;
			Type type = mb.GetType();
			if (!methods.TryGetValue((type, name), out list)) {
				List<MethodInfo> found = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1) found.Add(m);
				methods[(type, name)] = list = found.ToArray();
			}
			MethodInfo call = null;
			foreach (MethodInfo m in list) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) {
					if (call == null) call = m;
				}
				else if (hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) {
					call = m;
					break;
				}
			}
			if (call == null) return false;
			object r = null;
			try { r = call.Invoke(mb, call.GetParameters().Length == 0 ? null : new object[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
			return true;
		}
	}
}
