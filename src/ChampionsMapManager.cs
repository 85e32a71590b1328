using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The champions battle, on a scene object with a PhotonView observing it. The master keeps the
/// clock and both guard stones' HP and streams them; a stone at 0 breaks and the other team wins.
/// Nobody wins when the time runs out first.
/// </summary>
public class ChampionsMapManager : Photon.MonoBehaviour {
	public static ChampionsMapManager instance;

	public StatueObj grassStatue;
	public StatueObj meatStatue;
	public UISprite grassGauge;
	public UISprite meatGauge;
	public MapInfo mapInfo;

	// The rules show for startTime seconds after the room opens; then the battle runs limitTime.
	public float startTime = 10f;
	public float limitTime = 600f;
	public float maxHp = 1000f;
	public int winPoint = 300;
	public int losePoint = 100;

	ObscuredFloat timer = 0f;
	ObscuredFloat grassHp;
	ObscuredFloat meatHp;
	bool isStart;
	bool isEnd;

	void Awake() {
		instance = this;
		grassHp = maxHp;
		meatHp = maxHp;
	}

	void OnDestroy() {
		instance = null;
	}

	void Update() {
		if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null && !isEnd) {
			timer += Time.deltaTime;
			if (timer >= startTime + limitTime) {
				isEnd = true;
				photonView.RPC("EndBattle", PhotonTargets.All, 0);
			}
		}
		if (!isStart && timer >= startTime) {
			isStart = true;
			mapInfo.OnStart();
		}
		mapInfo.SetTimer(isStart ? Mathf.Max(0f, startTime + limitTime - timer) : limitTime);
		grassGauge.fillAmount = grassHp / maxHp;
		meatGauge.fillAmount = meatHp / maxHp;
	}

	/// <summary>
	/// Called on the master by the hit stone (StatueObj); isGrassTeam names the stone's team.
	/// </summary>
	public void SetDamage(float damage, bool isGrassTeam) {
		if (!isStart || isEnd) {
			return;
		}
		if (isGrassTeam) {
			grassHp = Mathf.Max(0f, grassHp - damage);
			if (grassHp <= 0f) {
				isEnd = true;
				photonView.RPC("EndBattle", PhotonTargets.All, 2);
			}
		} else {
			meatHp = Mathf.Max(0f, meatHp - damage);
			if (meatHp <= 0f) {
				isEnd = true;
				photonView.RPC("EndBattle", PhotonTargets.All, 1);
			}
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext((float)timer);
			stream.SendNext((float)grassHp);
			stream.SendNext((float)meatHp);
		} else {
			timer = (float)stream.ReceiveNext();
			grassHp = (float)stream.ReceiveNext();
			meatHp = (float)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// winTeam 1: the grass team broke the meat team's stone; 2: the other way; 0: time ran out.
	/// The winners get more exp and points than the others.
	/// </summary>
	[PunRPC]
	void EndBattle(int winTeam) {
		isEnd = true;
		if (winTeam == 1) {
			meatStatue.SetBroken();
		} else if (winTeam == 2) {
			grassStatue.SetBroken();
		}
		if (PhotonNetwork.isMasterClient) {
			PhotonNetwork.room.visible = false;
		}

		bool isGrass = TagManager.instans.MyAnimalCode < 20;
		bool isWin = (winTeam == 1 && isGrass) || (winTeam == 2 && !isGrass);
		int point = isWin ? winPoint : losePoint;
		ObscuredPrefs.SetLong("exp" + GameManager.instans.slot, ObscuredPrefs.GetLong("exp" + GameManager.instans.slot) + point);
		ObscuredPrefs.SetLong("Point" + GameManager.instans.slot, ObscuredPrefs.GetLong("Point" + GameManager.instans.slot) + point);
		ExpMoveManager.instance.OnExp(point);

		GameObject.Find("VictoryPopup").SendMessage(isWin ? "OpenSprite" : "OpenLoseSprite", SendMessageOptions.DontRequireReceiver);
		StartCoroutine(DelayEnd());
	}

	IEnumerator DelayEnd() {
		yield return new WaitForSeconds(6);
		GameObject.Find("Change_Popup").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
