using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Moves the local player with the Horizontal/Vertical axes, relative to the camera. The attack
/// button sends OnAttackBtn every frame while held and UpAttackBtn on release; what a press does
/// depends on what is in reach in front: a biting animal bites a player (the jaw), food of the
/// animal's diet is eaten (moving off while eating a ragdoll drags it along until release), else
/// an attack swing plays on every client. Remote copies (isControllable false) only play what
/// they are sent.
/// </summary>
public class ThirdPersonController : MonoBehaviour {

	public bool isControllable = true;
	public CharacterState _characterState = CharacterState.Idle;
	[HideInInspector]
	public bool isInEnnemy;
	[HideInInspector]
	public bool isInTeam;
	[HideInInspector]
	public bool isRest;
	[HideInInspector]
	public Animator animt;

	public float gravity = 20f;
	public float rotateSpeed = 10f;
	public float restTime = 5f;
	public float attackRange = 3f;
	public bool isBiter;
	public string jawName = "Jaw";
	public int weight = 1;

	private CharacterController controller;
	private CollisionFlags collisionFlags;
	private PhotonView photonView;
	private PlayerStat ps;
	private PlayerPhotonControl ppc;
	private PlayerSound playerSound;
	private Transform cameraTransform;

	private float verticalSpeed;
	private float restTimer;
	private bool isAttackHold;
	private EatObject eatObj;
	private GameObject dragObj;
	private GameObject jawObj;

	private static string[] targetTags = { "EN", "ZEN", "MO", "WOOD" };

	void Awake()
	{
		controller = GetComponent<CharacterController>();
		photonView = GetComponent<PhotonView>();
		ps = GetComponent<PlayerStat>();
		ppc = GetComponent<PlayerPhotonControl>();
		playerSound = GetComponent<PlayerSound>();
		animt = GetComponentInChildren<Animator>();
	}

	void Start()
	{
		if (photonView.isMine)
			cameraTransform = Camera.main.transform;
	}

	void Update()
	{
		if (!isControllable || _characterState == CharacterState.Skill)
			return;

		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		bool isMoveInput = Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f;

		if (_characterState == CharacterState.Biting) {
			// The body is hidden while the jaw hangs on the prey; it goes where the jaw goes.
			if (jawObj)
				transform.position = jawObj.transform.position;
			else
				EndBite();
			return;
		}
		if (_characterState == CharacterState.Eating) {
			if (!eatObj) {
				EndEat();
			} else if (isMoveInput) {
				GameObject food = eatObj.gameObject;
				EndEat();
				if (isAttackHold && food.CompareTag("Ragdoll"))
					StartDrag(food);
			}
		}
		if (_characterState == CharacterState.Dragging && !dragObj)
			_characterState = CharacterState.Idle;

		Vector3 move = Vector3.zero;
		if (_characterState != CharacterState.Eating) {
			Vector3 forward = cameraTransform.forward;
			forward.y = 0;
			forward = forward.normalized;
			Vector3 right = new Vector3(forward.z, 0, -forward.x);
			move = h * right + v * forward;
			if (move.magnitude > 1)
				move = move.normalized;
			if (move != Vector3.zero)
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(move), rotateSpeed * Time.deltaTime);
		}
		animt.SetFloat("Speed", move.magnitude);

		if (IsGrounded() && verticalSpeed <= 0) {
			verticalSpeed = 0;
			if (_characterState == CharacterState.Jumping)
				_characterState = CharacterState.Idle;
		} else {
			verticalSpeed -= gravity * Time.deltaTime;
		}

		if (_characterState == CharacterState.Idle || _characterState == CharacterState.Walking)
			_characterState = isMoveInput ? CharacterState.Walking : CharacterState.Idle;

		// Standing still with no enemy near for restTime lies the animal down.
		if (_characterState == CharacterState.Idle && !isInEnnemy)
			restTimer += Time.deltaTime;
		else
			restTimer = 0;
		isRest = restTimer >= restTime;
		animt.SetBool("IsRest", isRest);

