/*
 * Keeps the master collection panel's three tier counters up to date and plays its reward effect.
 * A static instance is set in Awake and cleared in OnDestroy. On every enable, the panel re-inits
 * its child Master_Item objects, recounts the tiers from ObscuredPrefs for the current GameManager
 * slot, then re-lays out the grid and scroll view.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Security;

public class MyMaster : MonoBehaviour {


    /// <summary>
    /// Three labels, for rank 1 or more, 2 or more and 3 or more, in that order.
    /// </summary>
    public UILabel[] trophyLabels;
    public static MyMaster instance;
    public UIPlaySound ups;
    public UISprite getEffectSprite;



    void Awake()
    {        
        instance = this;
        SetTotalTrophy();
        ups = GetComponent<UIPlaySound>();
        // Awake runs SetTotalTrophy, so GameManager.instans must already hold the slot by the time
        // this object wakes.
        GetComponentInChildren<UIScrollView>().ResetPosition();
    }

    
	void OnDestroy () {        
		instance = null;
	}

    void OnEnable() {
        Master_Item[] items = GetComponentsInChildren<Master_Item>();
        foreach (Master_Item item in items) {
            item.Init();
        }
        SetTotalTrophy();
        GetComponentInChildren<UIGrid>().Reposition();
        GetComponentInChildren<UIScrollView>().ResetPosition();
    }


    public void SortView()
    {
        GetComponentInChildren<UIGrid>().Reposition();
        GetComponentInChildren<UIScrollView>().ResetPosition();
    }


	public void SetTotalTrophy() {

		int total_1 = 0;
		// Counts entries 0 to 27 plus 110, 111 and 120, 31 keys in all; a key at rank 3 adds one
		// to each of the three totals.
		for (int i = 0; i <= 27; i++) {
			if(ObscuredPrefs.GetInt ("Master" + i + "/" + GameManager.instans.slot) >= 1) {
				total_1 += 1;
			}
		}
		if(ObscuredPrefs.GetInt ("Master" + 110 + "/" + GameManager.instans.slot) >= 1) {
			total_1 += 1;
		}
		if(ObscuredPrefs.GetInt ("Master" + 111 + "/" + GameManager.instans.slot) >= 1) {
			total_1 += 1;
		}
		if(ObscuredPrefs.GetInt ("Master" + 120 + "/" + GameManager.instans.slot) >= 1) {
			total_1 += 1;
		}
		trophyLabels[0].text = "" + total_1.ToString();     


		int total_2 = 0;
		for (int i = 0; i <= 27; i++) {
			if(ObscuredPrefs.GetInt ("Master" + i + "/" + GameManager.instans.slot) >= 2) {
				total_2 += 1;
			}
		}
		if(ObscuredPrefs.GetInt ("Master" + 110 + "/" + GameManager.instans.slot) >= 2) {
			total_2 += 1;
		}
		if(ObscuredPrefs.GetInt ("Master" + 111 + "/" + GameManager.instans.slot) >= 2) {
			total_2 += 1;
		}
		if(ObscuredPrefs.GetInt ("Master" + 120 + "/" + GameManager.instans.slot) >= 2) {
			total_2 += 1;
		}
		trophyLabels[1].text = "" + total_2.ToString();  


		int total_3 = 0;
		for (int i = 0; i <= 27; i++) {
			if(ObscuredPrefs.GetInt ("Master" + i + "/" + GameManager.instans.slot) >= 3) {
				total_3 += 1;
			}
		}
		if(ObscuredPrefs.GetInt ("Master" + 110 + "/" + GameManager.instans.slot) >= 3) {
			total_3 += 1;
		}
		if(ObscuredPrefs.GetInt ("Master" + 111 + "/" + GameManager.instans.slot) >= 3) {
			total_3 += 1;
		}
		if(ObscuredPrefs.GetInt ("Master" + 120 + "/" + GameManager.instans.slot) >= 3) {
			total_3 += 1;
		}
		trophyLabels[2].text = "" + total_3.ToString();  
	}


    public void GetItemOnEffect(string spriteName) {
        getEffectSprite.gameObject.SetActive(true);
        getEffectSprite.spriteName = spriteName;
        // DontRequireReceiver lets these calls do nothing, without error, when no component on the
        // sprite has such a method.
        getEffectSprite.SendMessage("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
        getEffectSprite.SendMessage("Play"   , SendMessageOptions.DontRequireReceiver);
        ups.Play();
    }

}
