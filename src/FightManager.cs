/*
 * Joins a fight room over Photon and watches for two players. Awake reads the slot, room name and
 * host flag from saved prefs, and Start sets the user id and connects. Each connection callback
 * then creates the room when this user is the host and joins it otherwise. A coroutine checks
 * every half second until two Player-tagged or two ZombiePlayer-tagged objects exist, then hides
 * boxObj. OnWin also adds one to the saved PvP win count for the slot.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class FightManager : MonoBehaviour {
	
	public static FightManager instance;
	
	public bool isMainUser;
	public string roomName = "Null";
	private int slot;
	private float timer = 0;
	
	public bool isInPlayer = false;
	
	public GameObject winObj, loseObj, boxObj, startEffect;
	
	private void Awake()
	{
		instance = this;
		slot = ObscuredPrefs.GetInt("Slot");
		roomName = ObscuredPrefs.GetString("FightRoomName");
		isMainUser = ObscuredPrefs.GetBool("IsMain_Fight");
	}
	
	private void OnDestroy(){ instance = null;}
	
	private void Start()
	{
		AdManager.instance.OffAd();
		
		// The same device-plus-name string is used as the player id, the player name and the
		// authentication user id.
		string uniqueString = SystemInfo.deviceUniqueIdentifier+ObscuredPrefs.GetString("PlayerName"+slot);
		PhotonNetwork.player.userId = uniqueString;
		PhotonNetwork.playerName = uniqueString;
		PhotonNetwork.AuthValues = new AuthenticationValues { UserId = PhotonNetwork.playerName };
		
		PhotonNetwork.ConnectUsingSettings("FightMap");
		
		GameManager.instans.isFightScene = true;

		StartCoroutine(DelayUpdate());

	}
	bool isFightStart = false;
	IEnumerator DelayUpdate()
	{
		while(!isFightStart)
		{
			try{
			GameObject[] tempObj = GameObject.FindGameObjectsWithTag("Player");
			
			// Exactly two of one tag ends the loop; the two tags are counted separately, so one of
			// each does not.
			if(tempObj.Length == 2)
			{
				boxObj.SetActive(false);
				isFightStart = true;
			}
			else
			{
				GameObject[] tempZombieObj = GameObject.FindGameObjectsWithTag("ZombiePlayer");
				
				if(tempZombieObj.Length == 2)
				{
					boxObj.SetActive(false);
					isFightStart = true;
				}
			}
			}catch{ Debug.Log("EEEE"); }
			yield return new WaitForSeconds(.5f);
		}
	}
	
	public virtual void OnConnectedToMaster()
	{
        Debug.Log("IN : OnConnectedToMaster");   
		CheckMain();
    }
	 
	public virtual void OnJoinedLobby() {
		Debug.Log("IN : OnJoinedLobby");
		CheckMain();
	}
	
	/// <summary>
	/// A failed join calls CheckMain again, so a guest keeps retrying until the host's room exists.
	/// </summary>
	public virtual void OnPhotonJoinRoomFailed() {
        Debug.Log("IN : OnPhotonJoinRoomFailed");
		CheckMain();
    }
	
	void CheckMain()
	{
		if(isMainUser)
			PhotonNetwork.CreateRoom(roomName);
		else
			PhotonNetwork.JoinRoom(roomName);
	}

	public void OnJoinedRoom()
	{
	
	}
	
	
	public void OnWin()
	{
		winObj.SetActive(true);
		// For example, a stored count of 4 becomes 5.
		int winCount = ObscuredPrefs.GetInt("PvPWin"+slot) + 1;
		ObscuredPrefs.SetInt("PvPWin"+slot,winCount);
	}
	public void OnLose()
	{
		loseObj.SetActive(true);
	}
}
