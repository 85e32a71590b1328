/*
 * PetNameTag sets targetUi; each LateUpdate then holds it height units above this object.
 */
using UnityEngine;

public class UiTargetFollow : MonoBehaviour {

	public Transform targetUi;
	public float height = 2f;

	void LateUpdate()
	{
		if (targetUi)
			targetUi.position = transform.position + Vector3.up * height;
	}
}
