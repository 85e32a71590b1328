/*
 * Sends OnF to playerObj when pressed and OnB when released.
 */
using UnityEngine;

public class BtnTest : MonoBehaviour {
	public GameObject playerObj;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnPress (bool isOn) {
		if (isOn)
		{
			
			playerObj.SendMessage("OnF");
		}
		else
		{
			playerObj.SendMessage("OnB");
			
		}
	}
}
