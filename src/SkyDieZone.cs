/*
 * When a collider tagged MY enters this trigger, it spawns a sky-death effect two units below that
 * collider and sends DownDie to its parent.
 */
using UnityEngine;

public class SkyDieZone : MonoBehaviour {

	void OnTriggerEnter(Collider coll){
		if(coll.CompareTag("MY")){
			Instantiate(Resources.Load("Effect/SkyDieEffect"),coll.transform.position+Vector3.down*2,Quaternion.identity);
			coll.transform.parent.SendMessage("DownDie",SendMessageOptions.DontRequireReceiver);
		}
	}
}
