/*
 * Copies the watched player's PlayerStat values into obscured public fields every frame, and
 * fetches that component when none is cached.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StatChecker : MonoBehaviour {

	public GameObject checkPlayer;

	public ObscuredFloat finalMaxHP = 0f;
	public ObscuredFloat finalSpeed = 0f;
	public ObscuredFloat finalDamage = 0f;
	public ObscuredFloat finalDefence = 0f;
	public ObscuredFloat finalSkillDam = 0f;

	public  ObscuredString playerName = "NoName"; 
	public ObscuredInt sex = 0; 
	public ObscuredInt level = 0; 
	public ObscuredLong exp = 0; 
	public ObscuredLong point = 0; 
	public ObscuredLong cashPoint = 0; 
	public ObscuredInt honor = 0; 

	public ObscuredInt Stat_Damege = 0; 
	public ObscuredInt Stat_SkillDamege = 0; 
	public ObscuredInt Stat_Defance = 0; 
	public ObscuredInt Stat_Speed = 0; 
	public ObscuredInt Stat_Hp = 0; 

	public PlayerStat ps;

	public bool cutLine;
	public bool cutLine2;

	public float currHp;

	void Update () {
	
		// Clearing checkPlayer drops the cached PlayerStat, so a newly chosen player gets its own
		// component fetched.
		if(checkPlayer){
			if(ps){
				finalMaxHP = ps.GetMaxHp();
				finalSpeed = ps.GetSpeed();
				finalDamage = ps.GetDam(0);
				finalDefence = ps.GetDefence();
				finalSkillDam = ps.GetSkillDam(0);

				Stat_Damege = ps.Stat_Damege;
				Stat_SkillDamege = ps.Stat_SkillDamege;
				Stat_Defance = ps.Stat_Defance;
				Stat_Speed = ps.Stat_Speed;
				Stat_Hp = ps.Stat_Hp;	

				currHp = ps.curHP;
			}else{
				// Until a PlayerStat is cached, every frame sends a SendStat RPC to the view's
				// owner and then tries to cache the component. A component found here is first
				// read on the next frame.
				checkPlayer.GetPhotonView().RPC("SendStat",checkPlayer.GetPhotonView().owner);
				ps = checkPlayer.GetComponent<PlayerStat>();
			}
		}else{
			ps = null;
		}
	}
}
