/*
 * Checks a typed nickname for length and strips spaces and slashes from it. The result goes to the
 * lobby manager, which also switches panels, or to CreateManager if the lobby path throws.
 */
using UnityEngine;

public class CreateNikcName : MonoBehaviour {
	public UILabel nameLabel;
	public GameObject[] onoffObjs;

	public void OnOk(){
		string name = nameLabel.text;
		Debug.Log (name);
		// Length is counted before stripping, so "a b c" (5 characters) passes and becomes "abc".
		if (name.Length > 8 || name.Length <3 ) {
			name = string.Empty;
		} 

		string noSpaceName = name.Replace (" ", string.Empty);
		string trimmedName = noSpaceName.Replace ("/", string.Empty);
		// If the lobby manager call throws, the same result is routed to CreateManager instead.
		try{
			Debug.Log("ttt : " + trimmedName);
			if (name == string.Empty) {
				ZombieLobbyManager.instance.OnFaildName ();
			} else {
				ZombieLobbyManager.instance.OnSetPlayerName (trimmedName);
				onoffObjs [1].SetActive (true);
				onoffObjs [0].SetActive (false);
			}
		}catch{
			Debug.Log("ccc : " + trimmedName);
			if (name == string.Empty) {
				CreateManager.instance.OnFaildName ();
			} else {
				CreateManager.instance.OnSetPlayerName (trimmedName);
			}
		}
	}
}
