/*
 * After 0.5 s the Dismember parts drop, and 5 s later the owner destroys the object on the
 * network.
 */
using UnityEngine;
using System.Collections;

public class ZombieRagdoll : Photon.MonoBehaviour {

	public Dismember dism;
	// Use this for initialization
	void Start () {
		StartCoroutine (DelayStart ());
	}

	IEnumerator DelayStart()
	{
		yield return new WaitForSeconds (0.5f);
		dism.OnDownParts ();
		yield return new WaitForSeconds (5f);
		if(photonView.isMine)
			PhotonNetwork.Destroy (this.gameObject);
	}
}
