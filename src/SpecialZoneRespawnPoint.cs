/*
 * On start, registers this point as the player's special respawn when its flag matches the local
 * animal code: meat for 20 to 89, grass below 20, and otherwise above 90.
 */
using UnityEngine;

public class SpecialZoneRespawnPoint : MonoBehaviour {


	public bool isMeat;
	public bool isGrass;
	public bool isZombie;

	void Start () {

		if(isMeat){
			if(TagManager.instans.MyAnimalCode < 90 && TagManager.instans.MyAnimalCode >= 20){
				DemoRPGMovement.instance.spRespawnPos = transform;
			}
		}else if(isGrass){
			if(TagManager.instans.MyAnimalCode < 20){
				DemoRPGMovement.instance.spRespawnPos = transform;
			}
		}else{
			if(TagManager.instans.MyAnimalCode > 90)
				DemoRPGMovement.instance.spRespawnPos = transform;
		}

	}

}
