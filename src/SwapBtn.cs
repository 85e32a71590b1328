/*
 * Each SetChange flips isOnOff and shows Obj1 only while it is true, and Obj2 otherwise.
 */
using UnityEngine;


public class SwapBtn : MonoBehaviour {

	public bool isOnOff;
	public GameObject Obj1;
	public GameObject Obj2;

	public void SetChange()
	{ 
		isOnOff = !isOnOff;
		Obj1.SetActive(isOnOff);
		Obj2.SetActive(!isOnOff);
	}
}
