using UnityEngine;

public class PoisonParabola : MonoBehaviour {

	private Rigidbody rg;
	void Awake () {

	}

	void Start () {
		rg = GetComponent<Rigidbody> ();
		// One impulse of 5 forward and 4 up; gravity then curves the path.
		rg.AddForce (transform.forward * 5 +  Vector3.up * 4, ForceMode.Impulse);

	}

}
