/*
 * Networked name-and-grade label for a pet, placed under HudPanel. The owner fills it through the
 * Init RPC. Photon serialization then copies the sprite name, label text and target view ID to
 * other clients. On those clients DelayStart waits for a target ID and hands this transform to
 * that object's UiTargetFollow.
 */
using UnityEngine;
using System.Collections;

public class PetNmaUi : Photon.MonoBehaviour {
	public GameObject imagesObj;
	public UILabel label;
	public UISprite gradeSprite;
	public int targetId;

	void Start () {
		transform.parent = GameObject.Find("HudPanel").transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		if(TagManager.instans.isZombiePlayer){
			imagesObj.SetActive(false);
		}
	
		if (!photonView.isMine) {
			StartCoroutine (DelayStart ());
		}

	}

	IEnumerator DelayStart(){
		// Polls every 0.1 s, because targetId stays 0 until the first serialized update arrives.
		while(true){
			yield return new WaitForSeconds (0.1f);
			if (targetId != 0) {
				GameObject tempObj = PhotonView.Find (targetId).gameObject;
				tempObj.GetComponent<UiTargetFollow> ().targetUi = transform;
				gradeSprite.alpha = 1;
				break;
			}
		}
	}

	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info){
		// Write and read order must match: sprite name, then label, then target ID.
		if (stream.isWriting) {
			stream.SendNext(gradeSprite.spriteName);
			stream.SendNext(label.text);
			stream.SendNext(targetId);
		} else {
			gradeSprite.spriteName = (string)stream.ReceiveNext();
			label.text = (string)stream.ReceiveNext();
			targetId = (int)stream.ReceiveNext();
		}
	}

	[PunRPC]
	public void SetImageView(bool isOn){
		imagesObj.SetActive (isOn);
	}

	[PunRPC]
	public void Init(string playerName, int level, int viewID){
		targetId = viewID;
		label.text = playerName + "'s Baby";
		gradeSprite.spriteName = "class_ui_" + level;
		gradeSprite.alpha = 1;
	}
}
