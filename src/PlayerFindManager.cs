/*
 * Holds the tracked target's transform and id, where -1 means none, and passes changes to the
 * PlayerFindArrow under the local player object.
 */
using UnityEngine;

public class PlayerFindManager : MonoBehaviour {
public static PlayerFindManager instance;
public Transform targetTr;
public int tVid = -1;
void Awake() {
	instance = this;
}

public void SetTarget(Transform tr, int targetVid) {
	targetTr = tr;
	tVid = targetVid;
	
	if(DemoRPGMovement.instance.newPlayerObject) {
		DemoRPGMovement.instance.newPlayerObject.GetComponentInChildren<PlayerFindArrow>().SetArrowTarget();
	}
}
public void UnTarget() {
	targetTr = null;
	tVid = -1;
	DemoRPGMovement.instance.newPlayerObject.GetComponentInChildren<PlayerFindArrow>().targetTr = null;
}



}
