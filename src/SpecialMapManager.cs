/*
 * Runs a two-team kill race in which each side's kill count is synchronised through Photon and the
 * first team to reach maxKill (10) wins. A player's side comes from the animal code, split at 90
 * on zombie maps and at 20 elsewhere. OnKillUp adds a kill to the side opposite the given code. On
 * reaching the limit it broadcasts WinTeam, which raises the walls, pays exp and points scaled by
 * the kills counted since this client joined, updates the win counters and opens the result popup.
 * When isNoStat is set, Start launches a coroutine that sends SetNoStat to the local player every
 * half second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpecialMapManager : Photon.MonoBehaviour 
{
	public UILabel scoreLabel_L;
	public UILabel scoreLabel_R;
	
	public ObscuredInt	teamKillCount_A = 0;
	public ObscuredInt	teamKillCount_B = 0;
	
	private ObscuredInt maxKill = 10;
	/// <summary>
	/// The local team's kill count at the first serialize call this client handles, whether writing
	/// or reading. WinTeam uses it as a baseline.
	/// </summary>
	private ObscuredInt tempKill = 0;
	
	public bool isZombieMap;
	
	public static SpecialMapManager instance;
	
	public bool isStart;
	public bool isGameEnd;
	
	public GameObject[] walls;
	
	public bool isATeam;
	
	private bool isKillMemory;
	
	public bool isNoStat = true;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		if(isZombieMap)
		{
			if(TagManager.instans.MyAnimalCode < 90)
			{
				isATeam = true;
			}
			else
			{
				isATeam = false;
			}
		}
		else
		{
			if(TagManager.instans.MyAnimalCode < 20)
			{
				isATeam = true;
			}
			else
			{
				isATeam = false;
			}
		}
		
		OnSetLabel();
		
		if(isNoStat)
		{
			StartCoroutine(NoStatPlayer());
		}
	}
	
	IEnumerator NoStatPlayer()
	{
		// Loops for the object's whole lifetime. The empty catch swallows any exception, such as
		// DemoRPGMovement.instance being null, so the loop keeps running.
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			try
			{
				if(DemoRPGMovement.instance.newPlayerObject)
				{
					DemoRPGMovement.instance.newPlayerObject.SendMessage("SetNoStat" , SendMessageOptions.DontRequireReceiver);
				}
			}
			catch
			{
				
			}
		}
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(stream.isWriting)
		{
			stream.SendNext((int)teamKillCount_A);
			stream.SendNext((int)teamKillCount_B);
			
			// Only the first serialize call records tempKill, so later updates never move the
			// baseline.
			if(!isKillMemory)
			{
				if(isATeam)
				{
					tempKill = teamKillCount_A;
				}
				else
				{
					tempKill = teamKillCount_B;
				}
				isKillMemory = true;		
			}
		}
		else
		{
			// Values are read in the same order they are written: team A, then team B.
			teamKillCount_A = (int)stream.ReceiveNext();
			teamKillCount_B = (int)stream.ReceiveNext();
			
			if(!isKillMemory)
			{
				if(isATeam)
				{
					tempKill = teamKillCount_A;
				}
				else
				{
					tempKill = teamKillCount_B;
				}
				isKillMemory = true;
			}
			
			OnSetLabel();
		}
	}
	
	public void OnSetLabel()
	{
		// The local team always goes on the left label, coloured by the NGUI [ff0000] colour code.
		if(isATeam)
		{
			scoreLabel_L.text = "[ff0000]" + teamKillCount_A.ToString();
			scoreLabel_R.text = teamKillCount_B.ToString();
		}
		else
		{
			scoreLabel_L.text = "[ff0000]" + teamKillCount_B.ToString();
			scoreLabel_R.text = teamKillCount_A.ToString();
		}
	}
	
	[PunRPC]
	public void OnKillUp(int animalCode)
	{
		if(isGameEnd)
		{
			return;
		}
		// The thresholds match Start. On a normal map, code 5 adds a kill to team B and code 23
		// adds one to team A.
		if(isZombieMap)
		{
			if(animalCode < 90)
			{
				teamKillCount_B += 1;
			}
			else
			{
				teamKillCount_A += 1;
			}
		}
		else
		{
			if(animalCode < 20)
			{
				teamKillCount_B += 1;
			}
			else
			{
				teamKillCount_A += 1;
			}
		}
		
		OnSetLabel();
		
		// Team A is checked first, so if both teams somehow reach maxKill in one call, A wins.
		// After that, isGameEnd makes later calls return at once.
		if(maxKill <= teamKillCount_A)
		{
			photonView.RPC("WinTeam" , PhotonTargets.All , true);
			PhotonNetwork.room.visible = false;
			isGameEnd = true;
		}
		else if(maxKill <= teamKillCount_B)
		{
			photonView.RPC("WinTeam" , PhotonTargets.All , false);
			PhotonNetwork.room.visible = false;
			isGameEnd = true;
		}
	}
	
	[PunRPC]
	void WinTeam(bool _isATeam)
	{
		isGameEnd = true;
		for(int a = 0; a < walls.Length; a++)
		{
			walls[a].SetActive(true);	
		}
		// Winner reward is (maxKill − tempKill) × 50, clamped to 150..500. With tempKill 3 this
		// gives 7 × 50 = 350. With tempKill 0 it gives 500. With tempKill 8 it gives 100, which is
		// raised to 150.
		if(isATeam == _isATeam)
		{
			int tempKillInt = 50;
			tempKillInt = (maxKill - tempKill) * tempKillInt;
			
			if(tempKillInt <= 150)
			{
				tempKillInt = 150;
			}
			if(tempKillInt >= 500)
			{
				tempKillInt = 500;
			}
			
			// The same amount is added to both "exp" and "Point" for GameManager's slot, and
			// passed to ExpMoveManager.
			ObscuredPrefs.SetLong("exp" + GameManager.instans.slot, ObscuredPrefs.GetLong("exp" + GameManager.instans.slot) + tempKillInt);
			ObscuredPrefs.SetLong("Point" + GameManager.instans.slot, ObscuredPrefs.GetLong("Point" + GameManager.instans.slot) + tempKillInt);
			
			ExpMoveManager.instance.OnExp(tempKillInt);
			
			if(isZombieMap)
			{
				ObscuredInt winCount = ObscuredPrefs.GetInt("ZombieBattleWin" + GameManager.instans.slot) + 1;
				
				ObscuredPrefs.SetInt("ZombieBattleWin" + GameManager.instans.slot, winCount);
			}
			else
			{
				ObscuredInt winCount = ObscuredPrefs.GetInt("GroupBattleWin" + GameManager.instans.slot) + 1;
				
				ObscuredPrefs.SetInt("GroupBattleWin" + GameManager.instans.slot, winCount);
			}
			
			GameObject.Find("VictoryPopup").SendMessage("OpenSprite" , SendMessageOptions.DontRequireReceiver);
			
			// Only the winning side starts DelayEnd, which sends OnClick to Change_Popup after 6
			// seconds.
			StartCoroutine(DelayEnd());
		}
		else
		{
			// Loser reward is (own team's count − tempKill) × 20, clamped to 100..200. For
			// example, 4 kills since the baseline gives 80, which is raised to 100.
			int tempKillInt = 20;
			if(isATeam)
			{
				tempKillInt = (teamKillCount_A - tempKill) * tempKillInt;
			}
			else
			{
				tempKillInt = (teamKillCount_B - tempKill) * tempKillInt;
			}
			
			if(tempKillInt <= 100)
			{
				tempKillInt = 100;
			}
			if(tempKillInt >= 200)
			{
				tempKillInt = 200;
			}
			
			ObscuredPrefs.SetLong("exp" + GameManager.instans.slot, ObscuredPrefs.GetLong("exp" + GameManager.instans.slot) + tempKillInt);
			ObscuredPrefs.SetLong("Point" + GameManager.instans.slot, ObscuredPrefs.GetLong("Point" + GameManager.instans.slot) + tempKillInt);
			
			ExpMoveManager.instance.OnExp(tempKillInt);
			
			GameObject.Find("VictoryPopup").SendMessage("OpenLoseSprite" , SendMessageOptions.DontRequireReceiver);
		}
	}
	
	IEnumerator DelayEnd()
	{
		yield return new WaitForSeconds(6);
		GameObject.Find("Change_Popup").SendMessage("OnClick" , SendMessageOptions.DontRequireReceiver);
	}
}
