/*
 * Click handler that disconnects from Photon and loads the PointShop scene.
 */
using UnityEngine;

public class PointShopOpen : MonoBehaviour {

	public void OnClick() {
		PhotonNetwork.Disconnect ();
		Application.LoadLevel ("PointShop");
	}
}
