/*
 * Lets the local player's ragdoll claim the altar. The first ragdoll owned by this client that
 * enters or stays in the trigger is stored and retagged, announced to all clients, and the monster
 * is activated and sent Init with the ragdoll's position. Ragdolls owned by other clients are only
 * retagged. EndCatch hides the monster, destroys the ragdoll on all clients, grants experience and
 * increments the per-slot altar count.
 */
using UnityEngine;

public class AltarZone : MonoBehaviour {
	public GameObject monsterObj;
	public GameObject ragdollObj;

	public void OnTriggerEnter(Collider coll){
		if (coll.CompareTag ("Ragdoll")) {
			PhotonView pv = coll.GetComponent<PhotonView> ();
			if (pv.isMine == false) {
				// Retagging stops later trigger events from matching this collider as "Ragdoll".
				coll.tag = "UnRagdoll";
				return;
			}

			// The null check allows only one claimed ragdoll at a time.
			if (ragdollObj == null && pv.isMine) {
				coll.tag = "UnRagdoll";
				ragdollObj = coll.gameObject;
				pv.RPC ("OnSetAltar", PhotonTargets.All);
				monsterObj.SetActive (true);
				monsterObj.SendMessage ("Init", ragdollObj.transform.position, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Repeats the Enter logic so a collider that is already overlapping while tagged "Ragdoll" is
	/// also handled.
	/// </summary>
	public void OnTriggerStay(Collider coll){
		if (coll.CompareTag ("Ragdoll")) {
			PhotonView pv = coll.GetComponent<PhotonView> ();
			if (pv.isMine == false) {
				coll.tag = "UnRagdoll";
				return;
			}

			if (ragdollObj == null && pv.isMine) {
				coll.tag = "UnRagdoll";
				ragdollObj = coll.gameObject;
				pv.RPC ("OnSetAltar", PhotonTargets.All);
				monsterObj.SetActive (true);
				monsterObj.SendMessage ("Init", ragdollObj.transform.position, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void EndCatch(){
		monsterObj.SetActive (false);
		ragdollObj.GetComponent<PhotonView> ().RPC ("RagdollDestroy", PhotonTargets.All);
		// The reward and the count share one try block, so if the player object is missing both
		// are skipped and only a log line is written.
		try{
			DemoRPGMovement.instance.newPlayerObject.GetPhotonView().RPC ("OnExpUp", PhotonNetwork.player, 100, false, -1, false);
			int c = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("AltarCount" + GameManager.instans.slot) + 1;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("AltarCount" + GameManager.instans.slot, c);
		}catch{
			Debug.Log ("NoPlayerEr");
		}
	}
}
