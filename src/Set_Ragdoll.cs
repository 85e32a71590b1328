/*
 * At Start, applies the inspector mass, drag, angular drag and angular velocity cap to every child
 * rigidbody, with drag forced to infinity when isDragInfinity is set. Each child CharacterJoint
 * gets projection, twist limits of -70..70 degrees and swing limits of 70 degrees.
 */
using UnityEngine;

public class Set_Ragdoll : MonoBehaviour {

	public float drag;
	public bool isDragInfinity;
	public float mass = 1;
	public float angularDrag = 0.05f;

	public float maxAngularVelocity = 0.1f;
	// Use this for initialization
	void Start () {
		Set_Rigidbody();
	}

	void Set_Rigidbody(){
		Rigidbody[] temp = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rr in temp) {
			rr.mass = mass;
			if(!isDragInfinity){
				rr.drag = drag;
			}else{
				rr.drag = Mathf.Infinity;
			}
			rr.angularDrag = angularDrag;
			rr.maxAngularVelocity = maxAngularVelocity;
		}
		SoftJointLimit softJointLimit = new SoftJointLimit();
		SoftJointLimit sjLimit = new SoftJointLimit();
		
		softJointLimit.limit = 70;
		sjLimit.limit = -70;
		
		foreach (CharacterJoint joint in GetComponentsInChildren<CharacterJoint>()) {
			joint.enableProjection = true;
			joint.lowTwistLimit = sjLimit;
			joint.highTwistLimit = softJointLimit;
			joint.swing1Limit = softJointLimit;
			joint.swing2Limit = softJointLimit;
		}
	} 
}
