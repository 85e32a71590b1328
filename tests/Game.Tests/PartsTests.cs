/*
 * Tests small game components one at a time. Each component is built on an inactive GameObject,
 * given its fields, then activated so that its Awake and Start see those fields. It is then driven
 * by EngineLoop frames or by SendMessage calls, the way the engine would drive it. Checks that
 * need the network first join a room through PhotonNetwork, then use PhotonServer to add other
 * players and to inject their instantiations and disconnects. Assertions cover timings, physics
 * flags, UI values and recorded calls, and some also require EngineLoop.errors to stay empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The small parts, each run from its start.
public class PartsTests : TestBase
{
	/// <summary>
	/// Appends the name of each message it receives, in order of arrival, so a test can assert
	/// which callbacks another component sent to this object and in what sequence.
	/// </summary>
	public class Probe : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void OnF() { got.Add("OnF"); }
		void OnB() { got.Add("OnB"); }
		void OnAttackFinish() { got.Add("OnAttackFinish"); }
	}

	/// <summary>
	/// Returns the object inactive, so the caller can assign component fields before
	/// SetActive(true) runs Awake. The parent is optional and is only attached when given.
	/// </summary>
	static GameObject Off(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Connects with version "v" and waits one frame for the connection. It then creates the room
	/// if the server has none by that name, otherwise joins it, and a second frame lets that
	/// finish. When PhotonServer.AddPlayer has already put someone in the room, the join branch is
	/// taken and the local client is not the first in the room.
	/// </summary>
	static void InRoom(string room)
	{
		PhotonNetwork.ConnectUsingSettings("v");
		EngineLoop.Frame();
		if (PhotonServer.FindRoom("v", room) == null)
			PhotonNetwork.CreateRoom(room);
		else
			PhotonNetwork.JoinRoom(room);
		EngineLoop.Frame();
	}

	[Fact]
	public void RagdollsPoisonAndColliderDoWhatTheirCodeSays()
	{
		// The prefab is registered inactive under "Ragdolls/Zombie" so both the local and the
		// remote instantiation load it. Its two parts start kinematic and without gravity, so the
		// later check can tell that the ragdoll changed them.
		GameObject prefab = Off("Zombie");
		prefab.AddComponent<PhotonView>();
		Dismember dism = prefab.AddComponent<Dismember>();
		prefab.AddComponent<ZombieRagdoll>().dism = dism;
		dism.parts = new Transform[2];
		for (int i = 0; i < 2; i++) {
			Rigidbody rb = new GameObject("Part").AddComponent<Rigidbody>();
			rb.transform.parent = prefab.transform;
			rb.isKinematic = true;
			rb.useGravity = false;
			dism.parts[i] = rb.transform;
		}
		EngineLoop.RegisterResource("Ragdolls/Zombie", prefab);
		InRoom("r");
		PhotonPlayer other = PhotonServer.AddPlayer("v", "r", "other");
		GameObject mine = PhotonNetwork.Instantiate("Ragdolls/Zombie", Vector3.zero, Quaternion.identity, 0);
		GameObject theirs = PhotonServer.Instantiate(other, "Ragdolls/Zombie", Vector3.zero, Quaternion.identity);
		Transform[] parts = mine.GetComponent<Dismember>().parts;

		// The asserts trace this timeline: at 0.45 s the parts are still children of the root, by
		// 0.55 s they are detached and physical, at 5.45 s the local copy still exists, and by
		// 5.55 s it has been destroyed.
		EngineLoop.Run(0.45f);
		Assert.Same(mine.transform, parts[0].parent);
		EngineLoop.Run(0.1f);
		foreach (Transform part in parts) {
			Rigidbody rb = part.GetComponent<Rigidbody>();
			Assert.True(part.parent == null && !rb.isKinematic && rb.useGravity);
		}
		EngineLoop.Run(4.9f);
		Assert.True(mine);
		EngineLoop.Run(0.1f);
		Assert.False(mine);
		EngineLoop.Run(1f);
		Assert.True(theirs);	// only its owner removes it
		Assert.Empty(EngineLoop.errors);

		// Set_Ragdoll: bodies and joints below it, in Start.
		GameObject rag = Off("Ragdoll");
		// The leg is activated before the root, so it is already active when the root's Start
		// walks the children. The asserts pin the copied mass, the drag set to infinity,
		// projection enabled, and twist and swing limits of -70 and 70.
		Set_Ragdoll set = rag.AddComponent<Set_Ragdoll>();
		set.mass = 3;
		set.isDragInfinity = true;
		GameObject leg = Off("Leg", rag.transform);
		leg.SetActive(true);
		Rigidbody legBody = leg.AddComponent<Rigidbody>();
		CharacterJoint joint = leg.AddComponent<CharacterJoint>();
		rag.SetActive(true);
		EngineLoop.Frame();
		Assert.Equal(3, legBody.mass);
		Assert.Equal(float.PositiveInfinity, legBody.drag);
		Assert.True(joint.enableProjection);
		Assert.Equal(-70, joint.lowTwistLimit.limit);
		Assert.Equal(70, joint.swing2Limit.limit);

		// PoisonParabola: one impulse of 5 forward and 4 up (mass 1).
		GameObject poison = Off("Poison");
		// Rotating 90 degrees about Y turns local forward into world +X, so forward 5 and up 4
		// gives the expected (5, 4, 0). With a mass of 1, the impulse equals the resulting
		// velocity.
		poison.transform.rotation = Quaternion.Euler(0, 90, 0);
		Rigidbody pb = poison.AddComponent<Rigidbody>();
		poison.AddComponent<PoisonParabola>();
		poison.SetActive(true);
		EngineLoop.Frame();
		Assert.True(Vector3.Distance(new Vector3(5, 4, 0), pb.velocity) < 1e-4f);

		// CapsuleColliderMoveSize: start size in Awake, target size after `timer`.
		EngineLoop.step = 0.01f;
		GameObject body = Off("Body");
		CapsuleCollider cc = body.AddComponent<CapsuleCollider>();
		CapsuleColliderMoveSize move = body.AddComponent<CapsuleColliderMoveSize>();
		move.startRadius = 1;
		move.toRadius = 0.5f;
		move.startHeight = 2;
		move.toHeight = 1;
		move.startCenter = Vector3.up;
		move.toCenter = Vector3.up * 0.5f;
		body.SetActive(true);
		// No frame has run yet, so a radius of 1 here shows the start size is applied during
		// activation itself.
		Assert.Equal(1, cc.radius);
		EngineLoop.Run(0.5f);
		Assert.InRange(cc.radius, 0.7f, 0.8f);
		Assert.InRange(cc.center.y, 0.7f, 0.8f);
		EngineLoop.Run(0.6f);
		Assert.True(cc.radius == 0.5f && cc.height == 1 && cc.center == Vector3.up * 0.5f);
	}

	[Fact]
	public void BallEasesToTheReceivedPoseSnapsFarGapsAndIsClaimedByTheMaster()
	{
		// The host is added to room "r" before InRoom runs, so the local client joins rather than
		// creates, and the ball spawned next is owned by the host.
		PhotonPlayer host = PhotonServer.AddPlayer("v", "r", "host");
		InRoom("r");
		GameObject prefab = Off("Ball");
		prefab.AddComponent<PhotonView>();
		prefab.AddComponent<BallMove>();
		EngineLoop.RegisterResource("Ball", prefab);
		Transform ball = PhotonServer.Instantiate(host, "Ball", Vector3.zero, Quaternion.identity).transform;
		int id = ball.GetComponent<PhotonView>().viewID;
		// A second ball whose view has a fixed viewID and no owner. It checks which client takes
		// it over once the host leaves.
		GameObject scene = Off("SceneBall");
		PhotonView sceneView = scene.AddComponent<PhotonView>();
		sceneView.viewID = 7;
		scene.AddComponent<BallMove>();
		scene.SetActive(true);

		// The ball starts at x 0 and the received x is 4. One frame moves it 4 × 2 per second ×
		// the frame time, and the asserted 0.16 implies a step of 0.02 s.
		PhotonServer.Serialize(host, id, new Vector3(4, 0, 0), Quaternion.Euler(0, 90, 0));
		EngineLoop.Frame();
		Assert.Equal(0.16f, ball.position.x, 3);	// twice the gap per second
		Assert.InRange(ball.rotation.eulerAngles.y, 3f, 4.2f);
		EngineLoop.Run(3f);
		Assert.InRange(ball.position.x, 3.95f, 4f);
		// A jump of 30 on z is far enough that the ball takes the received position in a single
		// frame instead of easing toward it.
		PhotonServer.Serialize(host, id, new Vector3(4, 0, 30), Quaternion.identity);
		EngineLoop.Frame();
		Assert.Equal(new Vector3(4, 0, 30), ball.position);

		Assert.Null(sceneView.owner);
		// With the host gone, the local player is the one left, and the ownerless scene ball is
		// now owned by it.
		PhotonServer.RemovePlayer(host);
		EngineLoop.Frame();
		Assert.Same(PhotonNetwork.player, sceneView.owner);
	}

	[Fact]
	public void ButtonsGaugeAndLevelUpEffect()
	{
		GameObject shown = new GameObject("Shown");
		GameObject hidden = Off("Hidden");
		CloseAndOpenButton close = new GameObject("Close").AddComponent<CloseAndOpenButton>();
		close.closeObjs = new GameObject[] { shown };
		close.openObjs = new GameObject[] { hidden };
		// SendMessage calls OnClick directly. The asserts show the close list being deactivated
		// and the open list activated.
		close.SendMessage("OnClick");
		Assert.True(!shown.activeSelf && hidden.activeSelf);

		// FindCallBackButton reaches the chat tabs' SwapBtn by name.
		SwapBtn swap = new GameObject("ChatTabs").AddComponent<SwapBtn>();
		swap.Obj1 = new GameObject("Team");
		swap.Obj2 = new GameObject("All");
		FindCallBackButton find = new GameObject("Find").AddComponent<FindCallBackButton>();
		find.callBackObjectName = "ChatTabs";
		find.callBackName = "SetChange";
		// Each click finds the object named "ChatTabs" and calls SetChange on it. The two asserts
		// show Obj1 and Obj2 swapping, with Obj1 shown after the first click.
		find.SendMessage("OnClick");
		Assert.True(swap.Obj1.activeSelf && !swap.Obj2.activeSelf);
		find.SendMessage("OnClick");
		Assert.True(!swap.Obj1.activeSelf && swap.Obj2.activeSelf);

		Probe player = new GameObject("Player").AddComponent<Probe>();
		BtnTest btn = new GameObject("Btn").AddComponent<BtnTest>();
		btn.playerObj = player.gameObject;
		// The press sends OnF and the release sends OnB to playerObj, in that order.
		btn.SendMessage("OnPress", true);
		btn.SendMessage("OnPress", false);
		Assert.Equal(new[] { "OnF", "OnB" }, player.got);

		GameObject effect = Off("Effect");
		TweenScale tween = effect.AddComponent<TweenScale>();
		tween.enabled = false;
		tween.from = Vector3.zero;
		StatLevelUp stat = new GameObject("Stat").AddComponent<StatLevelUp>();
		// The effect sits at index 1, matching the level passed to OnLevelUp. It is activated with
		// its tween enabled from zero scale, and after a second of frames its scale is
		// Vector3.one.
		stat.levelUpObjs = new GameObject[] { new GameObject("Other"), effect };
		stat.SendMessage("OnLevelUp", 1);
		Assert.True(effect.activeSelf && tween.enabled);
		Assert.Equal(Vector3.zero, effect.transform.localScale);

		// After 1 s the fill is 0.5, and about 1 s later it is near 0 again. So it fills at about
		// 0.5 per second and wraps to empty once full.
		UISprite sprite = new GameObject("Gauge").AddComponent<UISprite>();
		sprite.gameObject.AddComponent<LoadingFakeGauge>().sprite = sprite;
		EngineLoop.Run(1f);
		Assert.Equal(0.5f, sprite.fillAmount, 2);
		Assert.Equal(Vector3.one, effect.transform.localScale);
		EngineLoop.Run(1.02f);
		Assert.InRange(sprite.fillAmount, 0f, 0.03f);	// wrapped back to empty
	}

	[Fact]
	public void PoolSoundsAndStateExitCallBack()
	{
		// After adding a, b, a, the list holds a, b, a. Deleting a removes only its first entry,
		// and deleting an unknown C changes nothing, which leaves b, a.
		PlayerPool pool = new GameObject("Pool").AddComponent<PlayerPool>();
		pool.players = new List<GameObject>();
		GameObject a = new GameObject("A"), b = new GameObject("B");
		pool.AddPlayerList(a);
		pool.AddPlayerList(b);
		pool.AddPlayerList(a);
		pool.DeletePlayerList(a);
		pool.DeletePlayerList(new GameObject("C"));
		Assert.Equal(new[] { b, a }, pool.players);

		GameObject p = Off("Player");
		AudioSource source = p.AddComponent<AudioSource>();
		PlayerSound sound = p.AddComponent<PlayerSound>();
		AudioClip music = new AudioClip(), attack = new AudioClip(), hit = new AudioClip(), eat = new AudioClip(), last = new AudioClip();
		sound.attackClip = attack;
		sound.hitClip = hit;
		sound.eatClip = eat;
		// Index 0 of listClips is null, and the expected clip list has no entry for it, so that
		// call plays nothing, like the unset skill clip.
		sound.listClips = new AudioClip[] { null, last };
		p.SetActive(true);
		source.clip = music;
		source.Play();
		sound.AttackSoundPlayOneShot();
		// The source was playing music, and after the attack one-shot it reports not playing.
		Assert.False(source.isPlaying);
		sound.SkillSoundPlayOneShot();	// no skill clip: nothing
		sound.HitSoundPlayOneShot();
		sound.EatSoundPlayOneShot();
		sound.ListSoundPlayOneShot(0);
		sound.ListSoundPlayOneShot(1);
		// audioPlayed records the music from Play() first, then each played clip in call order.
		Assert.Equal(new[] { music, attack, hit, eat, last }, EngineLoop.audioPlayed.ConvertAll(x => x.clip));

		// The model's Animator leaves a state; PlayerCallBackCheck forwards the call back.
		Probe owner = new GameObject("Owner").AddComponent<Probe>();
		GameObject model = Off("Model", owner.transform);
		Animator animator = model.AddComponent<Animator>();
		model.AddComponent<PlayerCallBackCheck>();
		model.SetActive(true);
		// The state behaviour is called directly with the model's Animator. Through
		// PlayerCallBackCheck on the model, OnAttackFinish reaches the model's parent.
		new TransitionTest().OnStateExit(animator, new AnimatorStateInfo(), 0);
		Assert.Equal(new[] { "OnAttackFinish" }, owner.got);
	}
}
