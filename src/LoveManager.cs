/*
 * Pairs two users in a named Photon room. Awake reads the slot, room name and whether this user
 * hosts. Start connects, and each connection callback creates or joins that room, where every
 * client spawns a LoveStatObject. While two or more players are present and isInPlayer is set, the
 * master client fills a 30-second gauge that is streamed to the others, then calls OnLoveEnd
 * everywhere. OnLoveEnd saves the baby's stats, spawns the pet and opens the popup 3 seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoveManager: Photon.MonoBehaviour {
public bool isMainUser;
public UISprite gaugeSprite;
public bool isInPlayer;
public GameObject effectObj;
private	int slot;
public UILabel babyStateLabel;
float timer = 0;
public float loveGauge =0;
public string roomName = "Null";
/// <summary>
/// loveGauge counts seconds, so fill is loveGauge/30; for example, 15 seconds gives 0.5.
/// </summary>
float maxGauge = 30.0f;
public static LoveManager instance;

public ObscuredInt lv = 0;
public ObscuredInt code = 0;
public ObscuredString bName = "NoName";
public GameObject popupObj;

void Awake() {
	instance = this;
	slot = ObscuredPrefs.GetInt("Slot");
	roomName = ObscuredPrefs.GetString("LoveRoomName");
	isMainUser = ObscuredPrefs.GetBool("IsMain_Love");
	gaugeSprite = GameObject.Find("LoveGaugeSprite").GetComponent<UISprite>();
	effectObj = GameObject.Find("BabyWayEffectManager");
	effectObj.SetActive(false);
}
void OnDestroy() {
	instance = null;
}
void Start() {
	AdManager.instance.OffAd();
	// The device id plus the saved name serves as user id, player name and auth id.
	string name =  SystemInfo.deviceUniqueIdentifier +ObscuredPrefs.GetString("PlayerName"+slot);
	PhotonNetwork.player.userId = name;
	PhotonNetwork.playerName = name;
	PhotonNetwork.AuthValues = new AuthenticationValues { UserId = PhotonNetwork.playerName };
	PhotonNetwork.ConnectUsingSettings("LoveMap");
	
}
void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
	    
	
	// The view's owner writes the fill each tick and the others apply it, so every gauge mirrors
	// the owner's.
	if(stream.isWriting) {
		stream.SendNext(gaugeSprite.fillAmount);
	}else {
		gaugeSprite.fillAmount = (float)stream.ReceiveNext();
	}
}
bool isEnd;
void Update() {

	// The timer is never reset here. After 60 seconds alone, OnClick is sent to LovePopup every
	// frame while fewer than two players remain.
	if(PhotonNetwork.playerList.Length < 2) {
		timer += Time.deltaTime;
		if(timer >= 60.0f) {
			GameObject.Find("LovePopup").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	// An ownerless view is claimed by the master client, which keeps the gauge serialized.
	if(photonView.owner == null) {
		if(PhotonNetwork.isMasterClient) {
			photonView.TransferOwnership(PhotonNetwork.masterClient);
		}
	}
	if(PhotonNetwork.isMasterClient && isInPlayer && PhotonNetwork.playerList.Length >= 2 && !isEnd) {
		loveGauge += Time.deltaTime;
		gaugeSprite.fillAmount = loveGauge/maxGauge;
		
		if(loveGauge >= maxGauge) {
			isEnd = true;
			GameObject.Find("LovePlayerInCheck").GetPhotonView().RPC("OnLoveEnd", PhotonTargets.All);
		}
	}
}

	[PunRPC]
public void OnLoveEnd() {
	SetBabyStat();
	DemoRPGMovement.instance.CreatePetObject();
	Instantiate(Resources.Load("Effect/BabyCreateEffect"), DemoRPGMovement.instance.petObj.transform.position, Quaternion.identity);
	isEnd = true;
	// The count is stored only while below 100000, so it stops at 99999.
	int cCnt = ObscuredPrefs.GetInt("BabyCount"+slot);
	cCnt++;
	
	if(cCnt < 100000) ObscuredPrefs.SetInt("BabyCount"+slot, cCnt);
	
	
	StartCoroutine(DelayEnd());
}
IEnumerator DelayEnd() {
	yield return new WaitForSeconds(3.0f);
	popupObj.SetActive(true);
}

public void SetBabyStat() {
	
	GameObject [] statList = GameObject.FindGameObjectsWithTag("BabyStat");
	// Only the first two BabyStat objects are read. The one this client does not own supplies the
	// partner's code and name, and both levels are summed.
	if(statList.Length < 2) return;
		
	
	int sum = 0;
	for(int i=0; i<2; i++) {
		if(!statList[i].GetComponent<PhotonView>().isMine) {
			code =  statList[i].GetComponent<LoveStatObject>().code;
			bName = statList[i].GetComponent<LoveStatObject>().playerName;
		}
		sum += statList[i].GetComponent<LoveStatObject>().level;
	}
	// Integer division: levels 30 and 50 sum to 80, and 80/2/10 = 4, so Range(1,5) picks 1–4. A
	// sum under 20 gives Range(1,1), which returns 1.
	lv = Random.Range(1, sum/2/10+1);
	
	ObscuredPrefs.SetInt("MapSelectIndex" + GameManager.instans.slot, ObscuredPrefs.GetInt("MapIndex"+GameManager.instans.slot));
	
	// Rolls 0, 1 or 2 (3 in 90) store 150+ran; any other roll stores the partner's code plus 100.
	int ran = Random.Range(0, 90);
	if(ran <= 2) {
		ObscuredPrefs.SetInt("Baby"+slot, 150+ran);
	}else {
		ObscuredPrefs.SetInt("Baby"+slot, code+100);
	}
		
	ObscuredPrefs.SetString("BabyName"+slot, bName);
	ObscuredPrefs.SetInt("BabyRank"+slot, lv);
	ObscuredPrefs.SetString("babyEatTime"+slot, System.DateTime.Now.ToString());
	ObscuredPrefs.SetBool("babyDie"+slot, false);
	
		isEnd = true;
		
		 if(Application.systemLanguage == SystemLanguage.Korean) {
		babyStateLabel.text = "축하드립니다. 새끼 탄생\n당신의 새끼는 체력상승 효과를 제공합니다. 새끼 능력";
		}else if(Application.systemLanguage == SystemLanguage.Russian) {
		babyStateLabel.text = "Поздравления. Рождение детеныша.\nТвой детеныш обеспечивает тебе здоровье. Способность детеныша";
		}else if(Application.systemLanguage == SystemLanguage.German) {
		babyStateLabel.text = "Herzlichen Glückwunsch. Baby Geburt.\nIhr Baby wird dir bessere Gesundheit geben. Baby Fähigkeit";
		}else if(Application.systemLanguage == SystemLanguage.Spanish) {
		babyStateLabel.text = "Felicidades. Nacimiento de bebé.\nTu bebé te provee de una mejora de salud. Habilidad del bebé";
		}else if(Application.systemLanguage == SystemLanguage.Italian) {
		babyStateLabel.text = "Congratulazioni, è nato un nuovo piccolo\nIl tuo piccolo ti fornisce più salute. Abilità bambino";
		}else if(Application.systemLanguage == SystemLanguage.Japanese) {
		babyStateLabel.text = "おめでとうございます。 赤ちゃんの誕生。\nあなたの赤ちゃんはあなたのための健康バフを提供しています。 赤ちゃんの能力";
		}else if(Application.systemLanguage == SystemLanguage.Turkish) {
		babyStateLabel.text = "Tebrikler. Yavrunuz doğdu.\nYavrunuz size sağlık sağlar. Mevcut bebek";
		}else {
		babyStateLabel.text = "Congratulations. Baby birth.\nYour baby provide health buff for you. Baby ability";
		}
		   
		babyStateLabel.text += "\n["+lv+"]";
	
}
public virtual void OnConnectedToMaster(){
	Debug.Log("IN : OnConnectedToMaster");
	CheckMain();
}
public virtual void OnJoinedLobby(){
	Debug.Log("IN : OnJoinedLobby");
	CheckMain();
}
public virtual void OnPhotonJoinRoomFailed(){
	Debug.Log("IN : OnPhotonJoinRoomFailed");
	CheckMain();
}
/// <summary>
/// The host creates the room and the other user joins it; a failed join retries at once through the
/// same callbacks.
/// </summary>
void CheckMain() {
	if(isMainUser) {
		PhotonNetwork.CreateRoom(roomName);
	}else {
		PhotonNetwork.JoinRoom(roomName);
	}
}
public void OnJoinedRoom() {
	PhotonNetwork.Instantiate("LoveStatObject", Vector3.zero, Quaternion.identity, 0);
	effectObj.SetActive(true);
}

}
