using UnityEngine;

/// <summary>
/// Syncs a networked ball. The owner streams position and rotation, while other clients ease toward
/// the last received values and snap if they are 10 units or more away. An ownerless ball is taken
/// over by the master client.
/// </summary>
public class BallMove : Photon.MonoBehaviour
{
	private Vector3 correctPlayerPos;
	private Quaternion correctPlayerRot;

	void Update(){
		if (photonView.owner == null && PhotonNetwork.isMasterClient) { 
			this.photonView.TransferOwnership (PhotonNetwork.masterClient);
		}

		if (photonView.isMine == false)
		{
			// A factor of deltaTime*2 closes about 3.3% of the remaining gap per frame at 60 fps.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 2);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 2);

			if (Vector3.Distance (transform.position, correctPlayerPos) >= 10.0f) {
				transform.position = correctPlayerPos;
			}
		} else {
			
		}
	}

	/// <summary>
	/// The order of SendNext calls must match the order of ReceiveNext calls.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
        }
    }
}
