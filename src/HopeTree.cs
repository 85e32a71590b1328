/*
 * Tells the parent of a collider tagged MY, through SetHopeTree, whether it is inside this
 * trigger: true on enter and false on exit.
 */
using UnityEngine;

public class HopeTree : MonoBehaviour {
	
	void OnTriggerEnter(Collider coll)
	{
		if(coll.CompareTag("MY"))
		{
			coll.transform.parent.SendMessage("SetHopeTree",true,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnTriggerExit(Collider coll)
	{
		if(coll.CompareTag("MY"))
		{
			coll.transform.parent.SendMessage("SetHopeTree",false,SendMessageOptions.DontRequireReceiver);
		}		
	}
}
