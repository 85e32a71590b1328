/*
 * Click handler that disconnects from Photon and then loads the scene named by mapName.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NextMapButton : MonoBehaviour {

	public string mapName;

	public bool isReturnHome;

	public void OnClick() {
		if(isReturnHome){
			// Copies the saved MapIndex value into the MapSelectIndex key before leaving.
			ObscuredPrefs.SetInt ("MapSelectIndex" + ObscuredPrefs.GetInt ("Slot"),
				ObscuredPrefs.GetInt ("MapIndex" + GameManager.instans.slot));
		}
		PhotonNetwork.Disconnect ();
		Application.LoadLevel (mapName);

	}
}
