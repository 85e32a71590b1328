/*
 * Draws an HP bar with immediate-mode GUI beneath this object's screen position. It shows only
 * when the GameManager GUI is enabled, the object isn't well behind the main camera, and the
 * player target is within DistanceShow unless AlwayShow is set. The target comes from
 * DemoRPGMovement and is looked up again on each GUI call while missing.
 */
using UnityEngine;


public class HpBarHUD : MonoBehaviour
{
	public float DistanceShow = 10.0f;
	public bool AlwayShow;
	public Texture2D Bar_hp;
	public Transform target;
	public float bar_Length = 40.0f;
	
	public float cHp;
	public float mHp;
	
	public bool onOff_Flag = true; 
	
	void Start()
	{
		Search_Player();
	}

	void OnGUI()
	{   
		if (target == null)
		{
			Search_Player();
		}	   
		
		// GameManager's flag overwrites any value set by CharacterHUD_SetOnOff on every GUI call.
		onOff_Flag = GameManager.instans.isGuiEnable;

		if (target == null || !onOff_Flag)
		{
			return;
		}
		
		Vector3 pos = Camera.main.WorldToScreenPoint(gameObject.transform.position); 

		
		// dir points from the object to the camera. The dot is near -1 for objects ahead and near
		// 1 for objects behind, so the 0.6 cutoff skips objects well behind the camera.
		Vector3 dir = (Camera.main.transform.position - transform.position).normalized;
		float direction = Vector3.Dot(dir, Camera.main.transform.forward);
		
		if(direction < 0.6f)
		{
			Vector3 vt = transform.position - target.position;
		
			if(AlwayShow || vt.magnitude <= DistanceShow)
			{
				// GUI y runs down from the top, so the screen y is flipped. The group starts 21 px
				// left of and 20 px below the object.
				GUI.BeginGroup(new Rect (pos.x - 21, Screen.height - pos.y+20, bar_Length+2, 28));

					// The width is 40 px scaled by cHp/mHp. For example, 30 of 60 HP gives 20 px.
					GUI.DrawTexture(new Rect(0, 0, 40 / mHp * cHp, 5), Bar_hp);

				GUI.EndGroup();
			}
		}
	}
	
	
	void CharacterHUD_SetOnOff(bool flag)
	{	
		onOff_Flag = flag;
	}
	
	
	
	void Search_Player()
	{
	
		GameObject sch_target = null; 
		
		// Leaves target unset until DemoRPGMovement has a player object.
		if(DemoRPGMovement.instance.newPlayerObject)
			sch_target = DemoRPGMovement.instance.newPlayerObject;  //검색했던 타겟 넣음
		
		if (sch_target != null)
		{
			target = sch_target.GetComponent<Transform>();
		}		
	}
}
