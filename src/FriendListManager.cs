/*
 * Builds the friend list from saved '/'-separated code and name strings, then tries each
 * SceneNames entry in turn to find which friends are in a room there. The FindFriend coroutine
 * connects with a version string built from the entry, waits for the lobby, asks for friends and
 * disconnects before moving on. Each frame in a lobby, Update reads PhotonNetwork.Friends, records
 * the server index and room of newly seen friends, and sets isFEnd so the coroutine can advance.
 * OnGoButton loads the recorded scene for a chosen friend.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendListManager : Photon.MonoBehaviour {
    
	public static FriendListManager instance;
	
	public int TestNum = 9;
	public int total;
	public string[] SceneNames;

	public string[] mapNames;

	public string[] roomNames;

	public string[] friendListOfSomeCommunity;
	public string[] friendListOfSomeCommunity_Name;

	public Rect GuiRect;
	public int slot;

	public UILabel countLabel;
	public UILabel loadingLabel;
	public UISprite loadingSprite;
	public UIScrollView sv;
	int tempCn = 0;
	float timer;
	
	public float ver = 0;
	
	public bool isFEnd;
	public bool isFiStart;
	private bool isFinal = false;

	public bool isOnLobby;
	
	/// <summary>
	/// Parallel to the saved friend codes: index i holds the SceneNames index and the seen flag for
	/// friend i; FetchFriendsFromCommunity sizes both arrays.
	/// </summary>
	public int[] tempFriendSevers;
	public bool[] isTempFriendOns;
	
	private IEnumerator findFriendRoutine;
	
	private void Awake() {
		ver = ObscuredPrefs.GetFloat("GameVersion_");
		instance = this;
		slot = ObscuredPrefs.GetInt("Slot");
	}
	
	private void OnDestroy(){ instance = null;}
	
	private void Start() {
		PhotonNetwork.playerName = SystemInfo.deviceUniqueIdentifier;
		
    	friendListOfSomeCommunity = FetchFriendsFromCommunity();
		friendListOfSomeCommunity_Name = FetchFriendsFromCommunityName();

		GuiRect = new Rect(Screen.width/4, 80f, Screen.width/2, Screen.height - 100);

		// Splitting an empty string gives one empty entry, which is how "no saved friends" shows
		// up here.
		if(friendListOfSomeCommunity.Length == 1 && friendListOfSomeCommunity[0] == string.Empty)
		{
		}
		else
		{
			for (int i = 0; i < friendListOfSomeCommunity.Length; i++)
			{
				GameObject temp = (GameObject) Instantiate(Resources.Load("FriendItem"), Vector3.zero, Quaternion.identity);
				
				// Names are read at the same index as codes, so both saved strings need the same
				// number of entries.
				temp.GetComponent<FriendListItem>().Init(friendListOfSomeCommunity_Name[i], i, friendListOfSomeCommunity[i]);
				
			}
		}
		sv.GetComponentInChildren<UIGrid>().Reposition();
		sv.ResetPosition();
		findFriendRoutine = FindFriend();
        StartCoroutine(findFriendRoutine);
    }
	void Update ()
	{
		 // Index i pairs each FriendInfo with the i-th saved friend, which relies on Friends
		 // keeping the order of the list passed to FindFriends.
		 if (isOnLobby && PhotonNetwork.Friends != null)
		 {
			int i = 0;
			foreach (FriendInfo friend in PhotonNetwork.Friends)
			{
			  // Only the first server where a friend is seen in a room is recorded; later servers
			  // do not overwrite it.
			  if(!isTempFriendOns[i] && friend.IsInRoom)
			  {
				tempFriendSevers[i] = tempCn;
				isTempFriendOns[i] = true;
				roomNames[i] = friend.Room;
			  }
			  i++;
			}
			isFEnd = true;
		  }
		if(isFinal)
		{
			loadingSprite.fillAmount = 1;
		}
		else if(((float)tempCn/(float)SceneNames.Length) > loadingSprite.fillAmount)
			loadingSprite.fillAmount += Time.deltaTime/25f;
		else
			loadingSprite.fillAmount = ((float)tempCn/(float)SceneNames.Length);
	
		 if(Input.GetKeyDown(KeyCode.Escape))
	        Application.Quit();
	}
	 
	
	IEnumerator FindFriend ()
    {
		
		yield return new WaitForSeconds(2.0f);
	    PhotonNetwork.FindFriends(friendListOfSomeCommunity);
		
		yield return new WaitForSeconds(2.0f);
		
	    PhotonNetwork.Disconnect();
		
		yield return new WaitForSeconds(1.5f);
		
		int connectNum = 0;
		while(true)
		{
		    isOnLobby = false;
			isFiStart = false;
		    // For example, entry "Map1", version 1.5 and saved ints 0 and 1 give "Map11.5h0i1".
		    // Photon keeps clients with different version strings apart.
		    string version = SceneNames[connectNum]+ver.ToString()+"h"+ObscuredPrefs.GetInt("Heck").ToString()+"i"+ObscuredPrefs.GetInt("IS_IOS_IN").ToString();
		    PhotonNetwork.ConnectUsingSettings(version);	
			
			while(true)
			{
				yield return new WaitForSeconds(.02f);
				// A pause disconnects (OnApplicationPause); after it the same server is connected again.
				if(!isOnLobby && PhotonNetwork.connectionState == ConnectionState.Disconnected)
					PhotonNetwork.ConnectUsingSettings(version);
				// isFiStart makes the lobby label update and the FindFriends request happen once
				// per lobby join.
				if(isOnLobby && !isFiStart)
				{
					isFiStart = true;
					
					Debug.Log("InSever : " + SceneNames[connectNum]);
						tempCn = connectNum;
						
						loadingLabel.text = "Check : " + mapNames[connectNum];
						
						PhotonNetwork.FindFriends(friendListOfSomeCommunity);
				}
				
				if(isFEnd) break;
			}
			
			yield return new WaitForSeconds(.5f);
			// Player-tagged objects get SetCheck after each server and FinalCheck once all servers
			// are done.
			GameObject[] temps = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject temp in temps)
				temp.SendMessage("SetCheck", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(.5f);
			
			PhotonNetwork.Disconnect();
			connectNum++;
			isOnLobby = false;
			isFEnd = false;
			
			yield return new WaitForSeconds(.5f);
			
			// connectNum has already moved on, so the loop stops after the last SceneNames entry.
			if(SceneNames.Length <= connectNum) break;
			
			yield return new WaitForSeconds(.5f);
			
			
		}
		GameObject[] temps2 = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject temp in temps2)
			temp.SendMessage("FinalCheck", SendMessageOptions.DontRequireReceiver);
			
		isFinal = true;
		loadingSprite.fillAmount = 1;
			
		Debug.Log("FindEnd");
		
	}

	/// <summary>
	/// Photon lobby callback. total adds the in-room player count on every lobby join, so it sums
	/// over the servers visited, and a reconnect adds again.
	/// </summary>
	void OnJoinedLobby()
	{
		isOnLobby = true;
		
		Debug.Log("===============OnJoinedLobby");
		
		Debug.Log("PhotonNetwork.countOfPlayers: " + PhotonNetwork.countOfPlayers);
		Debug.Log("PhotonNetwork.countOfPlayersInRooms: " + PhotonNetwork.countOfPlayersInRooms);
		total += PhotonNetwork.countOfPlayersInRooms;
		
		countLabel.text = total.ToString();
	}
	
	public string[] FetchFriendsFromCommunity()
	{			
		string[] tempCodeArray;
		
		tempCodeArray = ObscuredPrefs.GetString("Friends_Code"+slot).Split('/');
		
		tempFriendSevers = new int[tempCodeArray.Length];
		isTempFriendOns = new bool[tempCodeArray.Length];
		
		roomNames = new string[tempCodeArray.Length];

		return tempCodeArray;
		
    }
	
	public string[] FetchFriendsFromCommunityName()
	{
		string[] tempNameArray;
		
		tempNameArray = ObscuredPrefs.GetString("Friends_Name"+slot).Split('/');
		return tempNameArray;
    }
	
    public void OnUpdatedFriendList()
	{
	}
	
	public void AddFriend(string AddCode, string AddName)
	{
		// The list holds at most 20; a full list ignores the add.
		if(ObscuredPrefs.GetInt("Friends_Count"+slot) >= 20)
			return;

			ObscuredPrefs.SetInt("Friends_Count"+slot, ObscuredPrefs.GetInt("Friends_Count"+slot)+1);
			if(ObscuredPrefs.GetString("Friends_Code"+slot) != string.Empty)
			{
				// New entries go in front, so both strings are newest-first and codes and names
				// keep matching positions.
				ObscuredPrefs.SetString("Friends_Code"+slot, AddCode + "/" + ObscuredPrefs.GetString("Friends_Code"+slot));
				ObscuredPrefs.SetString("Friends_Name"+slot, AddName + "/" + ObscuredPrefs.GetString("Friends_Name"+slot));
			}
			else
			{
			    ObscuredPrefs.SetString("Friends_Code"+slot, AddCode);
				ObscuredPrefs.SetString("Friends_Name"+slot, AddName);
			}
		
			Debug.Log(ObscuredPrefs.GetString("Friends_Code"+slot));

	}
	
	/// <summary>
	/// Keeps every entry whose code differs from deleteCode and rebuilds both strings. For example,
	/// "a/b/c" with "b" becomes "a/c" and the count becomes 2.
	/// </summary>
	public void DelFriend(string deleteCode)
	{
		string[] tempOriginalCodes = ObscuredPrefs.GetString("Friends_Code"+slot).Split('/');
		string[] tempOriginalNames = ObscuredPrefs.GetString("Friends_Name"+slot).Split('/');
		
		string tempFinalCodes = string.Empty;
		string tempFinalNames = string.Empty;
		// Every entry matching deleteCode is removed; the count below is what remains.
		for(int i = 0; i < tempOriginalCodes.Length; i++)
		{
			if(tempOriginalCodes[i] != deleteCode)
			{
				if(tempFinalCodes != string.Empty)
				{
					tempFinalCodes += "/" + tempOriginalCodes[i];
					tempFinalNames += "/" + tempOriginalNames[i];
				}
				else
				{
					if(deleteCode != string.Empty)
					{
					    tempFinalCodes =  tempOriginalCodes[i];
						tempFinalNames = tempOriginalNames[i];
					}
				}
			}
		}
		ObscuredPrefs.SetInt("Friends_Count"+slot, tempFinalCodes == string.Empty ? 0 : tempFinalCodes.Split('/').Length);
		Debug.Log("Final : " + tempFinalCodes);
		ObscuredPrefs.SetString("Friends_Code"+slot,tempFinalCodes);
		ObscuredPrefs.SetString("Friends_Name"+slot,tempFinalNames);
		
	}
	
	/// <summary>
	/// Stops the search and disconnects, saves the friend's room name under INROOMNAME for the next
	/// scene, waits one second, then loads the scene for the server where that friend was found. A
	/// friend never seen keeps index 0.
	/// </summary>
	public IEnumerator OnGoButton(int inIndex)
	{
		Debug.Log("isOnLobby ? " + isOnLobby + " : " + inIndex);
		if(findFriendRoutine != null)
			StopCoroutine(findFriendRoutine);


		PhotonNetwork.Disconnect();
		isOnLobby = false;

		int tempSever = tempFriendSevers[inIndex];
		
		ObscuredPrefs.SetString("INROOMNAME",roomNames[inIndex]);
		
		
		yield return new WaitForSeconds(1f);
		
		Application.LoadLevel(SceneNames[tempSever]);
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Only entering a pause disconnects; resuming does nothing here.
		if(pauseStatus)
		{
			if(PhotonNetwork.connectionState != ConnectionState.Disconnected)
			PhotonNetwork.Disconnect();
		}
	}
}
