/*
 * Keeps the trophy panel's three tier counters up to date and plays the reward effect when a
 * trophy is claimed. Trophy_Item reaches it through the static instance set in Awake and cleared
 * in OnDestroy. It calls SortView once the final item has started, SetTotalTrophy after each
 * claim, and GetItemOnEffect with the new trophy sprite.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Security;

public class MyTrophy : MonoBehaviour {


    public UILabel[] trophyLabels;
    public static MyTrophy instance;
    public UIPlaySound ups;
    public UISprite getEffectSprite;



    void Awake()
    {        
        instance = this;
        SetTotalTrophy();
        ups = GetComponent<UIPlaySound>();
    }

    
	void OnDestroy () {        
		instance = null;
	}

    void OnEnable() {
        Trophy_Item[] items = GetComponentsInChildren<Trophy_Item>();
        foreach (Trophy_Item item in items) {
            item.Init();
        }
        SetTotalTrophy();
        // Repositioning after the items' Init lets the grid lay out the refreshed entries; the
        // scroll view then goes back to its start.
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
		// Entries 0 to 25, 26 trophies; a trophy at rank 2 counts toward the first two labels but
		// not the third.
		for (int i = 0; i <= 25; i++) {
			if(ObscuredPrefs.GetInt ("Trophy" + i + "/" + GameManager.instans.slot) >= 1) {
				total_1 += 1;
			}
		}
		trophyLabels[0].text = "" + total_1.ToString();       

		int total_2 = 0;
		for (int i = 0; i <= 25; i++) {
			if(ObscuredPrefs.GetInt ("Trophy" + i + "/" + GameManager.instans.slot) >= 2) {
				total_2 += 1;
			}
		}
		trophyLabels[1].text = "" + total_2.ToString();       

		int total_3 = 0;
		for (int i = 0; i <= 25; i++) {
			if(ObscuredPrefs.GetInt ("Trophy" + i + "/" + GameManager.instans.slot) >= 3) {
				total_3 += 1;
			}
		}
		trophyLabels[2].text = "" + total_3.ToString();    
	}

    public void GetItemOnEffect(string spriteName) {
        getEffectSprite.gameObject.SetActive(true);
        getEffectSprite.spriteName = spriteName;
        getEffectSprite.SendMessage("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
        getEffectSprite.SendMessage("Play"   , SendMessageOptions.DontRequireReceiver);
        ups.Play();

    }

}
