/*
 * Keeps a physics ragdoll in step across a Photon room. The owning client streams the drag flag,
 * pose, dragger view id, experience points and altar flag; other clients either snap to the
 * streamed pose or rebuild the drag joint themselves. OnEatDragged or OnDragged starts a drag by
 * wiring the dragger's child HingeJoint to the catch point rigidbody, and UnDragged or
 * ResetRagdoll restores the layers, tags and drag values. On the owner, an undragged ragdoll runs
 * a timer: OnBug fires at half of deadTime and destruction is requested at deadTime. Ownership
 * falls back to the master client whenever the view has no owner.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Ragdoll_Network : Photon.MonoBehaviour{

	public float spwanHight = 1f;
	public bool isDragged = false;

	public int weight = 5;
	/// <summary>
	/// Awake overwrites this with twice weight, so with the default weight of 5 it becomes 10
	/// whatever the inspector holds.
	/// </summary>
	public ObscuredInt ragPoint = 0;
	
	public CatchPoint catch_point;
	public Transform catchTr;
	
	[HideInInspector]
	public Transform transform;

	private bool isMaster;
	[HideInInspector]
	public Rigidbody rigidbody;
	private Rigidbody[] rigs;

	private EatObject eo;
	public float mass = 1f;
	public float drag = 0.01f;
	public float aDrag = 0.05f;

	private bool isBug = false;
	public bool isBigSize;

	public float mav;

	private bool isTempDragged = false;

	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;

	/// <summary>
	/// Stays false until the first stream packet arrives, so remote copies never snap to
	/// correctPlayerPos while it still holds Vector3.zero.
	/// </summary>
	private bool isPStart = false; 
	
	// Use this for initialization
	void Awake () {
		transform = GetComponent<Transform>();
		rigidbody = GetComponent<Rigidbody>();
		catch_point = gameObject.GetComponentInChildren<CatchPoint>();
		// A CatchPoint is required among the children; without one, accessing gameObject on the
		// null result throws.
		catchTr = gameObject.GetComponentInChildren<CatchPoint>().gameObject.transform;
		rigs = GetComponentsInChildren<Rigidbody>();

		eo = GetComponent<EatObject>();

		// Every body starts with these fixed defaults; the mass, drag and aDrag fields take effect
		// only during a drag.
		foreach (Rigidbody rr in rigs) {
			rr.mass = 1;
			rr.drag = 0.01f;
			rr.angularDrag = 0.05f;
			rr.maxAngularVelocity = 0f;
		}
		// Twist is bounded to -70..70 degrees, and both swing axes to 70 degrees.
		SoftJointLimit softJointLimit = new SoftJointLimit();
		SoftJointLimit sjLimit = new SoftJointLimit();

		softJointLimit.limit = 70;
		sjLimit.limit = -70;
		
		foreach (CharacterJoint joint in GetComponentsInChildren<CharacterJoint>()) {
			joint.enableProjection = true;
			joint.lowTwistLimit = sjLimit;
			joint.highTwistLimit = softJointLimit;
			joint.swing1Limit = softJointLimit;
			joint.swing2Limit = softJointLimit;
		}

		ragPoint = weight * 2;

		if (PhotonNetwork.isMasterClient && photonView.owner == null) {
			photonView.TransferOwnership(PhotonNetwork.masterClient);
		}
	}

	void Start(){
		StartCoroutine(DelayDel());
	}

	/// <summary>
	/// Runs 120 seconds after Start whether or not the ragdoll is dragged, and only the current
	/// owner sends the request.
	/// </summary>
	IEnumerator DelayDel(){
		yield return new WaitForSeconds(120f);
		if(photonView.isMine)
			photonView.RPC("RagdollDestroy", photonView.owner);
	}

	/// <summary>
	/// Reads must mirror writes in the same order and types: bool, Vector3, Quaternion, int, int,
	/// bool.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(stream.isWriting){
			stream.SendNext(isDragged);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(tempDragId);
			stream.SendNext((int)eo.expPoint);
			stream.SendNext(isNoMoveRag);

			// A destroyed dragger compares equal to null, so the drag is cleared for everyone; an
			// altar ragdoll has no dragger and keeps its state.
			if(isDragged && tempTargetObj == null && !isNoMoveRag){
				isDragged = false;
				photonView.RPC("ResetRagdoll", PhotonTargets.All);
			}
		}else{
			isDragged =  (bool)stream.ReceiveNext();
			correctPlayerPos =  (Vector3)stream.ReceiveNext();
			correctPlayerRot =  (Quaternion)stream.ReceiveNext();
			tempDragId = (int)stream.ReceiveNext();
			eo.expPoint = (int)stream.ReceiveNext();
			isNoMoveRag = (bool)stream.ReceiveNext();
			isPStart = true;

		}
	}
	private float deadTimer = 0;
	public float deadTime = 30f; 
	private bool isDestroy = false;

	public bool isNoMoveRag;
	private bool isTest = false;

	void Update () {
		if(!this.photonView.isMine){
			// Altar ragdolls are only retagged here and are never moved to the streamed pose.
			if(isNoMoveRag){
				gameObject.tag = "UnRagdoll";
			}else if(isDragged){
				// A dragged copy that is not yet tagged snaps once to the streamed pose, then
				// attaches through OnDragged 0.5 s later; isTest stays true afterwards, so this
				// happens at most once per object.
				if(!this.gameObject.CompareTag("UnRagdoll") && !isTest){
					transform.position = correctPlayerPos;
					transform.rotation = correctPlayerRot;

					StartCoroutine(DelayDrag());
				}
			}else if(isPStart && Vector3.SqrMagnitude(transform.position - correctPlayerPos) >= (5f*5f)){
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
	
			
		}else{
			if(isDragged){
				deadTimer = 0;
			}else{
				deadTimer += Time.deltaTime;
				// With deadTime 30, OnBug fires once at 15 s of idle time and destruction is
				// requested at 30 s; isBug and isDestroy stop each from repeating.
				if(!isBug && (deadTime/2) <= deadTimer){
					isBug = true;
					photonView.RPC("OnBug", PhotonTargets.All);
				}

				if(deadTimer >= deadTime && !isDestroy){
					isDestroy = true;
					photonView.RPC("RagdollDestroy", photonView.owner);
				}

				// An owner ragdoll tagged UnRagdoll is treated as dragged, so its timer resets on
				// the next frame.
				if(gameObject.CompareTag("UnRagdoll")){
					isDragged = true;
				}
			}
		}

		if (PhotonNetwork.isMasterClient && photonView.owner == null) {
			photonView.TransferOwnership(PhotonNetwork.masterClient);
		}
	}

	IEnumerator DelayDrag(){
		isTest = true;
		yield return new WaitForSeconds(0.5f);
		OnDragged(tempDragId);
	}

	[PunRPC]
	private void RagdollDestroy(){
		// The RPC goes to the owner, but only the master client or the owner performs the network
		// destroy.
		if(PhotonNetwork.isMasterClient || photonView.isMine){
			PhotonNetwork.Destroy(photonView);
		}
	}

	[PunRPC]
	void OnBug(){
		isBug = true;

		if(!isBigSize){
			tempBugObj = (GameObject)Instantiate(Resources.Load("Effect/RagdollBug"), Vector3.zero, Quaternion.identity);
		}else{
			tempBugObj = (GameObject)Instantiate(Resources.Load("Effect/RagdollBug2"), Vector3.zero, Quaternion.identity);
		}

		tempBugObj.transform.parent = transform;
		tempBugObj.transform.localPosition = Vector3.zero;

		// Integer halving, so a getPoint of 7 becomes 3.
		eo.getPoint = (int)eo.getPoint /2;
		StartCoroutine(DistChecker());
	}

	GameObject tempBugObj;
	/// <summary>
	/// Runs for the object's lifetime, hiding the effect whenever the local player is 20 units or
	/// more away.
	/// </summary>
	IEnumerator DistChecker(){
		while(true){
			yield return new WaitForSeconds(1f);
			if(isBug && DemoRPGMovement.instance.newPlayerObject){
				if(Vector3.Distance(DemoRPGMovement.instance.newPlayerObject.transform.position, transform.position) >= 20f){
					tempBugObj.SetActive(false);
				}else{
					tempBugObj.SetActive(true);
				}
			}
		}
	}

	#region RagdollSet
	[PunRPC]
	public void OnSetAltar(){
		gameObject.layer = LayerMask.NameToLayer("BiteRagdoll");
		// Altar ragdolls have no tempTargetObj, so the serializer's cleanup skips them because
		// isNoMoveRag is set.
		gameObject.tag = "UnRagdoll";

		isNoMoveRag = true;
	}

	private int tempDragId;
	private GameObject tempTargetObj;

	[PunRPC]
	public void OnEatDragged(int monVid){
		tempDragId = monVid;

		GameObject tempMonster = PhotonView.Find(monVid).gameObject;
		
		tempTargetObj = tempMonster;

		if (PhotonNetwork.isMasterClient) {
			photonView.TransferOwnership(PhotonNetwork.masterClient);
		}

		isDragged = true;
		
		Rigidbody catchPointRigid = catch_point.gameObject.GetComponent<Rigidbody>();

		for(int i = 0 ; i < rigs.Length ; i++){
			rigs[i].gameObject.layer = LayerMask.NameToLayer("BiteRagdoll");

			rigs[i].drag = drag;
			rigs[i].angularDrag = aDrag;
		}
		gameObject.layer = LayerMask.NameToLayer("BiteRagdoll");
		gameObject.tag = "UnRagdoll";

		HingeJoint tempMonJoint = tempMonster.GetComponentInChildren<HingeJoint>();
		tempMonJoint.gameObject.SetActive(false);
		tempMonJoint.connectedBody = catchPointRigid;
		// connectedAnchor is in the connected body's local space, so zero pins the joint to the
		// catch point's origin.
		tempMonJoint.connectedAnchor = Vector3.zero;
		tempMonJoint.gameObject.SetActive(true);
	}

	[PunRPC]
	public void OnDragged(int vId){
#region isDragged = true
		tempDragId = vId;

		GameObject tempMonster = PhotonView.Find(vId).gameObject;
		
		tempTargetObj = tempMonster;

		isDragged = true;
		Rigidbody catchPointRigid = catch_point.gameObject.GetComponent<Rigidbody>();

		for(int i = 0 ; i < rigs.Length ; i++){
			rigs[i].gameObject.layer = LayerMask.NameToLayer("BiteRagdoll");

			rigs[i].drag = drag;
			rigs[i].angularDrag = aDrag;
		}
		gameObject.layer = LayerMask.NameToLayer("BiteRagdoll");
		gameObject.tag = "UnRagdoll";

		HingeJoint tempMonJoint = tempMonster.GetComponentInChildren<HingeJoint>();
		tempMonJoint.gameObject.SetActive(false);
		tempMonJoint.connectedBody = catchPointRigid;
		tempMonJoint.connectedAnchor = Vector3.zero;
		tempMonJoint.gameObject.SetActive(true);
#endregion
	}

	
	[PunRPC]
	public void UnDragged(int vId){

		// Returns drag values to the Awake defaults, releases the hinge and unfreezes the catch
		// point's rotation.
		GameObject tempMonster = PhotonView.Find(vId).gameObject;
		isDragged = false;

		Rigidbody catchPointRigid = catch_point.gameObject.GetComponent<Rigidbody>();

		for(int i = 0 ; i < rigs.Length ; i++){
			rigs[i].gameObject.layer = LayerMask.NameToLayer("Ragdoll");
			rigs[i].drag = 0.01f;
			rigs[i].angularDrag = 0.05f;
		}
		gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		gameObject.tag = "Ragdoll";

		HingeJoint tempMonJoint = tempMonster.GetComponentInChildren<HingeJoint>();
		transform.parent = null;
		tempMonJoint.connectedBody = null;
		catchPointRigid.freezeRotation = false;

	}

	[PunRPC]
	public void ResetRagdoll(){

		isDragged = false;

		Rigidbody catchPointRigid = catch_point.gameObject.GetComponent<Rigidbody>();
		
		for(int i = 0 ; i < rigs.Length ; i++){
			rigs[i].gameObject.layer = LayerMask.NameToLayer("Ragdoll");
			rigs[i].drag = 0.01f;
			rigs[i].angularDrag = 0.05f;
		}
		gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		gameObject.tag = "Ragdoll";
	}
	#endregion
	[PunRPC]
	void GetPoint()
	{
		// Bugged ragdolls award through GetBugOnPoint, all others through NGetPoint.
		if(isBug)
			eo.GetBugOnPoint();
		else
			eo.NGetPoint();
	}
}
