using System;
using System.IO;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// Eating, the bite, team summon and nearby checks, chat.
public class EatTests : TestBase
{
	FieldMap.Scene s;
	GameObject me;
	PhotonPlayer rival;

	// Our player in a room we made; a remote player joins it.
	void Enter(int code, Action<FieldMap.Scene> setup = null)
	{
		FieldMap.WriteServerInfo();
		FieldMap.WriteSlot(0, code, 0, "Leo");
		s = FieldMap.Build("Map_Nomal_Siberia", setup);
		EngineLoop.Run(0.3f);
		me = s.demo.newPlayerObject;
		rival = PhotonServer.AddPlayer("Map_Nomal_Siberia1h0i0", PhotonNetwork.room.name, "rival");
	}

	Vector3 Ahead(float dist)
	{
		return me.transform.position + me.transform.forward * dist;
	}

	// The remote player's object in front of ours.
	GameObject Spawn(string prefab, float dist)
	{
		Vector3 at = Ahead(dist);
		GameObject go = PhotonServer.Instantiate(rival, prefab, at, Quaternion.identity);
		if (go.GetComponent<PlayerPhotonControl>())
			Stream(go, at);
		EngineLoop.Frame();
		return go;
	}

	static void Stream(GameObject go, Vector3 at)
	{
		PhotonServer.Serialize(go.GetPhotonView().owner, go.GetPhotonView().viewID, at, Quaternion.identity, CharacterState.Idle, false, false, 0f, 0, 0);
	}

	void Press(bool on)
	{
		GameObject.Find("AttackButton").SendMessage("OnPress", on);
		EngineLoop.Frame();
	}

	// An animation event of our model.
	void Event(string name)
	{
		me.GetComponentInChildren<PlayerCallBackCheck>().SendMessage(name);
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static bool Grounds(GameObject go)
	{
		return go.GetComponentInChildren<RootMotion.FinalIK.GrounderQuadruped>().enabled;
	}

	bool IsEat { get { return me.GetComponentInChildren<Animator>().GetBool("IsEat"); } }

	[Fact]
	public void EatAndDragARagdollThatBugsAndGoesAt120s()
	{
		Enter(25);
		PlayerStat ps = me.GetComponent<PlayerStat>();
		ps.curHP = 50;
		GameObject rag = Spawn("Ragdolls/Player Ragdoll_Deer", 2);
		EatObject eo = rag.GetComponent<EatObject>();
		Press(true);
		Assert.True(IsEat);
		Event("OnEatAttack");
		// A tenth of its 100 points, a tenth of max HP healed, the bite counted by its owner.
		Assert.Equal("10", s.pointLabel.text);
		Assert.Equal(60f, (float)ps.curHP);
		Assert.Contains(EngineLoop.audioPlayed, a => a.clip == me.GetComponent<PlayerSound>().eatClip);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "GetPoint" && m.target == rival);
		Event("OnSkillEatFinish");
		Assert.False(IsEat);
		// Held and moving: dragged (ours now), it outlasts its 30 s.
		EngineLoop.Frame();
		EngineLoop.axes["Vertical"] = 1;
		EngineLoop.Frame();
		EngineLoop.axes.Clear();
		Assert.Equal("UnRagdoll", rag.tag);
		Assert.NotNull(me.GetComponentInChildren<HingeJoint>().connectedBody);
		EngineLoop.Run(100);
		Assert.True(rag);
		Press(false);
		Assert.Equal("Ragdoll", rag.tag);
		// Let go: it bugs at half its time; a bite then gives half and costs it double.
		EngineLoop.Run(14.5f);
		Assert.Equal(10, (int)eo.getPoint);
		EngineLoop.Run(1);
		Assert.Equal(5, (int)eo.getPoint);
		rag.transform.position = Ahead(2);
		Press(true);
		Event("OnEatAttack");
		Assert.Equal("15", s.pointLabel.text);
		Assert.Equal(90, (int)eo.expPoint);
		// Gone at 120 s, before its own time.
		Press(false);
		EngineLoop.Run(4);
		Assert.True(rag);
		EngineLoop.Run(1);
		Assert.False(rag);
		Assert.Empty(EngineLoop.errors);
	}

