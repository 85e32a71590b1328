/*
 * Registers this transform as the respawn point only when its isF flag matches the IsMain_Fight
 * preference. This way, one of two marked points is chosen for each mode.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FightRespawn : MonoBehaviour {
	public bool isF;
	// Use this for initialization
	void Start () {
		if(isF && ObscuredPrefs.GetBool("IsMain_Fight"))
		{
			DemoRPGMovement.instance.spRespawnPos = transform;
		}
		else if(!isF && !ObscuredPrefs.GetBool("IsMain_Fight") )
		{
			DemoRPGMovement.instance.spRespawnPos = transform;
		}
	}
}
