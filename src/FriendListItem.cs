using UnityEngine;

/// <summary>
/// One row of the friend list: the "FriendItem" prefab, tagged Player so that FriendListManager's
/// SetCheck and FinalCheck reach it. Its go button (goButton, shown only for a friend found in a
/// room) calls OnGo, its delete button OnDelete.
/// </summary>
public class FriendListItem : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel stateLabel;
	public GameObject goButton;

	int index;
	string code;

	public void Init(string friendName, int inIndex, string inCode) {
		index = inIndex;
		code = inCode;
		nameLabel.text = friendName;
		goButton.SetActive(false);
		transform.SetParent(FriendListManager.instance.sv.GetComponentInChildren<UIGrid>().transform, false);
	}

	// Sent after each server's search: a friend found in a room shows the map of the server it was found on.
	void SetCheck() {
		FriendListManager flm = FriendListManager.instance;
		if (flm.isTempFriendOns[index]) {
			stateLabel.text = flm.mapNames[flm.tempFriendSevers[index]];
			goButton.SetActive(true);
		}
	}

	// Sent once every server was searched.
	void FinalCheck() {
		if (!FriendListManager.instance.isTempFriendOns[index])
			stateLabel.text = "Offline";
	}

	public void OnGo() {
		FriendListManager flm = FriendListManager.instance;
		flm.StartCoroutine(flm.OnGoButton(index));
	}

	public void OnDelete() {
		FriendListManager.instance.DelFriend(code);
		Destroy(gameObject);
	}
}
