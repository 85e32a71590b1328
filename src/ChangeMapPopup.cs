/*
 * On click, copies the current slot's MapIndex preference into that slot's MapSelectIndex. It then
 * turns off ads, disconnects from Photon and loads the SceneChanger scene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChangeMapPopup : MonoBehaviour
{
	public void OnClick()
	{
		ObscuredPrefs.SetInt("MapSelectIndex" + ObscuredPrefs.GetInt("Slot"),ObscuredPrefs.GetInt("MapIndex" + ObscuredPrefs.GetInt("Slot")) );		
		AdManager.instance.OffAd();
		PhotonNetwork.Disconnect();
		Application.LoadLevel("SceneChanger");
	}
}
