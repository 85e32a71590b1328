/*
 * Drives the game's startup and scene-leaving components through the test engine loop. It checks
 * the scenes they request, the prefs they write and the URLs they open. Server settings come from
 * a local HTTP listener that Serve starts once and then repoints by swapping the shared body
 * string. The game finds the listener through the UNITY_WWW_ORIGIN environment variable. Make
 * builds each component as a scene would, with the object inactive while its fields are set. Loads
 * and Last read EngineLoop.loadedLevels, so many assertions count the scenes that earlier steps of
 * the same test requested.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// Boot, server settings, intro walk, map gate, leaving scenes.
public class FlowTests : TestBase
{
	/// <summary>
	/// Written by Serve on the test thread and read by the listener thread on each request.
	/// Volatile makes a new body visible to the next request without a lock; null answers 404.
	/// </summary>
	static volatile string body;
	/// <summary>
	/// Set by the first Serve call and kept for the life of the process, so every later call and
	/// test reuses the same listener.
	/// </summary>
	static string origin;

	// Serves the XML (null: 404) on 127.0.0.1; UNITY_WWW_ORIGIN points the game's addresses here.
	static void Serve(string inner)
	{
		// Wraps the given elements in a FORCE_ONLINE root. For example, Serve(X("HACK_MAX_LEVEL",
		// 80)) serves <FORCE_ONLINE><HACK_MAX_LEVEL>80</HACK_MAX_LEVEL></FORCE_ONLINE>.
		body = inner == null ? null : "<FORCE_ONLINE>" + inner + "</FORCE_ONLINE>";
		if (origin == null) {
			// Binding a TcpListener to port 0 lets the system choose a free port. It is stopped
			// right away so that HttpListener can register a prefix on that port.
			var t = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			t.Start();
			origin = "http://127.0.0.1:" + ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			var h = new HttpListener();
			h.Prefixes.Add(origin + "/");
			h.Start();
			// The loop never ends; IsBackground keeps it from holding the process open. Each
			// request copies body into b once, so the status code and the content agree even if
			// Serve changes body meanwhile.
			new Thread(() => {
				for (;;) {
					HttpListenerContext c = h.GetContext();
					string b = body;
					c.Response.StatusCode = b == null ? 404 : 200;
					if (b != null) c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(b));
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}
		// Set on every call, so the game is pointed at the listener even when this call did not
		// create it.
		Environment.SetEnvironmentVariable("UNITY_WWW_ORIGIN", origin);
	}

	/// <summary>
	/// Builds one XML element; X("A", 2) gives &lt;A&gt;2&lt;/A&gt;, with v turned into text by
	/// string concatenation.
	/// </summary>
	static string X(string n, object v) { return "<" + n + ">" + v + "</" + n + ">"; }
	static int Int(string k) { return ObscuredPrefs.GetInt(k); }
	static int Loads { get { return EngineLoop.loadedLevels.Count; } }
	/// <summary>
	/// Reads the most recently requested scene; it throws when no scene has been requested yet,
	/// because the index would be -1.
	/// </summary>
	static string Last { get { return EngineLoop.loadedLevels[Loads - 1]; } }

	/// <summary>
	/// The object is kept inactive while the component is added and configured, so its start-up
	/// methods run on SetActive(true) and see the values set by the callback.
	/// </summary>
	static T Make<T>(Action<T> set) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void ExpansionFiles()
	{
		// OBB_PATH points the downloader at a new, empty temp directory, so the expansion file is
		// missing at first.
		string dir = Directory.CreateTempSubdirectory("flow").FullName;
		Environment.SetEnvironmentVariable("OBB_PATH", dir);
		// A zombie build without main.obb is expected to save IsZombieApp, start one fetch, draw a
		// message and request no scene.
		Make<Download_OBB>(d => d.isZombie = true);
		EngineLoop.Run(3);
		Assert.True(ObscuredPrefs.GetBool("IsZombieApp"));
		Assert.Equal(1, GooglePlayDownloader.fetchCount);
		Assert.Contains(EngineLoop.guiLabels, l => l.text.StartsWith("The game needs"));
		Assert.Equal(0, Loads);
		// Once main.obb exists, the next check within 1.2 s requests the default WolfOnline_Main
		// scene.
		File.WriteAllText(dir + "/main.obb", "obb");
		EngineLoop.Run(1.2f);
		Assert.Equal("WolfOnline_Main", Last);

		// With the file present, a second downloader goes straight to its nextScene without
		// fetching again. Its isZombie stays false, and that overwrites the saved flag.
		Make<Download_OBB>(d => d.nextScene = "A");
		EngineLoop.Run(1.2f);
		Assert.Equal("A", Last);
		Assert.Equal(1, GooglePlayDownloader.fetchCount);
		Assert.False(ObscuredPrefs.GetBool("IsZombieApp"));

		// test_direct_flag moves on at once: B is already requested before any frame runs.
		Make<Download_OBB>(d => { d.test_direct_flag = true; d.nextScene = "B"; });
		Assert.Equal("B", Last);
		EngineLoop.Frame();
		// On a Windows player the downloader only shows the Android-only label. Loads stays 3
		// (WolfOnline_Main, A, B).
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "WindowsPlayer");
		Make<Download_OBB>(d => { });
		EngineLoop.Run(2);
		Assert.Equal("Use GooglePlayDownloader only on Android device!", Assert.Single(EngineLoop.guiLabels).text);
		Assert.Equal(3, Loads);
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// The update popup starts hidden, so a test can tell whether Load_Server_Info opened it.
	/// </summary>
	static Load_Server_Info Info()
	{
		GameObject popup = new GameObject("Popup");
		popup.SetActive(false);
		return Make<Load_Server_Info>(i => i.openObj = popup);
	}

	[Fact]
	public void NewerServerVersionShowsUpdatePopup()
	{
		// Server version 2 is newer than the app's 1.0, so the popup opens and no scene loads. Its
		// buttons then open the store page and quit.
		Serve(X("SERVER_VERSION_ANDROID", 2));
		Load_Server_Info info = Info();
		EngineLoop.Run(4);
		Assert.True(info.openObj.activeSelf);
		Assert.Equal(0, Loads);
		info.OnOpenMarket();
		Assert.StartsWith("market://details?id=", Assert.Single(EngineLoop.openedUrls));
		info.OnCloseGame();
		Assert.True(EngineLoop.quit);
	}

	[Fact]
	public void ServerValuesStoredThenTutorial()
	{
		// Equal version is not newer, on a device whose decimal separator is a comma too.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// IS_IOS_IN is served as 1 but expected to be stored as 0, while IS_ZOMBIE_OPEN keeps its
		// 1. HACK_MAX_LEVEL is stored under the key hackLevel.
		Serve(X("SERVER_VERSION_ANDROID", "1.0") + X("HACK_NOMAL_DAMAGE", 120) + X("HACK_MAX_LEVEL", 80) + X("IS_IOS_IN", 1) + X("IS_ZOMBIE_OPEN", 1));
		Load_Server_Info info = Info();
		// Values are stored before 2.9 s, but the tutorial scene is requested only between 2.9 and
		// 3.1 s.
		EngineLoop.Run(2.9f);
		Assert.Equal(0, Loads);
		Assert.False(info.openObj.activeSelf);
		Assert.Equal(120, Int("HACK_NOMAL_DAMAGE"));
		Assert.Equal(80, Int("hackLevel"));
		Assert.Equal(0, Int("IS_IOS_IN"));
		Assert.Equal(1, Int("IS_ZOMBIE_OPEN"));
		// 1f read from "1.0" under de-DE shows that the version is parsed without the comma
		// culture.
		Assert.Equal(1f, ObscuredPrefs.GetFloat("GameVersion_"));
		EngineLoop.Run(0.2f);
		Assert.Equal("TutorialScene", Last);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		// With a 404 the defaults apply (damage 100, skill damage 150), and a scene is still
		// requested, so Loads goes from 1 to 2.
		Serve(null);
		Info();
		EngineLoop.Run(3.2f);
		Assert.Equal(100, Int("HACK_NOMAL_DAMAGE"));
		Assert.Equal(150, Int("HACK_SKILL_DAMAGE"));
		Assert.Equal(2, Loads);

		// On a Windows player with Chinese language, the game is expected to quit and set Heck to
		// 1 without requesting a further scene.
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "WindowsPlayer");
		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "Chinese");
		Info();
		EngineLoop.Run(4);
		Assert.True(EngineLoop.quit);
		Assert.Equal(1, Int("Heck"));
		Assert.Equal(2, Loads);
	}

	[Fact]
	public void IntroWalk()
	{
		// Slot 2 selects the AnimalCode2 and PlayerSex2 keys. Code 21 with sex 1 makes the
		// controller clone the MovieAnimal/Lion_W resource registered here, whose Body child
		// carries the Animator.
		ObscuredPrefs.SetInt("Slot", 2);
		ObscuredPrefs.SetInt("AnimalCode2", 21);
		ObscuredPrefs.SetInt("PlayerSex2", 1);
		GameObject model = new GameObject("Lion_W");
		model.SetActive(false);
		new GameObject("Body").AddComponent<Animator>().transform.parent = model.transform;
		EngineLoop.RegisterResource("MovieAnimal/Lion_W", model);
		Transform look = new GameObject("Look").transform, target = new GameObject("Target").transform;
		look.position = new Vector3(0, 0, -5);
		target.position = new Vector3(10, 0, 0);
		CharactorMovieCtr ctr = Make<CharactorMovieCtr>(c => {
			c.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
			c.isPlayer = true;
			c.lookAtTr = look;
			c.tartgetTr = target;
		});
		Transform p = ctr.transform;
		Animator anim = p.GetComponentInChildren<Animator>();
		Assert.Equal("Lion_W(Clone)", anim.transform.parent.name);
		// Up to 3.9 s the character stays at the origin facing Look at (0,0,-5), that is
		// Vector3.back, with Speed 0.
		EngineLoop.Run(3.9f);
		Assert.Equal(Vector3.zero, p.position);
		Assert.True(Vector3.Distance(Vector3.back, p.forward) < 0.01f);
		Assert.Equal(0f, anim.GetFloat("Speed"));
		// By 5.8 s it walks toward Target: Speed is 1 and x lies between 5 and 9.
		EngineLoop.Run(1.9f);
		Assert.Equal(1f, anim.GetFloat("Speed"));
		Assert.InRange(p.position.x, 5f, 9f);
		// A second later SceneChanger is the only scene requested.
		EngineLoop.Run(1);
		Assert.Equal("SceneChanger", Assert.Single(EngineLoop.loadedLevels));
	}

	/// <summary>
	/// The map changer gets HackCheck and StatFormula on its own object; the lobby changer gets
	/// neither.
	/// </summary>
	static void Gate(bool lobby)
	{
		Make<SceneChanger>(s => {
			s.isLobby = lobby;
			s.isMapChanger = !lobby;
			if (!lobby) {
				s.gameObject.AddComponent<HackCheck>();
				s.gameObject.AddComponent<StatFormula>();
			}
		});
		EngineLoop.Run(1);
	}

	[Fact]
	public void MapGate()
	{
		// The slot 1 stats sum to 10+5+5+20+10 = 50, equal to the served HACK_FREE_MAX_POINT. So
		// Heck stays 0, and map index 3 loads Map_Nomal_Sahara.
		ObscuredPrefs.SetInt("Slot", 1);
		ObscuredPrefs.SetInt("MapSelectIndex1", 3);
		ObscuredPrefs.SetInt("Stat_Damege1", 10);
		ObscuredPrefs.SetInt("Stat_Defance1", 5);
		ObscuredPrefs.SetInt("Stat_Speed1", 5);
		ObscuredPrefs.SetInt("Stat_Hp1", 20);
		ObscuredPrefs.SetInt("Stat_SkillDamege1", 10);
		Serve(X("HACK_FREE_MAX_POINT", 50) + X("IS_EVENT_OPEN", 1));
		Gate(false);
		Assert.Equal("Map_Nomal_Sahara", Last);
		Assert.Equal(0, Int("Heck"));
		Assert.Equal(1, Int("IS_EVENT_OPEN"));
		// A limit of 49 is below the 50 points, so Heck becomes 1; a second scene request is still
		// counted.
		Serve(X("HACK_FREE_MAX_POINT", 49));
		Gate(false);
		Assert.Equal(1, Int("Heck"));
		Assert.Equal(2, Loads);

		// The lobby changer picks the zombie lobby only while the IsZombieApp pref is true.
		ObscuredPrefs.SetBool("IsZombieApp", true);
		Gate(true);
		Assert.Equal("LobbyScene_Zombie", Last);
		ObscuredPrefs.SetBool("IsZombieApp", false);
		Gate(true);
		Assert.Equal("LobbySceneIn", Last);
	}

	// Connected, press: after `wait` s disconnected and `scene` requested.
	static void Leave(string scene, Action press, float wait = 0)
	{
		// Connects and runs 0.1 s so the pressed component sees a live connection; n is the scene
		// count before the press.
		PhotonNetwork.ConnectUsingSettings("flow");
		EngineLoop.Run(0.1f);
		int n = Loads;
		press();
		// With a delay, the connection and scene count must be unchanged until just before wait.
		// Then 0.2 s more must disconnect and request exactly one scene.
		if (wait > 0) {
			EngineLoop.Run(wait - 0.1f);
			Assert.True(PhotonNetwork.connected);
			Assert.Equal(n, Loads);
		}
		EngineLoop.Run(0.2f);
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.Equal(scene, Last);
		Assert.Equal(n + 1, Loads);
	}

	[Fact]
	public void LeavingScenes()
	{
		// MapIndex1 4 is the current map. Leaving a scene is expected to copy it into
		// MapSelectIndex1, which the test resets to 0 before later checks.
		ObscuredPrefs.SetInt("Slot", 1);
		ObscuredPrefs.SetInt("MapIndex1", 4);
		AdManager ad = new GameObject("Ad").AddComponent<AdManager>();
		// OnAd shows the banner; leaving through the change-map popup must hide it.
		ad.OnAd();
		Leave("SceneChanger", () => new GameObject().AddComponent<ChangeMapPopup>().OnClick());
		Assert.False(Advertisement.Banner.showing);
		Assert.Equal(4, Int("MapSelectIndex1"));

		// PointShopManager needs its pointLabel before it starts, hence Make rather than
		// AddComponent.
		Leave("PointShop", () => new GameObject().AddComponent<PointShopOpen>().OnClick());
		ObscuredPrefs.SetInt("MapSelectIndex1", 0);
		PointShopManager shop = Make<PointShopManager>(s => s.pointLabel = s.gameObject.AddComponent<UILabel>());
		Leave("SceneChanger", shop.OnBack);
		Assert.Equal(4, Int("MapSelectIndex1"));

		ObscuredPrefs.SetInt("MapSelectIndex1", 0);
		new GameObject("ScoreObject");
		new GameObject("ChampionsGauge");
		new GameObject("GM").AddComponent<GameManager>().enabled = false;
		NextMapButton next = Make<NextMapButton>(b => { b.mapName = "Map_Nomal_Amazon"; b.isReturnHome = true; });
		Leave("Map_Nomal_Amazon", next.OnClick);
		Assert.Equal(4, Int("MapSelectIndex1"));

		ChangeScenePopup popup = Make<ChangeScenePopup>(c => {
			c.label = c.gameObject.AddComponent<UILabel>();
			c.obj = new GameObject("Obj");
			c.obj.SetActive(false);
		});
		// The change-scene popup shows its PvP text and object at once, but it disconnects and
		// loads only after 3 s.
		Leave("FightScene", () => {
			popup.OnNextScene("FightScene");
			Assert.Equal("Changing the area. [PvP]", popup.label.text);
			Assert.True(popup.obj.activeSelf);
		}, 3);

		ad = new GameObject("Ad").AddComponent<AdManager>();
		ad.OnAd();
		LoadingPanel panel = null;
		int seen = 0;
		// Each new LoadingPanel picks an isUrlIndex. Eight ORed picks giving 3 show that both 1
		// and 2 occurred, and index 2 swaps the sprite to Promo2.
		for (int i = 0; i < 8; i++) {
			panel = Make<LoadingPanel>(l => {
				l.loadingObj = new GameObject("Loading");
				l.loadingObj.SetActive(false);
				l.goBtn = new GameObject("Go");
				l.sprite = l.gameObject.AddComponent<UISprite>();
				l.sprite.spriteName = "Promo";
			});
			seen |= panel.isUrlIndex;
			Assert.Equal(panel.isUrlIndex == 2 ? "Promo2" : "Promo", panel.sprite.spriteName);
			Assert.True(panel.loadingObj.activeSelf && panel.goBtn.activeSelf);
		}
		Assert.Equal(3, seen);
		// The banner is already hidden once panels have started. OpenUrl opens the store page for
		// the last panel's index: Dinos for 1, Wolf otherwise.
		Leave("LobbyScene", () => {
			Assert.False(Advertisement.Banner.showing);
			panel.OffPanel();
			Assert.False(panel.loadingObj.activeSelf);
			panel.OpenUrl();
		});
		Assert.Contains(panel.isUrlIndex == 1 ? "Dinos" : "Wolf", Assert.Single(EngineLoop.openedUrls));
		Assert.StartsWith("market://", EngineLoop.openedUrls[0]);
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
		panel.OpenUrl();
		Assert.StartsWith("https://itunes.apple.com/", EngineLoop.openedUrls[1]);
	}
}
