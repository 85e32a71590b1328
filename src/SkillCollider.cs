/*
 * Child trigger of the player that fills PlayerSkill.targetObj. The first collider tagged MO, EN,
 * ZEN or WOOD that enters or stays becomes the target, and on exit the target is cleared only if
 * it was that collider.
 */
using UnityEngine;

public class SkillCollider : MonoBehaviour {

	public PlayerSkill ps;

	void Awake()
	{
		ps = transform.parent.GetComponent<PlayerSkill> ();
	}

	void Start()
	{
		// Starts hidden; PlayerSkill shows it only while a skill runs.
		gameObject.SetActive (false);
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag ("MO") || coll.CompareTag ("EN") || coll.CompareTag ("ZEN")) {
			if (ps.targetObj == null) {
				ps.targetObj = coll.gameObject;
			}
		}
		else if (coll.CompareTag ("WOOD")) {
			if (ps.targetObj == null) {
				ps.targetObj = coll.gameObject;
			}
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (ps.targetObj == coll.gameObject) {
			ps.targetObj =null;
		}
	}

	void OnTriggerStay(Collider coll)
	{
		if (coll.CompareTag ("MO") || coll.CompareTag ("EN") || coll.CompareTag ("ZEN")) {
			if (ps.targetObj == null) {
				ps.targetObj = coll.gameObject;
			}
		}
		else if (coll.CompareTag ("WOOD")) {
			if (ps.targetObj == null) {
				ps.targetObj = coll.gameObject;
			}
		}
	}
}
