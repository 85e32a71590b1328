using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's network object that outlives the player body: it carries who the player is and
/// points the camera at the player's ragdoll after a death.
/// </summary>
public class FriendPhotonObject : Photon.MonoBehaviour {

	public static FriendPhotonObject instance;

	public string playerName;
	public int animalCode;
	public int sex;
	public int level;

	void Awake()
	{
		if (photonView.isMine)
			instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	[PunRPC]
	void Init(string _playerName, int _animalCode, int _sex, int _level)
	{
		playerName = _playerName;
		animalCode = _animalCode;
		sex = _sex;
		level = _level;
	}

	void MyRagdollCamSet(int viewId)
	{
		RagdollCamSet(viewId);
	}

	[PunRPC]
	void RagdollCamSet(int viewId)
	{
		PhotonView v = PhotonView.Find(viewId);
		if (v == null)
			return;
		DemoRPGMovement.instance.isCamPlayer = false;
		DemoRPGMovement.instance.camObj.SendMessage("Set_Camera_Target", v.transform);
	}

	[PunRPC]
	void OnHack()
	{
		ObscuredPrefs.SetInt("Heck", 1);
		DiePanel.instance.OnHeckPopup();
	}
}
