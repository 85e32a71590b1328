/*
 * Direction arrow for the local player's object. It turns horizontally toward targetTr, which
 * SetArrowTarget copies from PlayerFindManager, and copies on other clients switch themselves off
 * in Start.
 */
using UnityEngine;

public class PlayerFindArrow : MonoBehaviour {

	public GameObject arrowObj;
	public Transform targetTr;
	[HideInInspector] public Transform transform;
	public float distR = 3;

	private bool isMine = false;

	void Awake()
	{
		transform = GetComponent<Transform>();
		arrowObj.transform.Translate (0, distR, 0);
	}
	
	void Start () {

		if (!transform.parent.GetComponent<PhotonView> ().isMine) {
			arrowObj.SetActive (false);
			enabled = false;
		} else {
			isMine = true;
		}
	}

	void OnDestroy(){
		// Only the owning copy clears the shared PlayerFindManager target, so destroying remote
		// copies leaves it intact.
		if (isMine) {
			PlayerFindManager.instance.tVid = -1;
			PlayerFindManager.instance.targetTr = null;
		}
	}
	
	void Update () {
		if (targetTr) {
			arrowObj.SetActive(true);
			Vector3 targetDir = targetTr.position;
			// Setting the target to this object's height limits the rotation to a turn about the
			// vertical axis.
			targetDir.y = transform.position.y;
			var dir = targetDir - transform.position;
			var eulerAngle = Quaternion.LookRotation (dir).eulerAngles;
			transform.rotation = Quaternion.Euler (eulerAngle);
		} else {
			arrowObj.SetActive(false);
		}

	}

	public void SetArrowTarget(){
		targetTr = PlayerFindManager.instance.targetTr;
	}
}
