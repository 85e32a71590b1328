// Stand-in for the Unity engine: MonoBehaviour (engine messages, coroutines), yield instructions, StateMachineBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;

		public static void print(object message) { Debug.Log(message); }

		internal void Call(string message) { EngineLoop.Invoke(this, message, null, false); }

		internal void Wake()
		{
			if (!awoken) {
				awoken = true;
				Call("Awake");
			}
			if (m_enabled && !destroyed && m_go.activeInHierarchy) CallEnable();
		}

		internal void CallEnable()
		{
			if (onEnabled) return;
			onEnabled = true;
			Call("OnEnable");
		}

		internal void CallDisable()
		{
			if (!onEnabled) return;
			onEnabled = false;
			Call("OnDisable");
		}

		internal void Sleep()
		{
			CallDisable();
			StopAllCoroutines();
		}

		internal void Teardown()
		{
			Sleep();
			if (awoken) Call("OnDestroy");
			StopAllCoroutines();
			destroyed = true;
			EngineLoop.behaviours.Remove(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) {
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (destroyed || !m_go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = this;
			co.root = routine;
			co.stack.Push(routine);
			EngineLoop.coroutines.Add(co);
			EngineLoop.Step(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 0)
						return StartCoroutine((IEnumerator)m.Invoke(this, null));
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in EngineLoop.coroutines)
				if (co.owner == (object)this && co.root == routine) co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineLoop.coroutines)
				if (co.owner == (object)this) co.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double resumeAt;
		internal int frame;
		internal bool done;
		internal IEnumerator root;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>
	/// Has no members here, unlike Unity's AsyncOperation, which exposes isDone and progress.
	/// </summary>
	public class AsyncOperation : YieldInstruction { }

	/// <summary>
	/// Empty here, unlike Unity's, which carries the state's hash, normalized time and length.
	/// </summary>
	public struct AnimatorStateInfo { }

	// Unity's base is ScriptableObject; nothing in the scripts needs it.
	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