	// A deer passes the nearer ragdoll for the grass; the eaten grass grows again 20 s later.
	[Fact]
	public void GrassEaterEatsGrassThatRegrows()
	{
		Enter(7);
		GameObject grass = new GameObject("Grass");
		grass.SetActive(false);
		EatObject food = grass.AddComponent<EatObject>();
		food.isGrassEater = true;
		food.maxExpPoint = 30;
		food.eatCount = 2;
		EngineLoop.RegisterResource("Grass", grass);
		Spawn("Ragdolls/Player Ragdoll_Deer", 1);
		Vector3 at = Ahead(2);
		GameObject patch = new GameObject("GrassRespawn");
		patch.SetActive(false);
		patch.transform.position = at;
		GrassRespawn gr = patch.AddComponent<GrassRespawn>();
		gr.instantiateObjs = new[] { grass };
		gr.grassObj = (GameObject)UnityEngine.Object.Instantiate(grass, at, Quaternion.identity);
		patch.SetActive(true);
		EngineLoop.Run(6);
		Press(true);
		Event("OnEatAttack");
		Event("OnEatAttack");
		Assert.Equal("30", s.pointLabel.text);
		EngineLoop.Run(0.04f);
		Assert.False(gr.grassObj);
		Assert.False(IsEat);
		EngineLoop.Run(19.5f);
		Assert.False(gr.grassObj);
		EngineLoop.Run(2);
		Assert.Equal(at, gr.grassObj.transform.position);
	}

	// A biting wolf and its jaw prefab.
	static void Biter(FieldMap.Scene sc)
	{
		((GameObject)Resources.Load("Players/Character Controller_Wolf")).GetComponent<ThirdPersonController>().isBiter = true;
		GameObject jaw = new GameObject("Jaw");
		jaw.SetActive(false);
		jaw.AddComponent<PhotonView>();
		JawSet js = jaw.AddComponent<JawSet>();
		js.point = Child("Point", jaw);
		Child("Body", jaw).AddComponent<Set_Ragdoll>();
		EngineLoop.RegisterResource("Jaw", jaw);
	}

	[Fact]
	public void BiteTakesTheFreeJawSlotHitsTwiceAndLetsGo()
	{
		// Attack 10 + 0.2 per damage stat point = 20.
		ObscuredPrefs.SetInt("Stat_Damege0", 50);
		Enter(25, Biter);
		int myId = me.GetPhotonView().viewID;
		GameObject prey = Spawn("Players/Character Controller_Deer_M", 2);
		int preyId = prey.GetPhotonView().viewID;
		BiteCheck bc = prey.GetComponent<BiteCheck>();
		// The owner synced slot 1 as taken: this jaw gets slot 2.
		PhotonServer.RPC(rival, preyId, "SetBiteInfo", 1, 9001, 0, 0);
		Press(true);
		Press(false);
		JawSet jaw = UnityEngine.Object.FindObjectsOfType<JawSet>()[0];
		Assert.Equal(2, jaw.jawNum);
		Assert.Same(bc.JawPoint2.transform, jaw.point.transform.parent);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "SetBite" && m.target == rival);
		Assert.False(me.GetComponent<PlayerPhotonControl>().smr.enabled);
		// It follows; two hits, a quarter attack and one attack, no cheat flagged; then it lets go.
		Stream(prey, prey.transform.position + new Vector3(5, 0, 0));
		EngineLoop.Run(1);
		Assert.True(Vector3.Distance(jaw.transform.position, prey.transform.position) < 4);
		EngineLoop.Run(15.5f);
		var hits = PhotonServer.Outbox.FindAll(m => m.method == "OnAttackDam" && m.viewID == preyId);
		Assert.Equal((5f, 20f, myId), ((float)hits[0].args[0], (float)hits[1].args[0], (int)hits[1].args[1]));
		Assert.Contains(PhotonServer.Outbox, m => m.method == "UnBite" && m.target == rival);
		Assert.False(jaw);
		Assert.True(me.GetComponent<PlayerPhotonControl>().smr.enabled);
		// All three slots taken: an attack instead.
		PhotonServer.RPC(rival, preyId, "SetBiteInfo", 3, 9001, 9002, 9003);
		Press(true);
		Assert.Equal(CharacterState.Attacking, me.GetComponent<ThirdPersonController>()._characterState);
		// No HackOut came back to the biter: its game does not quit.
		EngineLoop.Run(6);
		Assert.False(EngineLoop.quit);
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void SummonBringsTeamMatesAndNearbyChecksFlagByDistance()
	{
		Enter(25);
		ThirdPersonController tpc = me.GetComponent<ThirdPersonController>();
		GameObject mate = Spawn("Players/Character Controller_Wolf", 14);
		GameObject foe = Spawn("Players/Character Controller_Deer_M", 9);
		EngineLoop.Run(0.7f);
		Assert.True(tpc.isInTeam && tpc.isInEnnemy);
		Assert.True(Grounds(mate));
		Stream(mate, Ahead(31));
		Stream(foe, Ahead(11));
		EngineLoop.Run(0.7f);
		Assert.False(tpc.isInTeam || tpc.isInEnnemy);
		Assert.True(!Grounds(mate) && Grounds(foe));
		// Our summon calls the team-mate; its summon brings us to it.
		int myId = me.GetPhotonView().viewID, mateId = mate.GetPhotonView().viewID;
		GameObject.Find("SummonButton").SendMessage("OnClick");
		Assert.Contains(PhotonServer.Outbox, m => m.method == "SetSummonTarget" && m.target == rival && (int)m.args[0] == myId);
		PhotonServer.RPC(rival, myId, "SetSummonTarget", mateId);
		Assert.Equal(mate.transform.position, me.transform.position);
	}

