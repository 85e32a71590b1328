/*
 * On click, deactivates every object in closeObjs and then activates every object in openObjs. An
 * object listed in both ends up active.
 */
using UnityEngine;

public class CloseAndOpenButton : MonoBehaviour {
	
	public GameObject[] closeObjs;
	public GameObject[] openObjs;
	
	public void OnClick()
	{
		for(int i = 0; i < closeObjs.Length; i++)
		{
			closeObjs[i].SetActive(false);
		}
		
		for(int i = 0; i < openObjs.Length; i++)
		{
			openObjs[i].SetActive(true);
		}
	}
}
