/*
 * Checks the in-map menus on a field map that FieldMap builds for save slot 2. Covered are the
 * player info popup and its tabs, trophy and mastery rows, the zombie upgrade, and the arrows and
 * HP bar that point at a target. Map builds the scene and runs 3 s so that the player object
 * exists. Each test then adds its own panels through Make or Panel, which keep the object inactive
 * until every reference is set. Rewards are read back from ObscuredPrefs keys ending in the slot
 * number, such as Honor2 or Trophy_B2.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// Player info popup, trophies, mastery, zombie upgrade, finding aids.
public class MenuTests : TestBase
{
	/// <summary>
	/// Both set by Map and used by Tabs and by the tests.
	/// </summary>
	FieldMap.Scene map;
	PlayerInfoManager info;

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T W<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

	// As the engine loads a scene object: inactive, components, inspector values, active.
	static T Make<T>(System.Action<T> set, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		if (parent) go.transform.SetParent(parent.transform, false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	// The field map on slot 2; the player joins in the first seconds.
	GameObject Map(int animalCode)
	{
		FieldMap.WriteServerInfo();
		FieldMap.WriteSlot(2, animalCode, 0, "Me");
		map = FieldMap.Build();
		info = map.info;
		EngineLoop.Run(3f);
		return map.demo.newPlayerObject;
	}

	/// <summary>
	/// Compares the active states of the three tab objects, in order, with the flags i, t and m.
	/// </summary>
	void Tabs(bool i, bool t, bool m)
	{
		Assert.Equal(new[] { i, t, m }, System.Array.ConvertAll(info.tapObjs, o => o.activeSelf));
	}

	[Fact]
	public void InfoPopupOpensOnTabsAndCloses()
	{
		// First launch: no sound setting saved, the sound is on.
		Map(25);
		GameManager gm = map.gameManager;
		GameObject friends = FriendListPopup.instans.popupObj, game = info.gameUiObj;
		Assert.Equal("Info_Sound_On_0", info.soundButtonSprite.spriteName);
		info.SoundOnOff();
		Assert.True(!ObscuredPrefs.GetBool("isSoundOn") && AudioListener.volume == 0f && info.soundButtonSprite.spriteName == "Info_Sound_Off_0");

		// Opening on the trophy tab hides the game UI, the GUI, the banner and the friend list,
		// and shows the saved Point2.
		friends.SetActive(true);
		ObscuredPrefs.SetLong("Point2", 1234);
		info.OnUi_T();
		Assert.True(info.UiMainObj.activeSelf);
		Assert.False(game.activeSelf || gm.isGuiEnable || Advertisement.Banner.showing || friends.activeSelf);
		Assert.Equal("1234", info.pointLabel.text);
		Tabs(false, true, false);
		info.OnUi_M();
		Tabs(false, false, true);

		// Closing restores the game UI, the GUI and the banner but not the friend list, and the
		// map's own point label also shows 1234.
		info.OffUi();
		Assert.False(info.UiMainObj.activeSelf);
		Assert.True(game.activeSelf && gm.isGuiEnable && Advertisement.Banner.showing);
		Assert.Equal("1234", map.pointLabel.text);

		// A death: everything closes, then UiReset brings the game UI and the banner back.
		info.OnUi();
		gm.AllOffUi();
		Assert.False(info.UiMainObj.activeSelf || game.activeSelf || gm.isGuiEnable || Advertisement.Banner.showing);
		gm.UiReset();
		Assert.True(game.activeSelf && gm.isGuiEnable && Advertisement.Banner.showing);
	}

	/// <summary>
	/// The panel root gets UIPlaySound, UIGrid and UIScrollView and stays inactive, so rows can be
	/// added as children before it starts.
	/// </summary>
	static GameObject Panel<T>(out T panel, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		panel = go.AddComponent<T>();
		go.AddComponent<UIPlaySound>();
		go.AddComponent<UIGrid>();
		go.AddComponent<UIScrollView>();
		return go;
	}

	/// <summary>
	/// Takes key and int value pairs, for example Save("Honor2", 9).
	/// </summary>
	static void Save(params object[] kv)
	{
		for (int i = 0; i < kv.Length; i += 2)
			ObscuredPrefs.SetInt((string)kv[i], (int)kv[i + 1]);
	}

	static int Get(string key) { return ObscuredPrefs.GetInt(key); }

	/// <summary>
	/// Joins the three count labels, so "211" means 2, 1 and 1.
	/// </summary>
	static string Totals(UILabel[] l) { return l[0].text + l[1].text + l[2].text; }

	[Fact]
	public void TrophyRowsClaimEachRank()
	{
		Map(25);
		// Row counts are Q02 3, Q12 11 and Q22 35. Row 1 subtracts one (isMinusOne), so it shows
		// 10.
		Save("Trophy5/2", 3, "Trophy_S2", 49, "Q02", 3, "Q12", 11, "Q22", 35);
		MyTrophy mt;
		GameObject go = Panel(out mt, "MyTrophy");
		mt.trophyLabels = new[] { W<UILabel>(), W<UILabel>(), W<UILabel>() };
		mt.getEffectSprite = W<UISprite>();
		mt.getEffectSprite.gameObject.SetActive(false);
		Trophy_Item[] rows = new Trophy_Item[3];
		for (int i = 0; i < 3; i++) {
			Trophy_Item t = rows[i] = Child("Row" + i, go).AddComponent<Trophy_Item>();
			t.index = i;
			t.saveName = "Q" + i;
			t.isMinusOne = i == 1;
			t.questNameLabel = W<UILabel>();
			t.countLabel = W<UILabel>();
			t.gaugeSprite = W<UISprite>();
			t.tropiySprite = W<UISprite>();
			t.getButton = new GameObject("Get");
			t.maxCount_1 = 10; t.maxCount_2 = 20; t.maxCount_3 = 30;
		}
		go.SetActive(true);
		// Row 0 shows 3/10 with gauge 0.3 and cannot claim; rows 1 (10/10) and 2 (35) can.
		Assert.Equal("111", Totals(mt.trophyLabels));
		Assert.Equal("3 / 10", rows[0].countLabel.text);
		Assert.Equal(0.3f, rows[0].gaugeSprite.fillAmount, 4);
		Assert.Equal("10 / 10", rows[1].countLabel.text);
		Assert.True(!rows[0].getButton.activeSelf && rows[1].getButton.activeSelf && rows[2].getButton.activeSelf);

		// Claiming row 1's first rank gives 10 Honor and one bronze. The goal rises to 20, the
		// button hides, the effect plays once and the totals become 211.
		rows[1].OnGet();
		Assert.Equal(new[] { 10, 1 }, new[] { Get("Honor2"), Get("Trophy_B2") });
		Assert.Equal("10 / 20", rows[1].countLabel.text);
		Assert.Equal("Trophy_Big2_S", mt.getEffectSprite.spriteName);
		Assert.True(!rows[1].getButton.activeSelf && mt.getEffectSprite.gameObject.activeSelf && mt.ups.playCount == 1);
		Assert.Equal("211", Totals(mt.trophyLabels));

		// Three claims take row 2 through all three ranks (35 passes 30). Honor reaches 170, the
		// sprite ends on gold and the button hides.
		for (int i = 0; i < 3; i++)
			rows[2].OnGet();
		Assert.Equal(new[] { 170, 2, 49, 1, 3 }, new[] { Get("Honor2"), Get("Trophy_B2"), Get("Trophy_S2"), Get("Trophy_G2"), Get("Trophy2/2") });
		Assert.True(rows[2].tropiySprite.spriteName == "Trophy_Big2_G" && !rows[2].getButton.activeSelf);
		Assert.Equal("322", Totals(mt.trophyLabels));
	}

	[Fact]
	public void MasteryRowsReadKillsOnOpenAndClaimToRankThree()
	{
		Map(25);
		// Master{code}/2 is the claimed rank and KillCode{code}/2 the kills: code 3 has 12 kills
		// and no rank, code 110 has 4 kills. The other Master keys set the starting totals of 211.
		Save("Master5/2", 3, "Master120/2", 1, "Master28/2", 3, "KillCode3/2", 12, "KillCode110/2", 4);
		MyMaster mm;
		GameObject go = Panel(out mm, "MyMaster");
		mm.trophyLabels = new[] { W<UILabel>(), W<UILabel>(), W<UILabel>() };
		mm.getEffectSprite = W<UISprite>();
		Master_Item[] rows = new Master_Item[2];
		for (int i = 0; i < 2; i++) {
			Master_Item m = rows[i] = Child("Row" + i, go).AddComponent<Master_Item>();
			m.code = i == 0 ? 3 : 110;
			m.countLabel = W<UILabel>();
			m.gaugeSprite = W<UISprite>();
			m.masterSprite = W<UISprite>();
			m.getButton = new GameObject("Get");
			m.maxCount_1 = 10; m.maxCount_2 = 20; m.maxCount_3 = 30;
		}
		go.SetActive(true);
		Assert.Equal("211", Totals(mm.trophyLabels));
		Assert.Equal("12 / 10", rows[0].countLabel.text);
		Assert.Equal("4 / 10", rows[1].countLabel.text);
		// Row 0 can claim (12 ≥ 10); row 1 cannot (4 < 10).
		Assert.True(rows[0].getButton.activeSelf && !rows[1].getButton.activeSelf);

		rows[0].OnGet();
		Assert.Equal(1, Get("Master3/2"));
		Assert.Equal("12 / 20", rows[0].countLabel.text);
		Assert.Equal("Trophy_Big2_S", rows[0].masterSprite.spriteName);
		Assert.True(mm.getEffectSprite.spriteName == "Trophy_Big2_S" && mm.ups.playCount == 1 && !rows[0].getButton.activeSelf);
		Assert.Equal("311", Totals(mm.trophyLabels));

		// Reopened after more kills: the rows read them again; the last rank closes the row.
		go.SetActive(false);
		Save("Master110/2", 2, "KillCode110/2", 30);
		go.SetActive(true);
		Assert.Equal("421", Totals(mm.trophyLabels));
		Assert.True(rows[1].getButton.activeSelf);
		rows[1].OnGet();
		// At rank 3 the row is closed for good and its button stays hidden.
		Assert.True(Get("Master110/2") == 3 && !rows[1].getButton.activeSelf);
		Assert.Equal("422", Totals(mm.trophyLabels));
	}

	[Fact]
	public void ZombieUpgradeNeedsTenHonor()
	{
		// Code 100 spawns the player body that the upgrade is expected to replace.
		GameObject body = Map(100);
		Vector3 at = body.transform.position;
		GameObject popup = new GameObject("Popup");
		popup.SetActive(false);
		ZombieUpgrade zu = Make<ZombieUpgrade>(z => z.popupObj = popup);
		EngineLoop.Frame();
		zu.OnZombieUp();

		// With 9 Honor the popup stays open, nothing is spent and the same body remains.
		Save("Honor2", 9);
		zu.OnOk();
		Assert.True(popup.activeSelf && Get("Honor2") == 9 && map.demo.newPlayerObject == body);

		// With 10 Honor all of it is spent and the popup and info UI close. The old body is
		// destroyed, and an upgraded one appears at the same spot with the camera targeting it.
		Save("Honor2", 10);
		info.OnUi();
		zu.OnOk();
		EngineLoop.Frame();
		Assert.False(popup.activeSelf || info.UiMainObj.activeSelf || body);
		Assert.True(map.demo.isUpZombie && Get("Honor2") == 0);
		Transform up = map.demo.newPlayerObject.transform;
		Assert.Equal("Character Controller_Zombie_B_Up(Clone)", up.name);
		Assert.True(up.position == at && map.camera.GetComponent<SimpleRpgCamera>().target == up);
		// After the upgrade, OnZombieUp no longer opens the popup.
		zu.OnZombieUp();
		Assert.False(popup.activeSelf);
	}

	[Fact]
	public void FindingAidsAndHpBar()
	{
		GameObject player = Map(25);
		// The player is at z 8.66 and the camera at the origin facing +x (yaw 90). The camera
		// scripts are disabled so that this pose holds.
		player.transform.position = new Vector3(0, 0, 8.660254f);
		Transform cam = map.camera.transform;
		cam.GetComponent<SimpleRpgCamera>().enabled = false;
		cam.GetComponent<MobileSimpleRpgCamera>().enabled = false;
		cam.position = Vector3.zero;
		cam.rotation = Quaternion.Euler(0, 90, 0);
		PlayerFindArrow arrow = Make<PlayerFindArrow>(f => f.arrowObj = Child("Arrow", f.gameObject), player);
		PlayerFindManager fm = W<PlayerFindManager>();
		// No boss yet: the direction waits for one.
		TargetDirection td = W<TargetDirection>();
		EngineLoop.Frame();
		Assert.Empty(EngineLoop.errors);
		GameObject mo = new GameObject("Boss");
		mo.tag = "MO";
		// Seen from the player the boss lies along +x, so the arrow's yaw is 90. From the camera
		// at the origin it lies 60° off +x (atan(8.66/5)), which TargetDirection shows as its z
		// angle.
		mo.transform.position = new Vector3(5, 0, 8.660254f);
		LookAtMainCam look = W<LookAtMainCam>();
		// At (0,0,5) facing the camera at the origin, its forward z is -1.
		look.transform.position = new Vector3(0, 0, 5);
		Texture2D bar = new Texture2D(4, 4);
		// With 50 of 100 HP, the bar is expected to be drawn once, 20 wide.
		HpBarHUD hud = Make<HpBarHUD>(h => { h.Bar_hp = bar; h.cHp = 50; h.mHp = 100; });
		hud.transform.position = new Vector3(5, 0, 3);

		fm.SetTarget(mo.transform, 7);
		EngineLoop.Frame();
		Assert.True(arrow.arrowObj.activeSelf);
		Assert.Equal(90f, arrow.transform.eulerAngles.y, 2);
		Assert.Equal(60f, td.transform.eulerAngles.z, 2);
		Assert.Equal(-1f, look.transform.forward.z, 3);
		var drawn = Assert.Single(EngineLoop.guiTextures);
		Assert.True(drawn.texture == bar && drawn.rect.width == 20f);

		// The bar is not drawn while the GUI is off, nor when the player is moved far away to z
		// 40.
		map.gameManager.isGuiEnable = false;
		EngineLoop.Frame();
		Assert.Empty(EngineLoop.guiTextures);
		map.gameManager.isGuiEnable = true;
		player.transform.position = new Vector3(0, 0, 40);
		EngineLoop.Frame();
		Assert.Empty(EngineLoop.guiTextures);

		// UnTarget clears the arrow's target, resets tVid to -1 and hides the arrow.
		fm.UnTarget();
		EngineLoop.Frame();
		Assert.False(arrow.targetTr || fm.tVid != -1 || arrow.arrowObj.activeSelf);

		// The owner's arrow clears the target when the player is gone.
		fm.SetTarget(mo.transform, 7);
		PhotonNetwork.Destroy(player);
		EngineLoop.Frame();
		Assert.True(fm.targetTr == null && fm.tVid == -1);
	}
}
