using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// On the "LoveStatObject" prefab (tagged BabyStat, observed by its PhotonView): the owner's animal
/// code, name and level, read from the owner's slot and streamed to the other client.
/// </summary>
public class LoveStatObject : Photon.MonoBehaviour {
	public int code;
	public string playerName;
	public int level;

	void Start() {
		if (photonView.isMine) {
			int slot = ObscuredPrefs.GetInt("Slot");
			code = ObscuredPrefs.GetInt("AnimalCode" + slot);
			playerName = ObscuredPrefs.GetString("PlayerName" + slot);
			level = ObscuredPrefs.GetInt("PlayerLevel" + slot);
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(code);
			stream.SendNext(playerName);
			stream.SendNext(level);
		} else {
			code = (int)stream.ReceiveNext();
			playerName = (string)stream.ReceiveNext();
			level = (int)stream.ReceiveNext();
		}
	}
}
