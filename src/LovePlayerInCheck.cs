using UnityEngine;

/// <summary>
/// The heart zone: on the scene object "LovePlayerInCheck" beside LoveManager and its trigger
/// collider; flags LoveManager.isInPlayer while the local player is inside.
/// </summary>
public class LovePlayerInCheck : MonoBehaviour {

	void OnTriggerEnter(Collider coll) {
		if (coll.gameObject == DemoRPGMovement.instance.newPlayerObject) {
			LoveManager.instance.isInPlayer = true;
		}
	}

	void OnTriggerExit(Collider coll) {
		if (coll.gameObject == DemoRPGMovement.instance.newPlayerObject) {
			LoveManager.instance.isInPlayer = false;
		}
	}
}
