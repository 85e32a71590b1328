/*
 * Opens and closes the player info screen. It swaps that screen with the game UI, sets
 * GameManager's GUI flag and ads, and switches among three tabs. It also keeps a saved sound
 * on/off setting.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerInfoManager : MonoBehaviour {
public GameObject UiMainObj;
public GameObject gameUiObj;
public GameObject[] tapObjs;
public UILabel pointLabel;

int slot;

public UISprite soundButtonSprite;
AudioListener al;
bool isSoundOn = true;
void Start() {
	al= Camera.main.GetComponent<AudioListener>();
	isSoundOn = ObscuredPrefs.GetBool("isSoundOn", true);
	// Inverted because SoundOnOff flips it back, so the call applies and re-saves the stored
	// value; the default is on.
	isSoundOn = !isSoundOn;
	SoundOnOff();
}	
public void OnUi() {
	// The slot is refreshed from GameManager on each open, so the point label reads the current
	// slot's key.
	slot = GameManager.instans.slot;
	FriendListPopup.instans.OffFriendList();
	UiMainObj.SetActive(true);
	gameUiObj.SetActive(false);
	GameManager.instans.isGuiEnable = false;
	pointLabel.text= ObscuredPrefs.GetLong("Point"+slot).ToString();
	AdManager.instance.OffAd();
	OnTapInfo();
}
public void OffUi() {
	UiMainObj.SetActive(false);
	gameUiObj.SetActive(true);
	GameManager.instans.isGuiEnable = true;
	AdManager.instance.OnAd();
	
	// Exceptions, such as there being no current player object, are ignored so closing the UI
	// still completes.
	try{
		DemoRPGMovement.instance.newPlayerObject.SendMessage("ReInitStat", SendMessageOptions.DontRequireReceiver);
	}catch {
		
	}
}
public void OnUi_T() {
	OnUi();
	OnTapTrophy();
}
public void OnUi_M() {
	OnUi();
	OnTapMaster();
}
public void OnTapInfo() {
	tapObjs[0].SetActive(true);
	tapObjs[1].SetActive(false);
	tapObjs[2].SetActive(false);
}
public void OnTapTrophy() {
	tapObjs[0].SetActive(false);
	tapObjs[1].SetActive(true);
	tapObjs[2].SetActive(false);
}
public void OnTapMaster() {
	tapObjs[0].SetActive(false);
	tapObjs[1].SetActive(false);
	tapObjs[2].SetActive(true);
}

public void SoundOnOff() {
	isSoundOn = !isSoundOn;
	
	ObscuredPrefs.SetBool("isSoundOn", isSoundOn);
	
	if(isSoundOn) {
		AudioListener.volume = 1.0f;
		soundButtonSprite.spriteName = "Info_Sound_On_0";
	}else {
		AudioListener.volume = 0.0f;
		soundButtonSprite.spriteName = "Info_Sound_Off_0";
	}
}
}
