/*
 * Resizes this object's CapsuleCollider from the start center, radius and height to the target
 * values over timer seconds. Awake applies the start values. Start launches a coroutine that moves
 * toward the targets in 0.01 s steps and then sets the exact targets.
 */
using UnityEngine;
using System.Collections;

public class CapsuleColliderMoveSize : MonoBehaviour {
	float currTime;
	public float timer = 1.0f;

	float aver;
	
	public Vector3 startCenter = Vector3.zero;
	public Vector3 toCenter = Vector3.zero;
	public float startRadius;
	public float startHeight;
	
	public float toRadius;
	public float toHeight;
	
	CapsuleCollider cc;
	void Awake()
	{
		cc = (CapsuleCollider)GetComponent(typeof(CapsuleCollider));
		cc.center = startCenter;
		cc.radius = startRadius;
		cc.height = startHeight;
	}
	
	void Start()
	{
		StartCoroutine(DelayUpdate());
	}
	
	IEnumerator DelayUpdate()
	{
		// This is the change per step: the total difference spread over timer/0.01 steps. For
		// example, radius 2 to 1 over 1 s gives 0.01 per step across 100 steps.
		float tempRad = ((startRadius - toRadius) / timer * 0.01f);
		float plusRad = startRadius;
		
		float tempHei = ((startHeight - toHeight) / timer * 0.01f);
		float plusHei = startHeight;
		

		Vector3 centerVec = new Vector3(((startCenter.x - toCenter.x) / timer * 0.01f),((startCenter.y - toCenter.y) / timer * 0.01f),((startCenter.z - toCenter.z) / timer * 0.01f));
		Vector3 plusCen = startCenter;

		// timer itself is used up as the loop counter. Each WaitForSeconds lasts at least one
		// frame, so at low frame rates the resize takes longer than timer.
		while(timer > 0.01f)
		{
			plusRad -= tempRad;
			cc.radius = plusRad;
			
			plusHei -= tempHei;
			cc.height = plusHei;

			plusCen.x -= centerVec.x;
			plusCen.y -= centerVec.y;
			plusCen.z -= centerVec.z;
			cc.center = plusCen;

			timer -= 0.01f;
			yield return new WaitForSeconds(0.01f);
		}		
		// Setting the targets directly removes the drift left by adding up float steps.
		cc.center = toCenter;
		cc.radius = toRadius;
		cc.height = toHeight;
	}

}
