using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The character-creation scene: the chosen animal is shown and kept, and OnSetPlayerName saves
/// the new character into the current slot.
/// </summary>
public class CreateManager : MonoBehaviour {
	public static CreateManager instance;

	// Start values per animal index; animals bought through CreateSceneIap are added from the prefs.
	public bool[] unRockAnimal;

	public AnimalInfos animalInfos;
	public UILabel animalNameLabel;
	public UILabel foodLabel;
	public UILabel lifeLabel;
	public Transform animalPos;
	public UILabel nameLabel;

	GameObject animalObj;
	ObscuredInt animalCode = 0;
	ObscuredInt sex = 0;
	ObscuredInt mapIndex = 0;

	void Awake() {
		instance = this;
		for (int i = 0; i < unRockAnimal.Length; i++) {
			if (ObscuredPrefs.GetBool("UnRockAnimal" + i)) {
				unRockAnimal[i] = true;
			}
		}
	}

	void OnDestroy() {
		instance = null;
	}

	public void OnSelectAnimal(int index) {
		animalInfos.SetInfo(index);
	}

	/// <summary>
	/// Reached from CreateSceneAnimalInfo of the chosen animal.
	/// </summary>
	public void SetInfo(string name, int foodGroup, int lifeGroup, int code, string instantiateName, bool isWoman, int animalGrade) {
		animalNameLabel.text = name;
		foodLabel.text = foodGroup.ToString();
		lifeLabel.text = lifeGroup.ToString();
		animalCode = code;
		// 0 is the male (_M) model everywhere the sex is read.
		sex = isWoman ? 1 : 0;

		if (animalObj) {
			Destroy(animalObj);
		}
		animalObj = (GameObject)Instantiate(Resources.Load(instantiateName), animalPos.position, animalPos.rotation);
		animalObj.transform.parent = animalPos;
	}

	public void OnSelectMap(int index) {
		mapIndex = index;
	}

	/// <summary>
	/// The info panel destroys itself right after this; the manager keeps nothing of it.
	/// </summary>
	public void InfoClose() {
	}

	public void OnFaildName() {
		nameLabel.text = "3 to 8 letters";
	}

	public void OnSetPlayerName(string playerName) {
		int slot = ObscuredPrefs.GetInt("Slot");
		ObscuredPrefs.SetString("PlayerName" + slot, playerName);
		ObscuredPrefs.SetInt("AnimalCode" + slot, animalCode);
		ObscuredPrefs.SetInt("PlayerSex" + slot, sex);
		ObscuredPrefs.SetInt("PlayerLevel" + slot, 1);
		ObscuredPrefs.SetInt("MapSelectIndex" + slot, mapIndex);
		ObscuredPrefs.SetInt("MapIndex" + slot, mapIndex);
		Application.LoadLevel("SceneChanger");
	}
}
