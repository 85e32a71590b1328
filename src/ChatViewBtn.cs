/*
 * On click, asks the object named GameManager to show team chat or all chat, based on isTeamChat,
 * then tells this button's parent to SetChange.
 */
using UnityEngine;

public class ChatViewBtn : MonoBehaviour
{
	public bool isTeamChat;
	
	void OnClick()
	{
		GameObject.Find("GameManager").SendMessage("OnChatLabelView",isTeamChat,SendMessageOptions.DontRequireReceiver);
		transform.parent.SendMessage("SetChange",SendMessageOptions.DontRequireReceiver);
	}
}
