/*
 * Tests the point shop's purchases through StoreStandIn, and the wing shown on another player's
 * body. It also tests the ad manager's three-day check on the saved time, the speed hack checks
 * that compare engine, audio and real clocks, and GameManager's delayed quit. The clock tests
 * sleep in real time between frames because the manager compares real clocks. Prefs and engine
 * state are set before each component starts.
 */
using System;
using System.Diagnostics;
using System.Threading;
using AntiSpeedHack;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : TestBase
{
	static T Make<T>(string name) where T : Component
	{
		// The object is inactive, so the caller sets fields before SetActive runs Awake and Start.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void PointShop()
	{
		ObscuredPrefs.SetInt("Slot", 1);
		// Slot 1 holds animal 21 with sex 1, which the shop shows as the model Lion_W at
		// instanPos. The balance of 500 is what the label reads.
		ObscuredPrefs.SetInt("AnimalCode1", 21);
		ObscuredPrefs.SetInt("PlayerSex1", 1);
		ObscuredPrefs.SetLong("Point1", 500);
		for (int i = 0; i < 7; i++)
			StoreStandIn.SetPrice("point_" + (i + 1), "$" + (i + 1));
		new GameObject("IAP").AddComponent<IAPManager>();
		PointShopManager shop = Make<PointShopManager>("PointShop");
		shop.pointLabel = shop.gameObject.AddComponent<UILabel>();
		shop.priceLabels = new UILabel[7];
		for (int i = 0; i < 7; i++)
			shop.priceLabels[i] = new GameObject("Price" + i).AddComponent<UILabel>();
		shop.instanPos = new GameObject("Pos").transform;
		shop.instanPos.position = new Vector3(1, 2, 3);
		shop.gameObject.SetActive(true);
		EngineLoop.Run(0.6f);
		Assert.Equal("500", shop.pointLabel.text);
		Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Lion_W(Clone)").transform.position);
		for (int i = 0; i < 7; i++)
			Assert.Equal("$" + (i + 1), shop.priceLabels[i].text);

		// The buttons reach the store, which answers unpaid: nothing is given.
		for (int i = 1; i <= 7; i++)
			shop.SendMessage("OnPoint" + i);
		Assert.Equal(new[] { "point_1", "point_2", "point_3", "point_4", "point_5", "point_6", "point_7" }, StoreStandIn.requested);
		Assert.Equal(500, ObscuredPrefs.GetLong("Point1"));
		Assert.Equal(0, ObscuredPrefs.GetInt("wingE1"));

		// Paid (only this test's own call): each pack's points; the top pack also the wing.
		long[] packs = { 20000, 42000, 90400, 189000, 347500, 825000, 1870000 };
		long total = 500;
		for (int i = 0; i < 7; i++) {
			// wingE1 is still 0 before each payment, the seventh included, and is 1 only after the
			// seventh.
			Assert.Equal(0, ObscuredPrefs.GetInt("wingE1"));
			Assert.Equal(PurchaseProcessingResult.Complete, StoreStandIn.Pay("point_" + (i + 1)));
			total += packs[i];
			Assert.Equal(total, ObscuredPrefs.GetLong("Point1"));
			Assert.Equal(total.ToString(), shop.pointLabel.text);
		}
		Assert.Equal(1, ObscuredPrefs.GetInt("wingE1"));
		// After nine paid purchases Heck is still 0, and the tenth sets it to 1.
		StoreStandIn.Pay("point_1");
		StoreStandIn.Pay("point_1");
		Assert.Equal(0, ObscuredPrefs.GetInt("Heck"));
		StoreStandIn.Pay("point_1");
		Assert.Equal(1, ObscuredPrefs.GetInt("Heck"));
	}

	[Fact]
	public void WingOfAnotherPlayerShownAndHidden()
	{
		GameObject prefab = new GameObject("WingPlayer");
		prefab.SetActive(false);
		prefab.AddComponent<PhotonView>();
		prefab.AddComponent<CharacterController>();
		prefab.AddComponent<PlayerStat>();
		prefab.AddComponent<ThirdPersonController>();
		PlayerPhotonControl ppc = prefab.AddComponent<PlayerPhotonControl>();
		GameObject model = new GameObject("Model");
		model.transform.parent = prefab.transform;
		model.AddComponent<Animator>();
		model.AddComponent<RootMotion.FinalIK.GrounderQuadruped>();
		GameObject body = new GameObject("Body");
		body.transform.parent = prefab.transform;
		body.AddComponent<SkinnedMeshRenderer>();
		// The prefab carries the components PlayerPhotonControl and WingEffect use, and is kept
		// inactive so its fields are set before it is instantiated.
		ppc.subObject = new GameObject("Sub");
		ppc.subObject.transform.parent = prefab.transform;
		ppc.subObject.AddComponent<CapsuleCollider>();
		WingEffect wing = prefab.AddComponent<WingEffect>();
		wing.wingObj = new GameObject("Wing");
		wing.wingObj.transform.parent = prefab.transform;
		wing.wingObj.SetActive(false);
		EngineLoop.RegisterResource("WingPlayer", prefab);

		PhotonNetwork.ConnectUsingSettings("shop");
		PhotonPlayer other = PhotonServer.AddPlayer("shop", "R", "other");
		EngineLoop.Run(0.1f);
		PhotonNetwork.JoinRoom("R");
		EngineLoop.Run(0.1f);
		GameObject p = PhotonServer.Instantiate(other, "WingPlayer", Vector3.zero, Quaternion.identity);
		int id = p.GetPhotonView().viewID;
		EngineLoop.Frame();
		GameObject w = p.GetComponent<WingEffect>().wingObj;
		// The owner's stream carries wingE 1: the wing shows from the third read on.
		for (int i = 0; i < 3; i++) {
			Assert.False(w.activeSelf);
			// The last stream value, 1, is the wingE flag.
			PhotonServer.Serialize(other, id, Vector3.zero, Quaternion.identity, CharacterState.Idle, false, false, 0f, 0, 1);
		}
		Assert.True(w.activeSelf);
		// The SkindEnable RPC hides the wing with false and shows it again with true.
		PhotonServer.RPC(other, id, "SkindEnable", false);
		Assert.False(w.activeSelf);
		PhotonServer.RPC(other, id, "SkindEnable", true);
		Assert.True(w.activeSelf);
		Assert.Empty(EngineLoop.errors);
	}

	static void UnityAds(string saved)
	{
		// Each call starts from a reset engine. It writes SaveLastTime in DateTime.ToString form
		// only when a value is given, then runs 0.2 s of frames.
		EngineLoop.Reset();
		if (saved != null)
			ObscuredPrefs.SetString("SaveLastTime", saved);
		new GameObject("Ads").AddComponent<UnityAdsManager>();
		EngineLoop.Run(0.2f);
	}

	[Fact]
	public void AdWhenSaveThreeDaysOld()
	{
		// (The banner with the UI: MenuTests runs AdManager through PlayerInfoManager and GameManager.)
		UnityAds(DateTime.Now.AddDays(-3).AddMinutes(-1).ToString());
		Assert.Equal(1, Advertisement.shownCount);
	}

	[Fact]
	public void NoAdWhenSaveNewerOrUnset()
	{
		// One minute short of three days shows no ad, and neither does an unset save time.
		UnityAds(DateTime.Now.AddDays(-3).AddMinutes(1).ToString());
		Assert.Equal(0, Advertisement.shownCount);
		UnityAds(null);
		Assert.Equal(0, Advertisement.shownCount);
	}

	// Frames 20 ms of real time apart (the manager compares real clocks) until done or `seconds` passed.
	static bool Until(Func<bool> done, double seconds)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.Elapsed.TotalSeconds < seconds) {
			Thread.Sleep(20);
			EngineLoop.Frame();
		}
		// Checks done() once more after the loop, so it returns true only if the condition holds
		// when the loop stops.
		return done();
	}

	static void Protection(double dspRate)
	{
		// dspRate sets the audio clock's speed relative to real time, and it is set before the
		// managers start.
		EngineLoop.dspRate = dspRate;
		Make<DiePanel>("DiePanel").gameObject.SetActive(true);
		new GameObject("SpeedHack").AddComponent<SpeedHack>();
		new GameObject("Anti").AddComponent<AntiSpeedHackManager>();
		EngineLoop.Frame();
	}

	[Fact]
	public void SlowAudioClockDetectedThenEmulatedAndPopupQuits()
	{
		// The audio clock at a tenth of real time: UTC is flagged after 1 s of drift (~1.1 s), then
		// audio time is the reference and a further 1 s of drift against the tick clock (~2.2 s) is the hack.
		Protection(0.1);
		Stopwatch sw = Stopwatch.StartNew();
		// Allows up to 12 s. At least 2.1 s must pass, because both drifts of 1 s have to build up
		// first.
		Assert.True(Until(() => TimeProtection.isSpeedHackDetected, 12));
		Assert.InRange(sw.Elapsed.TotalSeconds, 2.1, 12);
		Assert.True(AntiSpeedHackManager.instance.isUtcHackDetected);
		Assert.True(EngineLoop.quit);

		// From now on TimeProtection runs on the audio clock.
		float emulated = TimeProtection.unscaledTime, real = Time.realtimeSinceStartup;
		Until(() => false, 1);
		// Emulated time now runs at 0.03 to 0.11 of real time, close to the audio rate of 0.1.
		Assert.InRange((TimeProtection.unscaledTime - emulated) / (Time.realtimeSinceStartup - real), 0.03f, 0.11f);
		Assert.Equal(AntiSpeedHackManager.instance.time, TimeProtection.time);
		Assert.NotEqual(Time.time, TimeProtection.time);
	}

	[Fact]
	public void ClocksInStepNothingDetected()
	{
		Protection(1);
		// With the clocks in step, 2.5 s passes with no flag, and TimeProtection.time still equals
		// Time.time.
		Until(() => false, 2.5);
		Assert.False(TimeProtection.isSpeedHackDetected);
		Assert.False(AntiSpeedHackManager.instance.isUtcHackDetected);
		Assert.Equal(Time.time, TimeProtection.time);
		Assert.False(EngineLoop.quit);
	}

	[Fact]
	public void HackDelayOutQuitsOnceAfterSixSeconds()
	{
		new GameObject("ScoreObject");
		new GameObject("ChampionsGauge");
		GameManager gm = new GameObject("GM").AddComponent<GameManager>();
		gm.enabled = false; // Start's map objects are not needed: the quit timer is a coroutine
		// The first call starts a 6 s timer. Quit is false at 5.9 s and true at 6.1 s. After quit
		// is reset, nothing quits again by 10.1 s, so the calls made at 3 s start no timer of
		// their own.
		gm.OnHackDelayOut();
		EngineLoop.Run(3);
		gm.OnHackDelayOut();
		gm.OnHackDelayOut();
		EngineLoop.Run(2.9f);
		Assert.False(EngineLoop.quit);
		EngineLoop.Run(0.2f);
		Assert.True(EngineLoop.quit);
		EngineLoop.quit = false;
		EngineLoop.Run(4);
		Assert.False(EngineLoop.quit);
	}
}
