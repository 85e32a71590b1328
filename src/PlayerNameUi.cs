/*
 * Networked name plate with grade, crown and health bar, placed under HudPanel at y -1000 until
 * something follows it. The owner sets it through Init and SetHpFill. Photon serialization sends
 * the grade sprite, label, target view ID, HP fill and zombie flag to other clients. There
 * DelayStart waits for a target ID, attaches the plate to that object's UiTargetFollow and colours
 * the bar by team. Plates whose zombie flag differs from the local player's lose their name, grade
 * and crown.
 */
using UnityEngine;
using System.Collections;

public class PlayerNameUi : Photon.MonoBehaviour {

	public GameObject imagesObj;
	public UILabel label;
	public UISprite gradeSprite;
	public UISprite kingSprite;
	public UISprite hpSprite;
	public UISprite hpBackSprite;
	public int targetId;
	public bool isZombie;
	public bool isMonster;

	void Start () {
		transform.parent = GameObject.Find("HudPanel").transform;
		transform.localScale = Vector3.one;
		transform.position = new Vector3(0f,-1000f,0f);
		hpSprite.color = Color.green;
	
		if (!photonView.isMine) {
			StartCoroutine (DelayStart ());
		} else {
			isZombie = TagManager.instans.isZombiePlayer;
		}
	}

	IEnumerator DelayStart(){
		while(true){
			yield return new WaitForSeconds (0.1f);
			if (targetId != 0) {
				GameObject tempObj = PhotonView.Find (targetId).gameObject;
				tempObj.GetComponent<UiTargetFollow> ().targetUi = transform;
				if(tempObj.GetComponentInChildren<TagChange>().gameObject.CompareTag("TE")){
					// The bar is light blue when the target's TagChange object carries the TE tag,
					// otherwise red.
					hpSprite.color = new Color(100f/255f,185f/255f,1,1);
				}else{
					hpSprite.color = Color.red;
				}

				gradeSprite.alpha = 1;
				hpSprite.alpha = 1;
				hpBackSprite.alpha = 1;

				if(TagManager.instans.isZombiePlayer != isZombie){
					kingSprite.gameObject.SetActive(false);
					gradeSprite.alpha = 0;
					label.text = string.Empty;
				}
				break;
			}
		}
	}

	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info){
		if (stream.isWriting) {
			stream.SendNext(gradeSprite.spriteName);
			stream.SendNext(label.text);
			stream.SendNext(targetId);
			stream.SendNext(hpSprite.fillAmount);
			stream.SendNext(isZombie);
		} else {
			gradeSprite.spriteName = (string)stream.ReceiveNext();
			label.text = (string)stream.ReceiveNext();
			targetId = (int)stream.ReceiveNext();
			hpSprite.fillAmount = (float)stream.ReceiveNext();
			isZombie = (bool)stream.ReceiveNext();

			// This runs on every received update, because the label text sent by the owner would
			// otherwise overwrite the blanking.
			if(TagManager.instans.isZombiePlayer != isZombie){
				kingSprite.gameObject.SetActive(false);
				gradeSprite.alpha = 0;
				label.text = string.Empty;
			}
		}
	}

	[PunRPC]
	public void SetImageView(bool isOn){
		imagesObj.SetActive (isOn);
	}

	[PunRPC]
	public void Init(string playerName, int sex, int level, int viewID){
		targetId = viewID;

		string sexStr;

		if(sex == 0){
			sexStr = "[b][00bfff]♂[/b][-]";
		}else if(sex == 1){
			sexStr = "[b][ff69b4]♀[/b][-]";
		}else{
			sexStr = " ";
		}

		// Sex code 5 gives an empty name and a grade sprite with 11111 before the level, so level
		// 3 gives class_ui_111113. Codes 0 and 1 put a coloured symbol before the name.
		if (sex == 5) {
			gradeSprite.spriteName = "class_ui_11111"+level;
			label.text = string.Empty;
		} else {
			label.text = sexStr + playerName;
			gradeSprite.spriteName = "class_ui_"+level;
			gradeSprite.alpha = 1;
						hpSprite.alpha = 1;
						hpBackSprite.alpha = 1;
		}
	}

	[PunRPC]
	private void SetKingSprite(bool isOn){
		// The crown shows only for a player on the same zombie side as the local player.
		if(isOn){
			if(TagManager.instans.isZombiePlayer == isZombie){
				kingSprite.alpha = 1;
			}else{
				kingSprite.alpha = 0;
			}
		}else{
			kingSprite.alpha = 0;
		}
	}

	public void SetHpFill(float fill){
		hpSprite.fillAmount = fill;
	}

}
