using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The champions battle, on a scene object with a PhotonView observing it. The master keeps the
/// clock and both guard stones' HP (hit through StatueObj) and streams them; a stone at 0 breaks
/// and the other team wins. When the time runs out first nobody wins.
/// </summary>
public class ChampionsMapManager : Photon.MonoBehaviour {
	public static ChampionsMapManager instance;

	public StatueObj grassStatue;
	public StatueObj meatStatue;
	public MapInfo mapInfo;

	// The rules show for startTime seconds; then the battle runs limitTime seconds.
	public float startTime = 10f;
	public float limitTime = 600f;
	public float maxHp = 1000f;
	public int winPoint = 300;
	public int losePoint = 100;

	float timer;
	float grassHp;
	float meatHp;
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
		if (PhotonNetwork.isMasterClient && !isEnd) {
			timer += Time.deltaTime;
			if (timer >= startTime + limitTime) {
				photonView.RPC("EndBattle", PhotonTargets.All, 0);
			}
		}
		if (!isStart && timer >= startTime) {
			isStart = true;
			mapInfo.OnStart();
		}
		mapInfo.SetTimer(Mathf.Clamp(startTime + limitTime - timer, 0f, limitTime));
	}

	/// <summary>
	/// Called on the master by the hit stone (StatueObj); isGrassTeam names the stone's team.
	/// </summary>
	public void SetDamage(float damage, bool isGrassTeam) {
		if (!isStart || isEnd) {
			return;
		}
		if (isGrassTeam) {
			grassHp -= damage;
		} else {
			meatHp -= damage;
		}
		if (grassHp <= 0f) {
			photonView.RPC("EndBattle", PhotonTargets.All, 2);
		} else if (meatHp <= 0f) {
			photonView.RPC("EndBattle", PhotonTargets.All, 1);
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(timer);
			stream.SendNext(grassHp);
			stream.SendNext(meatHp);
		} else {
			timer = (float)stream.ReceiveNext();
			grassHp = (float)stream.ReceiveNext();
			meatHp = (float)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// winTeam 1: the grass team (codes under 20) broke the meat stone; 2: the other way; 0: time
	/// ran out. Winners get more exp and points than the others.
	/// </summary>
	[PunRPC]
	void EndBattle(int winTeam) {
		isEnd = true;
		if (winTeam == 1) {
			meatStatue.SetBroken();
		} else if (winTeam == 2) {
			grassStatue.SetBroken();
		}
		int point = winTeam == (TagManager.instans.MyAnimalCode < 20 ? 1 : 2) ? winPoint : losePoint;
		ObscuredPrefs.SetLong("exp" + GameManager.instans.slot, ObscuredPrefs.GetLong("exp" + GameManager.instans.slot) + point);
		ObscuredPrefs.SetLong("Point" + GameManager.instans.slot, ObscuredPrefs.GetLong("Point" + GameManager.instans.slot) + point);
	}
}
