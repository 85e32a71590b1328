/*
 * Shows one animal in the selection list, greyed out and locked unless CreateManager marks its
 * index as unlocked. On click it either selects the animal or starts a purchase for it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AnimalChoiceButton : MonoBehaviour {
	public UILabel priceLabel;
	public UISprite[] sprite;
	public UILabel nameLabel;
	public GameObject lockObj;

	public ObscuredInt index;
    public ObscuredBool isUnRock = true;

	void Start () {
        isUnRock = CreateManager.instance.unRockAnimal[index];
        if (!isUnRock) {
			sprite [0].color = Color.gray;
			sprite [1].color = Color.gray;
			nameLabel.color = Color.gray;
		}else{
			lockObj.SetActive (false);
		}
	}

    /// <summary>
    /// Unlike Start, this also restores white colors, so it can refresh a button whose animal has
    /// become unlocked, for example after a purchase.
    /// </summary>
    void SetColor() {
        isUnRock = CreateManager.instance.unRockAnimal[index];
        if (!isUnRock)
        {
            sprite[0].color = Color.gray;
            sprite[1].color = Color.gray;
            nameLabel.color = Color.gray;
        }
        else
        {
            sprite[0].color = Color.white;
            sprite[1].color = Color.white;
            nameLabel.color = Color.white;
            lockObj.SetActive(false);
        }
    }

	public void OnClick () {
		if (CreateManager.instance.unRockAnimal [index]) {
			CreateManager.instance.OnSelectAnimal ((int)index);
		} else {
			// Passes its own GameObject along with the index to the purchase call.
			CreateSceneIap.instance.OnBuyAnimal ((int)index, gameObject);
		}	
	}
}
