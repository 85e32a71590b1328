using UnityEngine;

/// <summary>
/// One row of the friend list (the "FriendItem" prefab, tagged Player so that FriendListManager's
/// SetCheck and FinalCheck reach it). Its buttons call OnGo and OnDelete.
/// </summary>
public class FriendListItem : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel stateLabel;
	public GameObject goButton;

	int index;
	string friendCode;

	public void Init(string friendName, int index, string friendCode) {
		this.index = index;
		this.friendCode = friendCode;
		nameLabel.text = friendName;
		stateLabel.text = "Checking";
		goButton.SetActive(false);
		transform.parent = FriendListManager.instance.sv.GetComponentInChildren<UIGrid>().transform;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Sent after each server's search: a friend found in a room shows the map of the server it
	/// was found on.
	/// </summary>
	void SetCheck() {
		FriendListManager flm = FriendListManager.instance;
		if (flm.isTempFriendOns[index]) {
			stateLabel.text = "[00FF00]" + flm.mapNames[flm.tempFriendSevers[index]];
			goButton.SetActive(true);
		}
	}

	/// <summary>
	/// Sent once every server was searched.
	/// </summary>
	void FinalCheck() {
		SetCheck();
		if (!FriendListManager.instance.isTempFriendOns[index]) {
			stateLabel.text = "Offline";
		}
	}

	public void OnGo() {
		FriendListManager flm = FriendListManager.instance;
		if (flm.isTempFriendOns[index]) {
			flm.StartCoroutine(flm.OnGoButton(index));
		}
	}

	public void OnDelete() {
		FriendListManager.instance.DelFriend(friendCode);
		Destroy(gameObject);
	}
}
