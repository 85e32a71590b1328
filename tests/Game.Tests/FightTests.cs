using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;
using CS = CharacterState;

// Moving, fighting, skills, death and respawn, experience and the master checks.
public class FightTests : TestBase
{
	/// <summary>
	/// Set by Enter and read by the helpers below, so no helper works before Enter has run.
	/// </summary>
	FieldMap.Scene s;
	GameObject me;
	PlayerStat ps;
	ThirdPersonController tpc;
	PhotonPlayer rival;

	// This client makes the room (master); a rival joins.
	void Enter(int code, System.Action<FieldMap.Scene> setup = null, int level = 1, long exp = 0)
	{
		FieldMap.WriteServerInfo();
		// The save goes to slot 0, which is why every prefs key this file reads ends in 0.
		FieldMap.WriteSlot(0, code, 0, "Me", level, exp);
		s = FieldMap.Build(setup: setup);
		// The 0.3 s lets the room join and the player spawn finish before newPlayerObject is read.
		Run(0.3f);
		me = s.demo.newPlayerObject;
		ps = me.GetComponent<PlayerStat>();
		tpc = me.GetComponent<ThirdPersonController>();
		// The rival joins with the same app string as the map, so it lands in the room this client
		// made and this client stays master.
		rival = PhotonServer.AddPlayer("Map_Nomal_Siberia1h0i0", PhotonNetwork.room.name, "rival");
	}

	static int Id(GameObject go) { return go.GetPhotonView().viewID; }
	static int P(string k) { return ObscuredPrefs.GetInt(k); }
	static long L(string k) { return ObscuredPrefs.GetLong(k); }
	/// <summary>
	/// Makes a bare object with the zone component and sends it OnTriggerEnter with the given
	/// collider, as if the player had walked in.
	/// </summary>
	static void Zone<T>(Component c) where T : Component { new GameObject().AddComponent<T>().SendMessage("OnTriggerEnter", c); }
	/// <summary>
	/// Returns null when no message of that name was sent yet; DamageTakenRules asserts exactly
	/// that.
	/// </summary>
	static PhotonServer.Sent Last(string n) { return PhotonServer.Outbox.LastOrDefault(m => m.method == n); }
	static object A(string n, int i = 0) { return Last(n).args[i]; }
	/// <summary>
	/// Checks only the most recent message of that method: its view ID, then its arguments compared
	/// element by element.
	/// </summary>
	static void Sent(string m, int view, params object[] args) { Assert.Equal(view, Last(m).viewID); Assert.Equal(args, Last(m).args); }
	static int Count(string n) { return PhotonServer.Outbox.Count(m => m.method == n); }
	static void Run(float t) { EngineLoop.Run(t); }
	static void Frame() { EngineLoop.Frame(); }
	CS St { get { return tpc._characterState; } }
	float Hp { get { return ps.curHP; } }

	/// <summary>
	/// The rival's object gets one stream (position, idle state, kill count) and a frame, so our
	/// copy shows it there; MasterChecksAndRpcs uses the kill count to pick the king.
	/// </summary>
	GameObject Remote(string prefab, Vector3 pos, int kills = 0)
	{
		GameObject go = PhotonServer.Instantiate(rival, "Players/Character Controller_" + prefab, pos, Quaternion.identity);
		PhotonServer.Serialize(rival, Id(go), pos, Quaternion.identity, CS.Idle, false, false, 0f, kills, 0);
		Frame();
		return go;
	}

	GameObject Front(float d = 2) { return Remote("Bear", me.transform.position + me.transform.forward * d); }

	/// <summary>
	/// Every incoming RPC here targets our own player view; Hit passes the damage and then the
	/// attacker's view ID.
	/// </summary>
	void In(string rpc, params object[] args) { PhotonServer.RPC(rival, Id(me), rpc, args); }
	void Hit(float dam, GameObject from, string rpc = "OnAttackDam") { In(rpc, dam, Id(from)); }
	/// <summary>
	/// Arguments go in the order exp, final, animal code, boss; the default code is 20.
	/// </summary>
	void ExpUp(int exp, bool final = true, int code = 20, bool boss = false) { In("OnExpUp", exp, final, code, boss); }

	void Anim(string ev) { me.GetComponentInChildren<PlayerCallBackCheck>().SendMessage(ev, 1); }

