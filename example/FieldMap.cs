// The engine's part for a field map, as the scene and its prefabs would hold it (art blank): the
// device's saved data, the prefabs the map spawns, the scene's objects with their inspector values.
// The example and the tests build the map through it.
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Sets up the saved data, the prefabs and the objects of one field map scene so that the game's
/// scripts can run on them. WriteServerInfo and WriteSlot store values in ObscuredPrefs, and they
/// need to run before Build, because no scene object wakes until Build ends. Build first registers
/// every prefab with EngineLoop under its resource path, then creates the scene roots inactive and
/// records them in roots. It wires the components' fields, lets setup adjust them, and only then
/// activates every root. Obj, Off, Root and Point are the helpers that every object is created
/// through.
/// </summary>
public static class FieldMap
{
	/// <summary>
	/// Handles to the scene objects that a caller reads after the loop has run, such as the HUD
	/// labels that Program prints.
	/// </summary>
	public class Scene
	{
		public Camera camera;
		public DemoRPGMovement demo;
		public GameManager gameManager;
		public TagManager tagManager;
		public DiePanel diePanel;
		public PlayerInfoManager info;
		public GameObject loadingObj, hudPanel;
		public UILabel levelLabel, expLabel, pointLabel, chatLabel, teamChatLabel;
		public UISprite expSprite, eaterSprite;
	}

	// Player prefabs: animal code and name ("Players/Character Controller_" + name).
	const string Players = "0 Rhino|1 Moose_M|1 Moose_W|2 Gorilla|3 Elephant|4 Buffalo|5 Giraffe|6 Camel|7 Deer_M|7 Deer_W|8 Zebra|9 Gazelle|10 Boar_M|10 Boar_W|11 Hippo|20 Bear|21 Lion_M|21 Lion_W|22 Cheetah|23 Tiger|24 Fox|25 Wolf|26 Hyena|27 Crocodile|99 Zombie_A|100 Zombie_B|99 Zombie_A_Up|100 Zombie_B_Up";
	/// <summary>
	/// Split on spaces; each name is registered at "Pet/PetController_" followed by the name.
	/// </summary>
	const string Pets = "Rhino Moose Gorilla Elephant Buffalo Giraffe Camel Deer Zebra Gazelle Boar Hippo Bear Lion Cheetah Tiger Fox Wolf Hyena Crocodile Raccoon Rabbit Skunk";

	/// <summary>
	/// Every root created by Root since the last Build. Build replaces this list on each call and
	/// activates all of its entries at the end.
	/// </summary>
	static List<GameObject> roots;

	// What Load_Server_Info leaves stored from the server's settings and the build's version.
	public static void WriteServerInfo()
	{
		// Fixed values, written with the same key names that the game reads back through
		// ObscuredPrefs.
		ObscuredPrefs.SetFloat("GameVersion_", 1f);
		ObscuredPrefs.SetInt("hackLevel", 100);
		ObscuredPrefs.SetInt("HACK_NOMAL_DAMAGE", 100);
		ObscuredPrefs.SetInt("HACK_SKILL_DAMAGE", 150);
		ObscuredPrefs.SetInt("HACK_MAX_SPEED", 15);
		ObscuredPrefs.SetInt("HACK_MAX_HP", 500);
		ObscuredPrefs.SetInt("HACK_MAX_HP_ZOMBIE", 500);
		ObscuredPrefs.SetInt("ZOMBIE_NOMAL_HP", 150);
		ObscuredPrefs.SetInt("ZOMBIE_UP_HP", 200);
		ObscuredPrefs.SetInt("IS_IOS_IN", 0);
	}

	// The selected slot as the game saves it; a pet (baby code 100+) last fed the given hours ago.
	public static void WriteSlot(int slot, int animalCode, int sex, string name, int level = 1, long exp = 0, long point = 0, int baby = 0, double fedHoursAgo = 1)
	{
		// "Slot" holds the selected slot, and every other key ends in the slot number; slot 0, for
		// example, writes "AnimalCode0" and "exp0".
		ObscuredPrefs.SetInt("Slot", slot);
		ObscuredPrefs.SetInt("AnimalCode" + slot, animalCode);
		ObscuredPrefs.SetInt("PlayerSex" + slot, sex);
		ObscuredPrefs.SetString("PlayerName" + slot, name);
		ObscuredPrefs.SetInt("PlayerLevel" + slot, level);
		ObscuredPrefs.SetLong("exp" + slot, exp);
		ObscuredPrefs.SetLong("Point" + slot, point);
		// A baby code under 100 (the default is 0) writes no pet keys at all, so pet keys left by
		// an earlier write to the same slot remain. With 125, the keys Baby0 = 125 and BabyRank0 =
		// 1 are written.
		if (baby >= 100) {
			ObscuredPrefs.SetInt("Baby" + slot, baby);
			ObscuredPrefs.SetInt("BabyRank" + slot, 1);
			// The time is DateTime.Now moved back by fedHoursAgo (1 hour by default) and stored as
			// a string in the current culture's format.
			ObscuredPrefs.SetString("babyEatTime" + slot, DateTime.Now.AddHours(-fedHoursAgo).ToString());
		}
	}

