using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// On each pet prefab ("Pet/PetController_..."): the owner's copy spawns the pet's name tag
/// ("PetNmaUi") and sends it Init with the owner's name, the baby's rank and the pet's view id,
/// as PlayerStat.Init does for the player's tag.
/// </summary>
public class PetNameTag : Photon.MonoBehaviour {

	void Start() {
		if (!photonView.isMine) {
			return;
		}
		int slot = GameManager.instans.slot;
		GameObject nameUiObj = PhotonNetwork.Instantiate("PetNmaUi", Vector3.zero, Quaternion.identity, 0);
		nameUiObj.GetPhotonView().RPC("Init", PhotonTargets.All, ObscuredPrefs.GetString("PlayerName" + slot), ObscuredPrefs.GetInt("BabyRank" + slot), photonView.viewID);
		GetComponent<UiTargetFollow>().targetUi = nameUiObj.transform;
	}
}
