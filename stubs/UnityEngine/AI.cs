// Stand-in for the Unity engine: UnityEngine.AI.NavMeshAgent. No navmesh: each frame the agent walks straight toward its destination at its speed.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public sealed class NavMeshAgent : Behaviour
	{
		internal static List<NavMeshAgent> all = new List<NavMeshAgent>();

		public float speed = 3.5f;
		public float stoppingDistance;
		[System.NonSerialized] bool hasDestination;
		[System.NonSerialized] Vector3 target;

		public NavMeshAgent() { all.Add(this); }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasDestination = true;
			return true;
		}

		internal void Walk(float deltaTime)
		{
			if (!hasDestination || !m_enabled || !m_go.activeInHierarchy) return;
			Vector3 pos = transform.position, d = target - pos;
			d.y = 0f;
			if (d.magnitude <= stoppingDistance + 1e-4f) {
				hasDestination = false;
				return;
			}
			transform.rotation = Quaternion.LookRotation(d);
			transform.position = Vector3.MoveTowards(pos, target, speed * deltaTime);
		}
	}
}
