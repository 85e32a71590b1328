/*
 * On click, finds the object named callBackObjectName and sends it callBackName, ignoring a
 * missing receiver.
 */
using UnityEngine;

public class FindCallBackButton : MonoBehaviour {
	
	public string callBackObjectName;
	public string callBackName;
	
	void OnClick()
	{
		GameObject.Find(callBackObjectName).SendMessage(callBackName,SendMessageOptions.DontRequireReceiver);
	}
}
