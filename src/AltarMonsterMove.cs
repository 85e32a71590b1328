/*
 * Moves a monster along two timed arcs: first from the sunrise point to a spot just above a caught
 * ragdoll, then from there to finalPos, where it hands the camera back and tells the altar zone
 * the catch is over. Init places sunset, starts the audio and calls Play. FixedUpdate interpolates
 * the current leg and calls ToNext once the monster is within 0.2 units of sunset. ToNext also
 * attaches the hinge joint to the ragdoll's catch point so the ragdoll is carried along the second
 * leg. An optional effect object is spawned once, after effectTimer runs out.
 */
using UnityEngine;
using System.Collections;

public class AltarMonsterMove : MonoBehaviour
{
	public Transform sunrise;
	public Transform sunset;
	public Transform finalPos;
	public GameObject effectObj;
	public AltarZone az;
	public HingeJoint hj;

	AudioSource audioS;

	public bool isPlay;

	public float StartDelayTime = 3f;
	float startTime = 1.0f;

	public float journeyTime = 2.0f;

	public bool isSlerp = true;

	/// <summary>
	/// Subtracted from the midpoint of each leg, so interpolating around this lowered center bends
	/// the path into an arc.
	/// </summary>
	public Vector3 height = Vector3.zero;

	public float effectTimer = 5f;

	public bool isFirst = true;

	void Awake(){
		audioS = GetComponent<AudioSource> ();
	}

	public void Init(Vector3 tPos){
		sunset.position = tPos + Vector3.up;
		audioS.Play ();
		Play ();
	}

	public void Play ()
	{
		isPlay = true;
		startTime = Time.time + StartDelayTime;
		isFirst = true;
		Camera.main.SendMessage ("Set_Camera_Target", transform, SendMessageOptions.DontRequireReceiver);
	}

	public void ToNext(){
		isPlay = true;
	    startTime = Time.time + StartDelayTime;
		isFirst = false;
		if (az.ragdollObj) {
			// Joins the ragdoll's CatchPoint rigidbody to the hinge so it follows the monster on
			// the second leg.
			hj.connectedBody = az.ragdollObj.GetComponentInChildren<CatchPoint> ().GetComponent<Rigidbody> ();
			hj.connectedAnchor = Vector3.zero;
		}
	}

	IEnumerator DelayStart(float sT){
		yield return new WaitForSeconds (sT);
		Play ();
	}
	
	void FixedUpdate ()
	{
		if (isPlay == false)
			return;

		Vector3 center;
		Vector3 riseRelCenter;
		Vector3 setRelCenter;

		if (isFirst) {
			center = (sunrise.position + sunset.position) * 0.5f;
			center -= height;
			riseRelCenter = sunrise.position - center;
			setRelCenter = sunset.position - center;
		} else {
			center = (sunset.position + finalPos.position) * 0.5f;
			center -= height;
			riseRelCenter = sunset.position - center;
			setRelCenter = finalPos.position - center;
		}

		// This stays negative until the start delay has passed, and Slerp and Lerp clamp it to
		// 0..1, so the monster waits at the start point. With StartDelayTime 3 and journeyTime 2,
		// it moves between 3 s and 5 s after Play or ToNext.
		float fracComplete = (Time.time - startTime) / journeyTime;
		
		if (isSlerp) {
			transform.position = Vector3.Slerp (riseRelCenter, setRelCenter, fracComplete);
		} else {
			transform.position = Vector3.Lerp (riseRelCenter, setRelCenter, fracComplete);
		}

		// The interpolation ran on vectors relative to center, so center is added back to get a
		// world position.
		transform.position += center;

		if (isFirst && Vector3.Distance (transform.position, sunset.position) <= 0.2f) {
			ToNext ();
		} else if (isFirst == false && Vector3.Distance(transform.position, finalPos.position) <= 0.2f) {
			// If looking up the new player object throws, the camera target is cleared instead.
			try {
				Camera.main.SendMessage ("Set_Camera_Target", DemoRPGMovement.instance.newPlayerObject.transform, SendMessageOptions.DontRequireReceiver);
			} catch {
				Camera.main.SendMessage ("Set_Target_Null", SendMessageOptions.DontRequireReceiver);
			}

			az.EndCatch ();	

		}

		if (effectObj) {
			effectTimer -= Time.deltaTime;
			if (effectTimer <= 0)	 {
				Instantiate (effectObj, transform.position, Quaternion.identity);
				effectObj = null;
			}
		}
	}
}
