/*
 * Runs a player's special attack on the owning client. OnSkillInit enters the skill state, turns
 * on the skill trigger and broadcasts effect and animation RPCs, and Update then steps the dash
 * each frame, but only for RunAttack. The child trigger fills targetObj, which makes OnSkillAttack
 * deal damage and makes the dash brake. OnSkillEnd restores the idle state and resets the dash
 * values.
 */
using UnityEngine;

public class PlayerSkill : MonoBehaviour {

	private ThirdPersonController tpc;
	private CollisionFlags collisionFlags;
	private CharacterController controller;
	private PhotonView photonView;

	public GameObject skillCollider;
	public GameObject targetObj;

	public bool isSkillOn = false;
	private int skillState = (int)SKILL_STATE.RunAttack;
	/// <summary>
	/// Selects the skill that OnSkillInit, Update and OnSkillEnd run; nothing in this class assigns
	/// it.
	/// </summary>
	public SKILL_STATE _skillState;

	private Transform cameraTransform;
	private Terrain terrain;
	private PlayerSound playerSound;

	private bool isRunAttackActionOn = false;

	private float runspeed = 20f;
	private float breakSpeed = 7.3f;

	private float stopTimer = 2;

	public enum SKILL_STATE
	{
		RunAttack,
		BackAttack,
		PowerAttack
	}

	void Awake()
	{
		tpc = GetComponent<ThirdPersonController> ();
		controller = GetComponent<CharacterController> ();
		playerSound = GetComponent<PlayerSound> ();
	}

	void Start()
	{
		// Only the owner keeps the component enabled, so photonView, the camera and the terrain
		// are set only on that copy.
		if (!GetComponent<PhotonView>().isMine) {
			enabled = false;
		} else {
			photonView = GetComponent<PhotonView> ();
			cameraTransform = Camera.main.transform;
			terrain = Terrain.activeTerrain;
		}
	}

	void Update()
	{
		if (isSkillOn) {
			if(_skillState == SKILL_STATE.RunAttack)
				Skill_RunAttack ();
		}
	}

	public void OnSkillInit()
	{
		tpc._characterState = CharacterState.Skill;
		// Clearing the target before the trigger is enabled means only colliders met during this
		// use can stop the dash.
		targetObj = null;
		isSkillOn = true;
		skillCollider.SetActive (true);

		if (_skillState == SKILL_STATE.RunAttack) {
			photonView.RPC ("RunEffectActive", PhotonTargets.All, true);
		}
		else if (_skillState == SKILL_STATE.PowerAttack) {
			photonView.RPC ("InstantiateEffect", PhotonTargets.All);
			Skill_PowerAttack ();
		}
		else if (_skillState == SKILL_STATE.BackAttack) {
			photonView.RPC ("InstantiateEffect", PhotonTargets.All);
			Skill_BackAttack ();
		}
	}

	void OnSkillEnd()
	{
		// On disabled copies photonView was never set, so returning here keeps the RPC below from
		// running.
		if (!enabled)
			return;
		tpc._characterState = CharacterState.Idle;
		isSkillOn = false;
		skillCollider.SetActive (false);
		isRunAttackActionOn = false;

		// Later dashes start at 15 rather than the field's first value of 20, and they get 2
		// seconds before braking.
		runspeed = 15f;
		stopTimer = 2f;
		if (_skillState == SKILL_STATE.BackAttack) {
			transform.Rotate (0, 180.0f, 0);
		}
		else if (_skillState == SKILL_STATE.RunAttack) {
			photonView.RPC("RunEffectActive",PhotonTargets.All,false);
		}
	}

	void OnSkillAttack()
	{
		if (tpc.isControllable && targetObj) {
			tpc.OnSkillDamageIn(targetObj);
		}
	}
		
	public void ForwardMove()
	{
		// Calculate actual motion
		Vector3 movement = transform.forward * runspeed;
		movement *= Time.deltaTime;
		
		// Move the controller
		collisionFlags = controller.Move(movement);
	}

	void Skill_RunAttack()
	{
		// When a target is found at speed 8 or more, the attack animation starts once; the flag
		// stops it from being sent again.
		if (targetObj && !isRunAttackActionOn && runspeed >= 8f) {
			isRunAttackActionOn = true;

			photonView.RPC("OnAnimSet",PhotonTargets.All, 3);
		}
		if (isRunAttackActionOn) {
			// Braking runs 2.5 times the normal rate, 7.3 * 2.5 = 18.25 per second, so a speed of
			// 20 reaches 0 in about 1.1 s; this branch never calls OnSkillEnd.
			runspeed -= breakSpeed * 2.5f * Time.deltaTime;
			if (runspeed <= 0f) {
				runspeed = 0;
			}
		} else {
			tpc.animt.SetFloat("Speed",1);
		}
		ForwardMove ();

		if (!isRunAttackActionOn) {
			// With no target, the dash holds its speed for stopTimer seconds and then brakes at
			// 7.3 per second; at 4 the animator gets 0.5.
			stopTimer -= Time.deltaTime;
			if (stopTimer <= 0) {
				runspeed -= breakSpeed * Time.deltaTime;
			}
			
			if (runspeed <= 0f) {
				OnSkillEnd();
			} else if (runspeed <= 8f) {
				tpc.animt.SetFloat("Speed",runspeed/8f);
			}
		}
	}

	void Skill_BackAttack()
	{
		photonView.RPC("OnAnimSet",PhotonTargets.All, 3);
		transform.Rotate (0, 180.0f, 0);
	}

	void Skill_PowerAttack()
	{
		photonView.RPC("OnAnimSet",PhotonTargets.All, 3);
	}
}
