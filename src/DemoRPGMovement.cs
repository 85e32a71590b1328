/*
 * Spawns the local player's character over Photon once a room is joined, then does the same for an
 * optional pet and a friend object, and points both camera components at the player. The character
 * prefab comes from the saved animal code and sex, the pet from the saved baby code, and the
 * friend object from the animal code's range. newPlayerObject, petObj and camObj are shared by
 * every later call. The chat methods forward messages to the player, the camera methods retarget
 * the camera, and OnZombieUp and OnPlayerToBoss replace the player with a new prefab at the same
 * spot. CreatePlayerObject has to run before CreatePetObject and OnJoinChat, because both read
 * newPlayerObject.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DemoRPGMovement : MonoBehaviour {
	public GameObject camObj;
	public bool isSpecialZone;
	public Transform[] respawnPoss;
	public Transform[] zombieRespawnPoss;
	public Transform spRespawnPos; 
	public GameObject newPlayerObject, friendObject;

	/// <summary>
	/// Set in Awake and set back to null in OnDestroy, so other scripts reach this component
	/// through it only while it is alive.
	/// </summary>
	public static DemoRPGMovement instance;
	public bool isNoBabyZone;
	/// <summary>
	/// Read per save slot in OnJoinedRoom; for species with two prefabs, 0 picks the _M one and any
	/// other value picks the _W one.
	/// </summary>
	private int sex;
	/// <summary>
	/// Filled by DieObjectInstaniate; the next CreatePlayerObject asks it to destroy itself before
	/// spawning again.
	/// </summary>
	private GameObject dieObj;
	/// <summary>
	/// Stays null until CreatePetObject spawns a pet; CreatePlayerObject moves it to each new spawn
	/// point and OnCamBabyTarget reads its transform.
	/// </summary>
	public GameObject petObj;
	public int TestPet = 0;
	private string lastTime;
	private DateTime lastDateTime;

	
	[HideInInspector]
	public bool isUpZombie = false;

	/// <summary>
	/// Passed to every player object this class spawns through the SetExpDist message.
	/// </summary>
	public float expDist = 30;
 	
	/// <summary>
	/// The switch in CreatePlayerObject has no default, so a code with no case, such as 15, keeps
	/// whatever name is stored here (at first the wolf prefab).
	/// </summary>
	public string PlayerAnimalName = "Character Controller_Wolf";
	
	private void Awake() { instance = this; }
	
	/// <summary>
	/// Photon room-join callback. The player has to be spawned before the pet and before
	/// OnJoinChat, because both read newPlayerObject.
	/// </summary>
	public void OnJoinedRoom()
	{
		RoomVisibleManager.instance.SetStart();
		
		PhotonNetwork.playerName = SystemInfo.deviceUniqueIdentifier; 
		
		sex = ObscuredPrefs.GetInt("PlayerSex"+GameManager.instans.slot);
		
		CreatePlayerObject();
		CreatePetObject();

		// Splits codes into three bands: below 20, 20 to 89, and 90 and up. For example, 5 gets
		// the Grass object, 25 gets Meat and 99 gets Zombie.
		if(TagManager.instans.MyAnimalCode < 20)
			friendObject = PhotonNetwork.Instantiate("FriendPhotonObject_Grass",Vector3.zero,Quaternion.identity,0);
		else if(TagManager.instans.MyAnimalCode < 90)
			friendObject = PhotonNetwork.Instantiate("FriendPhotonObject_Meat",Vector3.zero,Quaternion.identity,0);
		else
			friendObject = PhotonNetwork.Instantiate("FriendPhotonObject_Zombie",Vector3.zero,Quaternion.identity,0);

		OnJoinChat();
		// SendMessageOptions.DontRequireReceiver lets the call pass when no component on the panel
		// handles OffPanel.
		GameObject.Find("LoadingPanel").SendMessage("OffPanel", SendMessageOptions.DontRequireReceiver);
		AdManager.instance.OnAd();
	}
	
	private void OnDestroy(){ instance = null;}

	/// <summary>
	/// Returns at once while a player object exists; Unity's null check also counts a destroyed
	/// object as null, so a respawn is possible once the old player is destroyed.
	/// </summary>
	private void CreatePlayerObject()
	{
		 if(newPlayerObject!=null) 
		{
			return;
		}
		// Removes the corpse left by the previous death before the new body appears.
		if(dieObj)dieObj.SendMessage("DestroyDieObject",SendMessageOptions.DontRequireReceiver);
 
		Transform pos;
		// Random.Range with int arguments excludes the upper bound, so with three points the index
		// is 0, 1 or 2. Special zones always use the single spRespawnPos.
		if(!isSpecialZone)
		{
			if(TagManager.instans.isZombiePlayer)
				pos = zombieRespawnPoss[UnityEngine.Random.Range(0, zombieRespawnPoss.Length)];
			else
				pos = respawnPoss[UnityEngine.Random.Range(0, respawnPoss.Length)];
		}
		else
			pos = spRespawnPos;
		 
			
		// Maps the saved code to a prefab name under Players/; codes 1, 7, 10 and 21 also branch
		// on sex.
		switch(TagManager.instans.MyAnimalCode)
		{	
			case 0:
				PlayerAnimalName = "Character Controller_Rhino";
				break;
			case 1:
				if(sex == 0) PlayerAnimalName = "Character Controller_Moose_M";
				else PlayerAnimalName = "Character Controller_Moose_W";
				break;
			case 2:
				PlayerAnimalName = "Character Controller_Gorilla";
				break;
			case 3:
				PlayerAnimalName = "Character Controller_Elephant";
				break;
			case 4:
				PlayerAnimalName = "Character Controller_Buffalo";
				break;
			case 5:
				PlayerAnimalName = "Character Controller_Giraffe";
				break;
			case 6:
				PlayerAnimalName = "Character Controller_Camel";
				break;
			case 7:
				if(sex == 0) PlayerAnimalName = "Character Controller_Deer_M";
				else PlayerAnimalName = "Character Controller_Deer_W";
				break;
			case 8:
				PlayerAnimalName = "Character Controller_Zebra";
				break;
			case 9:
				PlayerAnimalName = "Character Controller_Gazelle";
				break;
			case 10:
				if(sex == 0) PlayerAnimalName = "Character Controller_Boar_M";
				else PlayerAnimalName = "Character Controller_Boar_W";
				break;
			case 11:
				PlayerAnimalName = "Character Controller_Hippo";
				break;
			case 20:
				PlayerAnimalName = "Character Controller_Bear";
				break;
			case 21:
				if(sex == 0) PlayerAnimalName = "Character Controller_Lion_M";
				else PlayerAnimalName = "Character Controller_Lion_W";
				break;
			case 22:
				PlayerAnimalName = "Character Controller_Cheetah";
				break;
			case 23:
				PlayerAnimalName = "Character Controller_Tiger";
				break;
			case 24:
				PlayerAnimalName = "Character Controller_Fox";
				break;
			case 25:
				PlayerAnimalName = "Character Controller_Wolf";
				break;
			case 26:
				PlayerAnimalName = "Character Controller_Hyena";
				break;
			case 27:
				PlayerAnimalName = "Character Controller_Crocodile";
				break;
			case 99:
				PlayerAnimalName = "Character Controller_Zombie_A";
				break;
			case 100:
				PlayerAnimalName = "Character Controller_Zombie_B";
				break;
		}
		
		
		// PUN's Instantiate loads the prefab by Resources path and creates it for every client in
		// the room.
		newPlayerObject = PhotonNetwork.Instantiate(("Players/" + PlayerAnimalName), pos.position, pos.rotation, 0);
		
		newPlayerObject.SendMessage("SetExpDist",expDist,SendMessageOptions.DontRequireReceiver);
		
		// Keeps an existing pet next to the player after a respawn.
		if(petObj)
		petObj.transform.position = newPlayerObject.transform.position;
		
		// Both camera components get the spawn point's yaw as the origin rotation and a fixed
		// pitch of 35.
		camObj.GetComponent<MobileSimpleRpgCamera>().Set_originRotation(new Vector2(pos.rotation.eulerAngles.y, 35));
		camObj.GetComponent<SimpleRpgCamera>().Set_originRotation(new Vector2(pos.rotation.eulerAngles.y, 35));
        
		// Sets the camera's world position to the negated unit forward vector of the player, one
		// unit from the world origin; the camera components then follow the target set next.
		camObj.transform.position = - newPlayerObject.transform.forward;
		camObj.GetComponent<SimpleRpgCamera>().target = newPlayerObject.transform;
		camObj.GetComponent<MobileSimpleRpgCamera>().target = newPlayerObject.transform;
		
		// Cleared here and set by OnZombieUp, so it only holds true for the upgraded zombie body.
		isUpZombie = false;
	}
	/// <summary>
	/// Keeps the spawned object in dieObj, so that the next CreatePlayerObject can remove it.
	/// </summary>
	private void DieObjectInstaniate(Vector3 pos)
	{
		dieObj = PhotonNetwork.Instantiate("DieObject",pos,Quaternion.identity,0);
	}
	
	/// <summary>
	/// camDist and camOffset are what OnCamPlayerTarget restores; isCamPlayer records whether the
	/// camera follows the player or the pet.
	/// </summary>
	public Vector2 camDist = Vector2.zero;
	public float camOffset = 2f;
	public bool isCamPlayer = true;
	/// <summary>
	/// Returns without a pet in a no-baby zone, for a code below 100, or once the pet has gone
	/// unfed for a day. Any spawned pet is placed at newPlayerObject, so that object must already
	/// exist.
	/// </summary>
	public void CreatePetObject()
	{
		if(isNoBabyZone)
		{
			Debug.Log("NoBabyZone");
			return;
		}
		
		int babyCode = ObscuredPrefs.GetInt("Baby"+GameManager.instans.slot);
		
		if(babyCode < 100) return;
		
		string eatTime = ObscuredPrefs.GetString("babyEatTime"+GameManager.instans.slot);
		
        // An empty saved time means no feeding has been recorded, so the age check is skipped.
        if (eatTime != String.Empty)
		{   
		    lastTime = eatTime;
		    lastDateTime = DateTime.Parse(lastTime);
			// Ticks are 100 ns units, so dividing by 10^7 gives seconds, and 86400 seconds is 24
			// hours. For example, a last feed 25 hours ago gives 90000 seconds, which marks
			// babyDie and returns with no pet.
			double passedTime = (System.DateTime.Now.Ticks - lastDateTime.Ticks) / 10000000f;
			if(passedTime >= 86400)
			{
				ObscuredPrefs.SetBool("babyDie"+GameManager.instans.slot, true);
				return;
			}
		}
			
		
		string PetPhotonPath = "Pet/";
		
		// Codes 100 to 119 use the first switch and everything else the second; a code with no
		// case, such as 130, spawns nothing and leaves petObj as it was.
		if(babyCode < 120)
		switch(babyCode)
		{
					case 100:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Rhino",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 101:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Moose",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 102:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Gorilla",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 103:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Elephant",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 104:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Buffalo",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 105:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Giraffe",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 106:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Camel",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 107:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Deer",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 108:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Zebra",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 109:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Gazelle",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 110:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Boar",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
					case 111:
						petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Hippo",newPlayerObject.transform.position,Quaternion.identity,0);
						break;
			
		}
		else
		switch(babyCode)
		{
			case 120:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Bear",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 121:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Lion",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 122:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Cheetah",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 123:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Tiger",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 124:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Fox",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 125:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Wolf",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 126:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Hyena",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 127:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Crocodile",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 150:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Raccoon",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 151:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Rabbit",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
			case 152:
				petObj = PhotonNetwork.Instantiate(PetPhotonPath + "PetController_Skunk",newPlayerObject.transform.position,Quaternion.identity,0);
				break;
		}
	}
	
	public void OnChatToPlayer(string text)
	{
		// Forwards chat text to the player object, which must already exist.
		newPlayerObject.SendMessage("OnChat",text, SendMessageOptions.DontRequireReceiver);
	}

	public void OnJoinChat()
	{
		newPlayerObject.SendMessage("OnSystemChat", SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// These SendMessage calls pass no options, so Unity logs an error if camObj has no receiver
	/// for a message.
	/// </summary>
	public void OnCamPlayerTarget()
	{
		isCamPlayer = true;
		camObj.SendMessage("Set_Camera_Target",newPlayerObject.transform);
		camObj.SendMessage("Set_Distance",camDist);
		camObj.SendMessage("SetTargetOffsetY",camOffset);
	}
	/// <summary>
	/// Uses a fixed distance of (3, 7) and an offset of 1 instead of the player's settings; petObj
	/// must be non-null.
	/// </summary>
	public void OnCamBabyTarget()
	{
		isCamPlayer = false;
		camObj.SendMessage("Set_Camera_Target",petObj.transform);
		camObj.SendMessage("Set_Distance",new Vector2(3, 7));
		camObj.SendMessage("SetTargetOffsetY",1);
	}

	/// <summary>
	/// Replaces the current body with the upgraded zombie prefab at the same position and rotation.
	/// The old object gets OnZombieUp before its reference is overwritten.
	/// </summary>
	public void OnZombieUp()
	{
		isUpZombie = true;
		GameManager.instans.UiReset();
		Vector3 pos = newPlayerObject.transform.position;
		Quaternion rot = newPlayerObject.transform.rotation;
		newPlayerObject.SendMessage("OnZombieUp", SendMessageOptions.DontRequireReceiver);
		
		// Code 99 takes the A prefab; any other code takes B.
		if(TagManager.instans.MyAnimalCode == 99)
			newPlayerObject = PhotonNetwork.Instantiate("Players/Character Controller_Zombie_A_Up",pos,rot,0);
		else
			newPlayerObject = PhotonNetwork.Instantiate("Players/Character Controller_Zombie_B_Up",pos,rot,0);
		
		newPlayerObject.SendMessage("SetExpDist",expDist,SendMessageOptions.DontRequireReceiver);
		
		// Only the follow target changes here; unlike CreatePlayerObject, the origin rotation is
		// left as it was.
		camObj.GetComponent<SimpleRpgCamera>().target = newPlayerObject.transform;
		camObj.GetComponent<MobileSimpleRpgCamera>().target = newPlayerObject.transform;
	}
	
	/// <summary>
	/// Acts only when animCode matches the local animal code and a player exists. Kill codes 120,
	/// 121 and 122 each pick a boss prefab; with any other kill code, the old object gets
	/// OnZombieUp and SetExpDist and stays the player.
	/// </summary>
	public void OnPlayerToBoss(int animCode, int killCode)
	{
		if(TagManager.instans.MyAnimalCode == animCode && newPlayerObject != null)
		{
			GameManager.instans.UiReset();
			Vector3 pos = newPlayerObject.transform.position;
			Quaternion rot = newPlayerObject.transform.rotation;
			newPlayerObject.SendMessage("OnZombieUp", SendMessageOptions.DontRequireReceiver);
			
			if(killCode == 120)
				newPlayerObject = PhotonNetwork.Instantiate("Players/Character Controller_Ent",pos,rot,0);
			else if(killCode == 121)
				newPlayerObject = PhotonNetwork.Instantiate("Players/Character Controller_Fishman",pos,rot,0);
			else if(killCode == 122)
				newPlayerObject = PhotonNetwork.Instantiate("Players/Character Controller_Hydra",pos,rot,0);
			
			newPlayerObject.SendMessage("SetExpDist",expDist,SendMessageOptions.DontRequireReceiver);
			
			camObj.GetComponent<SimpleRpgCamera>().target = newPlayerObject.transform;
			camObj.GetComponent<MobileSimpleRpgCamera>().target = newPlayerObject.transform;
		}
	}
}
