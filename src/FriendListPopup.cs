using UnityEngine;

/// <summary>
/// Sits on an always-active object of the map; popupObj is the friend list popup it closes.
/// </summary>
public class FriendListPopup : MonoBehaviour {
	public static FriendListPopup instans;
	public GameObject popupObj;

	void Awake() {
		instans = this;
	}

	void OnDestroy() {
		instans = null;
	}

	public void OffFriendList() {
		popupObj.SetActive(false);
	}
}
