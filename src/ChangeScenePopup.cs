/*
 * Shows a localized notice that the area is changing, then after three seconds disconnects from
 * Photon and loads the requested scene. instance points to the live popup between Awake and
 * OnDestroy, so other code can reach OnNextScene.
 */
using UnityEngine;
using System.Collections;

public class ChangeScenePopup : MonoBehaviour
{
	public static ChangeScenePopup instance;
	public GameObject obj;
	public bool isNext;

	public UILabel label;

	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			label.text = "맵을 이동중입니다.";
		}
		else
		{
			label.text = "Changing the area.";
		}
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public void OnNextScene(string sceneName)
	{
		// Any scene other than FightScene gets the [Baby] tag.
		if("FightScene" == sceneName)
		{
			// The tag is appended to the text set in Start, so calling this twice adds two tags.
			label.text += " [PvP]";
		}
		else
		{
			label.text += " [Baby]";
		}
		
		isNext = true;
		
		obj.SetActive(true);
		StartCoroutine(DelayNext(sceneName));
	}
	
	IEnumerator DelayNext(string sceneName)
	{
		yield return new WaitForSeconds(3.0f);
		PhotonNetwork.Disconnect();
		Application.LoadLevel(sceneName);
	}
}
