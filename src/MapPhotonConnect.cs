using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A field map's connection start, beside DemoRPGMovement: connects with the version string that
/// FriendListManager uses for this map's server, then joins the friend's room stored as
/// INROOMNAME, else (or when that fails) any room, creating one when none can be joined.
/// DemoRPGMovement.OnJoinedRoom takes over from there.
/// </summary>
public class MapPhotonConnect : MonoBehaviour {

	void Start() {
		PhotonNetwork.ConnectUsingSettings(Application.loadedLevelName + ObscuredPrefs.GetFloat("GameVersion_").ToString() + "h" + ObscuredPrefs.GetInt("Heck").ToString() + "i" + ObscuredPrefs.GetInt("IS_IOS_IN").ToString());
	}

	void OnJoinedLobby() {
		string roomName = ObscuredPrefs.GetString("INROOMNAME");
		if (roomName != string.Empty) {
			// Used once: a later visit of this map joins any room.
			ObscuredPrefs.SetString("INROOMNAME", string.Empty);
			PhotonNetwork.JoinRoom(roomName);
		} else {
			PhotonNetwork.JoinRandomRoom();
		}
	}

	void OnPhotonRandomJoinFailed() {
		PhotonNetwork.CreateRoom(null);
	}

	// The friend's room is gone or full: any room, as without one.
	void OnPhotonJoinRoomFailed() {
		PhotonNetwork.JoinRandomRoom();
	}
}
