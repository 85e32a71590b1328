/*
 * Only the client that owns this network object destroys it, through PhotonNetwork.
 */
using UnityEngine;

public class DieObject : Photon.MonoBehaviour {

	void DestroyDieObject()
	{
		if (photonView.isMine)
			PhotonNetwork.Destroy(gameObject);
	}
}
