using UnityEngine;

/// <summary>
/// 스피드핵 체크
/// </summary>
public class SpeedHack : MonoBehaviour{
	void Start(){
		// Replaces any earlier handler; only one callback is kept.
		TimeProtection.onSpeedHackDetect = OnSpeedHackDetect;
	}

	/// <summary>
	/// 스피드 핵 체크 외부에서 호출
	/// </summary>
	void OnSpeedHackDetect(){
		try {
			DiePanel.instance.OnHeckPopup ();
		} catch {
			// If the popup cannot be shown the app quits instead.
			Application.Quit ();
		}
	}
}
