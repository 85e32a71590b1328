/*
 * Replays the level-up effect at the given index by resetting, activating and playing it through
 * messages. The index must lie within levelUpObjs.
 */
using UnityEngine;

public class StatLevelUp : MonoBehaviour {


	public GameObject[] levelUpObjs;

	public void OnLevelUp(int index){
		levelUpObjs[index].SendMessage("ResetToBeginning",SendMessageOptions.DontRequireReceiver);
		levelUpObjs[index].SetActive(true);
		levelUpObjs[index].SendMessage("ResetToBeginning",SendMessageOptions.DontRequireReceiver);
		levelUpObjs[index].SendMessage("Play",SendMessageOptions.DontRequireReceiver);
	}
}
