/*
 * Proximity scanner for the local player that writes its results into the parent's
 * ThirdPersonController. PlayerCheck sets isInEnnemy when any EN or ZEN object is within 10 units,
 * or any MO object for a non-zombie player. It sets isInTeam when any TE object is within 15
 * units. GrounderCheck enables each quadruped grounder within 30 units and disables the rest, and
 * it hides this player's own grounder while resting or when isGorilla is set. Copies owned by
 * other clients disable themselves without starting either loop.
 */
using UnityEngine;
using System.Collections;

public class PlayerInCheck : MonoBehaviour {

	[HideInInspector] public Transform transform;
	private ThirdPersonController tpc;
	private RootMotion.FinalIK.GrounderQuadruped myGq;
	public bool isGorilla;

	void Awake()
	{
		transform = GetComponent<Transform>();
		tpc = transform.parent.GetComponent<ThirdPersonController> ();
	}

	void Start () {

		myGq = transform.parent.GetComponentInChildren<RootMotion.FinalIK.GrounderQuadruped> ();

		if(isGorilla){
			myGq.gameObject.SetActive(false);
		}

		if (transform.parent.GetComponent<PhotonView> ().isMine) {
			StartCoroutine(PlayerCheck());
			StartCoroutine(GrounderCheck());
		} else {
			enabled = false;
		}
	}

	IEnumerator PlayerCheck(){
		bool isInEnnemy = false;
		while (true) {
			GameObject[] e_players = GameObject.FindGameObjectsWithTag("EN");
			isInEnnemy = false;
			for (int i = 0; i < e_players.Length; i++) {
				if(Vector3.Distance(e_players[i].transform.position, transform.position) < 10){
					isInEnnemy = true;
					break;
				}
			}
			// A short wait separates each tag search, so a full pass takes up to about 0.31 s, and
			// the later enemy groups are skipped once an enemy is found.
			yield return new WaitForSeconds (0.07f);
			if(!isInEnnemy){
				GameObject[] e_playersZ = GameObject.FindGameObjectsWithTag("ZEN");
				for (int i = 0; i < e_playersZ.Length; i++) {
					if(Vector3.Distance(e_playersZ[i].transform.position, transform.position) < 10){
						isInEnnemy = true;
						break;
					}
				}
				yield return new WaitForSeconds (0.07f);
			}

			//몬스터 체크
			if(!TagManager.instans.isZombiePlayer){
				if(!isInEnnemy){
					yield return new WaitForSeconds (0.05f);
					GameObject[] e_players2 = GameObject.FindGameObjectsWithTag("MO");
					for (int i = 0; i < e_players2.Length; i++) {
						if(Vector3.Distance(e_players2[i].transform.position, transform.position) < 10){
							isInEnnemy = true;
							break;
						}
					}
				}
			}

			tpc.isInEnnemy = isInEnnemy; 
			yield return new WaitForSeconds (0.06f);

			//팀 체크
			GameObject[] t_players = GameObject.FindGameObjectsWithTag("TE");
			// isInTeam is reset before the scan, so it stays true only while a teammate is inside
			// 15 units.
			tpc.isInTeam = false; 
			for (int i = 0; i < t_players.Length; i++) {
				if(Vector3.Distance(t_players[i].transform.position, transform.position) < 15){
					tpc.isInTeam = true;
					break;
				}
			}
			yield return new WaitForSeconds (0.06f);
		}
	}

	IEnumerator GrounderCheck(){
		while (true) {
			GameObject[] players = GameObject.FindGameObjectsWithTag("Grounder Quadruped");
			// An exception from any object, such as one without a grounder component, is logged
			// and ends this pass's loop early.
			try{
			for (int i = 0; i < players.Length; i++) {
				if(Vector3.Distance(players[i].transform.position, transform.position) < 30){
						players[i].GetComponent<RootMotion.FinalIK.GrounderQuadruped>().enabled = true;
					}else{
						players[i].GetComponent<RootMotion.FinalIK.GrounderQuadruped>().enabled = false;
				}
			}
			} catch{
				Debug.Log ("GrounderError");	
			}

			if(myGq){
				if(tpc.isRest || isGorilla){
					myGq.gameObject.SetActive(false);
				}else{
					myGq.gameObject.SetActive(true);
				}
			}

			yield return new WaitForSeconds (0.51f);

		}
	}
}
