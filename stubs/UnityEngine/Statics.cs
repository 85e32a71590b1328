// Stand-in for the Unity engine: static services (Time, Application, Input, Screen, GUI, PlayerPrefs, Resources, Debug, SystemInfo, AudioSettings, LayerMask) and their enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Time
	{
		internal static double t, unscaledT, levelLoadT;
		static float dt, udt;

		public static float time { get { return (float)t; } }
		public static float deltaTime { get { return dt; } }
		public static float fixedTime { get { return (float)t; } }
		public static float unscaledTime { get { return (float)unscaledT; } }
		public static float unscaledDeltaTime { get { return udt; } }
		/// <summary>
		/// The raw frame step with no smoothing, unlike Unity, which averages deltaTime over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return dt; } }
		public static float timeSinceLevelLoad { get { return (float)(t - levelLoadT); } }
		public static float realtimeSinceStartup { get { return (float)EngineLoop.clock.Elapsed.TotalSeconds; } }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }
		public static float timeScale { get; set; }
		/// <summary>
		/// Stored but never read by Advance, unlike Unity, where a value above zero makes time
		/// advance by a fixed step per frame.
		/// </summary>
		public static int captureFramerate { get; set; }
		public static int frameCount { get; private set; }
		public static int renderedFrameCount { get { return frameCount; } }

		static Time() { Reset(); }

		internal static void Reset()
		{
			t = unscaledT = levelLoadT = 0;
			dt = udt = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
			timeScale = 1f;
			captureFramerate = 0;
		}

		internal static void Advance(float step)
		{
			frameCount++;
			udt = step;
			unscaledT += step;
			dt = Math.Min(step, maximumDeltaTime) * timeScale;
			t += dt;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public sealed class Application
	{
		public static RuntimePlatform platform { get { return EngineLoop.Setting("UNITY_PLATFORM", RuntimePlatform.Android); } }
		public static SystemLanguage systemLanguage { get { return EngineLoop.Setting("UNITY_LANGUAGE", SystemLanguage.English); } }

		// Recorded; at the end of the frame every object not kept by DontDestroyOnLoad goes.
		public static void LoadLevel(string name)
		{
			EngineLoop.loadedLevels.Add(name);
			EngineLoop.pendingLevel = name;
			EngineLoop.pendingLevelIndex = EngineLoop.loadedLevels.Count - 1;
		}

		// The scene a host builds (EngineLoop.levelName); a LoadLevel takes effect at the end of the frame.
		public static string loadedLevelName { get { return EngineLoop.levelName; } }

		public static void Quit() { EngineLoop.quit = true; }
		/// <summary>
		/// Only recorded, unlike Unity, which opens the address in the system browser.
		/// </summary>
		public static void OpenURL(string url) { EngineLoop.openedUrls.Add(url); }
	}

	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return EngineLoop.Setting("UNITY_DEVICE_ID", "device-0001"); } }
	}

	public sealed class Screen
	{
		public static int width { get { return EngineLoop.Setting("UNITY_SCREEN_WIDTH", 1280); } }
		public static int height { get { return EngineLoop.Setting("UNITY_SCREEN_HEIGHT", 720); } }
	}

	public sealed class AudioSettings
	{
		public static double dspTime { get { return EngineLoop.DspTime(); } }
	}

	/// <summary>
	/// Only two keys exist here, unlike Unity's full KeyCode enum.
	/// </summary>
	public enum KeyCode { Escape = 27, C = 99 }

	// Fed by the host through EngineLoop.mousePosition, mouseButtons(Down), keysDown, axes.
	public sealed class Input
	{
		public static Vector3 mousePosition { get { return EngineLoop.mousePosition; } }
		public static bool GetMouseButton(int button) { return EngineLoop.mouseButtons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return EngineLoop.mouseButtonsDown.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return EngineLoop.keysDown.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float v;
			return EngineLoop.axes.TryGetValue(axisName, out v) ? v : 0f;
		}
	}

	// Nothing is drawn: labels and textures of this frame are recorded in EngineLoop.guiLabels / guiTextures.
	public class GUI
	{
		static readonly Stack<Vector2> groups = new Stack<Vector2>();

		static Rect Place(Rect r)
		{
			Vector2 o = groups.Count > 0 ? groups.Peek() : Vector2.zero;
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}

		public static void Label(Rect position, string text) { EngineLoop.guiLabels.Add((Place(position), text)); }
		public static void DrawTexture(Rect position, Texture image) { EngineLoop.guiTextures.Add((Place(position), image)); }
		public static void BeginGroup(Rect position) { Rect p = Place(position); groups.Push(new Vector2(p.x, p.y)); }
		public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
	}

	// In memory; cleared by EngineLoop.Reset.
	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T def)
		{
			object v;
			return prefs.TryGetValue(key, out v) && v is T ? (T)v : def;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public sealed class Resources
	{
		// What the host registered (EngineLoop.RegisterResource), else a blank GameObject asset
		// named after the last path segment.
		public static Object Load(string path)
		{
			Object o;
			if (EngineLoop.resources.TryGetValue(path, out o) && o) return o;
			// A missing path yields a new blank GameObject that is registered for later loads,
			// unlike Unity, which returns null.
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			EngineLoop.RegisterResource(path, go);
			return go;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public sealed class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

		public static void LogError(object message)
		{
			EngineLoop.errors.Add(message + "");
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			EngineLoop.errors.Add(exception.ToString());
			Console.WriteLine("Exception: " + exception);
		}
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the user layers the game names.
		static readonly string[] layers = {
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Player", "MY", "TE", "EN", "ZPlayer", "ZMY", "ZTE", "ZEN", "Ragdoll", "BiteRagdoll"
		};

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(layers, layerName); }
	}
}
