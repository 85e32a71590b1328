/*
 * Runs a cutscene camera. Once played, it moves from the sunrise transform to the sunset transform
 * along an arc or a line, looking at lookTarget, with optional shaking between shakeStart and
 * shakeEnd. Play turns the camera on and hides the GameManager UI; Start calls Play only when
 * isPlayOnAwake is set. After destroyTimer seconds of play, FixedUpdate sends the configured
 * callback message, resets the UI and destroys destroyObject. With isPhotonMasterCallBack set,
 * only the Photon master client sends the callback.
 */
using UnityEngine;
using System.Collections;

public class CinemaCamera : Photon.MonoBehaviour
{
	public Transform lookTarget;
	public Transform sunrise;
	public Transform sunset;
	
	Camera cam;
	
	public GameObject destroyObject;
	public bool isPhotonMasterCallBack;
	public string callBackObjName;
	public string callBackFunctionName;
	public string callBackValue;
	
	float tempFar;
	public bool isPlayOnAwake;

	public bool isShake;
	float shakeTime;
	public bool isPlay;
	public float StartDelayTime = 3f;
	float startTime = 1f;
	
	public float journeyTime = 2.0f;
	public bool isSlerp = true;
	
	public Vector3 height = Vector3.zero;
	public float destroyTimer = 5f;

	public float shakeStart = 1f;
	public float shakeEnd = 3f;
	public float shakePower = 0.3f;
	
	void Awake()
	{
		cam = GetComponent<Camera>();
	}
	
	void Start()
	{
		// Keeps the camera from rendering until Play is called.
		cam.enabled = false;
		
		if(isPlayOnAwake)
		{
			Play();
		}
	}
	
	public void Play()
	{
		isPlay = true;
		startTime = Time.time+StartDelayTime;
		cam.enabled = true;
		
		// Errors from GameManager, such as instans being null, are swallowed so the cutscene still
		// plays.
		try
		{
			GameManager.instans.UiReset();
			GameManager.instans.isGuiEnable = false;
		}
		catch{}
	}
	
	IEnumerator DelayStart(float sT)
	{
		yield return new WaitForSeconds(sT);
		Play();
	}
	
	void FixedUpdate()
	{
		// Pressing C restarts the cutscene with a new delay.
		if(Input.GetKeyDown(KeyCode.C))
		{
			Play();
		}
		
		if(!isPlay)
			return;
		
		// Both timers count from Play, not from when movement begins. With the defaults, shaking
		// runs from 1 s to 3 s, before the 3 s delay is over.
		destroyTimer -= Time.deltaTime;
		shakeTime += Time.deltaTime;
		
		Vector3 centerPoint = (sunrise.position + sunset.position) * 0.5f;
		centerPoint -= height;
		
		Vector3 startRelCenter = sunrise.position - centerPoint;
		Vector3 endRelCenter = sunset.position - centerPoint;
		
		
		// This is negative during the start delay. Slerp and Lerp clamp it, so the camera holds at
		// sunrise and stops at sunset.
		float fracComplete = (Time.time - startTime) / journeyTime;
		if(lookTarget)
		{
			if(isShake)
			{
				if(shakeTime >= shakeStart && shakeTime <= shakeEnd)
				{
					// Aims at a random point within shakePower of the target each step, which
					// jitters the view.
					transform.LookAt(lookTarget.position + Random.insideUnitSphere * shakePower);
				}
				else
				{
					transform.LookAt(lookTarget.position);
				}
			}
			else
			{
				transform.LookAt(lookTarget.position);					
			}
		}
		else
		{
			// endRelCenter + centerPoint equals sunset.position, so without a target the camera
			// faces the sunset point.
			transform.LookAt(endRelCenter + centerPoint);
		}
		
		
		if(isSlerp)
			transform.position = Vector3.Slerp(startRelCenter,endRelCenter,fracComplete); 
		else
			transform.position = Vector3.Lerp(startRelCenter,endRelCenter,fracComplete);
		
		transform.position += centerPoint;	

		// The callback and cleanup run only when destroyTimer has expired and destroyObject still
		// exists.
		if(destroyObject)
		{
			if(destroyTimer <= 0)
			{
				try
				{
					// Non-master clients with isPhotonMasterCallBack set skip the callback but
					// still reset the UI and destroy the object.
					if(isPhotonMasterCallBack && PhotonNetwork.isMasterClient)
					{
						// Both names must be non-empty. If Find returns null, the exception is
						// caught and logged.
						if(callBackObjName != string.Empty && callBackFunctionName != string.Empty)
						{
							GameObject.Find(callBackObjName).SendMessage(callBackFunctionName,callBackValue,SendMessageOptions.DontRequireReceiver);
						}						
					}
					else if(!isPhotonMasterCallBack)
					{
						if(callBackObjName != string.Empty && callBackFunctionName != string.Empty)
						{
							GameObject.Find(callBackObjName).SendMessage(callBackFunctionName,callBackValue,SendMessageOptions.DontRequireReceiver);
						}
					}
				}
				catch
				{
					Debug.Log("CinemaCamera CallBack_Er");
				}
				try
				{
					// Calls UiReset again as the cutscene ends; any error is ignored.
					GameManager.instans.UiReset();
				}
				catch{}
				
				Destroy(destroyObject);
			}
		}
	}
}
