using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The zombie lobby's name entry. instance is cleared in OnDestroy: CreateNikcName falls back to
/// CreateManager when it is null.
/// </summary>
public class ZombieLobbyManager : MonoBehaviour {
	public static ZombieLobbyManager instance;
	public UILabel nameLabel;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	public void OnFaildName() {
		nameLabel.text = "3 to 8 letters";
	}

	public void OnSetPlayerName(string playerName) {
		ObscuredPrefs.SetString("PlayerName" + ObscuredPrefs.GetInt("Slot"), playerName);
	}
}