	[Fact]
	public void ChatReachesTheSameSideInItsViewAndColour()
	{
		Enter(25);
		int mate = Spawn("Players/Character Controller_Wolf", 5).GetPhotonView().viewID;
		int foe = Spawn("Players/Character Controller_Deer_M", 5).GetPhotonView().viewID;
		s.demo.OnChatToPlayer("hi");
		Assert.Contains(PhotonServer.Outbox, m => m.method == "ChatRpc" && (string)m.args[0] == "Leo:[-]hi");
		PhotonServer.RPC(rival, foe, "ChatRpc", "Bambi:[-]yo", 7, false);
		PhotonServer.RPC(rival, foe, "ChatRpc", "Z:[-]grr", 99, false);
		Assert.Equal("[00FF00]Leo In\n[00FF00]Leo:[-]hi\n[FFA500]Bambi:[-]yo", s.chatLabel.text);
		// The team view button switches the labels and swaps its sprites.
		GameObject btns = new GameObject("ChatBtns");
		SwapBtn swap = btns.AddComponent<SwapBtn>();
		swap.Obj1 = new GameObject("AllOn");
		swap.Obj2 = new GameObject("TeamOn");
		GameObject team = Child("TeamBtn", btns);
		team.AddComponent<ChatViewBtn>().isTeamChat = true;
		team.SendMessage("OnClick");
		Assert.True(s.teamChatLabel.gameObject.activeSelf && !s.chatLabel.gameObject.activeSelf);
		Assert.True(swap.Obj1.activeSelf && !swap.Obj2.activeSelf);
		s.demo.OnChatToPlayer("go");
		PhotonServer.RPC(rival, mate, "ChatRpc", "Wolfy:[-]here", 25, true);
		PhotonServer.RPC(rival, foe, "ChatRpc", "Bambi:[-]psst", 7, true);
		PhotonServer.RPC(rival, mate, "SystemChatRpc", "Notice");
		Assert.Equal("[00FF00]Leo In\n[00FF00]Leo:[-]go\n[FFA500]Wolfy:[-]here\nNotice", s.teamChatLabel.text);
		Assert.EndsWith("yo\nNotice", s.chatLabel.text);
		// The slide button plays its tween forward, then back.
		ChatTweenBtn slide = new GameObject("ChatTweenBtn").AddComponent<ChatTweenBtn>();
		slide.tp = slide.gameObject.AddComponent<TweenPosition>();
		slide.tp.enabled = false;
		slide.SendMessage("OnClick");
		EngineLoop.Run(1.1f);
		Assert.Equal(1f, slide.tp.factor);
		slide.SendMessage("OnClick");
		EngineLoop.Run(1.1f);
		Assert.Equal(0f, slide.tp.factor);
		// "Apple" said at the hope tree.
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		new GameObject("HopeTree").AddComponent<HopeTree>().SendMessage("OnTriggerEnter", me.GetComponentInChildren<TagChange>().GetComponent<Collider>());
		s.demo.OnChatToPlayer("Apple");
		Console.SetOut(old);
		Assert.Contains("isEasterEgg_HopeTree", log.ToString());
		Assert.EndsWith("Leo:[-]Apple", s.teamChatLabel.text);
	}
}
