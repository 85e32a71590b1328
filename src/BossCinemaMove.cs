/*
 * Moves this object from the sunrise transform to the sunset transform along an arc or a straight
 * line, starting StartDelayTime seconds after Play. Once effectTimer runs out, it can spawn
 * effectObj one time. Start calls Play. FixedUpdate then rebuilds the path every step from the two
 * transforms' current positions, so the path follows them if they move.
 */
using UnityEngine;
using System.Collections;

public class BossCinemaMove : MonoBehaviour
{
	public Transform sunrise;
	public Transform sunset;

	public GameObject effectObj;
	
	public bool isPlay;
	public float StartDelayTime = 3f;
	float startTime = 1f;
	
	public float journeyTime = 2.0f;
	public bool isSlerp = true;
	
	public Vector3 height = Vector3.zero;
	public float effectTimer = 5f;

	void Start()
	{
		Play();
	}
	
	public void Play()
	{
		isPlay = true;
		startTime = Time.time+StartDelayTime;
	}
	
	IEnumerator DelayStart(float sT)
	{
		yield return new WaitForSeconds(sT);
		Play();
	}
	
	void FixedUpdate()
	{
		if(!isPlay)
			return;
		
		// The path is built relative to the midpoint lowered by height, so Slerp swings around
		// that point. The result is shifted back by centerPoint afterwards.
		Vector3 centerPoint = (sunrise.position + sunset.position) * 0.5f;
		centerPoint -= height;
		
		Vector3 startRelCenter = sunrise.position - centerPoint;
		Vector3 endRelCenter = sunset.position - centerPoint;
		
		
		// This is negative until the delay passes. For example, StartDelayTime 3 and journeyTime 2
		// give 0 at 3 s and 1 at 5 s. Slerp and Lerp clamp it, so the object waits at sunrise and
		// then stops at sunset.
		float fracComplete = (Time.time - startTime) / journeyTime;
		if(isSlerp)
			transform.position = Vector3.Slerp(startRelCenter,endRelCenter,fracComplete); 
		else
			transform.position = Vector3.Lerp(startRelCenter,endRelCenter,fracComplete);
		
		transform.position += centerPoint;
		
        if(effectObj)
		{
			// This counts down from the moment isPlay is set, not from the delayed start.
			effectTimer -= Time.deltaTime;
			
			if(effectTimer <= 0f)
			{
				Instantiate(effectObj,transform.position,Quaternion.identity);
				// Clearing the reference means the effect is spawned only once.
				effectObj = null;
			}
		}
	}
}
