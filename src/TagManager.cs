/*
 * Tells whether another player's animal code counts as "TE" or "EN" for the local player, using a
 * rule chosen by mapState. Any other map state gives "Player". The local code is read from the
 * slot's saved "AnimalCode" unless isTest is set, in which case the serialized MyAnimalCode value
 * stays. A code of 50 or more marks the local player as a zombie.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TagManager : MonoBehaviour 
{
	public static TagManager instans;
	
	public ObscuredInt MyAnimalCode = 0;
	
	public MapState mapState;
	
	private ObscuredInt mapNum = 0;
	
	public ObscuredBool isZombiePlayer = false;
	
	public bool isTest = true;
	
	void Awake()
	{
		instans = this;
		if(!isTest)
		{
			MyAnimalCode = ObscuredPrefs.GetInt("AnimalCode" + ObscuredPrefs.GetInt("Slot"));
		}
		
		// isZombiePlayer is only ever set to true here, never cleared.
		if(MyAnimalCode >= 50)
		{
			isZombiePlayer = true;	
		}
	}
	
	void OnDestroy()
	{
		instans = null;
	}
	
	public string TagCheck(int codeNum)
	{
		if(mapState == MapState.ShowDown)
		{
			return TagCheckStyle1(codeNum);	
		}
		else if(mapState == MapState.Eater)
		{
			return TagCheckStyle2(codeNum);
		}
		else if(mapState == MapState.ZombieExc)
		{
			return TagCheckStyle3(codeNum);
		}
		else if(mapState == MapState.AllTeam)
		{
			return TagCheckStyle4(codeNum);
		}
		else if(mapState == MapState.AllEnemy)
		{
			return TagCheckStyle5(codeNum);
		}
		else
		{
			return "Player";
		}
	}
	
	/// <summary>
	/// Codes of 99 or more on both sides match; otherwise only identical codes do. Local 99 with
	/// other 100 gives "TE", and local 3 with other 4 gives "EN".
	/// </summary>
	public string TagCheckStyle1(int codeNum)
	{
		if(codeNum >= 99 && MyAnimalCode >= 99)
		{
			return "TE";
		}
		if((int)MyAnimalCode == codeNum)
		{
			return "TE";
		}
		return "EN";
	}
	
	/// <summary>
	/// Splits at 12: codes up to 12 form one side and codes above 12 the other.
	/// </summary>
	public string TagCheckStyle2(int codeNum)
	{
		if(MyAnimalCode <= 12)
		{
			if(codeNum <= 12)
			{
				return "TE";
			}
			return "EN";
		}
		else
		{
			if(codeNum > 12)
			{
				return "TE";
			}
			return "EN";
		}
	}
	
	/// <summary>
	/// Splits at 99: codes below 99 form one side and codes of 99 or more the other.
	/// </summary>
	public string TagCheckStyle3(int codeNum)
	{
		if(MyAnimalCode < 99 && codeNum < 99)
		{
			return "TE";	
		}
		else if(MyAnimalCode >= 99 && codeNum >= 99)
		{
			return "TE";	
		}
		
		return "EN";
	}
	
	public string TagCheckStyle4(int codeNum)
	{
		return "TE";	
	}
	
	public string TagCheckStyle5(int codeNum)
	{
		return "EN";
	}
}
