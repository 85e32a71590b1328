/*
 * On click, sends the message named callBackName to callBackObject and ignores it if no component
 * there handles it.
 */
using UnityEngine;

public class CallBackButton : MonoBehaviour {
	
	public string callBackName;
	public GameObject callBackObject;
	bool isPress;
	
	public void Awake()
	{
		
	}
	
	
	public void OnClick()
	{
		callBackObject.SendMessage(callBackName,SendMessageOptions.DontRequireReceiver);	
	}
}
