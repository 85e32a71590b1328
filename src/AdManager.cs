using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The banner ad of a scene: OnAd shows it, OffAd hides it while a popup or another scene's UI
/// covers the screen.
/// </summary>
public class AdManager : MonoBehaviour {
	public static AdManager instance;

	void Awake() {
		instance = this;
		if (!Advertisement.isInitialized) {
			if (Application.platform == RuntimePlatform.Android) {
				Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
			} else {
				Advertisement.Initialize("YOUR_IOS_GAME_ID", false);
			}
		}
	}

	void OnDestroy() {
		instance = null;
	}

	public void OnAd() {
		Advertisement.Banner.Show();
	}

	public void OffAd() {
		Advertisement.Banner.Hide();
	}
}