	[Fact]
	public void MoveAttackJumpAndDamage()
	{
		ObscuredPrefs.SetInt("Stat_Defance0", 100);
		ObscuredPrefs.SetInt("Master20/0", 2);
		Enter(25);
		Vector3 at = me.transform.position;
		EngineLoop.axes["Vertical"] = 1;
		Run(0.5f);
		// Half a second on the vertical axis moves 2.5 units; the distance is compared in whole
		// centimetres.
		Assert.Equal((CS.Walking, 250), (St, Mathf.RoundToInt(Vector3.Distance(at, me.transform.position) * 100)));
		EngineLoop.axes.Clear();
		Frame();
		Assert.Equal(CS.Idle, St);
		GameObject bear = Front(), btn = GameObject.Find("AttackButton");
		btn.SendMessage("OnPress", true);
		Frame();
		Assert.Equal((CS.Attacking, 2, 2), (St, (int)A("OnAnimSet"), tpc.animt.GetInteger("StyleInt")));
		Anim("OnAttack");
		// 10 + 5% per mastery rank
		Sent("OnAttackDam", Id(bear), 11f, Id(me));
		Anim("OnAttackFinish");
		Assert.Equal(CS.Idle, St);
		btn.SendMessage("OnPress", false);
		Frame();
		// Releasing the button sends no second OnAnimSet.
		Assert.Equal(1, Count("OnAnimSet"));

		// After the 3 s grace: 30 less defence 3.
		Run(2.5f);
		Hit(30f, bear);
		Frame();
		// 100 HP less 27 leaves 73, and the tag's bar fills 73/100.
		Assert.Equal((73f, 0.73f), (Hp, ps.NameUiObj.GetComponent<PlayerNameUi>().hpSprite.fillAmount));

		Zone<JumpZone>(me.GetComponent<CharacterController>());
		Run(0.3f);
		// Entering the jump zone lifts us above 3 within 0.3 s; 3 s later we are back idle at
		// height 0.
		Assert.True(St == CS.Jumping && me.transform.position.y > 3);
		Run(3f);
		Assert.Equal((CS.Idle, 0f), (St, me.transform.position.y));
		Assert.Empty(EngineLoop.errors);
	}

	// Grace, minimum 1, HackOut at HACK_NOMAL_DAMAGE, Heck at HACK_MAX_HP; no hit behind.
	[Fact]
	public void DamageTakenRules()
	{
		Enter(25);
		// The bear stands behind us, so our attack finds nothing to hit.
		GameObject bear = Remote("Bear", me.transform.position - me.transform.forward * 2);
		tpc.SendMessage("OnAttack");
		Assert.Null(Last("OnAttackDam"));
		// Inside the 3 s grace a 100 hit leaves HP at 100 and sends HackOut to the attacker's
		// owner.
		Hit(100f, bear);
		Assert.Equal(100f, Hp);
		Assert.Same(rival, Last("HackOut").target);
		Run(3f);
		// After the grace 0.5 damage still takes 1: 100 to 99.
		Hit(0.5f, bear);
		Assert.Equal((99f, 0), (Hp, P("Heck")));
		ObscuredPrefs.SetInt("HACK_MAX_HP", 99);
		Hit(10f, bear);
		// With HACK_MAX_HP at 99 the hit still lands (99 to 89), but Heck is set and the game
		// quits.
		Assert.Equal((89f, 1, true), (Hp, P("Heck"), EngineLoop.quit));
	}

	[Fact]
	public void RunAttackSkill()
	{
		ObscuredPrefs.SetInt("Master20/0", 1);
		ObscuredPrefs.SetInt("Stat_SkillDamege0", 10);
		Enter(25);
		GameObject bear = Front(6), other = Front(7);
		PlayerSkill sk = me.GetComponent<PlayerSkill>();
		GameObject.Find("PowerBtn").SendMessage("OnClick");
		Assert.Equal((CS.Skill, true), (St, A("RunEffectActive")));
		foreach (GameObject go in new[] { bear, other })
			sk.skillCollider.SendMessage("OnTriggerEnter", go.GetComponentInChildren<CapsuleCollider>());
		Assert.Same(bear.GetComponentInChildren<TagChange>().gameObject, sk.targetObj);
		// The hit plays, the charge brakes.
		Frame();
		Assert.Equal(3, (int)A("OnAnimSet"));
		Run(1.5f);
		Vector3 stop = me.transform.position;
		Frame();
		// A frame after 1.5 s the position has not changed: the charge has stopped.
		Assert.Equal(stop, me.transform.position);
		Anim("OnSkillAttack");
		// 20 + 5% per mastery rank + 0.3 per skill stat point
		Sent("OnSkillDam", Id(bear), 24f, Id(me));
		Anim("OnSkillFinish");
		Assert.Equal((CS.Idle, false, false), (St, sk.skillCollider.activeSelf, A("RunEffectActive")));
	}

