/*
 * Checks the friend scene and the rules for storing friends. Friends are kept per save slot as
 * slash-separated codes in Friends_Code{slot} and names in Friends_Name{slot}, with the count in
 * Friends_Count{slot}. The manager checks one Photon app per scene and version, such as MapB3h0i0
 * for scene MapB at GameVersion_ 3. It reports each friend through the FriendListItem rows it
 * builds from the registered FriendItem resource. RegisterItem and Manager set up the prefab and
 * manager with all references in place before the manager starts.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The friend scene (list, search over every server, go to a friend, delete) and the friend list rules.
public class FriendTests : TestBase
{
	/// <summary>
	/// Creates a label under parent; a null parent leaves it at the scene root.
	/// </summary>
	static UILabel Label(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<UILabel>();
	}

	static void RegisterItem()
	{
		GameObject prefab = new GameObject("FriendItem");
		prefab.SetActive(false);
		prefab.tag = "Player";
		FriendListItem item = prefab.AddComponent<FriendListItem>();
		item.nameLabel = Label("Name", prefab.transform);
		item.stateLabel = Label("State", prefab.transform);
		item.goButton = new GameObject("Go");
		item.goButton.transform.parent = prefab.transform;
		EngineLoop.RegisterResource("FriendItem", prefab);
	}

	static FriendListManager Manager()
	{
		GameObject go = new GameObject("FriendListManager");
		go.SetActive(false);
		FriendListManager m = go.AddComponent<FriendListManager>();
		// SceneNames and mapNames are parallel arrays, so a friend found on MapB is shown as
		// Desert.
		m.SceneNames = new string[] { "MapA", "MapB", "MapC" };
		m.mapNames = new string[] { "Forest", "Desert", "Snow" };
		m.countLabel = Label("Count", null);
		m.loadingLabel = Label("Loading", null);
		m.loadingSprite = new GameObject("Gauge").AddComponent<UISprite>();
		m.sv = new GameObject("ScrollView").AddComponent<UIScrollView>();
		GameObject grid = new GameObject("Grid");
		grid.AddComponent<UIGrid>();
		grid.transform.parent = m.sv.transform;
		go.SetActive(true);
		return m;
	}

	[Fact]
	public void FriendSceneFindsFriendsOnTheirServersAndGoesToOne()
	{
		// Slot 1 at version 3: three friends whose codes and names line up by position, with Cid
		// third.
		ObscuredPrefs.SetInt("Slot", 1);
		ObscuredPrefs.SetFloat("GameVersion_", 3f);
		ObscuredPrefs.SetString("Friends_Code1", "dev-A/dev-B/dev-C");
		ObscuredPrefs.SetString("Friends_Name1", "Ann/Bob/Cid");
		ObscuredPrefs.SetInt("Friends_Count1", 3);
		RegisterItem();
		// one app per version string: the same friend elsewhere (another version) is not seen
		PhotonServer.AddPlayer("MapA3h0i0", "ra", "stranger");
		// dev-C is in the right app but has no room name, so Cid is expected to stay Offline.
		PhotonServer.AddPlayer("MapA3h0i0", null, "dev-C");
		// dev-B in the version-4 app is not seen; only MapB3h0i0 finds Bob.
		PhotonServer.AddPlayer("MapA4h0i0", "old", "dev-B");
		PhotonServer.AddPlayer("MapB3h0i0", "rb", "dev-B");
		PhotonServer.AddPlayer("MapC3h0i0", "rc", "dev-A");
		FriendListManager m = Manager();

		// After one frame the grid holds all three rows, 200 units apart, so Bob, the second, sits
		// at y -200.
		EngineLoop.Frame();
		Transform grid = m.sv.GetComponentInChildren<UIGrid>().transform;
		Assert.Equal(3, grid.childCount);
		FriendListItem[] items = new FriendListItem[3];
		for (int i = 0; i < 3; i++)
			items[i] = grid.GetChild(i).GetComponent<FriendListItem>();
		Assert.Equal("Bob", items[1].nameLabel.text);
		Assert.Equal(new Vector3(0, -200, 0), items[1].transform.localPosition);

		// After 9 s the search is part way through: Bob is found on Desert and his go button is
		// shown.
		EngineLoop.Run(9f);
		Assert.InRange(m.loadingSprite.fillAmount, 0.01f, 0.99f);
		Assert.Equal("Desert", items[1].stateLabel.text);
		Assert.True(items[1].goButton.activeSelf);

		// Paused while connecting to the last server: after the pause it connects again.
		while (PhotonNetwork.connectionState != ConnectionState.Connecting)
			EngineLoop.Frame();
		m.SendMessage("OnApplicationPause", true);
		EngineLoop.Frame();
		m.SendMessage("OnApplicationPause", false);
		// Finished: progress is 1, the count shows 3 and the label names the last server checked.
		EngineLoop.Run(9f);
		Assert.Equal(1f, m.loadingSprite.fillAmount);
		Assert.Equal("3", m.countLabel.text);
		Assert.Equal("Check : Snow", m.loadingLabel.text);
		Assert.Equal("Snow", items[0].stateLabel.text);
		Assert.Equal("Offline", items[2].stateLabel.text);
		Assert.False(items[2].goButton.activeSelf);
		// The player's Photon name is the device identifier, the same kind of code that friends
		// are stored under.
		Assert.Equal(PhotonNetwork.playerName, SystemInfo.deviceUniqueIdentifier);

		// Deleting Cid removes the third entry from both strings, keeping them aligned.
		items[2].OnDelete();
		Assert.Equal("dev-A/dev-B", ObscuredPrefs.GetString("Friends_Code1"));
		Assert.Equal("Ann/Bob", ObscuredPrefs.GetString("Friends_Name1"));

		// Going to Bob loads only his scene and saves his room name; the manager is destroyed with
		// the old scene.
		items[1].OnGo();
		EngineLoop.Run(1.1f);
		Assert.Equal(new[] { "MapB" }, EngineLoop.loadedLevels.ToArray());
		Assert.Equal("rb", ObscuredPrefs.GetString("INROOMNAME"));
		Assert.True(m == null);

		// the map scene: its connection start joins the friend's room on that server
		Assert.Equal("MapB", Application.loadedLevelName);
		new GameObject("Network").AddComponent<MapPhotonConnect>();
		GameObject popup = new GameObject("FriendListPopupObj");
		new GameObject("UI").AddComponent<FriendListPopup>().popupObj = popup;
		EngineLoop.Run(0.2f);
		// The saved room on MapB3h0i0 is joined, and INROOMNAME is emptied afterwards.
		Assert.Same(PhotonServer.FindRoom("MapB3h0i0", "rb"), PhotonNetwork.room);
		Assert.Equal("", ObscuredPrefs.GetString("INROOMNAME"));
		FriendListPopup.instans.OffFriendList();
		Assert.False(popup.activeSelf);
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void AddAndDeleteKeepTwentyAlignedNewestFirst()
	{
		// Adding 21 friends stores 20, newest first from c19 down to c0. The 21st add (c20) is
		// refused while the list is full.
		ObscuredPrefs.SetInt("Slot", 2);
		FriendListManager m = new GameObject("M").AddComponent<FriendListManager>();
		for (int i = 0; i < 21; i++)
			m.AddFriend("c" + i, "n" + i);
		string[] codes = ObscuredPrefs.GetString("Friends_Code2").Split('/');
		string[] names = ObscuredPrefs.GetString("Friends_Name2").Split('/');
		Assert.Equal(20, ObscuredPrefs.GetInt("Friends_Count2"));
		Assert.Equal(20, codes.Length);
		Assert.Equal("c19", codes[0]);
		Assert.Equal("c0", codes[19]);
		for (int i = 0; i < 20; i++)
			Assert.Equal("n" + codes[i].Substring(1), names[i]);

		// Deleting the newest, a middle and the oldest entry leaves 17; adding c21 puts it first,
		// giving 18.
		m.DelFriend("c19");
		m.DelFriend("c7");
		m.DelFriend("c0");
		m.AddFriend("c21", "n21");
		codes = ObscuredPrefs.GetString("Friends_Code2").Split('/');
		names = ObscuredPrefs.GetString("Friends_Name2").Split('/');
		Assert.Equal(18, ObscuredPrefs.GetInt("Friends_Count2"));
		Assert.Equal(new[] { "c21", "c18" }, new[] { codes[0], codes[1] });
		Assert.Equal("c1", codes[17]);
		Assert.DoesNotContain("c7", codes);
		for (int i = 0; i < 18; i++)
			Assert.Equal("n" + codes[i].Substring(1), names[i]);

		// Deleting every entry leaves empty strings and a count of 0. The next add stores one
		// entry with no slash.
		foreach (string c in codes)
			m.DelFriend(c);
		Assert.Equal("", ObscuredPrefs.GetString("Friends_Code2"));
		Assert.Equal("", ObscuredPrefs.GetString("Friends_Name2"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Friends_Count2"));
		m.AddFriend("c30", "n30");
		Assert.Equal("c30", ObscuredPrefs.GetString("Friends_Code2"));
		Assert.Equal("n30", ObscuredPrefs.GetString("Friends_Name2"));
	}
}
