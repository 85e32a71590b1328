using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The lobby's selected save slot; it starts at the slot saved as "Slot".
/// </summary>
public class LobbyManager : MonoBehaviour {
	public static LobbyManager instance;
	public int slotIndex;

	void Awake() {
		instance = this;
		slotIndex = ObscuredPrefs.GetInt("Slot");
	}

	void OnDestroy() {
		instance = null;
	}
}
