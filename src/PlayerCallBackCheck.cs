/*
 * Relays callbacks received on a child object to its parent, cached in Awake. Each is forwarded by
 * SendMessage under the same name, with the skill number where one exists, and the parent need not
 * handle it.
 */
using UnityEngine;

public class PlayerCallBackCheck : MonoBehaviour
{
	GameObject parentObj;
	
	void Awake() {
		parentObj = transform.parent.gameObject;
	}

    void OnAttack() {
		parentObj.SendMessage("OnAttack", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnAttackFinish() {
		parentObj.SendMessage("OnAttackFinish", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnSkillAttack(int num) {
		parentObj.SendMessage("OnSkillAttack", num,  SendMessageOptions.DontRequireReceiver);
	}
	
	void OnSkillFinish() {
		// Forwarded under a different name, OnSkillEnd.
		parentObj.SendMessage("OnSkillEnd", SendMessageOptions.DontRequireReceiver);
	}
	void OnSkillEatFinish() {
		parentObj.SendMessage("OnSkillEatFinish", SendMessageOptions.DontRequireReceiver);
	}
	void OnEatAttack() {
		parentObj.SendMessage("OnEatAttack", SendMessageOptions.DontRequireReceiver);
	}
	void OnFly() {
		parentObj.SendMessage("OnFly", SendMessageOptions.DontRequireReceiver);
	}
	void OnDown() {
		parentObj.SendMessage("OnDown", SendMessageOptions.DontRequireReceiver);
	}
	void OnCallThunder() {
		parentObj.SendMessage("OnCallThunder", SendMessageOptions.DontRequireReceiver);
	}
}
