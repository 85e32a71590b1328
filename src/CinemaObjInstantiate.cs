/*
 * Lets the Photon master client remove this networked object 15 seconds after it starts. Init,
 * called as an RPC, spawns a local copy of the named Resources prefab at the given position.
 */
using UnityEngine;
using System.Collections;

public class CinemaObjInstantiate : MonoBehaviour {
	void Start()
	{	
		StartCoroutine(DelayDelete());
	}
	
	IEnumerator DelayDelete()
	{
		yield return new WaitForSeconds(15f);
		
		if(PhotonNetwork.isMasterClient)
			PhotonNetwork.Destroy(gameObject);
	}
	
	[PunRPC]
	void Init(string name, Vector3 pos)
	{
		Instantiate(Resources.Load(name), pos, Quaternion.identity);
	}
}