	// Run with no target; back attack turns and back; power attack; first touch; defence, minimum 1.
	[Fact]
	public void SkillRules()
	{
		ObscuredPrefs.SetInt("Stat_Defance0", 100);
		Enter(25);
		PlayerSkill sk = me.GetComponent<PlayerSkill>();
		GameObject btn = GameObject.Find("PowerBtn");
		btn.SendMessage("OnClick");
		// With no target the run skill is still on at 4.5 s and over by 5 s.
		Run(4.5f);
		Assert.Equal(CS.Skill, St);
		Run(0.5f);
		Assert.Equal((CS.Idle, false), (St, A("RunEffectActive")));
		Vector3 fwd = me.transform.forward;
		// The skill state is set directly to reach the back attack. It turns us to face backwards,
		// and its finish event turns us forward again.
		sk._skillState = PlayerSkill.SKILL_STATE.BackAttack;
		btn.SendMessage("OnClick");
		Assert.True(Vector3.Distance(-fwd, me.transform.forward) < 0.001f);
		Anim("OnSkillFinish");
		Assert.True(Vector3.Distance(fwd, me.transform.forward) < 0.001f);
		sk._skillState = PlayerSkill.SKILL_STATE.PowerAttack;
		btn.SendMessage("OnClick");
		// The counts are totals over the whole test, the run skill included.
		Assert.Equal((2, 2), (Count("InstantiateEffect"), Count("OnAnimSet")));

		GameObject bear = Front();
		Hit(120f, bear, "OnSkillDam");
		// 120 skill damage at full HP leaves 1 and does not set the Hit flag.
		Assert.Equal((1f, false), (Hp, tpc.animt.GetBool("Hit")));
		ps.curHP = 50;
		Hit(10f, bear, "OnSkillDam");
		// From 50 HP, 10 damage less defence 3 takes 7, giving 43, and sets Hit.
		Assert.Equal((43f, true), (Hp, tpc.animt.GetBool("Hit")));
		Hit(0.5f, bear, "OnSkillDam");
		Assert.Equal(42f, Hp);
	}

	[Fact]
	public void DeathAndRespawn()
	{
		// Preset so the coming death is the fifth and honor drops from 3 to 2.
		ObscuredPrefs.SetInt("DieCount0", 4);
		ObscuredPrefs.SetInt("Honor0", 3);
		Enter(25);
		GameObject bear = Front(), tag = ps.NameUiObj;
		SimpleRpgCamera cam = s.camera.GetComponent<SimpleRpgCamera>();
		GrayscaleEffect grey = s.camera.GetComponent<GrayscaleEffect>();
		Run(3f);
		Hit(60f, bear);
		// Two 60 hits after the grace take 100 HP past zero.
		Hit(60f, bear);
		// Own ragdoll under the camera; the 5th death takes honor.
		Assert.Same(GameObject.Find("Player Ragdoll_Deer(Clone)").transform, cam.target);
		Assert.Equal((false, 5, 2), (s.demo.isCamPlayer, P("DieCount0"), P("Honor0")));
		// 15 exp to the killer; its check of the friend object.
		Sent("OnExpUp", Id(bear), 15, true, 25, false);
		Assert.Equal(new object[] { 15, Id(s.demo.friendObject) }, Last("ExpHackCheck").args);
		GameObject marker = GameObject.Find("DieObject(Clone)");
		Assert.Equal(me.transform.position, marker.transform.position);
		Assert.True(s.diePanel.obj.activeSelf && grey.enabled);
		Frame();
		// A frame after death our player object and its name tag are destroyed.
		Assert.True(me == null && tag == null);
		Run(8f);
		Assert.True(s.demo.newPlayerObject.transform == cam.target && marker == null);
		Assert.False(s.diePanel.obj.activeSelf || grey.enabled);

		// The second death respawns as well.
		me = s.demo.newPlayerObject;
		Run(3f);
		Hit(60f, bear);
		Hit(60f, bear);
		Assert.True(grey.enabled);
		Run(8f);
		Assert.True(s.demo.newPlayerObject.transform == cam.target && !grey.enabled);
		Assert.Empty(EngineLoop.errors);
	}

