/*
 * Tests the PvP duel and the love scene. Each scene is built by FieldMap.Build from slot data and
 * ObscuredPrefs room settings, with the map's MapPhotonConnect removed so that FightManager or
 * LoveManager handles the room. The host side creates the room, while the guest side finds none
 * until PhotonServer adds the other player. PhotonServer then plays that player by instantiating
 * bodies and sending streams and RPCs. The asserts read popups, prefs, the camera target and the
 * messages in PhotonServer.Outbox. The fields are set inside the build callbacks, so each test
 * sees the objects of its latest build.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The PvP fight; mating, the pet's name tag, BabyCamButtons.
public class PvpLoveTests : TestBase
{
	FightManager fight;
	Transform hostPoint, guestPoint;
	LoveManager love;
	BabyCamButtons cams;

	static GameObject Off(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// The fight scene: a map whose FightManager connects, players at spRespawnPos.
	FieldMap.Scene Fight(bool host, int code)
	{
		// The slot code is the local animal: 25 in the plain duel and 99 in the zombie test.
		// IsMain_Fight decides whether this client is host, and that decides which respawn point
		// it uses.
		FieldMap.WriteServerInfo();
		FieldMap.WriteSlot(1, code, 0, "Leo");
		ObscuredPrefs.SetString("FightRoomName", "Duel");
		ObscuredPrefs.SetBool("IsMain_Fight", host);
		return FieldMap.Build("FightMap", s => {
			Object.DestroyImmediate(s.demo.GetComponent<MapPhotonConnect>());
			s.demo.isSpecialZone = true;
			fight = new GameObject("FightManager").AddComponent<FightManager>();
			fight.winObj = Off("Win");
			fight.loseObj = Off("Lose");
			fight.boxObj = new GameObject("Box");
			// The host spawns at the isF point at x 5 and the guest at the other point at x -5,
			// which is what the position asserts compare against.
			hostPoint = Point(true, 5);
			guestPoint = Point(false, -5);
		});
	}

	static Collider Zone(GameObject body)
	{
		// Returns the collider on the child carrying TagChange. The love tests pass it to
		// OnTriggerEnter and OnTriggerExit as the body entering or leaving the zone.
		return body.GetComponentInChildren<TagChange>().GetComponent<Collider>();
	}

	static Transform Point(bool isF, float x)
	{
		GameObject go = new GameObject("FightRespawn");
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<FightRespawn>().isF = isF;
		return go.transform;
	}

	[Fact]
	public void FightAsHostAndAsGuest()
	{
		FieldMap.Scene s = Fight(true, 25);
		// As host, the room "Duel" exists within 0.2 s. Once a guest body arrives, the box is
		// hidden; after the player dies, the lose popup shows about 8 s later and a PvPWin RPC
		// goes to the guest's view.
		EngineLoop.Run(0.2f);
		Assert.Equal("Duel", PhotonNetwork.room.name);
		GameObject me = s.demo.newPlayerObject;
		Assert.Equal(hostPoint.position, me.transform.position);
		PhotonPlayer guest = PhotonServer.AddPlayer("FightMap", "Duel", "guest");
		GameObject other = PhotonServer.Instantiate(guest, "Players/Character Controller_Bear", guestPoint.position, Quaternion.identity);
		EngineLoop.Run(0.6f);
		Assert.False(fight.boxObj.activeSelf);
		me.SendMessage("DownDie");
		EngineLoop.Run(8.1f);
		Assert.True(fight.loseObj.activeSelf);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "PvPWin" && m.target == guest && m.viewID == other.GetPhotonView().viewID);

		// Reset clears the engine state so the same scene can be built again as the guest.
		EngineLoop.Reset();
		s = Fight(false, 25);
		EngineLoop.Run(1);
		Assert.Null(PhotonNetwork.room);
		PhotonPlayer host = PhotonServer.AddPlayer("FightMap", "Duel", "host");
		EngineLoop.Run(0.2f);
		me = s.demo.newPlayerObject;
		Assert.Equal(guestPoint.position, me.transform.position);
		// The host's PvPWin RPC on the guest's own view shows the win popup and stores 1 in
		// PvPWin1.
		PhotonServer.RPC(host, me.GetPhotonView().viewID, "PvPWin");
		Assert.True(fight.winObj.activeSelf);
		Assert.Equal(1, ObscuredPrefs.GetInt("PvPWin1"));
	}

	// A Player and a ZombiePlayer keep the box shut, two zombies open it; a zombie's death takes the zombie branch.
	[Fact]
	public void ZombieFightRules()
	{
		Fight(true, 99);
		EngineLoop.Run(0.2f);
		PhotonPlayer bear = PhotonServer.AddPlayer("FightMap", "Duel", "bear");
		GameObject me = DemoRPGMovement.instance.newPlayerObject;
		PhotonServer.Instantiate(bear, "Players/Character Controller_Bear", Vector3.zero, Quaternion.identity);
		EngineLoop.Run(1);
		Assert.True(fight.boxObj.activeSelf);
		PhotonServer.RemovePlayer(bear);
		PhotonPlayer z = PhotonServer.AddPlayer("FightMap", "Duel", "z");
		GameObject other = PhotonServer.Instantiate(z, "Players/Character Controller_Zombie_B", Vector3.zero, Quaternion.identity);
		EngineLoop.Run(1);
		Assert.False(fight.boxObj.activeSelf);
		me.SendMessage("DownDie");
		EngineLoop.Run(8.1f);
		Assert.True(fight.loseObj.activeSelf);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "PvPWin" && m.target == z && m.viewID == other.GetPhotonView().viewID);
	}

	// The love scene: LoveManager on the heart zone's object (whose view sends OnLoveEnd).
	FieldMap.Scene Love(bool main)
	{
		FieldMap.WriteServerInfo();
		// Slot 1 holds code 25, name "Leo" and a third value of 30, and the local stat object
		// later streams exactly these three values.
		FieldMap.WriteSlot(1, 25, 0, "Leo", 30);
		ObscuredPrefs.SetString("LoveRoomName", "Nest");
		ObscuredPrefs.SetBool("IsMain_Love", main);
		// The stat prefab is tagged BabyStat so the test can find the local copy by tag. The zone
		// gets viewID 2, which is the view that OnLoveEnd is checked on.
		GameObject stat = Off("LoveStatObject");
		stat.tag = "BabyStat";
		stat.AddComponent<PhotonView>();
		stat.AddComponent<LoveStatObject>();
		EngineLoop.RegisterResource("LoveStatObject", stat);
		return FieldMap.Build("LoveMap", s => {
			Object.DestroyImmediate(s.demo.GetComponent<MapPhotonConnect>());
			// These objects are found by name during the scene: the gauge sprite, the effect
			// manager and the popup.
			new GameObject("LoveGaugeSprite").AddComponent<UISprite>();
			new GameObject("BabyWayEffectManager");
			new GameObject("LovePopup").AddComponent<ChangeMapPopup>();
			GameObject zone = Off("LovePlayerInCheck");
			zone.AddComponent<PhotonView>().viewID = 2;
			zone.AddComponent<CapsuleCollider>().isTrigger = true;
			zone.AddComponent<LovePlayerInCheck>();
			love = zone.AddComponent<LoveManager>();
			love.popupObj = Off("EndPopup");
			love.babyStateLabel = new GameObject("BabyState").AddComponent<UILabel>();
			zone.SetActive(true);
			GameObject cb = Off("BabyCamButtons");
			cams = cb.AddComponent<BabyCamButtons>();
			cams.palyerTBtn = new GameObject("ToBaby");
			cams.babyTBtn = new GameObject("ToPlayer");
			cams.childs = new GameObject("Childs");
			cb.SetActive(true);
		});
	}

	[Fact]
	public void MatingInTheHeartZoneGivesTheBabyPet()
	{
		FieldMap.Scene s = Love(true);
		EngineLoop.Run(0.2f);
		Assert.True(GameObject.Find("BabyWayEffectManager"));
		GameObject me = s.demo.newPlayerObject;
		int myStat = GameObject.FindGameObjectWithTag("BabyStat").GetPhotonView().viewID;
		PhotonPlayer mate = PhotonServer.AddPlayer("LoveMap", "Nest", "mate");
		GameObject body = PhotonServer.Instantiate(mate, "Players/Character Controller_Lion_W", Vector3.zero, Quaternion.identity);
		GameObject stat = PhotonServer.Instantiate(mate, "LoveStatObject", Vector3.zero, Quaternion.identity);
		// The mate's stat stream carries code 21, name "Mia" and 50.
		PhotonServer.Serialize(mate, stat.GetPhotonView().viewID, 21, "Mia", 50);
		EngineLoop.Run(1.2f);
		Assert.Equal(new object[] { 25, "Leo", 30 }, PhotonServer.LastStream(myStat));
		Assert.False(cams.childs.activeSelf);
		// The mate's body in the zone does not count, the local player does.
		love.SendMessage("OnTriggerEnter", Zone(body));
		EngineLoop.Run(5);
		// While only the mate's collider has entered, the gauge stays 0.
		Assert.Equal(0f, love.loveGauge);
		love.SendMessage("OnTriggerEnter", Zone(me));
		// With the local player in the zone, the gauge is about half after 15 s. About 15 s later
		// the master sends OnLoveEnd on view 2.
		EngineLoop.Run(15);
		Assert.Equal(0.5f, love.gaugeSprite.fillAmount, 1);
		EngineLoop.Run(15.1f);
		Assert.Contains(PhotonServer.Outbox, m => m.method == "OnLoveEnd" && m.viewID == 2);
		int rank = ObscuredPrefs.GetInt("BabyRank1");
		// In both love tests the baby code is the mate's code plus 100 (21 gives 121, and 7 gives
		// 107), except for the rare 150 to 152. The baby's name is the mate's, and the count
		// starts at 1.
		Assert.Equal((121, "Mia", 1), (ObscuredPrefs.GetInt("Baby1"), ObscuredPrefs.GetString("BabyName1"), ObscuredPrefs.GetInt("BabyCount1")));
		Assert.InRange(rank, 1, 4);
		GameObject pet = s.demo.petObj;
		Assert.Equal("PetController_Lion(Clone)", pet.name);
		// The creation effect is spawned at the pet's position.
		Assert.Equal(pet.transform.position, GameObject.Find("BabyCreateEffect(Clone)").transform.position);
		EngineLoop.Run(3.1f);
		Assert.True(love.popupObj.activeSelf);
		PetNmaUi tag = Object.FindObjectsOfType<PetNmaUi>()[0];
		// The tag reads "<player name>'s Baby", shows the grade sprite named after the rank, and
		// targets the pet's view. The pet's UiTargetFollow points back at the tag.
		Assert.Equal(("Leo's Baby", "class_ui_" + rank, pet.GetPhotonView().viewID), (tag.label.text, tag.gradeSprite.spriteName, tag.targetId));
		Assert.Same(tag.transform, pet.GetComponent<UiTargetFollow>().targetUi);
		Assert.True(cams.childs.activeSelf);
		// These buttons move the camera target from the player to the pet and back again.
		cams.OnPlayerToBaby();
		Assert.Same(pet.transform, s.camera.GetComponent<SimpleRpgCamera>().target);
		cams.OnBabyToPlayer();
		Assert.Same(me.transform, s.camera.GetComponent<SimpleRpgCamera>().target);
		Assert.Empty(EngineLoop.errors);
	}

	// The guest: retries the join, its gauge follows the master's, the master's OnLoveEnd gives the baby (rarely
	// 150 to 152); alone 60 s in total, the leave popup is clicked.
	[Fact]
	public void LoveGuestRareBabyAndAloneRules()
	{
		FieldMap.Scene s = Love(false);
		EngineLoop.Run(1);
		Assert.Null(PhotonNetwork.room);
		PhotonPlayer mate = PhotonServer.AddPlayer("LoveMap", "Nest", "mate");
		EngineLoop.Run(0.2f);
		GameObject stat = PhotonServer.Instantiate(mate, "LoveStatObject", Vector3.zero, Quaternion.identity);
		PhotonServer.Serialize(mate, stat.GetPhotonView().viewID, 7, "Mia", 5);
		// OnTriggerEnter sets isInPlayer at once, without waiting for a frame.
		love.SendMessage("OnTriggerEnter", Zone(s.demo.newPlayerObject));
		Assert.True(love.isInPlayer);
		// The master's stream on view 2 carries the gauge 0.25. The guest only mirrors it on the
		// sprite, and its own loveGauge stays 0.
		PhotonServer.Serialize(mate, 2, 0.25f);
		EngineLoop.Run(2);
		Assert.Equal((0f, 0.25f), (love.loveGauge, love.gaugeSprite.fillAmount));
		PhotonServer.RPC(mate, 2, "OnLoveEnd");
		Assert.Equal((107, "Mia", 1), (ObscuredPrefs.GetInt("Baby1"), ObscuredPrefs.GetString("BabyName1"), ObscuredPrefs.GetInt("BabyRank1")));
		Assert.Equal("PetController_Deer(Clone)", s.demo.petObj.name);
		bool rare = false;
		// Over 300 draws every result is 107 or between 150 and 152, and the rare branch must
		// occur at least once, so this check rests on chance.
		for (int i = 0; i < 300; i++) {
			love.SetBabyStat();
			int b = ObscuredPrefs.GetInt("Baby1");
			Assert.True(b == 107 || b >= 150 && b <= 152);
			rare |= b >= 150;
		}
		Assert.True(rare);
		love.SendMessage("OnTriggerExit", Zone(s.demo.newPlayerObject));
		Assert.False(love.isInPlayer);
		PhotonServer.RemovePlayer(mate);
		// With the mate gone, nothing loads after 57 more seconds, but SceneChanger has loaded 2 s
		// later, about 62 s into the test.
		EngineLoop.Run(57);
		Assert.Empty(EngineLoop.loadedLevels);
		EngineLoop.Run(2);
		Assert.Equal("SceneChanger", EngineLoop.loadedLevels[0]);
	}
}
