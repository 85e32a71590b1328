/*
 * Forwards a SetInfo message to the animal object at the given index.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AnimalInfos : MonoBehaviour {
	public GameObject[] animals;

	public void SetInfo(int index){
		animals [index].SendMessage ("SetInfo", SendMessageOptions.DontRequireReceiver);
	}
}