	// A zombie upgrades first; the sky zone and the die zone kill.
	[Fact]
	public void ZombieUpgradeAndDeathZones()
	{
		// Code 99 enters as a zombie.
		Enter(99);
		GameObject bear = Front();
		Run(3f);
		Hit(99f, bear);
		Hit(99f, bear);
		Frame();
		Assert.True(me == null);
		me = s.demo.newPlayerObject;
		Assert.Equal("Character Controller_Zombie_A_Up(Clone)", me.name);
		// The zombie respawns straight away as its upgraded prefab with 200 max HP; no die panel
		// is shown.
		Assert.Equal((200f, false), (me.GetComponent<PlayerStat>().GetMaxHp(), s.diePanel.obj.activeSelf));
		Frame();
		Zone<SkyDieZone>(me.GetComponentInChildren<CapsuleCollider>());
		Assert.NotNull(GameObject.Find("Player Ragdoll_Deer(Clone)"));
		Assert.True(s.diePanel.obj.activeSelf);

		// 8.1 s covers the respawn; the new player then walks into the die zone.
		Run(8.1f);
		me = s.demo.newPlayerObject;
		Zone<DieZone>(me.GetComponent<CharacterController>());
		Frame();
		Assert.True(me == null && s.diePanel.obj.activeSelf);
	}

	[Fact]
	public void KillExpLevelsUpAndFloats()
	{
		Enter(25);
		// The team-mate stands on our spot, well within the 30 share range.
		GameObject mate = Remote("Wolf", me.transform.position);
		// 74 + 200: level 3, 26 over
		ExpUp(300);
		Assert.Equal((3, 26L, 300L), (P("PlayerLevel0"), L("exp0"), L("Point0")));
		Assert.Equal(("Lv.3", "300"), (s.levelLabel.text, s.pointLabel.text));
		PlayerLevelUp lu = GameObject.Find("LevelUPObject").GetComponent<PlayerLevelUp>();
		Assert.Equal((true, "3"), (lu.obj.activeSelf, lu.levelLabel.text));
		ExpMove em = ExpMoveManager.instance.labels[0];
		Assert.Equal((true, "+300"), (em.gameObject.activeSelf, em.GetComponent<UILabel>().text));
		// Kill counts; a third to the team-mate within 30.
		Assert.Equal((1, 1, 1), (P("KillCode20/0"), P("KillCount0"), P("Honor0")));
		// A third of 300 is sent to the team-mate, marked not final, with code 20.
		Sent("OnExpUp", Id(mate), 100, false, 20, false);
		Run(2f);
		// The floating +300 label hides again within 2 s.
		Assert.False(em.gameObject.activeSelf);
	}

	// 10..10000; 15th kill; boss kill: body, share at any range; stop at 99; zombie halving.
	[Fact]
	public void ExpRules()
	{
		Enter(25);
		// The wolf is far beyond 30, so no kill below shares with it.
		Remote("Wolf", Vector3.one * 99);
		ExpUp(0, false);
		ExpUp(20000, false);
		// 0 is raised to 10 and 20000 is cut to 10000, which totals 10010.
		Assert.Equal(10010L, L("Point0"));
		for (int i = 0; i < 15; i++)
			ExpUp(10);
		Assert.EndsWith("[FF0000]Attention! [Me] became a cruel hunter", s.chatLabel.text);
		Assert.Equal(0, Count("OnExpUp"));
		// A boss kill with 30 exp sends the far wolf 10, counts a big monster and turns our player
		// into the Ent.
		ExpUp(30, true, 120, true);
		Assert.Equal((10, 1), ((int)A("OnExpUp"), P("BigMonster0")));
		Assert.Equal("Character Controller_Ent(Clone)", s.demo.newPlayerObject.name);

		// Level 98 needs 7,610,888.
		EngineLoop.Reset();
		Enter(25, level: 98, exp: 20000000);
		ExpUp(10000, false);
		// 20,000,000 + 10,000 less the 7,610,888 for level 98 leaves 12,399,112 at level 99, with
		// no further level.
		Assert.Equal((99, 12399112L), (P("PlayerLevel0"), L("exp0")));
		EngineLoop.Reset();
		Enter(99);
		ExpUp(100, false, 5);
		ExpUp(100, false, 20);
		// As a zombie, 100 + 100 from codes 5 and 20 comes to 150, so one of the two gains is
		// halved.
		Assert.Equal(150L, L("Point0"));
	}

