/*
 * Detaches every part from its parent and lets each part's Rigidbody fall under gravity.
 */
using UnityEngine;

public class Dismember : MonoBehaviour {

	public Transform[] parts;

	public void OnDownParts()
	{
		foreach (Transform part in parts) {
			part.parent = null;
			Rigidbody rb = part.GetComponent<Rigidbody>();
			rb.isKinematic = false;
			rb.useGravity = true;
		}
	}
}
