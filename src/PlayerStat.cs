/*
 * Keeps a player's stats in ObscuredTypes values and loads them from ObscuredPrefs keys named with
 * the save slot appended. Init must run first: it reads the slot, loads the values, spawns the
 * networked name tag, finds the HUD widgets, and runs level, time, speed and point checks that may
 * set the stored Heck flag or open the DiePanel popup. After that, the getters combine base values
 * with stat points, and the progression methods write changes to prefs and refresh the HUD.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System;

public class PlayerStat : MonoBehaviour {
	
	public GameObject NameUiObj;
	private GameObject levelUpObj;

	public ObscuredBool isUpZombie = false;
	public ObscuredFloat maxHP = 0;
	public ObscuredFloat speed = 0;
	public ObscuredFloat damage = 0;
	public ObscuredFloat defence = 0;
	public ObscuredFloat skillDam = 0;
	public ObscuredString playerName = "NoName";
	public ObscuredInt sex = 0;
	public ObscuredInt level = 0;
	public ObscuredLong exp = 0;
	public ObscuredLong point = 0;
	public ObscuredLong cashPoint = 0;
	public ObscuredInt honor = 0;
	public ObscuredInt killCount = 0;
	public ObscuredInt dieCount = 0;
	public ObscuredFloat curHP = 0;

	public ObscuredInt Stat_Damege = 0;
	public ObscuredInt Stat_SkillDamege = 0;
	public ObscuredInt Stat_Defance = 0;
	public ObscuredInt Stat_Speed = 0;
	public ObscuredInt Stat_Hp = 0;
	public ObscuredInt Baby_Level = 0;
	
	public ObscuredInt hackLevel = 60;

	void Awake()
	{
	}

	public void Init()
	{
		// Every per-slot key below appends this number, so it must be set before any read.
		slot = (int)GameManager.instans.slot;
		
		point = ObscuredPrefs.GetLong ("Point" + slot);
		if (point < 0) {
			point = 0;
			ObscuredPrefs.SetLong("Point"+slot, point);
		}
		cashPoint = ObscuredPrefs.GetLong ("CashPoint" + slot);
		playerName = ObscuredPrefs.GetString ("PlayerName" + slot);
		sex = ObscuredPrefs.GetInt ("PlayerSex" + slot);
		level = ObscuredPrefs.GetInt ("PlayerLevel" + slot);
		exp = ObscuredPrefs.GetLong ("exp" + slot);
		killCount = ObscuredPrefs.GetInt ("KillCount" + slot);
		dieCount = ObscuredPrefs.GetInt ("DieCount" + slot);
		honor = ObscuredPrefs.GetInt ("Honor" + slot);
		Stat_Damege = ObscuredPrefs.GetInt ("Stat_Damege" + slot);
		Stat_SkillDamege = ObscuredPrefs.GetInt ("Stat_SkillDamege" + slot);
		Stat_Defance = ObscuredPrefs.GetInt ("Stat_Defance" + slot);
		Stat_Speed = ObscuredPrefs.GetInt ("Stat_Speed" + slot);
		Stat_Hp = ObscuredPrefs.GetInt ("Stat_Hp" + slot);
		hackLevel = ObscuredPrefs.GetInt ("hackLevel");

		NameUiObj = PhotonNetwork.Instantiate ("PlayerNameUi", Vector3.zero, Quaternion.identity, 0);
		// Sends the name, the sex, level divided by 10 (level 37 sends 3) and this view ID to all
		// clients.
		NameUiObj.GetPhotonView ().RPC ("Init", PhotonTargets.All, (string)playerName, (int)sex, (int)level/10,GetComponent<PhotonView>().viewID);
		GetComponent<UiTargetFollow> ().targetUi = NameUiObj.transform;
		
		// SetUiInfo writes to these widgets, so SetExpAndPoint and ReInitStat need Init to have
		// run.
		levelLabel = GameObject.Find ("PlayerLevelLabel").GetComponentInChildren<UILabel> ();
		expLabel = GameObject.Find ("PlayerExpLabel").GetComponentInChildren<UILabel> ();
		pointLabel = GameObject.Find ("PlayerPointLabel").GetComponentInChildren<UILabel> ();
		expSprite = GameObject.Find ("PlayerExpSprite").GetComponentInChildren<UISprite> ();
		levelUpObj = GameObject.Find ("LevelUPObject");


		Baby_Level = ObscuredPrefs.GetInt ("BabyRank" + slot);
		if (ObscuredPrefs.GetBool ("babyDie" + slot) == true) {
			Baby_Level = 0;
		}

		// A fresh slot reads level 0; it is raised to 1 and saved so the level-up math and the
		// checks below see a real level.
		if (level == 0) {
			level = 1;
			ObscuredPrefs.SetInt ("PlayerLevel" + slot, level);
		}
		// Adding 0 exp applies any level-ups the stored exp already covers and draws the HUD.
		LevelUpCheck ();

		// Zombie players take maxHP from the ZOMBIE keys, which are not per slot, using 150 or 200
		// when the stored value is not positive.
		if (TagManager.instans.isZombiePlayer) {
			if(isUpZombie == false)
			{
				maxHP = (float)ObscuredPrefs.GetInt("ZOMBIE_NOMAL_HP");
				if(maxHP <= 0)
				{
					maxHP = 150f;
				}
			}
			else 
			{
				maxHP = (float)ObscuredPrefs.GetInt("ZOMBIE_UP_HP");
				if(maxHP <= 0)
				{
					maxHP = 200f;
				}
			}
		}
		curHP = GetMaxHp ();

		if (hackLevel <= level || level <= 0) {
			DiePanel.instance.OnHeckPopup ();
		}

		string tempLastTime = ObscuredPrefs.GetString("SaveLastTime");

		// Ticks are 100 ns, so dividing by 10,000,000 gives seconds; at level 60 or above, a saved
		// time at most 259200 s (three days) old sets Heck.
		if (level >= 60 && tempLastTime != string.Empty) {
			lastTime = tempLastTime;
			lastDateTime = DateTime.Parse (lastTime);
			double passedTime = (DateTime.Now.Ticks - lastDateTime.Ticks) / 10000000f;
			if (passedTime <= 259200) {
				ObscuredPrefs.SetInt ("Heck", 1);
			}
		}

		// The limit is clamped to 10..15: a stored 8 becomes 10 and 20 becomes 15.
		int maxSpeed = ObscuredPrefs.GetInt ("HACK_MAX_SPEED");
		if (maxSpeed <= 10) {
			maxSpeed = 10;
		} else if (maxSpeed >= 15) {
			maxSpeed = 15;
		}

		if (GetSpeed () >= maxSpeed) {
			// The popup only shows while Heck is still 0; the flag is then set either way.
			if (ObscuredPrefs.GetInt ("Heck") == 0) {
				DiePanel.instance.OnHeckPopup ();
			}
			ObscuredPrefs.SetInt ("Heck", 1);
		}

		if (point >= 30000000) {
			ObscuredPrefs.SetInt("Heck",1);
		}
	}

	string lastTime;
	DateTime lastDateTime;
	/// <summary>
	/// Reloads only points and stat points, then redraws the HUD; level and exp keep their current
	/// values.
	/// </summary>
	public void ReInitStat()
	{
		point = ObscuredPrefs.GetLong ("Point" + slot);
		cashPoint = ObscuredPrefs.GetLong ("CashPoint" + slot);
		Stat_Damege = ObscuredPrefs.GetInt ("Stat_Damege" + slot);
		Stat_SkillDamege = ObscuredPrefs.GetInt ("Stat_SkillDamege" + slot);
		Stat_Defance = ObscuredPrefs.GetInt ("Stat_Defance" + slot);
		Stat_Speed = ObscuredPrefs.GetInt ("Stat_Speed" + slot);
		Stat_Hp = ObscuredPrefs.GetInt ("Stat_Hp" + slot);
		SetUiInfo();
	}

	void SetNoStat()
	{
		Stat_Damege = 0;
		Stat_SkillDamege = 0;
		Stat_Defance = 0;
		Stat_Speed = 0;
		Stat_Hp = 0;
	}

	public void KillUp()
	{
		killCount++;
		ObscuredPrefs.SetInt ("KillCount" + slot, killCount);
		// Honor is raised from the stored value, not from the field.
		honor = ObscuredPrefs.GetInt ("Honor" + slot) + 1;
		ObscuredPrefs.SetInt ("Honor" + slot, honor);
	}

	public void Die()
	{
		dieCount++;
		// Every fifth death takes one honor, with a floor of 0.
		if (dieCount % 5 == 0) {
			honor = ObscuredPrefs.GetInt ("Honor" + slot) - 1;
			if(honor <0)
			{
				honor = 0;
			}
			ObscuredPrefs.SetInt ("Honor" + slot, honor);
		}
		ObscuredPrefs.SetInt ("DieCount" + slot, dieCount);
	}

	public float GetDam(int masterDam)
	{
		// Honor counts up to 10000. Example: damage 10, Stat_Damege 50, honor 2000 and masterDam 2
		// give 10 + 10 + 6 + 1 = 27.
		float temp = (float)honor;
		if (temp > 10000)
			temp = 10000;
		return damage + GetStatDamage() + temp * 0.003f + damage * (float)masterDam * 0.05f;
	}

	private float GetStatDamage()
	{
		return 10*((int)Stat_Damege*0.02f);
	}

	public float GetSkillDam(int masterDam)
	{
		float temp = (float)honor;
		if (temp > 10000)
			temp = 10000;
		return skillDam + GetStatSkillDamage() + temp * 0.003f + skillDam * (float)masterDam * 0.05f;
	}

	private float GetStatSkillDamage()
	{
		// Each skill stat point adds 0.3.
		return 30*((int)Stat_SkillDamege*0.01f);
	}

	public ObscuredFloat GetDefence()
	{
		return (float)Stat_Defance*0.03f;
	}

	public void SetExpAndPoint(int expPoint)
	{
		// Exp and points are read again from prefs first, so unsaved changes in memory are
		// replaced.
		exp = ObscuredPrefs.GetLong ("exp" + slot);
		point = ObscuredPrefs.GetLong ("Point" + slot);
		exp += expPoint;
		point += expPoint;
		bool levelup = false;
		// One large gain can cross several levels, leftover exp carries over, and level 99 stops
		// the loop.
		for (;;) {
			if(this.level == 99)
				break;
			
			long temp = GetLevelUpExp(level);
			if(exp >= temp)
			{
				level++;
				exp -= temp;
				levelup = true;
			}
			else 
			{
				break;
			}
		}
		ObscuredPrefs.SetLong ("exp" + slot, exp);
		ObscuredPrefs.SetLong ("Point" + slot, point);
		ObscuredPrefs.SetInt ("PlayerLevel" + slot, level);
		// A failed level-up notice is only logged, so the save above stands and the HUD still
		// refreshes.
		try
		{
			if (levelup) {
				levelUpObj.SendMessage ("OnLevelUp", (int)level, SendMessageOptions.DontRequireReceiver);
				NameUiObj.GetPhotonView ().RPC ("Init", PhotonTargets.All, (string)playerName, (int)sex, (int)level / 10, GetComponent<PhotonView> ().viewID);
			}
		}
		catch 
		{
			Debug.Log("LevelUpError");
		}
		SetUiInfo ();
	}

	public void LevelUpCheck()
	{
		SetExpAndPoint (0);
	}

	private long GetLevelUpExp(int lv)
	{
		// Uses the level field: level 1 needs 2*(4+4+23+6) = 74 exp and level 2 needs 200.
		return 2 * (4*(level*level*level) + 4*(level*level) + 23*(level) + 6);
	}

	public void SetUiInfo()
	{
		levelLabel.text = "Lv." + level.ToString ();
		long temp = GetLevelUpExp (level);
		// Shows exp as a fraction of the current level's cost; 99% or more reads 100%.
		expSprite.fillAmount =(float)exp / (float)temp;
		float per = expSprite.fillAmount*100;
		if (per >= 99)
			per = 100;
		expLabel.text = ((int)per).ToString () + "%";
		pointLabel.text = point.ToString ();
	}

	private UILabel levelLabel;
	private UILabel expLabel;
	private  UILabel pointLabel;
	private UISprite expSprite;


	public int GetDieExpPoint()
	{
		return 10 + (int)(level*5);
	}

	public void EatHpHeal()
	{
		Instantiate (Resources.Load ("Effect/HealEffect"), transform.position, Quaternion.identity);
		curHP += GetMaxHp () / 10;
		if (curHP > GetMaxHp ())
			curHP = GetMaxHp ();
	}

	public void PerfectHpHeal()
	{
		Instantiate (Resources.Load ("Effect/HealEffect"), transform.position, Quaternion.identity);
		curHP = GetMaxHp ();
	}	

	public void UnHeal()
	{
		Instantiate (Resources.Load ("Effect/UnHealEffect"), transform.position, Quaternion.identity);
		// Takes a third of max HP, but a result of 0 or less is set to 1.
		curHP -= GetMaxHp () / 3;
		if (curHP <= 0)
			curHP = 1;
	}

	public float GetMaxHp()
	{
		// Example: maxHP 100, Stat_Hp 25 and Baby_Level 2 give 100 + 20 + 20 = 140.
		return maxHP + (int)Stat_Hp * 0.8f + maxHP * (int)Baby_Level * 0.1f;
	}

	public ObscuredFloat GetSpeed()
	{
		// Base speed is capped at 7.5 and stored back; 50 speed points give 8.0 at the cap.
		if(speed >= 7.5f)
		{
			speed = 7.5f;
			return 7.5f + (float)Stat_Speed*0.01f;
		}
		return (float)speed + (float)Stat_Speed*0.01f;
	}

	public void NameUiEnable(bool isOn)
	{
		NameUiObj.GetPhotonView ().RPC ("SetImageView", PhotonTargets.All, isOn);
	}

	private int slot;
}
