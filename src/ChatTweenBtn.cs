/*
 * Each click flips the chat tween forward or back and turns the button 180 degrees about its X
 * axis.
 */
using UnityEngine;

public class ChatTweenBtn : MonoBehaviour
{
	bool isChatOn;
	public TweenPosition tp;
	
	void OnClick()
	{
		isChatOn = !isChatOn;
		
		transform.Rotate(180,0,0);
		
		if(isChatOn)
			tp.Play();
		else
			tp.PlayReverse();
	}
}
