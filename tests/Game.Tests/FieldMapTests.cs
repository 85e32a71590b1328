using System;
using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// Entering a field map (MapPhotonConnect, DemoRPGMovement.OnJoinedRoom); the
// player's stats and HUD (PlayerStat.Init from PlayerPhotonControl.Start, StatChecker).
public class FieldMapTests : TestBase
{
	// The map's scene name + game version + "h" + Heck + "i" + IS_IOS_IN, as the friend search builds it.
	const string App = "Map_Nomal_Siberia1h0i0";

	static FieldMap.Scene Enter(int code, int sex, int level = 1, long exp = 0, long point = 0, int baby = 0, double fed = 1, Action more = null)
	{
		FieldMap.WriteServerInfo();
		FieldMap.WriteSlot(2, code, sex, "Leo", level, exp, point, baby, fed);
		if (more != null)
			more();
		FieldMap.Scene s = FieldMap.Build();
		EngineLoop.Run(0.3f);
		return s;
	}

	[Fact]
	public void EnterMapJoinsTheFriendsRoomWithPlayerPetAndFriendObject()
	{
		PhotonServer.AddPlayer(App, "FriendRoom", "friend");
		FieldMap.Scene s = Enter(21, 1, baby: 121, more: () => ObscuredPrefs.SetString("INROOMNAME", "FriendRoom"));
		Assert.Equal("FriendRoom", PhotonNetwork.room.name);
		GameObject p = s.demo.newPlayerObject;
		Assert.Equal("Character Controller_Lion_W(Clone)", p.name);
		Assert.Contains(s.demo.respawnPoss, t => t.position == p.transform.position);
		Assert.Equal("PetController_Lion(Clone)", s.demo.petObj.name);
		Assert.Equal(p.transform.position, s.demo.petObj.transform.position);
		Assert.Equal("FriendPhotonObject_Meat(Clone)", s.demo.friendObject.name);
		FriendPhotonObject f = FriendPhotonObject.instance;
		Assert.Equal(("Leo", 21, 1, 1), (f.playerName, f.animalCode, f.sex, f.level));
		Assert.Equal("[00FF00]Leo In", s.chatLabel.text);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "OnPlayerInChat");
		Assert.False(s.loadingObj.activeSelf);
		Assert.True(Advertisement.Banner.showing);
		Assert.Same(p.transform, s.camera.GetComponent<SimpleRpgCamera>().target);
		Assert.Same(p.transform, s.camera.GetComponent<MobileSimpleRpgCamera>().target);
		Assert.Equal("Eater_0", s.eaterSprite.spriteName);
		Assert.Equal("MY", p.GetComponentInChildren<TagChange>().tag);
		Assert.Empty(EngineLoop.errors);
	}

	// A zombie at a zombie point; a pet unfed for 24 h stays dead; the friend's room gone: any room.
	[Fact]
	public void ZombieEntersAnyRoomWithoutItsStarvedPet()
	{
		PhotonServer.AddPlayer(App, "Open", "other");
		FieldMap.Scene s = Enter(99, 0, baby: 125, fed: 25, more: () => {
			ObscuredPrefs.SetString("INROOMNAME", "GoneRoom");
			ObscuredPrefs.SetInt("ZOMBIE_NOMAL_HP", 180);
		});
		Assert.Equal("Open", PhotonNetwork.room.name);
		GameObject p = s.demo.newPlayerObject;
		Assert.Equal("Character Controller_Zombie_A(Clone)", p.name);
		Assert.Contains(s.demo.zombieRespawnPoss, t => t.position == p.transform.position);
		Assert.True(s.demo.petObj == null);
		Assert.True(ObscuredPrefs.GetBool("babyDie2"));
		Assert.Equal("FriendPhotonObject_Zombie(Clone)", s.demo.friendObject.name);
		Assert.Equal(LayerMask.NameToLayer("ZMY"), p.GetComponentInChildren<TagChange>().gameObject.layer);
		// Max HP from the server's zombie value, without the dead pet's bonus.
		Assert.Equal(180f, p.GetComponent<PlayerStat>().GetMaxHp());
	}

	[Fact]
	public void StatInitFillsHudNameTagAndHpAndStatCheckerShowsAnother()
	{
		FieldMap.Scene s = Enter(25, 0, 12, 23310, 4321, 125, more: () => ObscuredPrefs.SetInt("Stat_Hp2", 10));
		GameObject p = s.demo.newPlayerObject;
		PlayerStat ps = p.GetComponent<PlayerStat>();
		// 15540 exp takes level 12 to 13; 7770 of the 19538 that 13 needs is 39%.
		Assert.Equal(("Lv.13", "39%", "4321"), (s.levelLabel.text, s.expLabel.text, s.pointLabel.text));
		Assert.Equal(13, ObscuredPrefs.GetInt("PlayerLevel2"));
		PlayerNameUi tag = ps.NameUiObj.GetComponent<PlayerNameUi>();
		Assert.Equal(("[b][00bfff]♂[/b][-]Leo", "class_ui_1"), (tag.label.text, tag.gradeSprite.spriteName));
		Assert.Same(s.hudPanel.transform, tag.transform.parent);
		Assert.Same(tag.transform, p.GetComponent<UiTargetFollow>().targetUi);
		p.transform.position += Vector3.right;
		EngineLoop.Frame();
		Assert.Equal(p.transform.position + Vector3.up * 2, tag.transform.position);
		// 100 + 10 HP points * 0.8 + a rank-1 pet's 10%
		Assert.Equal(118f, ps.GetMaxHp(), 3);
		Assert.Equal(118f, (float)ps.curHP, 3);
		Assert.Equal(0, ObscuredPrefs.GetInt("Heck"));
		Assert.False(EngineLoop.quit);

		PhotonPlayer rival = PhotonServer.AddPlayer(App, PhotonNetwork.room.name, "rival");
		GameObject other = PhotonServer.Instantiate(rival, "Players/Character Controller_Bear", Vector3.one, Quaternion.identity);
		StatChecker sc = new GameObject("StatChecker").AddComponent<StatChecker>();
		sc.checkPlayer = other;
		EngineLoop.Frame();
		Assert.Contains(PhotonServer.Outbox, m => m.method == "SendStat" && m.target == rival);
		PhotonServer.RPC(rival, other.GetPhotonView().viewID, "SetStat", 5, 0, 10, 0, 20, 100, 30, 50L, 900L, 0L, 77f);
		EngineLoop.Frame();
		Assert.Equal(116f, (float)sc.finalMaxHP, 3);
		Assert.Equal(0.3f, (float)sc.finalDefence, 3);
		Assert.Equal(77f, sc.currHp);
	}

	[Fact]
	public void StatInitCheatRules()
	{
		// Level at the server's hack level: the hack popup, which quits.
		Enter(25, 0, 20, more: () => ObscuredPrefs.SetInt("hackLevel", 20));
		Assert.True(EngineLoop.quit);
		// Speed at the cap (the server's 30 kept to 15): popup and Heck.
		EngineLoop.Reset();
		Enter(25, 0, more: () => {
			ObscuredPrefs.SetInt("HACK_MAX_SPEED", 30);
			ObscuredPrefs.SetInt("Stat_Speed2", 1000);
		});
		Assert.True(EngineLoop.quit);
		Assert.Equal(1, ObscuredPrefs.GetInt("Heck"));
		// 30,000,000 points: Heck without the popup.
		EngineLoop.Reset();
		Enter(25, 0, point: 30000000);
		Assert.Equal(1, ObscuredPrefs.GetInt("Heck"));
		Assert.False(EngineLoop.quit);
		// Level 60 saved 2 days ago: Heck; 4 days ago: none.
		foreach (int days in new[] { 2, 4 }) {
			EngineLoop.Reset();
			Enter(25, 0, 60, more: () => ObscuredPrefs.SetString("SaveLastTime", DateTime.Now.AddDays(-days).ToString()));
			Assert.Equal(days == 2 ? 1 : 0, ObscuredPrefs.GetInt("Heck"));
		}
	}
}
