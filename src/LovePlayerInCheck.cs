using UnityEngine;

/// <summary>
/// The heart zone: on the scene object "LovePlayerInCheck" beside LoveManager and its trigger
/// collider; flags LoveManager.isInPlayer while the local player (its "MY" collider) is inside.
/// </summary>
public class LovePlayerInCheck : MonoBehaviour {

	void OnTriggerEnter(Collider coll) {
		if (coll.CompareTag("MY")) {
			LoveManager.instance.isInPlayer = true;
		}
	}

	void OnTriggerExit(Collider coll) {
		if (coll.CompareTag("MY")) {
			LoveManager.instance.isInPlayer = false;
		}
	}
}