	// The map scene: its level name, the prefabs, then the objects; setup may change inspector
	// values before the objects wake up.
	public static Scene Build(string levelName = "Map_Nomal_Siberia", Action<Scene> setup = null)
	{
		// The level name is set first, and the prefabs are registered next, so both are in place
		// before any scene object wakes at the end of Build.
		EngineLoop.levelName = levelName;
		RegisterPrefabs();
		roots = new List<GameObject>();
		Scene s = new Scene();
		s.hudPanel = Root("HudPanel");
		// These roots carry no components; they exist only as named objects.
		foreach (string n in new[] { "ScoreObject", "ChampionsGauge", "MinimapPopup", "PointshopPopup" })
			Root(n);
		s.info = Root("PlayerInfoPopup").AddComponent<PlayerInfoManager>();
		s.info.gameUiObj = Root("MainPanel");
		// Off makes a child that stays inactive even after its root is activated, so this part
		// starts hidden.
		s.info.UiMainObj = Off("Main", s.info.gameObject);
		s.info.tapObjs = new[] { Obj("Info", s.info.UiMainObj), Obj("Trophy", s.info.UiMainObj), Obj("Master", s.info.UiMainObj) };
		s.info.pointLabel = Obj("Point", s.info.UiMainObj).AddComponent<UILabel>();
		s.info.soundButtonSprite = Obj("SoundButton", s.info.UiMainObj).AddComponent<UISprite>();
		ChatManager chat = Root("ChatManager").AddComponent<ChatManager>();
		// The chained assignment makes the same label both ChatManager's field and the Scene's
		// field.
		chat.chatLabel = s.chatLabel = Root("ChatLabels").AddComponent<UILabel>();
		chat.teamChatLabel = s.teamChatLabel = Root("TeamChatLabels").AddComponent<UILabel>();
		s.levelLabel = Root("PlayerLevelLabel").AddComponent<UILabel>();
		s.expLabel = Root("PlayerExpLabel").AddComponent<UILabel>();
		s.pointLabel = Root("PlayerPointLabel").AddComponent<UILabel>();
		s.expSprite = Root("PlayerExpSprite").AddComponent<UISprite>();
		s.eaterSprite = Root("PlayerEaterSprite").AddComponent<UISprite>();
		PlayerLevelUp lu = Root("LevelUPObject").AddComponent<PlayerLevelUp>();
		lu.levelLabel = Obj("Level", lu.gameObject).AddComponent<UILabel>();
		lu.obj = Off("Effect", lu.gameObject);
		Root("AttackButton").AddComponent<AttackButton>().callBackName = "OnAttackBtn";
		Root("PowerBtn").AddComponent<CallBackButton>().callBackName = "OnSkillInit";
		Root("SummonButton").AddComponent<CallBackButton>().callBackName = "TeamSummon";
		ExpMoveManager em = Root("ExpMoveManager").AddComponent<ExpMoveManager>();
		em.targetTr = em.transform;
		// Each ExpMove object gets its UILabel before its ExpMove, because ExpMove.Init reads the
		// UILabel through GetComponent.
		em.labels = new ExpMove[3];
		for (int i = 0; i < 3; i++) {
			GameObject l = Off("ExpMove" + i, em.gameObject);
			l.AddComponent<UILabel>();
			em.labels[i] = l.AddComponent<ExpMove>();
		}
		Root("AdManager").AddComponent<AdManager>();
		LoadingPanel lp = Root("LoadingPanel").AddComponent<LoadingPanel>();
		// The same object is held by LoadingPanel and by the Scene. It is made with Obj, so it is
		// active under its root, and Program prints its activeSelf.
		lp.loadingObj = s.loadingObj = Obj("Loading", lp.gameObject);
		lp.sprite = s.loadingObj.AddComponent<UISprite>();
		lp.sprite.spriteName = "Loading";
		lp.goBtn = Obj("GoButton", s.loadingObj);
		s.diePanel = Root("DiePanel").AddComponent<DiePanel>();
		s.diePanel.obj = Off("Die", s.diePanel.gameObject);
		s.diePanel.netObj = Off("Disconnect", s.diePanel.gameObject);
		s.diePanel.heckObj = Off("Heck", s.diePanel.gameObject);
		FriendListPopup fl = Root("FriendListPopup").AddComponent<FriendListPopup>();
		fl.popupObj = Off("Popup", fl.gameObject);

		GameObject cam = Root("Main Camera");
		// The "MainCamera" tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		s.camera = cam.AddComponent<Camera>();
		cam.AddComponent<SimpleRpgCamera>();
		cam.AddComponent<MobileSimpleRpgCamera>();
		// The grayscale effect is present but starts disabled.
		cam.AddComponent<GrayscaleEffect>().enabled = false;

		s.gameManager = Root("GameManager").AddComponent<GameManager>();
		s.tagManager = Root("TagManager").AddComponent<TagManager>();
		s.tagManager.isTest = false;
		GameObject rv = Root("RoomVisibleManager");
		// The scene's view gets the fixed view ID 1.
		rv.AddComponent<PhotonView>().viewID = 1;
		rv.AddComponent<RoomVisibleManager>();
		s.demo = Root("DemoRPGMovement").AddComponent<DemoRPGMovement>();
		s.demo.gameObject.AddComponent<MapPhotonConnect>();
		s.demo.camObj = cam;
		s.demo.respawnPoss = new Transform[3];
		for (int i = 0; i < 3; i++)
			s.demo.respawnPoss[i] = Point("RespawnPoint" + i, s.demo, new Vector3(20 * i, 0, 10), 120 * i);
		s.demo.zombieRespawnPoss = new Transform[2];
		for (int i = 0; i < 2; i++)
			s.demo.zombieRespawnPoss[i] = Point("ZombieRespawnPoint" + i, s.demo, new Vector3(-60, 0, -60 - 20 * i), 45);
		s.demo.spRespawnPos = Point("SpRespawnPoint", s.demo, new Vector3(0, 0, 100), 180);

		// Setup runs while every root is still inactive, so any field it changes is already in
		// place when the objects wake.
		if (setup != null)
			setup(s);
		// Roots are activated in the order they were created, which is when their components wake.
		foreach (GameObject go in roots)
			go.SetActive(true);
		return s;
	}

