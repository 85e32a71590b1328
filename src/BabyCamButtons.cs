/*
 * Switches the camera between the player and their pet, swapping which of the two buttons is
 * visible. Once a second it hides the button group while the player has no pet.
 */
using UnityEngine;
using System.Collections;

public class BabyCamButtons : MonoBehaviour {
	public GameObject palyerTBtn;
	public GameObject babyTBtn;
	public GameObject childs;

	void Start () {
		palyerTBtn.SetActive (true);
		babyTBtn.SetActive (false);
		StartCoroutine (DelayUpdate ());
	}

	/// <summary>
	/// Polls forever; it stops only when the coroutine is stopped with its GameObject.
	/// </summary>
	IEnumerator DelayUpdate() {
		while (true) {
			yield return new WaitForSeconds (1.0f);
			if (DemoRPGMovement.instance.petObj == null) {
				childs.SetActive (false);
			} else {
				childs.SetActive (true);
			}
		}
	}

	public void OnPlayerToBaby(){
		palyerTBtn.SetActive (false);
		babyTBtn.SetActive (true);
		DemoRPGMovement.instance.OnCamBabyTarget ();
	}

	public void OnBabyToPlayer(){
		palyerTBtn.SetActive (true);
		babyTBtn.SetActive (false);
		DemoRPGMovement.instance.OnCamPlayerTarget ();
	}
}
