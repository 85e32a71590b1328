// Stand-in for Final IK's GrounderQuadruped: a plain component (only `enabled` and its gameObject are used).
using UnityEngine;

namespace RootMotion.FinalIK
{
	public class GrounderQuadruped : MonoBehaviour
	{
	}
}
