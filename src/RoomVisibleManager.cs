/*
 * Keeps a room timer and the monster and boss spawn countdowns on the Photon master client, and
 * streams them to the other clients. The master advances the timer every frame. Whenever the timer
 * passes a whole hour with no "Monster"-tagged object present, it asks GameManager for a zombie
 * monster. In a boss zone it summons a boss once a countdown runs out while no monster is found.
 * The room is hidden once the written timer reaches 86400 seconds.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RoomVisibleManager : Photon.MonoBehaviour 
{
	private bool isStart;
	
	public static RoomVisibleManager instance;
	
	public ObscuredFloat timer = 0.0f;
	public ObscuredInt monIndex = 0;
	
	private ObscuredFloat bossReTime = 180;
	
	public bool isHeck;
	public GameObject heckUser;
	
	private float bossColl = 15.0f;
	private float findColl = 5.0f;
	private bool isCheck = true;
	
	public bool isBossZone;
	
	void Awake()
	{
		instance = this;
	}
	
	public void SetStart()
	{
		isStart = true;
	}
	
	void Update()
	{
		// In the frame the master takes ownership of an unowned view, the else branch is skipped,
		// so the timer does not advance in that frame.
		if(isStart && PhotonNetwork.isMasterClient && photonView.owner == null)
		{
			photonView.TransferOwnership(PhotonNetwork.masterClient);
		}
		else if(PhotonNetwork.isMasterClient)
		{
			timer += Time.deltaTime;
			
			// bossColl counts down only while the last search found no monster. Finding one resets
			// it to bossReTime, which is 180.
			if(!isCheck)
			{
				bossColl -= Time.deltaTime;
			}
			
			findColl -= Time.deltaTime;
			
			MonCheck();
			if(isBossZone)
			{
				// findColl is not reset here, so once 5 seconds have passed the tag search repeats
				// every frame.
				if(findColl <= 0.0f)
				{
					if(GameObject.FindGameObjectWithTag("Monster"))
					{
						isCheck = true;
						bossColl = bossReTime;
					}
					else
					{
						isCheck = false;
					}
				}
				
				if(bossColl <= 0.0f)
				{
					bossColl = bossReTime;
					GameManager.instans.BossSummon();
				}
			}
		}
		
		// Runs on any client, not only the master. It sends SetNoHeck once to the owner of
		// heckUser's view, then clears the flag whether or not heckUser exists.
		if(isHeck)
		{
			if(heckUser)
			{
				heckUser.GetPhotonView().RPC("SetNoHeck", heckUser.GetPhotonView().owner);
			}
			isHeck = false;
		}
	}
	
	void MonCheck()
	{
		if(!GameManager.instans.isMonsterZone)
		{
			return;	
		}
		
		// monIndex starts at 0, so the first check passes at once. For example, when the timer
		// reaches 3700, 3700/3600 ≈ 1.03 is at least 1, so monIndex becomes 2 and a spawn happens
		// only if no monster exists.
		if((timer/3600.0f) >= monIndex)
		{
			monIndex += 1;
			GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
			
			if(monsters.Length >= 1)
			{
				return;	
			}
			
			GameManager.instans.OnZombieMonsterInstantiate();
		}
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(stream.isWriting)
		{
			// The write order (timer, monIndex, bossColl) must match the read order in the else
			// branch.
			stream.SendNext((float)timer);
			stream.SendNext((int)monIndex);
			stream.SendNext(bossColl);
			
			if(timer >= 86400.0f)
			{
				PhotonNetwork.room.visible = false;
			}
		}
		else
		{
			timer = (float)stream.ReceiveNext();
			monIndex = (int)stream.ReceiveNext();
			bossColl = (float)stream.ReceiveNext();
		}
	}
}
