/*
 * Rotates this object about Z so it points toward the MO-tagged target relative to the camera's
 * heading, once both a player and a target have been found.
 */
using UnityEngine;

public class TargetDirection : MonoBehaviour {

	public Transform targetTr;
	public Transform playerTr;
	public Transform CamrTr;



	Vector3 tempP;
	Vector3 tempC;
	Vector3 tempT;

	void Start () {

		CamrTr = Camera.main.transform;

	}
	
	void Update () {

		CheckTr();

		if(playerTr && targetTr){

			tempC = CamrTr.position;
			tempT = targetTr.position;
			tempC.y = 0;
			tempT.y = 0;

			Vector3 dir = tempT-tempC;
			Vector3 eulerDir = Quaternion.LookRotation(dir).eulerAngles;

			// The angle is the camera yaw minus the target's bearing, both measured on the ground
			// plane. A camera yaw of 90 and a bearing of 45 give a Z rotation of 45.
			transform.rotation = Quaternion.Euler(0,0,(CamrTr.eulerAngles.y-eulerDir.y));
		}


	}

	void CheckTr(){
	
		if(playerTr == null){
			if(DemoRPGMovement.instance.newPlayerObject){
				playerTr = DemoRPGMovement.instance.newPlayerObject.transform;
			}
		}

		if(targetTr == null && GameObject.FindGameObjectWithTag("MO")){
			targetTr = GameObject.FindGameObjectWithTag("MO").GetComponent<Transform>();
		}

	}
	
}
