/*
 * Shows a level-up popup with the new level number and hides it 2.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class PlayerLevelUp : MonoBehaviour {
	public UILabel levelLabel;
	public GameObject obj;
	private TweenScale ts;

	void Start () {
	
	}

	public void OnLevelUp(int level){
		obj.SetActive (true);
		levelLabel.text = level.ToString();

		obj.SendMessage ("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
		obj.SendMessage ("Play", SendMessageOptions.DontRequireReceiver);

		levelLabel.SendMessage ("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
		levelLabel.SendMessage ("Play", SendMessageOptions.DontRequireReceiver);

		// Stopping the earlier hide timer keeps the popup up for a full 2.5 s after the latest
		// level-up.
		StopAllCoroutines ();
		StartCoroutine (LevelUp ());
	}

	IEnumerator LevelUp(){
		yield return new WaitForSeconds (2.5f);
		obj.SetActive (false);
	}
}
