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

	void OnDestroy()
	{
		// The parts left the hierarchy, so they go with the ragdoll here.
		foreach (Transform part in parts) {
			if (part)
				Destroy(part.gameObject);
		}
	}
}
