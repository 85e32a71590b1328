/*
 * Builds field maps for the special modes with FieldMap and a rival player from PhotonServer, then
 * checks scores, rewards and scene changes. Map writes slot 0. Either this client joins first and
 * the rival enters the same room after 0.3 s, or the rival creates room Z first so this client is
 * not the master. Add wakes a component after set, optionally with a fixed PhotonView id, and Rpc
 * delivers the rival's calls to such a view. Special and Rules place the respawn points, special
 * map manager, victory popup and rules panel used by the battles. Rewards are read back from slot
 * 0 prefs such as exp0 and Point0.
 */
using System;
using System.Reflection;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;
using P = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs;

// The field map with the special map's objects.
public class ModeTests : TestBase
{
	SpecialMapManager sm;
	VictoryPopup vp;
	MapInfo info;
	GameObject wall;
	PhotonPlayer rival;

	/// <summary>
	/// The room lives in the app named level + "1h0i0". With remoteFirst the rival already holds
	/// room Z, so this client joins as a non-master.
	/// </summary>
	FieldMap.Scene Map(int code, string level, Action<FieldMap.Scene> setup, bool remoteFirst = false)
	{
		FieldMap.WriteServerInfo();
		FieldMap.WriteSlot(0, code, 0, "Leo");
		if (remoteFirst)
			rival = PhotonServer.AddPlayer(level + "1h0i0", "Z", "host");
		var s = FieldMap.Build(level, setup);
		EngineLoop.Run(0.3f);
		if (!remoteFirst)
			rival = PhotonServer.AddPlayer(level + "1h0i0", PhotonNetwork.room.name, "rival");
		return s;
	}