	// A player prefab as "Players/..." holds it: the scripts on the body and the children they look up.
	public static GameObject PlayerPrefab(int code, bool isUpZombie = false)
	{
		// Codes of 90 and up count as zombies; in Players these are 99 and 100.
		bool zombie = code >= 90;
		// An inactive root that is not added to roots, so Build never activates it;
		// RegisterPrefabs appends the animal name to this base name.
		GameObject p = Obj("Character Controller", null);
		p.tag = zombie ? "ZombiePlayer" : "Player";
		p.AddComponent<PhotonView>();
		p.AddComponent<CharacterController>();
		p.AddComponent<AudioSource>();
		PlayerStat ps = p.AddComponent<PlayerStat>();
		ps.maxHP = 100;
		ps.speed = 5;
		ps.damage = 10;
		ps.skillDam = 20;
		ps.isUpZombie = isUpZombie;
		PlayerSound snd = p.AddComponent<PlayerSound>();
		snd.attackClip = new AudioClip();
		snd.SkillClip = new AudioClip();
		snd.hitClip = new AudioClip();
		snd.eatClip = new AudioClip();
		BiteCheck bc = p.AddComponent<BiteCheck>();
		p.AddComponent<ThirdPersonController>();
		PlayerPhotonControl ppc = p.AddComponent<PlayerPhotonControl>();
		ppc.skillEffect = (GameObject)Resources.Load("Effect/SkillEffect");
		PlayerSkill skill = p.AddComponent<PlayerSkill>();
		p.AddComponent<UiTargetFollow>();
		// The wing child starts inactive.
		p.AddComponent<WingEffect>().wingObj = Off("Wing", p);
		GameObject model = Obj("Model", p);
		model.AddComponent<Animator>();
		model.AddComponent<PlayerCallBackCheck>();
		Obj("Mesh", model).AddComponent<SkinnedMeshRenderer>();
		GameObject gq = Obj("Grounder", p);
		gq.tag = "Grounder Quadruped";
		gq.AddComponent<RootMotion.FinalIK.GrounderQuadruped>();
		ppc.subObject = Obj("TagChange", p);
		ppc.subObject.AddComponent<CapsuleCollider>();
		TagChange tc = ppc.subObject.AddComponent<TagChange>();
		tc.AnimalCode = code;
		tc.isZombie = zombie;
		tc.camDist = new Vector2(3, 10);
		// Only code 2 turns on isGorilla.
		Obj("PlayerInCheck", p).AddComponent<PlayerInCheck>().isGorilla = code == 2;
		skill.skillCollider = Obj("SkillCollider", p);
		// The skill collider is a trigger.
		skill.skillCollider.AddComponent<CapsuleCollider>().isTrigger = true;
		skill.skillCollider.AddComponent<SkillCollider>();
		bc.JawPoint1 = Obj("JawPoint1", p);
		bc.JawPoint2 = Obj("JawPoint2", p);
		bc.JawPoint3 = Obj("JawPoint3", p);
		Obj("DragJoint", p).AddComponent<HingeJoint>();
		return p;
	}

