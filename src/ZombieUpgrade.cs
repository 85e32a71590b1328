/*
 * Sells the zombie upgrade for 10 honor through a confirmation popup, doing nothing once
 * DemoRPGMovement reports the upgrade.
 */
using UnityEngine;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;

public class ZombieUpgrade : MonoBehaviour {

    public GameObject popupObj;



    void Start() {
		gameObject.SetActive (false);
    }

    public void OnZombieUp() {
		if(DemoRPGMovement.instance.isUpZombie == false) {
			popupObj.SetActive(true);
		}
    }

    public void OnOk() {
		if(DemoRPGMovement.instance.isUpZombie == false) {
			ObscuredInt playerHonor = ObscuredPrefs.GetInt ("Honor" + GameManager.instans.slot);
			// With 25 honor, the upgrade runs and 15 is saved; under 10, nothing changes and the
			// popup stays open.
			if (playerHonor >= 10) {
				DemoRPGMovement.instance.OnZombieUp ();
				popupObj.SetActive (false);
				playerHonor -= 10;
				ObscuredPrefs.SetInt ("Honor" + GameManager.instans.slot, playerHonor);
			}
		}
    }

}
