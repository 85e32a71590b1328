using UnityEngine;

public class VictoryPopup : MonoBehaviour {

	public GameObject winSprite;
	public GameObject loseSprite;

	void OpenSprite()
	{
		winSprite.SetActive(true);
		loseSprite.SetActive(false);
	}

	void OpenLoseSprite()
	{
		winSprite.SetActive(false);
		loseSprite.SetActive(true);
	}
}
