using UnityEngine;

public class TransitionTest : StateMachineBehaviour {


	public string callBackStringName = "OnAttackFinish";

	/// <summary>
	/// Called when the state ends by any transition, not only when it finishes playing through.
	/// </summary>
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		//after changing state send message to caller,

		animator.gameObject.SendMessage (callBackStringName, SendMessageOptions.DontRequireReceiver);
	}

}