	[Fact]
	public void MasterChecksAndRpcs()
	{
		Enter(25);
		// The bear has 3 kills and stands 40 away; the grass friend object is counted in the room
		// properties.
		GameObject bear = Remote("Bear", new Vector3(0, 0, -40), 3);
		PhotonServer.Instantiate(rival, "FriendPhotonObject_Grass", Vector3.zero, Quaternion.identity);
		Run(5f);
		// After 5 s this master tells the rival's bear it is king.
		Assert.Equal((rival, true), (Last("SetKing").target, A("SetKing")));
		// The king's client crowns its name tag; this same-side player sees it.
		GameObject tag = PhotonServer.Instantiate(rival, "PlayerNameUi", Vector3.zero, Quaternion.identity);
		PhotonServer.RPC(rival, Id(tag), "Init", "rival", 0, 0, Id(bear));
		Run(0.2f);
		UISprite crown = tag.GetComponent<PlayerNameUi>().kingSprite;
		PhotonServer.RPC(rival, Id(tag), "SetKingSprite", true);
		Assert.Equal((1f, true), (crown.alpha, crown.gameObject.activeInHierarchy));
		PhotonServer.RPC(rival, Id(tag), "SetKingSprite", false);
		Assert.Equal(0f, crown.alpha);
		var room = PhotonNetwork.room.customProperties;
		Assert.Equal((0, 1, 1), (room["ZombieCount"], room["GrassCount"], room["MeatCount"]));
		Run(25.1f);
		Assert.Same(rival, Last("SendStat").target);
		PhotonServer.RPC(rival, Id(bear), "SetStat", 0, 0, 0, 0, 0, 0, 1, 0L, 0L, 0L, 900f);
		// A stat reply claiming 900 HP draws one HackDie at the bear.
		Run(3f);
		Assert.Equal((rival, Id(bear), 1), (Last("HackDie").target, Last("HackDie").viewID, Count("HackDie")));

		ObscuredPrefs.SetInt("Heck", 1);
		RoomVisibleManager.instance.heckUser = me;
		RoomVisibleManager.instance.isHeck = true;
		Frame();
		// As master this client clears Heck and records ManagerSetHeck.
		Assert.Equal((0, 1), (P("Heck"), P("ManagerSetHeck")));
		// Saved stats are set by the master (this client) only.
		In("SetStat_InSave", 1, 2, 3, 4, 5, 6);
		Assert.Equal((0, 0, 0), (P("Stat_Damege0"), P("Stat_SkillDamege0"), P("Honor0")));
		me.GetPhotonView().RPC("SetStat_InSave", PhotonNetwork.player, 1, 2, 3, 4, 5, 6);
		// Only the local player's call writes: Damege takes the 1st argument, SkillDamege the 5th
		// and Honor the 6th.
		Assert.Equal((1, 5, 6), (P("Stat_Damege0"), P("Stat_SkillDamege0"), P("Honor0")));
		GameObject images = ps.NameUiObj.transform.Find("Images").gameObject;
		In("SkindEnable", false);
		Assert.False(me.GetComponent<PlayerPhotonControl>().smr.gameObject.activeSelf || images.activeSelf);
		In("SkindEnable", true);
		Assert.True(images.activeSelf);
		In("HackPopup");
		// HackPopup quits the game and leaves Heck at 0; OnHack on the friend object then sets it.
		Assert.Equal((true, 0), (EngineLoop.quit, P("Heck")));
		PhotonServer.RPC(rival, Id(s.demo.friendObject), "OnHack");
		Assert.Equal(1, P("Heck"));

		// A leader later in the list: the king it replaces is told so.
		int sent = PhotonServer.Outbox.Count;
		GameObject wolf = Remote("Wolf", new Vector3(0, 0, -60), 5);
		Run(5f);
		var kings = PhotonServer.Outbox.Skip(sent).Where(m => m.method == "SetKing").ToList();
		Assert.Contains(kings, m => m.viewID == Id(bear) && !(bool)m.args[0]);
		// The wolf with 5 kills becomes king, and the bear is told it no longer is.
		Assert.Equal((Id(wolf), (object)true), (kings.Last().viewID, kings.Last().args[0]));
		Assert.Empty(EngineLoop.errors);
	}
}
