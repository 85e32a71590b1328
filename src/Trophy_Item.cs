/*
 * Drives one trophy row: a progress counter read from ObscuredPrefs, a target that depends on the
 * trophy's rank, a gauge, a rank sprite and a claim button. Awake reads the rank and calls Init,
 * which works out the count, the target and the button state. OnGet raises the rank by one and
 * pays honor and a tier counter. It then repeats that refresh and asks MyTrophy to recount its
 * totals. Rank and progress are both keyed by the current GameManager slot.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine.UI;

public class Trophy_Item : MonoBehaviour {


    public int index;
    public string questName_En;
    public string questName_Kr;
    public string saveName;
    public UILabel questNameLabel;
    public UILabel countLabel;
    public UISprite gaugeSprite;
    public UISprite tropiySprite;
    public GameObject getButton;

    /// <summary>
    /// When set, the displayed count is one less than the stored value, so a stored 1 shows as 0.
    /// </summary>
    public bool isMinusOne;
	public bool isZombieDisabel;
    public bool isFinalItem;

    ObscuredInt maxCount = 0;
    /// <summary>
    /// Targets for rank 0, rank 1 and rank 2 or more; rank 3 keeps maxCount_3, and its button stays
    /// hidden.
    /// </summary>
    public ObscuredInt maxCount_1 = 0;
    public ObscuredInt maxCount_2 = 0;
    public ObscuredInt maxCount_3 = 0;

    ObscuredInt currCount = 0;
	ObscuredInt currRank = 0;



    void Awake()
    {
		if (isZombieDisabel == true && TagManager.instans.isZombiePlayer == true) {
			// Destroy takes effect at the end of the frame, so the rest of Awake still runs on
			// this object.
			Destroy (gameObject);
		}

        if (Application.systemLanguage == SystemLanguage.Korean) {
            questNameLabel.text = questName_Kr;
        } 
        else {
            questNameLabel.text = questName_En;
        }

        currRank = ObscuredPrefs.GetInt ("Trophy" + index + "/" + GameManager.instans.slot);
        if (currRank == 0) {
            tropiySprite.spriteName = "Trophy_Big2_B";
        }
        else if (currRank == 1) {
            tropiySprite.spriteName = "Trophy_Big2_S";
        }
        else if (currRank >= 2) {
            tropiySprite.spriteName = "Trophy_Big2_G";
        }
 
        Init();
    }


    IEnumerator Start()
    {
        // Only the row flagged as final triggers the layout pass, after a wait of 0.01 seconds.
        yield return new WaitForSeconds(0.01f);
        if(isFinalItem == true) {
            MyTrophy.instance.SortView();
        } 
     

    }

    public void Init() {
        if(isMinusOne == true) {
            currCount = (ObscuredInt)ObscuredPrefs.GetInt(saveName + GameManager.instans.slot) - 1;
        } 
        else {
            currCount = (ObscuredInt)ObscuredPrefs.GetInt(saveName + GameManager.instans.slot);
        }


        if(currRank == 0) {
            maxCount = maxCount_1;
        }
        else if(currRank == 1) {
            maxCount = maxCount_2;
        }
        else if(currRank >= 2) {
            maxCount = maxCount_3;
        }

        countLabel.text = currCount + " / " + maxCount.ToString();
        // Float division, so 3 of 10 fills 0.3; a target of 0 gives infinity or NaN rather than an
        // exception.
        gaugeSprite.fillAmount = (float)(int)currCount / (int)maxCount;

        // The button appears once progress reaches the target for the current rank and rank 3 has
        // not been reached.
        if ((int)currCount >= (int)maxCount && currRank < 3) {
            getButton.SetActive(true);
        }
        else {
            getButton.SetActive(false);
        }
    }


    public void OnGet() {

        // From rank 0, a claim gives rank 1, 10 honor and one more Trophy_B; going from rank 2 to
        // 3 gives 100 honor and one more Trophy_G.
        currRank++;
        ObscuredPrefs.SetInt ("Trophy" + index + "/" + GameManager.instans.slot, currRank);


        if (currRank == 0) {
            tropiySprite.spriteName = "Trophy_Big2_B";
        }
        else if (currRank == 1) {
            HonorUp (10);
            tropiySprite.spriteName = "Trophy_Big2_S";
            MyTrophy.instance.GetItemOnEffect (tropiySprite.spriteName);

            ObscuredInt trophy_B = ObscuredPrefs.GetInt ("Trophy_B" + GameManager.instans.slot) + 1;
            // The tier counter is saved only while the new value stays below 50, so it stops at
            // 49.
            if (trophy_B < 50) {
                ObscuredPrefs.SetInt ("Trophy_B" + GameManager.instans.slot, trophy_B);
            }
        }
        else if (currRank == 2) {
            HonorUp (50);
            tropiySprite.spriteName = "Trophy_Big2_G";
            MyTrophy.instance.GetItemOnEffect (tropiySprite.spriteName);

            ObscuredInt trophy_S = ObscuredPrefs.GetInt ("Trophy_S" + GameManager.instans.slot) + 1;
            if (trophy_S < 50) {
                ObscuredPrefs.SetInt ("Trophy_S" + GameManager.instans.slot, trophy_S);
            }
        } 
        else if (currRank == 3) {
            HonorUp (100);
            tropiySprite.spriteName = "Trophy_Big2_G";
            MyTrophy.instance.GetItemOnEffect (tropiySprite.spriteName);

            ObscuredInt trophy_G = ObscuredPrefs.GetInt ("Trophy_G" + GameManager.instans.slot) + 1;
            if (trophy_G < 50) {
                ObscuredPrefs.SetInt ("Trophy_G" + GameManager.instans.slot, trophy_G);
            }
        }

        if(currRank == 0) {
            maxCount = maxCount_1;
        }
        else if(currRank == 1) {
            maxCount = maxCount_2;
        }
        else if(currRank >= 2) {
            maxCount = maxCount_3;
        }


        // currCount is not re-read here, so the new target is compared with the count from the
        // last Init.
        countLabel.text = currCount + " / " + maxCount.ToString();
        gaugeSprite.fillAmount = (float)(int)currCount / (int)maxCount;

        MyTrophy.instance.SetTotalTrophy();
   
        if ((int)currCount >= (int)maxCount && currRank < 3) {
            getButton.SetActive(true);
        }
        else {
            getButton.SetActive(false);
        }
    }



    void HonorUp(int upH) {
        ObscuredInt honor = ObscuredPrefs.GetInt ("Honor" + GameManager.instans.slot) + upH;
        ObscuredPrefs.SetInt ("Honor" + GameManager.instans.slot, honor);
    }

}
