using UnityEngine;

/// <summary>
/// Static facade over UnityEngine.Time. Once AntiSpeedHackManager has flagged a speed hack, the
/// time, delta and realtime getters return the manager's own clocks; until then they pass through
/// to Time. The timeScale and maximumDeltaTime setters store the requested value in the manager and
/// write its corrected value to Time. All members except the plain pass-throughs need
/// AntiSpeedHackManager.instance to exist.
/// </summary>
public sealed class TimeProtection
{
    public static int captureFramerate { get { return Time.captureFramerate; } set { Time.captureFramerate = value; } }
	public static float deltaTime { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.deltaTime : Time.deltaTime; } }
	public static float fixedDeltaTime { get { return Time.fixedDeltaTime; } set { Time.fixedDeltaTime = value; } }
	public static float fixedTime { get { return Time.fixedTime; } }
	public static int frameCount { get { return Time.frameCount; } }
	public static float maximumDeltaTime { get { return AntiSpeedHack.AntiSpeedHackManager.instance.maximumDeltaTime;}set {AntiSpeedHack.AntiSpeedHackManager.instance.maximumDeltaTime = value; Time.maximumDeltaTime = AntiSpeedHack.AntiSpeedHackManager.instance.RealMaximumDeltaTime();}}
	public static float realtimeSinceStartup { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.realtimeSinceStartup : Time.realtimeSinceStartup; } }
	public static int renderedFrameCount { get { return Time.renderedFrameCount; } }
	/// <summary>
	/// After detection this returns the manager's unsmoothed deltaTime.
	/// </summary>
	public static float smoothDeltaTime { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.deltaTime : Time.smoothDeltaTime; } }
	public static float time { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.time : Time.time; } }
	/// <summary>
	/// For example, setting 0.5 while the correction factor is 2 makes Time.timeScale 1.
	/// </summary>
	public static float timeScale { get { return AntiSpeedHack.AntiSpeedHackManager.instance.timeScale;}set {AntiSpeedHack.AntiSpeedHackManager.instance.timeScale = value; Time.timeScale = AntiSpeedHack.AntiSpeedHackManager.instance.RealTimeScale();}}
	public static float timeSinceLevelLoad { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.timeSinceLevelLoad : Time.timeSinceLevelLoad; } }
	public static float unscaledDeltaTime { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.unscaledDeltaTime : Time.unscaledDeltaTime; } }
	public static float unscaledTime { get { return isSpeedHackDetected ? AntiSpeedHack.AntiSpeedHackManager.instance.unscaledTime : Time.unscaledTime; } }

    public static bool isSpeedHackDetected { get { return AntiSpeedHack.AntiSpeedHackManager.instance.isSpeedHackDetected; } }

    /// <summary>
    /// The manager invokes this once, on first detection, if it is set.
    /// </summary>
    public static UnityEngine.Events.UnityAction onSpeedHackDetect { get; set; }
}
