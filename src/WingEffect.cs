/*
 * wingObj is shown by SetOnEffect_Wing; only after that call can OnOffWing toggle it.
 */
using UnityEngine;

public class WingEffect : MonoBehaviour {

	public GameObject wingObj;
	bool isWing;

	void SetOnEffect_Wing()
	{
		isWing = true;
		wingObj.SetActive(true);
	}

	void OnOffWing(bool isOn)
	{
		if (isWing)
			wingObj.SetActive(isOn);
	}
}