		collisionFlags = controller.Move((move * (float)ps.GetSpeed() + Vector3.up * verticalSpeed) * Time.deltaTime);
	}

	bool IsGrounded()
	{
		return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}

	public void OnJump(float jumpHeight)
	{
		if (!isControllable)
			return;
		verticalSpeed = Mathf.Sqrt(2 * jumpHeight * gravity);
		if (_characterState == CharacterState.Idle || _characterState == CharacterState.Walking)
			_characterState = CharacterState.Jumping;
	}

	public void OnHit()
	{
		playerSound.HitSoundPlayOneShot();
		animt.SetTrigger("Hit");
	}

	public void SetSummon(int viewId)
	{
		PhotonView v = PhotonView.Find(viewId);
		if (v)
			transform.position = v.transform.position;
	}

	public void SetTriggerStyleInt(int num)
	{
		animt.SetInteger("StyleInt", num);
		animt.SetTrigger("Trigger");
	}

	public void OnSkillDamageIn(GameObject target)
	{
		PhotonView pv = ViewOf(target);
		if (pv)
			pv.RPC("OnSkillDam", PhotonTargets.All, ps.GetSkillDam(MasterRank(target)), photonView.viewID);
	}

	// The attack button's callBackName.
	void OnAttackBtn()
	{
		if (!isControllable)
			return;
		isAttackHold = true;
		if (_characterState != CharacterState.Idle && _characterState != CharacterState.Walking)
			return;
		restTimer = 0;

		GameObject target = FindTarget();
		if (isBiter && target && StartBite(target))
			return;
		if (!target) {
			EatObject food = FindFood();
			if (food) {
				StartEat(food);
				return;
			}
		}
		_characterState = CharacterState.Attacking;
		photonView.RPC("OnAnimSet", PhotonTargets.All, 2);
	}

	void UpAttackBtn()
	{
		isAttackHold = false;
		if (_characterState == CharacterState.Attacking)
			_characterState = CharacterState.Idle;
		else if (_characterState == CharacterState.Eating)
			EndEat();
		else if (_characterState == CharacterState.Dragging)
			EndDrag();
	}

	void OnAttack()
	{
		if (!isControllable)
			return;
		GameObject target = FindTarget();
		if (target) {
			PhotonView pv = ViewOf(target);
			if (pv)
				pv.RPC("OnAttackDam", PhotonTargets.All, ps.GetDam(MasterRank(target)), photonView.viewID);
		}
	}

	void OnAttackFinish()
	{
		if (_characterState == CharacterState.Attacking)
			_characterState = CharacterState.Idle;
	}

	void StartEat(EatObject food)
	{
		eatObj = food;
		_characterState = CharacterState.Eating;
		animt.SetBool("IsEat", true);
	}

	void EndEat()
	{
		eatObj = null;
		_characterState = CharacterState.Idle;
		animt.SetBool("IsEat", false);
	}

	void OnEatAttack()
	{
		playerSound.EatSoundPlayOneShot();
		if (!isControllable || _characterState != CharacterState.Eating || !eatObj)
			return;
		int point = eatObj.GetPoint();
		ps.SetExpAndPoint(point);
		ExpMoveManager.instance.OnExp(point);
		ps.EatHpHeal();
	}

	void OnSkillEatFinish()
	{
		if (isControllable && _characterState == CharacterState.Eating)
			EndEat();
	}

	void StartDrag(GameObject obj)
	{
		dragObj = obj;
		_characterState = CharacterState.Dragging;
		ppc.TaggetDragged(obj);
	}

	void EndDrag()
	{
		if (dragObj)
			ppc.TaggetUnDragged(dragObj);
		dragObj = null;
		_characterState = CharacterState.Idle;
	}

	// Only a player with a free jaw slot can be bitten; the jaw hangs on it while the biter's own
	// body is hidden. It gets a quarter of the attack damage, so its second, fourfold hit is one attack.
	bool StartBite(GameObject target)
	{
		PhotonView pv = ViewOf(target);
		BiteCheck bc = pv ? pv.GetComponent<BiteCheck>() : null;
		if (!bc || (bc.bitePlayer1 != 0 && bc.bitePlayer2 != 0 && bc.bitePlayer3 != 0))
			return false;
		_characterState = CharacterState.Biting;
		photonView.RPC("SkindEnable", PhotonTargets.All, false);
		jawObj = PhotonNetwork.Instantiate(jawName, pv.transform.position, pv.transform.rotation, 0);
		jawObj.GetComponent<JawSet>().OnMagnet(weight, pv.gameObject, ps.GetDam(MasterRank(target)) / 4f, photonView.viewID);
		return true;
	}

	void OnUnBite()
	{
		if (jawObj)
			jawObj.GetPhotonView().RPC("DownPlayer", PhotonTargets.All);
		EndBite();
	}

	void EndBite()
	{
		jawObj = null;
		_characterState = CharacterState.Idle;
		photonView.RPC("SkindEnable", PhotonTargets.All, true);
	}

	GameObject FindTarget()
	{
		GameObject target = null;
		float dist = attackRange;
		foreach (string tag in targetTags) {
			foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
				if (InFront(go.transform, ref dist))
					target = go;
			}
		}
		return target;
	}

	EatObject FindFood()
	{
		// The diet that GameManager's eater sprite shows: codes up to 9 eat grass, 10 and 11 both, the others meat.
		int code = TagManager.instans.MyAnimalCode;
		EatObject food = null;
		float dist = attackRange;
		foreach (EatObject eo in FindObjectsOfType<EatObject>()) {
			if ((eo.isGrassEater ? code <= 11 : code >= 10) && InFront(eo.transform, ref dist))
				food = eo;
		}
		return food;
	}

	// Nearer than dist and within 60 degrees of facing; on success dist becomes this distance.
	bool InFront(Transform tr, ref float dist)
	{
		Vector3 dir = tr.position - transform.position;
		dir.y = 0;
		float d = dir.magnitude;
		if (d > dist || (d > 0.5f && Vector3.Dot(transform.forward, dir / d) < 0.5f))
			return false;
		dist = d;
		return true;
	}

	// Tagged colliders sit on a child of the object that carries the view.
	PhotonView ViewOf(GameObject go)
	{
		PhotonView pv = go.GetComponent<PhotonView>();
		if (pv == null && go.transform.parent)
			pv = go.transform.parent.GetComponent<PhotonView>();
		return pv;
	}

	int MasterRank(GameObject target)
	{
		TagChange tc = target.GetComponent<TagChange>();
		if (tc == null)
			return 0;
		return ObscuredPrefs.GetInt("Master" + tc.AnimalCode + "/" + GameManager.instans.slot);
	}
}
