// Stand-in for Photon PUN classic (1.x): Photon.MonoBehaviour, PhotonView, PhotonStream, PhotonMessageInfo and
// the GetPhotonView() extension.
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

// View ids as PUN: the creator's actor number * 1000 + n; below 1000 for scene objects (owner 0 = none).
public class PhotonView : Photon.MonoBehaviour
{
	public int viewIdField;
	public int ownerId;

	public int viewID
	{
		get { return viewIdField; }
		set { viewIdField = value; ownerId = value / 1000; }
	}

	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
	public bool isOwnerActive { get { return ownerId != 0 && owner != null; } }

	// owned here, or ownerless (scene object, owner gone) on the master
	public bool isMine
	{
		get { return (ownerId == PhotonNetwork.player.ID && PhotonNetwork.inRoom) || (!isOwnerActive && PhotonNetwork.isMasterClient); }
	}

	/// <summary>
	/// Only this client's ownerId changes here, and a null owner gives 0 (no owner). PUN also sends
	/// the ownership change to the room's other players.
	/// </summary>
	public void TransferOwnership(PhotonPlayer newOwner)
	{
		ownerId = newOwner == null ? 0 : newOwner.ID;
	}

	public static PhotonView Find(int viewID)
	{
		foreach (GameObject go in EngineLoop.SceneObjects())
		{
			PhotonView view = go.GetComponent<PhotonView>();
			if (view != null && view.viewIdField == viewID)
				return view;
		}
		return null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonServer.SendRpc(this, methodName, target, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == null)
			Debug.LogError("PUN: RPC can't be sent to target PhotonPlayer being null! Did not send \"" + methodName + "\" call.");
		else
			PhotonServer.SendRpc(this, methodName, targetPlayer, parameters);
	}

	public override string ToString()
	{
		return string.Format("View ({0}) {1} (owner {2})", viewIdField, name, ownerId);
	}
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}

/// <summary>
/// Holds only the sender. PUN's message info also carries the sending PhotonView and a timestamp.
/// </summary>
public struct PhotonMessageInfo
{
	public PhotonPlayer sender;
}

public class PhotonStream
{
	readonly bool write;
	readonly System.Collections.Generic.List<object> data = new System.Collections.Generic.List<object>();
	int readPos;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		if (incomingData != null)
			data.AddRange(incomingData);
	}

	public bool isWriting { get { return write; } }
	public int Count { get { return data.Count; } }

	public void SendNext(object obj)
	{
		if (write)
			data.Add(obj);
		else
			Debug.LogError("PUN: Error: you cannot write/send to a stream that is being read!");
	}

	public object ReceiveNext()
	{
		if (write || readPos >= data.Count)
		{
			Debug.LogError("PUN: Error: you cannot read this stream that you are writing, or past its end!");
			return null;
		}
		return data[readPos++];
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}
}
