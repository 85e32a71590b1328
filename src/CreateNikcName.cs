using UnityEngine;

public class CreateNikcName : MonoBehaviour {
	public UILabel nameLabel;
	public GameObject[] onoffObjs;

	public void OnOk(){
		string name = nameLabel.text;
		Debug.Log (name);
		// Names shorter than 3 or longer than 8 characters become empty and count as failed.
		if (name.Length > 8 || name.Length <3 ) {
			name = string.Empty;
		} 

		// Length is checked before spaces and slashes are stripped, so the saved name can be
		// shorter than 3.
		string s1 = name.Replace (" ", string.Empty);
		string s2 = s1.Replace ("/", string.Empty);
		// Uses the lobby manager when present; if that throws, the create-scene manager handles
		// the name.
		try{
			Debug.Log("ttt : " + s2);
			if (name == string.Empty) {
				ZombieLobbyManager.instance.OnFaildName ();
			} else {
				ZombieLobbyManager.instance.OnSetPlayerName (s2);
				onoffObjs [1].SetActive (true);
				onoffObjs [0].SetActive (false);
			}
		}catch{
			Debug.Log("ccc : " + s2);
			if (name == string.Empty) {
				CreateManager.instance.OnFaildName ();
			} else {
				CreateManager.instance.OnSetPlayerName (s2);
			}
		}
	}
}
