using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One mastery row, written as Trophy_Item is: the kills of one animal code toward the next rank;
/// a claim stores the new rank (at most 3) under "Master" + code + "/" + slot.
/// </summary>
public class Master_Item : MonoBehaviour {

	public int code;
	public UILabel countLabel;
	public UISprite gaugeSprite;
	public UISprite masterSprite;
	public GameObject getButton;

	ObscuredInt maxCount = 0;
	public ObscuredInt maxCount_1 = 0;
	public ObscuredInt maxCount_2 = 0;
	public ObscuredInt maxCount_3 = 0;

	ObscuredInt currCount = 0;
	ObscuredInt currRank = 0;

	public void Init() {
		currRank = ObscuredPrefs.GetInt("Master" + code + "/" + GameManager.instans.slot);
		// The kill count that PlayerPhotonControl.OnExpUp saves for this animal code.
		currCount = ObscuredPrefs.GetInt("KillCode" + code + "/" + GameManager.instans.slot);
		SetView();
	}

	// Called by the claim button, which SetView shows only below rank 3 with the target reached.
	public void OnGet() {
		currRank++;
		ObscuredPrefs.SetInt("Master" + code + "/" + GameManager.instans.slot, currRank);
		SetView();
		MyMaster.instance.GetItemOnEffect(masterSprite.spriteName);
		MyMaster.instance.SetTotalTrophy();
	}

	void SetView() {
		// Rank 0 aims at maxCount_1, rank 1 at maxCount_2, and rank 2 or more at maxCount_3.
		if (currRank == 0) {
			masterSprite.spriteName = "Trophy_Big2_B";
			maxCount = maxCount_1;
		}
		else if (currRank == 1) {
			masterSprite.spriteName = "Trophy_Big2_S";
			maxCount = maxCount_2;
		}
		else {
			masterSprite.spriteName = "Trophy_Big2_G";
			maxCount = maxCount_3;
		}

		countLabel.text = currCount + " / " + maxCount.ToString();
		gaugeSprite.fillAmount = (float)(int)currCount / (int)maxCount;

		getButton.SetActive((int)currCount >= (int)maxCount && currRank < 3);
	}
}
