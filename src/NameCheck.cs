using UnityEngine;

/// <summary>
/// Flashes the name label's color tween while it shows the length hint, and otherwise keeps the
/// label white.
/// </summary>
public class NameCheck : MonoBehaviour {
	public UILabel nameLabel;
	public TweenColor tc;

	void Start () {
	
	}
	
	void Update () {
		if (nameLabel.text == "3 to 8 letters") {
			tc.enabled = true;
		}else{
			tc.ResetToBeginning ();
			nameLabel.color = Color.white;
			tc.enabled = false;
		}
	}
}
