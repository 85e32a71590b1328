/*
 * Runs one scene: Awake publishes the instance, reads the save slot, caches the chat labels and
 * shows the score or champion UI as the map flags say. Start launches three endless loops. Every 5
 * seconds the master client crowns the top killer. Every 3.1 seconds it publishes zombie, grass
 * and meat counts. Every 33 seconds each client checks players' HP. Respawn greys the camera for 8
 * seconds, then recreates the player or, in a fight scene, reports the loss and sends PvPWin.
 * BossSummon places a cinema object at a camera waypoint and tells all clients which cutscene to
 * play.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager: MonoBehaviour {
/// <summary>
/// Assigned in Awake and cleared in OnDestroy, so other scripts see null outside that span.
/// </summary>
public static GameManager instans;
public ObscuredInt slot = 0;
public bool isTeamChat;
private	GameObject chatLabels;
private	GameObject teamChatLabels;
public bool isGuiEnable = true;
public GameObject FriendListPopupObj;
public	GameObject FriendListGridObj;
public bool isScoreMap;
public bool isChampionMap;
public bool isMapChange;
	[HideInInspector]
public bool isFightScene = false;

public ObscuredBool isBossZone = false;
public ObscuredBool isMonsterZone = false;
ObscuredFloat bossReTime = 180.0f;
public ObscuredString[] bossName;
public Transform[] camWaypoint;
public Transform[] bossWaypoint;
public bool isDragonMap;
public bool isZombieDragon;
	
string bpath = "Monster/";
/// <summary>
/// Set by SummonMonster from the boss name; a name matching none of the four keeps the previous
/// index.
/// </summary>
int wayIndex=0;
void Awake() {
instans = this;
slot = ObscuredPrefs.GetInt("Slot");
chatLabels = GameObject.Find("ChatLabels");
teamChatLabels = GameObject.Find("TeamChatLabels");
// GameObject.Find returns only active objects, so ScoreObject and ChampionsGauge must start active
// or this line throws.
GameObject.Find("ScoreObject").SetActive(isScoreMap);
GameObject.Find("ChampionsGauge").SetActive(isChampionMap);

}
void OnDestroy() {
	instans = null;
}
public void Respawn() {
	StartCoroutine(DelayRespawn());
}
IEnumerator DelayRespawn() {
	DiePanel.instance.OnPanel();
	UiReset();
	AllOffUi();
	Camera.main.GetComponent<GrayscaleEffect>().enabled =true;
	yield return new WaitForSeconds(8.0f);
	UiReset();
	Camera.main.GetComponent<GrayscaleEffect>().enabled =false;
	
	// Outside fights the player is recreated only if no map change is pending; otherwise the death
	// panel stays up.
	if(!isFightScene) {
		if(!isMapChange) {
			DemoRPGMovement.instance.SendMessage("CreatePlayerObject", SendMessageOptions.DontRequireReceiver);
			DiePanel.instance.OffPanel();
		}
	}else {
		FightManager.instance.OnLose();
		PhotonView pv;
		// Any exception in the Player lookup or its RPC is swallowed, so the ZombiePlayer lookup
		// below still runs.
		try {
			pv = GameObject.FindGameObjectWithTag("Player").GetPhotonView();
			if(pv)
				pv.RPC("PvPWin", pv.owner);
			}catch {
			}
				
		pv = GameObject.FindGameObjectWithTag("ZombiePlayer").GetPhotonView();
		if(pv)
			pv.RPC("PvPWin", pv.owner);
	}
		
}
public void UiReset() {
	GameObject.Find("PlayerInfoPopup").SendMessage("OffUi", SendMessageOptions.DontRequireReceiver);
	GameObject.Find("MinimapPopup").SendMessage("SetOff", SendMessageOptions.DontRequireReceiver);
	FriendListPopup.instans.OffFriendList();
	AdManager.instance.OnAd();
}
void Start() {
	OnChatLabelView(isTeamChat);
	StartCoroutine(KingCheck());
	StartCoroutine(TribeCheck());
	StartCoroutine(HackHpCheck());
	int animalCode = ObscuredPrefs.GetInt("AnimalCode"+slot);
	UISprite us = GameObject.Find("PlayerEaterSprite").GetComponent<UISprite>();
		
		// Animal codes pick the eater icon: up to 9 gives Eater_1, 10–11 Eater_2, 12–30 Eater_0,
		// higher Eater_3. For example, 11 fails the first test and gets Eater_2.
		if(animalCode <= 9) {
			us.spriteName = "Eater_1";
		}else if(animalCode<=11) {
			us.spriteName = "Eater_2";
		}else if(animalCode<=30) {
			us.spriteName = "Eater_0";
		}else {
			us.spriteName = "Eater_3";
		}
}
public void OnZombieMonsterInstantiate() {
	// Integer Random.Range excludes the upper bound, so both picks are valid indexes, provided
	// neither array is empty.
	int ran = Random.Range(0, bossName.Length);
	int wayran =  Random.Range(0, bossWaypoint.Length);
		PhotonNetwork.InstantiateSceneObject(
				"Monster/" + (string)bossName[ran], 
				bossWaypoint[wayran].position,
				Quaternion.identity, 
				0, 
				null
			);
}
IEnumerator ZombieRespwan() {
	// Only the master client acts. It polls each second and waits 2 more seconds while a Monster
	// exists. Otherwise it waits bossReTime and summons only if none has appeared.
	while(isBossZone) {
		yield return new WaitForSeconds(1.0f);
		if(PhotonNetwork.isMasterClient) {
				if(GameObject.FindGameObjectWithTag("Monster")) {
					yield return new WaitForSeconds(2.0f);
					continue;
				}
			yield return new WaitForSeconds(bossReTime);
			if (GameObject.FindGameObjectWithTag("Monster") == null)
				BossSummon();
				
		}
	}
}
public void BossSummon() {
	if(GameObject.FindGameObjectWithTag("Monster") == null) {
		// Random.Range(0,3) gives 0–2, so ran is 1–3 (Ent, Fishman, Hydra) and camWaypoint needs
		// four entries. Dragon maps force 0, the dragon or zombie-dragon cutscene.
		int ran = Random.Range(0, 3)+1;
		if(isDragonMap) 
			ran = 0;
		
		GameObject bossObj= PhotonNetwork.InstantiateSceneObject(
				"CinemaObjInstantiate", 
				 camWaypoint[ran].position,
				Quaternion.identity, 0, null);
		if(ran == 0) {
			if(!isZombieDragon)
				bossObj.GetPhotonView().RPC("Init", PhotonTargets.All, "CinemaObj_Dragon" , camWaypoint[ran].position);
			else if(isZombieDragon)
				bossObj.GetPhotonView().RPC("Init", PhotonTargets.All, "CinemaObj_Dragon_Zombie" , camWaypoint[ran].position);
		}else if(ran == 1) {
			bossObj.GetPhotonView().RPC("Init", PhotonTargets.All, "CinemaObj_Ent" , camWaypoint[ran].position);
		}else if(ran == 2) {
			bossObj.GetPhotonView().RPC("Init", PhotonTargets.All, "CinemaObj_Fishman" , camWaypoint[ran].position);
		}else if(ran == 3) {
			bossObj.GetPhotonView().RPC("Init", PhotonTargets.All, "CinemaObj_Hydra" , camWaypoint[ran].position);
		}
	}
}
IEnumerator SummonMonster(string value) {
	if(value == "Monster Controller_Boss_Dragon")
		wayIndex = 0;
	else if(value == "Monster Controller_Boss_Ent")
		wayIndex = 1;
	else if(value == "Monster Controller_Boss_Fishman")
		wayIndex = 2;
	else if(value == "Monster Controller_Boss_Hydra")
		wayIndex = 3;
		
	// The master client spawns after half a second, and only when no MO-tagged object exists.
	if(PhotonNetwork.isMasterClient) {
		if(GameObject.FindGameObjectWithTag("MO")) {
		}else {
			yield return new WaitForSeconds(0.5f);
			PhotonNetwork.InstantiateSceneObject(
				bpath+value, 
				bossWaypoint[wayIndex].position,
				Quaternion.identity, 
				0, 
				null
			);
		}
	}
	yield return new WaitForSeconds(0.1f);
}
IEnumerator KingCheck() {
	while(true) {
		if(PhotonNetwork.isMasterClient) {
			GameObject king;
			GameObject [] pObj = GameObject.FindGameObjectsWithTag("Player");
			
			try {
				 // With no players, indexing throws and the fallback finds none, so king stays
				 // null and no SetKing true is sent.
				 king = pObj[0];
			}catch {
				king = GameObject.FindGameObjectWithTag("Player");
			}
			
			// The leader starts as the first player. A player with more kills demotes it; anyone
			// else gets SetKing false. With kills 3, 5, 2, the first is demoted, the third gets
			// false and the second is crowned. Ties keep the earlier leader.
			for (int i = 0; i<pObj.Length; i++) {
				try {
					if(king) {
						 if(king.GetComponent<PlayerStat>().killCount < pObj[i].GetComponent<PlayerStat>().killCount) {
							king.GetPhotonView().RPC("SetKing", king.GetPhotonView().owner, false);
							king = pObj[i];
						}else {
							PhotonView pv = pObj[i].GetComponent<PhotonView>();
							pv.RPC("SetKing", pv.owner, false);
						}
					}else {
						break;
					}
				}catch {
					Debug.Log ("KingError");
				}
			}
			
			try {
				if(king) {
					king.GetPhotonView().RPC("SetKing", king.GetPhotonView().owner, true);
				}
			}catch {
				Debug.Log ("KingError2");
			}
		}
		yield return new WaitForSeconds(5.0f);
	}
}
IEnumerator TribeCheck() {
	while(true) {
		if(PhotonNetwork.isMasterClient) {
			ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.room.customProperties;
			int cnt = GameObject.FindGameObjectsWithTag("Zombie").Length;
			
			 hash["ZombieCount"] = cnt;
			
			cnt = GameObject.FindGameObjectsWithTag("GrassP").Length;
			hash["GrassCount"] = cnt;
			
			cnt = GameObject.FindGameObjectsWithTag("MeatP").Length;
			hash["MeatCount"] = cnt;
			
			
			PhotonNetwork.room.SetCustomProperties(hash);
		}
		yield return new WaitForSeconds(3.1f);
	}
}
public void OnChatLabelView(bool _isTeamChat) {
	isTeamChat = _isTeamChat;
	
	chatLabels.SetActive(!isTeamChat);
	teamChatLabels.SetActive(isTeamChat);
}
public void AllOffUi() {
	GameObject.Find("PlayerInfoPopup").SendMessage("OffUi", SendMessageOptions.DontRequireReceiver);
	GameObject.Find("MinimapPopup").SendMessage("SetOff", SendMessageOptions.DontRequireReceiver);
	FriendListPopup.instans.OffFriendList();
	GameObject.Find("MainPanel").SetActive(false);
	isGuiEnable = false;
	AdManager.instance.OffAd();
	GameObject.Find("PointshopPopup").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
}
/// <summary>
/// Pausing, like a failed connection below, disconnects, disables the GUI and shows the disconnect
/// panel; resuming does nothing here.
/// </summary>
void OnApplicationPause(bool pauseStatus) {
	if(pauseStatus) {
		PhotonNetwork.Disconnect();
		isGuiEnable = false;
		DiePanel.instance.OnDisconnectPanel();
	}
}
void OnConnectionFail(DisconnectCause cause) {
		PhotonNetwork.Disconnect();
		isGuiEnable = false;
		DiePanel.instance.OnDisconnectPanel();
		
}
/// <summary>
/// isHout makes this one-shot: later calls start no second countdown, and the application quits 6
/// seconds after the first.
/// </summary>
public void OnHackDelayOut() {
	if(isHout) return;
	
	isHout = true;
	StartCoroutine(HackDelayOut());
}
private ObscuredBool isHout = false;
IEnumerator HackDelayOut() {
	yield return new WaitForSeconds(6.0f);
	Application.Quit();
}
IEnumerator HackHpCheck() {
	while(true) {
		yield return new WaitForSeconds(30.0f);
		// Players are captured before the 3-second wait, so each is asked for SendStat and then
		// checked. Any with curHP at most 0 or above 500 gets HackDie; per-player exceptions are
		// ignored.
		GameObject [] players = GameObject.FindGameObjectsWithTag("Player");
		for (int i = 0;  i< players.Length;i++) {
			try {
				PhotonView pv = players[i].GetComponent<PhotonView>();
				pv.RPC("SendStat", pv.owner);
			}catch {
				
			}
		}
		yield return new WaitForSeconds(3.0f);
		for (int i = 0;  i< players.Length;i++) {
			try {
				PlayerStat ps = players[i].GetComponent<PlayerStat>();
				if((float)ps.curHP <= 0.0f || (float)ps.curHP > 500) {
				PhotonView pv = players[i].GetComponent<PhotonView>();
				pv.RPC("HackDie", pv.owner);
				}
			}catch {
				
			}
		}
		
	}
}

}
