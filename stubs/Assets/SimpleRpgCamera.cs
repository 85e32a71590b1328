// Stand-in for the "Simple RPG Camera" asset's orbit camera and its mobile variant: it follows its target
// from behind and above, at `distance`, turned by Set_originRotation (x yaw, y pitch), looking at the
// target plus the offset. The two share this body.
using UnityEngine;

public class SimpleRpgCamera : RpgCameraStandIn
{
}

public class MobileSimpleRpgCamera : RpgCameraStandIn
{
}

public abstract class RpgCameraStandIn : MonoBehaviour
{
	public Transform target;
	public Vector3 targetOffset = Vector3.zero;
	public float distance = 10f;
	public float minDistance = 5f;
	public float maxDistance = 15f;
	public Vector2 originRotation = new Vector2(0f, 35f);

	public void Set_originRotation(Vector2 rotation)
	{
		originRotation = rotation;
	}

	void Set_Camera_Target(Transform t)
	{
		target = t;
	}

	void Set_Target_Null()
	{
		target = null;
	}

	void Set_Distance(Vector2 d)
	{
		minDistance = d.x;
		maxDistance = d.y;
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
	}

	// Sent with a float and with an int.
	void SetTargetOffsetY(object y)
	{
		targetOffset.y = System.Convert.ToSingle(y);
	}

	void LateUpdate()
	{
		if (target == null)
			return;
		Vector3 look = target.position + targetOffset;
		transform.position = look + Quaternion.Euler(originRotation.y, originRotation.x, 0f) * new Vector3(0f, 0f, -distance);
		transform.LookAt(look);
	}
}
