/*
 * While pressed, sends callBackName to the target every frame, and sends UpAttackBtn on release.
 * OnDisable clears the pressed state so a hidden button stops firing.
 */
using UnityEngine;

public class AttackButton : MonoBehaviour {
	public string callBackName;
	public GameObject callBackObject;

	bool isPress;

	public void Awake(){
	}

	void OnDisable(){
		isPress = false;
	}
		
	void Update(){
		if (isPress) {
			if (callBackObject) {
				callBackObject.SendMessage (callBackName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void OnPress(bool isOn){
		isPress = isOn;
		if (!isPress) {
			if (callBackObject) {
				callBackObject.SendMessage ("UpAttackBtn", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
