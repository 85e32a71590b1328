using UnityEngine;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// Create a character, the zombie lobby's name, the lobby slots.
public class CharacterTests : TestBase
{
	/// <summary>
	/// The text that the name entry puts into its label each time these tests reject a name, e.g.
	/// "Elephants" (nine letters) or "Zo" (two).
	/// </summary>
	const string Hint = "3 to 8 letters";

	static T Add<T>(string name) where T : Component
	{
		// Created inactive, so the caller can fill the component's fields before SetActive(true)
		// wakes it.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static UILabel Label(string name)
	{
		return new GameObject(name).AddComponent<UILabel>();
	}

	// The creation scene: animal 0 unlocked, animal 1 to buy; its buttons, the info entries, the name entry.
	static CreateManager CreateScene(out AnimalChoiceButton[] buttons, out CreateNikcName nick)
	{
		CreateManager cm = Add<CreateManager>("CreateManager");
		// Entry i matches button i and info i; animal 1 starts locked, and
		// LockedAnimalUnlocksOnlyWhenPaid relies on this.
		cm.unRockAnimal = new bool[] { true, false };
		cm.animalNameLabel = Label("AnimalName");
		cm.foodLabel = Label("Food");
		cm.lifeLabel = Label("Life");
		cm.animalPos = new GameObject("AnimalPos").transform;
		AnimalInfos infos = new GameObject("AnimalInfos").AddComponent<AnimalInfos>();
		infos.animals = new GameObject[2];
		cm.animalInfos = infos;
		buttons = new AnimalChoiceButton[2];
		for (int i = 0; i < 2; i++) {
			CreateSceneAnimalInfo info = Add<CreateSceneAnimalInfo>("Info" + i);
			info.name = i == 0 ? "Moose" : "Lion";
			info.foodGroup = 1 + i;
			info.lifeGroup = 3;
			info.animalCode = i == 0 ? 1 : 21;
			// Moose gets food 1, life 3 and code 1, Lion food 2, life 3 and code 21; the path ends
			// in the name, so the stub Resources.Load hands back a blank GameObject named Moose
			// whose clone shows as Moose(Clone).
			info.instantiateName = "Create/" + info.name;
			info.isWoman = true;
			info.gameObject.SetActive(true);
			infos.animals[i] = info.gameObject;
			AnimalChoiceButton b = Add<AnimalChoiceButton>("Animal" + i);
			b.index = i;
			b.sprite = new UISprite[] { Add<UISprite>("S"), Add<UISprite>("S") };
			b.nameLabel = Label("N");
			b.lockObj = new GameObject("Lock");
			b.gameObject.SetActive(true);
			buttons[i] = b;
		}
		CreateSceneIap iap = Add<CreateSceneIap>("Iap");
		// Product id i belongs to animal i, so clicking locked button 1 requests animal_1.
		iap.productIds = new string[] { "animal_0", "animal_1" };
		iap.gameObject.SetActive(true);
		// The entry's label is written straight into cm.nameLabel, so CreateManager and
		// CreateNikcName share one UILabel.
		nick = NameEntry(out cm.nameLabel);
		// Activated last, once every piece it refers to exists.
		cm.gameObject.SetActive(true);
		return cm;
	}

	// The name entry: its label also takes the hint, which NameCheck pulses.
	static CreateNikcName NameEntry(out UILabel label)
	{
		CreateNikcName nick = Add<CreateNikcName>("NameOk");
		label = Label("NameInput");
		nick.nameLabel = label;
		nick.onoffObjs = new GameObject[] { new GameObject("NamePanel"), new GameObject("NextPanel") };
		nick.onoffObjs[1].SetActive(false);
		nick.gameObject.SetActive(true);
		return nick;
	}

	[Fact]
	public void CreateCharacterSavesTheSlotAndGoesOn()
	{
		// Makes every key saved below end in 2.
		ObscuredPrefs.SetInt("Slot", 2);
		AnimalChoiceButton[] buttons;
		CreateNikcName nick;
		CreateManager cm = CreateScene(out buttons, out nick);
		NameCheck check = Add<NameCheck>("NameCheck");
		check.nameLabel = nick.nameLabel;
		check.tc = nick.nameLabel.gameObject.AddComponent<TweenColor>();
		check.gameObject.SetActive(true);
		CreateInfoPanel panel = Add<CreateInfoPanel>("InfoPanel");
		panel.label = Label("InfoText");
		panel.gameObject.SetActive(true);
		GameObject map = new GameObject("Map3");
		map.AddComponent<CreateMapSelectButton>().index = 3;
		EngineLoop.Frame();

		buttons[0].SendMessage("OnClick");
		Assert.Equal("", string.Join("|", EngineLoop.errors));
		Assert.Equal("Moose", cm.animalNameLabel.text);
		Assert.Equal("1", cm.foodLabel.text);
		Assert.Equal("3", cm.lifeLabel.text);
		Assert.Equal("Moose(Clone)", cm.animalPos.GetChild(0).name);
		panel.OnFood();
		Assert.StartsWith("According to Food", panel.label.text);
		panel.SendMessage("OnClose");
		// Choosing map 3 is what later saves MapSelectIndex2 and MapIndex2 as 3.
		map.SendMessage("OnClick");
		EngineLoop.Frame();
		// Uses Unity's null rule: the reference is still held, but once the panel is destroyed
		// after OnClose it compares equal to null.
		Assert.True(panel == null);
		Assert.False(check.tc.enabled);

		// Nine letters is over the limit, so the hint replaces the text, the tween pulses and no
		// level loads.
		nick.nameLabel.text = "Elephants";
		nick.OnOk();
		EngineLoop.Frame();
		Assert.Equal(Hint, nick.nameLabel.text);
		Assert.True(check.tc.enabled);
		Assert.Empty(EngineLoop.loadedLevels);

		// With the slash and the space dropped, five letters remain, so the name is accepted as
		// Moose; sex 1 comes from isWoman and code 1 from the Moose info.
		nick.nameLabel.text = "Mo/ ose";
		nick.OnOk();
		Assert.Equal("Moose", ObscuredPrefs.GetString("PlayerName2"));
		Assert.Equal(1, ObscuredPrefs.GetInt("AnimalCode2"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PlayerSex2"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PlayerLevel2"));
		Assert.Equal(3, ObscuredPrefs.GetInt("MapSelectIndex2"));
		Assert.Equal(3, ObscuredPrefs.GetInt("MapIndex2"));
		Assert.Equal(new[] { "SceneChanger" }, EngineLoop.loadedLevels);
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void LockedAnimalUnlocksOnlyWhenPaid()
	{
		AnimalChoiceButton[] buttons;
		CreateNikcName nick;
		CreateManager cm = CreateScene(out buttons, out nick);
		EngineLoop.Frame();
		AnimalChoiceButton locked = buttons[1];
		// Gray marks a locked animal.
		Assert.Equal(Color.gray, locked.nameLabel.color);

		// Clicking a locked animal only requests its product; nothing is unlocked or shown until
		// payment.
		locked.SendMessage("OnClick");
		Assert.Equal(new[] { "animal_1" }, StoreStandIn.requested);
		Assert.False(cm.unRockAnimal[1]);
		Assert.True(locked.lockObj.activeSelf);
		Assert.Equal("", cm.animalNameLabel.text);

		// Payment unlocks the animal, whitens its name and hides the lock without waiting for a
		// frame.
		StoreStandIn.Pay("animal_1");
		Assert.True(cm.unRockAnimal[1]);
		Assert.Equal(Color.white, locked.nameLabel.color);
		Assert.False(locked.lockObj.activeSelf);
		locked.SendMessage("OnClick");
		buttons[0].SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.Equal("Moose", cm.animalNameLabel.text);
		// Two clicks leave one preview, so showing an animal replaces the previous one.
		Assert.Equal(1, cm.animalPos.childCount);

		// Remembered: the next visit of the scene starts with it unlocked.
		Application.LoadLevel("CreateScene");
		EngineLoop.Frame();
		cm = CreateScene(out buttons, out nick);
		// CreateScene sets this entry to false, so true here means the manager restored the
		// purchase on waking.
		Assert.True(cm.unRockAnimal[1]);
	}

	[Fact]
	public void ZombieLobbySavesTheNameAndSwapsPanels()
	{
		ObscuredPrefs.SetInt("Slot", 1);
		UILabel label;
		CreateNikcName nick = NameEntry(out label);
		ZombieLobbyManager zl = Add<ZombieLobbyManager>("ZombieLobby");
		zl.nameLabel = label;
		zl.gameObject.SetActive(true);
		EngineLoop.Frame();

		// Two letters is under the limit, so the hint appears and the name panel stays shown.
		label.text = "Zo";
		nick.OnOk();
		Assert.Equal(Hint, label.text);
		Assert.True(nick.onoffObjs[0].activeSelf);

		label.text = "Zom bie";
		nick.OnOk();
		Assert.Equal("Zombie", ObscuredPrefs.GetString("PlayerName1"));
		Assert.False(nick.onoffObjs[0].activeSelf);
		Assert.True(nick.onoffObjs[1].activeSelf);
		// Unlike the creation scene, the lobby loads no level when a name is accepted.
		Assert.Empty(EngineLoop.loadedLevels);

		// Once the lobby is left, the creation scene's name entry falls back to CreateManager.
		Application.LoadLevel("CreateScene");
		EngineLoop.Frame();
		// Assert.Null does not use Unity's null rule, so the static must really have been cleared,
		// not merely destroyed.
		Assert.Null(ZombieLobbyManager.instance);
		AnimalChoiceButton[] buttons;
		CreateManager cm = CreateScene(out buttons, out nick);
		// No name was typed; the hint landing in cm.nameLabel shows the entry now reports through
		// CreateManager.
		nick.OnOk();
		Assert.Equal(Hint, cm.nameLabel.text);
	}

	[Fact]
	public void LobbyShowsSlotsTurnsAndDeletesTheSelected()
	{
		ObscuredPrefs.SetInt("Slot", 1);
		// Slot 0 holds level 3, Moose and sex 1; slot 1 holds level 2, Lion and no sex key; slot 2
		// holds nothing, and the asserts below tie sex 1 to _W and the missing key to _M.
		ObscuredPrefs.SetInt("PlayerLevel0", 3);
		ObscuredPrefs.SetInt("AnimalCode0", 1);
		ObscuredPrefs.SetInt("PlayerSex0", 1);
		ObscuredPrefs.SetInt("PlayerLevel1", 2);
		ObscuredPrefs.SetInt("AnimalCode1", 21);
		new GameObject("LobbyManager").AddComponent<LobbyManager>();
		LobbyAnimalSpwan[] spawners = new LobbyAnimalSpwan[3];
		for (int i = 0; i < 3; i++) {
			spawners[i] = Add<LobbyAnimalSpwan>("Spawn" + i);
			spawners[i].slot = i;
			spawners[i].viewQuad = new GameObject("Quad" + i);
			spawners[i].gameObject.SetActive(true);
		}
		DragQuad quad = spawners[1].viewQuad.AddComponent<DragQuad>();
		// Index 1 matches the selected slot; the other quad keeps the default index 0.
		quad.index = 1;
		quad.drag_object = spawners[1].gameObject;
		DragQuad other = spawners[0].viewQuad.AddComponent<DragQuad>();
		other.drag_object = spawners[0].gameObject;
		Drag_GameObject drag = Add<Drag_GameObject>("Drag");
		drag.index = 1;
		drag.drag_object = new GameObject("Turned");
		drag.gameObject.SetActive(true);
		EngineLoop.Frame();

		Assert.Equal(1, LobbyManager.instance.slotIndex);
		Assert.Equal("Moose_W(Clone)", spawners[0].transform.GetChild(0).name);
		Assert.Equal("Lion_M(Clone)", spawners[1].transform.GetChild(0).name);
		Assert.Equal(0, spawners[2].transform.childCount);
		// Slot 2 has no saved data, so it gets no preview and its quad is hidden.
		Assert.False(spawners[2].viewQuad.activeSelf);
		Assert.True(spawners[1].viewQuad.activeSelf);

		// NGUI: OnPress(true) on the quad as the finger goes down, the pointer moves 40 px left.
		quad.SendMessage("OnPress", true);
		other.SendMessage("OnPress", true);
		EngineLoop.mousePosition = new Vector3(640, 360, 0);
		EngineLoop.mouseButtons.Add(0);
		EngineLoop.mouseButtonsDown.Add(0);
		EngineLoop.Frame();
		EngineLoop.mousePosition = new Vector3(600, 360, 0);
		EngineLoop.Frame();
		quad.SendMessage("OnPress", false);
		EngineLoop.mouseButtons.Clear();
		// The pointer went from x 640 to 600, 40 pixels left, and both the slot 1 spawner and the
		// drag object turned 40 degrees.
		Assert.Equal(40f, spawners[1].transform.eulerAngles.y, 2);
		Assert.Equal(40f, drag.drag_object.transform.eulerAngles.y, 2);
		// This quad also got OnPress, but its index 0 is not the selected slot, so its spawner
		// must not turn.
		Assert.Equal(0f, spawners[0].transform.eulerAngles.y, 2);

		foreach (LobbyAnimalSpwan s in spawners) {
			s.SendMessage("DeleteAnimal");
		}
		EngineLoop.Frame();
		// DeleteAnimal went to all three spawners, yet only the selected slot 1 lost its preview
		// and slot 0 kept its own.
		Assert.Equal(0, spawners[1].transform.childCount);
		Assert.Equal(1, spawners[0].transform.childCount);
		Assert.Empty(EngineLoop.errors);
	}
}
