/*
 * Holds the death, disconnect and hack popups. instance is set in Awake and cleared in OnDestroy,
 * so it is null whenever no panel exists.
 */
using UnityEngine;

public class DiePanel : MonoBehaviour
{
	public static DiePanel instance;
	
	public GameObject obj;
	
	public GameObject netObj;
	
	public GameObject heckObj;
	
	public void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public void OnPanel()
	{
		obj.SetActive(true);
		// Components on obj that handle ResetToBeginning and Play restart, so the panel animates
		// in each time it is shown.
		obj.SendMessage("ResetToBeginning",SendMessageOptions.DontRequireReceiver);
		obj.SendMessage("Play",SendMessageOptions.DontRequireReceiver);
	}
	
	public void OffPanel()
	{
		obj.SetActive(false);
	}
	
	public void OnDisconnectPanel()
	{
		netObj.SetActive(true);
	}
	
	public void OnHeckPopup()
	{
		// Quits the application outright. In the editor Application.Quit is ignored.
		Application.Quit();	
	}
}