	// Wakes after set(); a view id below 1000 is a scene view.
	static T Add<T>(string name, Action<T> set, int view = 0) where T : Component
	{
		var go = Obj(name);
		if (view > 0)
			go.AddComponent<PhotonView>().viewID = view;
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	static GameObject Obj(string name, Component parent = null, bool on = false)
	{
		var go = new GameObject(name);
		go.SetActive(on);
		if (parent)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Transform At(float x, float y = 0, float z = 0)
	{
		var t = new GameObject("At").transform;
		t.position = new Vector3(x, y, z);
		return t;
	}

	/// <summary>
	/// View 2 is the special map manager's scene view; views 3 and 4 are the statues.
	/// </summary>
	void Rpc(int view, string method, params object[] args)
	{
		PhotonServer.RPC(rival, view, method, args);
	}

	void Rules()
	{
		info = Add<MapInfo>("MapInfo", i => {
			(i.label, i.timeLabel) = (i.gameObject.AddComponent<UILabel>(), Obj("T", i).AddComponent<UILabel>());
			(i.objs, i.buttonObj) = (Obj("Rules", i), Obj("Ok", i));
		});
	}

	// Respawn points: meat z 10, grass z 60, zombie z 110.
	void Special(FieldMap.Scene sc, bool zombie)
	{
		// For i = 0, 1, 2 the point is meat, grass, then neither, at z = 10 + 50·i.
		sc.demo.isSpecialZone = true;
		for (int i = 0; i < 3; i++)
			Add<SpecialZoneRespawnPoint>("Sp", p => {
				(p.isMeat, p.isGrass) = (i == 0, i == 1);
				p.transform.position = new Vector3(0, 0, 10 + 50 * i);
			});
		sm = Add<SpecialMapManager>("SpecialMapManager", m => {
			m.isZombieMap = zombie;
			(m.scoreLabel_L, m.scoreLabel_R) = (Obj("L", m).AddComponent<UILabel>(), Obj("R", m).AddComponent<UILabel>());
			m.walls = new[] { wall = Obj("Wall") };
		}, 2);
		vp = Add<VictoryPopup>("VictoryPopup", v => (v.winSprite, v.loseSprite) = (Obj("Win", v), Obj("Lose", v)));
		Add<ChangeMapPopup>("Change_Popup", c => { });
		Rules();
	}

	// Group battle on the master, a Lion (team B): no stats; kills by the dying one's code; B loses.
	[Fact]
	public void GroupAndZombieBattles()
	{
		// Map 12 is the group battle. The saved damage 30 is expected to read 0 there, and the
		// Lion spawns on the meat point at z 10.
		P.SetInt("MapSelectIndex0", 12);
		P.SetInt("Stat_Damege0", 30);
		var me = Map(21, "Map_EthnicConfrontation", sc => Special(sc, false)).demo.newPlayerObject;
		EngineLoop.Run(3.5f);
		Assert.Equal((10f, 0), (me.transform.position.z, (int)me.GetComponent<PlayerStat>().Stat_Damege));
		Assert.StartsWith("<Rule>\n 1. Provide", info.label.text);
		// 7 kills with code 5 and 8 with code 25 give a left score of 7, red, and a right score of
		// 8.
		for (int i = 0; i < 15; i++)
			Rpc(2, "OnKillUp", i < 7 ? 5 : 25);
		Assert.Equal(("[ff0000]7", "8"), (sm.scoreLabel_L.text, sm.scoreLabel_R.text));
		// Killed by the rival: the player's own code (21) counts for team A.
		var bear = PhotonServer.Instantiate(rival, "Players/Character Controller_Bear", Vector3.zero, Quaternion.identity);
		// Two 60-damage hits from the rival's bear kill the player and raise the right score from
		// 8 to 9.
		for (int i = 0; i < 2; i++)
			Rpc(me.GetPhotonView().viewID, "OnAttackDam", 60f, bear.GetPhotonView().viewID);
		Assert.Equal("9", sm.scoreLabel_R.text);
		// One more kill ends the match. The master sends WinTeam(true), the wall shows, this
		// team-B player sees the lose sprite and the room is hidden.
		Rpc(2, "OnKillUp", 25);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "WinTeam" && (bool)m.args[0]);
		Assert.True(wall.activeSelf && vp.loseSprite.activeSelf && !vp.winSprite.activeSelf && !PhotonNetwork.room.visible);
		// 7 own kills since the first stream * 20 (kept in 100..200).
		Assert.Equal((140L, 140L, 0), (P.GetLong("exp0"), P.GetLong("Point0"), P.GetInt("GroupBattleWin0")));

		// Another client, a zombie (team B): the master's stream; B wins.
		EngineLoop.Reset();
		// MapIndex0 3 is expected back as MapSelectIndex0 once the battle returns to SceneChanger.
		P.SetInt("MapIndex0", 3);
		me = Map(99, "Map_ZombieBattle", sc => Special(sc, true), true).demo.newPlayerObject;
		Assert.Equal(110f, me.transform.position.z);
		// Not the master: a cinema's master-only callback is not run here.
		GameObject cine = Obj("Cine");
		// destroyTimer 0 removes the cinema object at once, and the master-only callback must not
		// reach ChatManager.
		var cc = Obj("Cam", cine.transform, true).AddComponent<Camera>().gameObject.AddComponent<CinemaCamera>();
		(cc.sunrise, cc.sunset, cc.destroyObject, cc.isPlayOnAwake, cc.isPhotonMasterCallBack, cc.destroyTimer) = (At(0), At(1), cine, true, true, 0);
		(cc.callBackObjName, cc.callBackFunctionName, cc.callBackValue) = ("ChatManager", "OnSystemChat", "Boss");
		cine.SetActive(true);
		EngineLoop.Run(0.1f);
		Assert.True(cine == null && !GameObject.Find("ChatManager").GetComponent<ChatManager>().chatLabel.text.Contains("Boss"));
		// The master's stream on view 2 sets the shown scores to 8 and 2.
		PhotonServer.Serialize(rival, 2, 2, 8);
		Assert.Equal(("[ff0000]8", "2"), (sm.scoreLabel_L.text, sm.scoreLabel_R.text));
		Rpc(2, "WinTeam", false);
		Assert.True(wall.activeSelf && vp.winSprite.activeSelf && !vp.loseSprite.activeSelf);
		// (10 - 8 kills at joining) * 50 = 100, raised to 150.
		Assert.Equal((150L, 1, 0), (P.GetLong("exp0"), P.GetInt("ZombieBattleWin0"), P.GetInt("GroupBattleWin0")));
		// 6.1 s after the win the player is sent to SceneChanger alone and the map index is
		// restored.
		EngineLoop.Run(6.1f);
		Assert.Equal(("SceneChanger", 3), (string.Join(",", EngineLoop.loadedLevels), P.GetInt("MapSelectIndex0")));
	}

	// Event maps: Awake reads the UTC hour; the test sets it as the clock would.
	[Fact]
	public void EventIconByHour()
	{
		// Indexed by e: 0 group battle, 1 zombie battle, 2 champions battle; the map index chosen
		// is 12 + e.
		string[] maps = { "Group Battle Map_EthnicConfrontation", "Zombie Battle Map_ZombieBattle", "Champions Battle Map_ChampionsBattle" };
		int[] zombie = { 1, 1, 1, 0, 0, 0 }, hours = { 3, 4, 5, 6, 7, 0 };
		for (int c = 0; c < 6; c++) {
			EngineLoop.Reset();
			P.SetInt("IS_ZOMBIE_OPEN", zombie[c]);
			// c / 5 is 1 only for c = 5, the case with hour 0 that keeps the icon hidden.
			P.SetInt("IS_EVENT_OPEN", c / 5);
			// 499 or 500 before going and 500 after, so the join count stops at 500.
			P.SetInt("EventJoin0", 499 + c % 2);
			SpecialMapViewIcon icon = null;
			Map(25, "Map_Nomal_Siberia", sc => {
				icon = Add<SpecialMapViewIcon>("Icon", i => (i.eventLabel, i.goBtn, i.dontGoBtn) = (i.gameObject.AddComponent<UILabel>(), Obj("Go", i), Obj("No", i)));
				// Set after Add has woken the icon, so it replaces the hour read in Awake before
				// the map's frames run.
				typeof(SpecialMapViewIcon).GetField("hour", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(icon, hours[c]);
			});
			Assert.Equal(c < 5, icon.gameObject.activeSelf);
			if (c == 5)
				break;
			// With zombie open e = (h+1) % 3, so hours 3, 4, 5 give 1, 2, 0; otherwise e = h % 2 ·
			// 2, so hours 6, 7 give 0, 2.
			int h = hours[c], e = zombie[c] == 1 ? (h + 1) % 3 : h % 2 * 2;
			icon.SendMessage("OnEventGo");
			EngineLoop.Frame();
			Assert.Equal(maps[e], icon.eventLabel.text + " " + EngineLoop.loadedLevels[0]);
			// Going also disconnects from the field map.
			Assert.Equal((500, 12 + e, false), (P.GetInt("EventJoin0"), P.GetInt("MapSelectIndex0"), PhotonNetwork.connected));
		}
	}

	/// <summary>
	/// Each statue starts intact: Stone active, Broken inactive.
	/// </summary>
	static StatueObj Statue(int view, bool grass)
	{
		return Add<StatueObj>("Statue", st => (st.isGrassTeam, st.nomalObj, st.brokenObj) = (grass, Obj("Stone", st, true), Obj("Broken", st)), view);
	}

	// Champions battle on the master, a Giraffe (grass): rules until the start; hits kept in 1..15.
	[Fact]
	public void ChampionsBrokenStoneEndsTheBattle()
	{
		P.SetInt("MapSelectIndex0", 14);
		ChampionsMapManager cm = null;
		// The statues have maxHp 31, the battle starts after 1 s and lasts 60 s.
		Map(5, "Map_ChampionsBattle", sc => {
			Rules();
			cm = Add<ChampionsMapManager>("ChampionsMapManager", m => {
				(m.grassStatue, m.meatStatue, m.mapInfo) = (Statue(3, true), Statue(4, false), info);
				(m.startTime, m.limitTime, m.maxHp) = (1, 60, 31);
			}, 2);
		});
		Assert.Equal(("<Rule>\n 1. You", "Time : 60"), (info.label.text.Substring(0, 14), info.timeLabel.text));
		Rpc(4, "OnAttackDam", 40f, 9);
		EngineLoop.Run(1.3f);
		Assert.Equal((false, "Time : 59"), (info.objs.activeSelf, info.timeLabel.text));
		// The hit before the start did not count. 40 and skill 40 are kept at 15 each (30), grass
		// damage leaves the meat statue alone, and 0.2 raised to 1 makes 31 and breaks it.
		Rpc(4, "OnAttackDam", 40f, 9);
		Rpc(4, "OnSkillDam", 40f, 9);
		Rpc(3, "OnAttackDam", 0.2f, 9);
		Assert.False(cm.meatStatue.brokenObj.activeSelf);
		Rpc(4, "OnAttackDam", 0.2f, 9);
		Assert.True(cm.meatStatue.brokenObj.activeSelf && !cm.meatStatue.nomalObj.activeSelf && !cm.grassStatue.brokenObj.activeSelf);
		// Breaking the meat statue gives this grass player 300 exp and 300 points.
		Assert.Equal((300L, 300L), (P.GetLong("exp0"), P.GetLong("Point0")));
	}

	/// <summary>
	/// Registers go, or a new object tagged Monster, under path, so Mon finds whatever spawns from
	/// it.
	/// </summary>
	static void Prefab(string path, GameObject go = null)
	{
		if (go == null)
			(go = Obj("Mon")).tag = "Monster";
		EngineLoop.RegisterResource(path, go);
	}

	static GameObject Mon()
	{
		return GameObject.FindGameObjectWithTag("Monster");
	}

	// Dragon map: the first boss after 5 + 15 s, the next 180 s after it is gone.
	[Fact]
	public void BossesAndMonsters()
	{
		// The dragon cinema set: CI is spawned from the CinemaObjInstantiate resource, and the
		// cinema camera's master callback calls GameManager.SummonMonster with the dragon's name.
		GameObject ci = Obj("CI"), cine = Obj("CinemaObj_Dragon"), cam = Obj("Cam", cine.transform, true);
		ci.AddComponent<CinemaObjInstantiate>();
		Prefab("CinemaObjInstantiate", ci);
		Transform rise = Obj("R", cine.transform).transform, set = Obj("S", cine.transform).transform;
		(rise.localPosition, set.localPosition) = (new Vector3(0, 10, -20), new Vector3(0, 20, 20));
		var dragon = Obj("Dragon", cine.transform, true).AddComponent<BossCinemaMove>();
		(dragon.sunrise, dragon.sunset, dragon.height, dragon.StartDelayTime) = (rise, set, Vector3.up * 5, 1);
		cam.AddComponent<Camera>();
		var cc = cam.AddComponent<CinemaCamera>();
		(cc.sunrise, cc.sunset, cc.destroyObject, cc.isPlayOnAwake, cc.isPhotonMasterCallBack) = (rise, set, cine, true, true);
		(cc.callBackObjName, cc.callBackFunctionName, cc.callBackValue) = ("GameManager", "SummonMonster", "Monster Controller_Boss_Dragon");
		Prefab("CinemaObj_Dragon", cine);
		Prefab("Monster/Monster Controller_Boss_Dragon");
		// The boss is expected to appear at the first waypoint, (1,1,1).
		var way = new[] { At(1, 1, 1), At(2), At(3), At(4) };
		Map(25, "Map_Dragon", sc => {
			sc.gameManager.isBossZone = sc.gameManager.isDragonMap = true;
			sc.gameManager.camWaypoint = sc.gameManager.bossWaypoint = way;
		});
		RoomVisibleManager.instance.isBossZone = true;
		// 0.1 s steps: CI is not spawned by 19.5 s but the cinema is by 20.5 s.
		EngineLoop.step = 0.1f;
		EngineLoop.Run(19.5f);
		Assert.Null(GameObject.Find("CI(Clone)"));
		EngineLoop.Run(1f);
		var c = GameObject.Find("CinemaObj_Dragon(Clone)");
		EngineLoop.Run(3.5f);
		Assert.Equal(new Vector3(1, 21, 21), GameObject.Find("Dragon").transform.position);
		EngineLoop.Run(2f);
		var boss = Mon();
		// The cinema object is gone, and the boss is the registered Mon clone at (1,1,1).
		Assert.Equal((true, "Mon(Clone)", Vector3.one), (c == null, boss.name, boss.transform.position));
		// After the boss is destroyed, the next CI appears between 179.5 and 180.5 s later.
		EngineLoop.Run(200f);
		PhotonNetwork.Destroy(boss);
		EngineLoop.Run(179.5f);
		Assert.Null(GameObject.Find("CI(Clone)"));
		EngineLoop.Run(1f);
		Assert.NotNull(GameObject.Find("CI(Clone)"));

		// Monster map: a monster at once and each game hour if none is left; room hidden after 24 h.
		EngineLoop.Reset();
		Prefab("Monster/Monster Controller_Zombie");
		Map(25, "Map_MonsterField", sc => {
			sc.gameManager.isMonsterZone = true;
			sc.gameManager.bossWaypoint = new[] { At(1) };
			sc.gameManager.bossName = new ObscuredString[] { "Monster Controller_Zombie" };
		});
		PhotonNetwork.Destroy(Mon());
		// maximumDeltaTime is raised to 60 so that 60 s steps are not shortened by the engine's
		// delta-time cap.
		EngineLoop.step = Time.maximumDeltaTime = 60;
		EngineLoop.Run(3600);
		Assert.NotNull(Mon());
		// 3600 + 83100 = 86700 s, past 24 h (86400 s).
		EngineLoop.Run(83100);
		Assert.False(PhotonNetwork.room.visible);
	}

	/// <summary>
	/// The collider is what the altar's trigger messages receive.
	/// </summary>
	static GameObject Ragdoll(GameObject rag)
	{
		rag.AddComponent<CapsuleCollider>();
		return rag;
	}

	// Altar: another's ragdoll only retagged; yours carried along both arcs; a second waits.
	[Fact]
	public void AltarCarriesYourOwnRagdoll()
	{
		AltarZone az = null;
		AltarMonsterMove mm = null;
		// The altar monster moves between sunrise (0,10,0) and sunset (0,0,0) and ends at finalPos
		// (30,10,0).
		Map(25, "Map_Nomal_Siberia", sc => az = Add<AltarZone>("AltarZone", z => {
			GameObject mon = z.monsterObj = Obj("AltarMonster", z);
			mon.AddComponent<AudioSource>();
			mm = mon.AddComponent<AltarMonsterMove>();
			(mm.az, mm.hj) = (z, mon.AddComponent<HingeJoint>());
			(mm.sunrise, mm.sunset, mm.finalPos, mm.height) = (At(0, 10), At(0), At(30, 10), Vector3.up * 2);
		}));
		const string R = "Ragdolls/Player Ragdoll_Deer";
		var other = Ragdoll(PhotonServer.Instantiate(rival, R, Vector3.zero, Quaternion.identity));
		var mine = Ragdoll(PhotonNetwork.Instantiate(R, new Vector3(10, 0, 0), Quaternion.identity, 0));
		var next = Ragdoll(PhotonNetwork.Instantiate(R, Vector3.zero, Quaternion.identity, 0));
		// The rival's ragdoll is only retagged UnRagdoll and does not start the altar monster.
		az.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		Assert.Equal(("UnRagdoll", false), (other.tag, mm.gameObject.activeSelf));
		az.SendMessage("OnTriggerEnter", mine.GetComponent<Collider>());
		az.SendMessage("OnTriggerStay", next.GetComponent<Collider>());
		// Your ragdoll is retagged, moved to layer 17 and starts the monster; a second one waits,
		// still tagged Ragdoll.
		Assert.Equal(("UnRagdoll", "Ragdoll", 17, true), (mine.tag, next.tag, mine.layer, mm.gameObject.activeSelf));
		EngineLoop.Run(5.1f);
		// After 5.1 s the hinge holds CatchPoint.
		Assert.Equal(("CatchPoint", "UnRagdoll"), (mm.hj.connectedBody.name, mine.tag));
		EngineLoop.Run(5f);
		Assert.True(mine == null && next != null && !mm.gameObject.activeSelf && mm.transform.position == new Vector3(30, 10, 0));
		// Finishing the carry destroys your ragdoll, leaves the waiting one and gives 100 points
		// and one altar count.
		Assert.Equal((100L, 1), (P.GetLong("Point0"), P.GetInt("AltarCount0")));
	}
}
