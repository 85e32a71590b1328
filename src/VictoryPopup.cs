using UnityEngine;

// The battle's end popup (SpecialMapManager.WinTeam): shows the win or the lose sprite.
public class VictoryPopup : MonoBehaviour {
	public GameObject winSprite;
	public GameObject loseSprite;

	void OpenSprite() {
		winSprite.SetActive(true);
	}

	void OpenLoseSprite() {
		loseSprite.SetActive(true);
	}
}