	static void RegisterPrefabs()
	{
		// Each entry is a code and a name separated by a space. For example, "7 Deer_W" calls
		// PlayerPrefab(7, false) and registers "Players/Character Controller_Deer_W", while "99
		// Zombie_A_Up" passes isUpZombie true because the name ends in "_Up". Some codes appear
		// twice, once for an _M name and once for a _W name.
		foreach (string a in Players.Split('|')) {
			string[] p = a.Split(' ');
			GameObject go = PlayerPrefab(int.Parse(p[0]), p[1].EndsWith("_Up"));
			go.name += "_" + p[1];
			EngineLoop.RegisterResource("Players/" + go.name, go);
		}
		GameObject tag = Obj("PlayerNameUi", null);
		tag.AddComponent<PhotonView>();
		PlayerNameUi nu = tag.AddComponent<PlayerNameUi>();
		nu.imagesObj = Obj("Images", tag);
		nu.label = Obj("Name", nu.imagesObj).AddComponent<UILabel>();
		nu.gradeSprite = Obj("Grade", nu.imagesObj).AddComponent<UISprite>();
		nu.kingSprite = Obj("King", nu.imagesObj).AddComponent<UISprite>();
		nu.hpBackSprite = Obj("HpBack", tag).AddComponent<UISprite>();
		nu.hpSprite = Obj("Hp", tag).AddComponent<UISprite>();
		EngineLoop.RegisterResource("PlayerNameUi", tag);
		string[] tribes = { "Grass", "GrassP", "Meat", "MeatP", "Zombie", "Zombie" };
		// The array holds name and tag pairs, so the loop steps by 2: Grass is tagged GrassP, Meat
		// is tagged MeatP, and Zombie is tagged Zombie.
		for (int i = 0; i < 6; i += 2) {
			GameObject f = Obj("FriendPhotonObject_" + tribes[i], null);
			f.tag = tribes[i + 1];
			f.AddComponent<PhotonView>();
			f.AddComponent<FriendPhotonObject>();
			EngineLoop.RegisterResource(f.name, f);
		}
		GameObject die = Obj("DieObject", null);
		die.AddComponent<PhotonView>();
		die.AddComponent<DieObject>();
		EngineLoop.RegisterResource("DieObject", die);
		// Only one ragdoll is registered, the Deer ragdoll.
		GameObject rag = Obj("Player Ragdoll_Deer", null);
		rag.tag = "Ragdoll";
		rag.AddComponent<PhotonView>();
		rag.AddComponent<Rigidbody>();
		rag.AddComponent<EatObject>().maxExpPoint = 100;
		rag.AddComponent<Ragdoll_Network>();
		// The CatchPoint child gets its own Rigidbody as well.
		Obj("CatchPoint", rag).AddComponent<CatchPoint>().gameObject.AddComponent<Rigidbody>();
		EngineLoop.RegisterResource("Ragdolls/Player Ragdoll_Deer", rag);
		GameObject petTag = Obj("PetNmaUi", null);
		petTag.AddComponent<PhotonView>();
		PetNmaUi pu = petTag.AddComponent<PetNmaUi>();
		pu.imagesObj = Obj("Images", petTag);
		pu.label = Obj("Name", pu.imagesObj).AddComponent<UILabel>();
		pu.gradeSprite = Obj("Grade", pu.imagesObj).AddComponent<UISprite>();
		EngineLoop.RegisterResource("PetNmaUi", petTag);
		foreach (string n in Pets.Split(' ')) {
			GameObject pet = Obj("PetController_" + n, null);
			pet.AddComponent<PhotonView>();
			pet.AddComponent<UiTargetFollow>();
			pet.AddComponent<PetNameTag>();
			EngineLoop.RegisterResource("Pet/" + pet.name, pet);
		}
	}

	// A child, or with no parent an inactive root (so nothing wakes before it is filled in).
	static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// Unity's implicit bool test is false for a null parent, so a parentless object becomes an
		// inactive root.
		if (parent)
			go.transform.SetParent(parent.transform, false);
		else
			go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The object is deactivated whether or not it has a parent, so as a child it stays hidden
	/// after its root is activated.
	/// </summary>
	static GameObject Off(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Creates an inactive root and records it so that Build can activate it later.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject go = Obj(name, null);
		roots.Add(go);
		return go;
	}

	/// <summary>
	/// The point is a child of the DemoRPGMovement object; its position is set in world space after
	/// it is parented.
	/// </summary>
	static Transform Point(string name, DemoRPGMovement demo, Vector3 pos, float yaw)
	{
		Transform t = Obj(name, demo.gameObject).transform;
		t.position = pos;
		// The yaw turns the point around the Y axis only.
		t.rotation = Quaternion.Euler(0, yaw, 0);
		return t;
	}
}
