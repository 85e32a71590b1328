/*
 * Sets the attached UILabel's text for a Greek, Afrikaans or Japanese system language when On_1000
 * is called, and leaves the text unchanged for any other language.
 */
using UnityEngine;

public class SkuChanger : MonoBehaviour {


	public string tempStr;


	public UILabel label;
	void Awake(){
		label = GetComponent<UILabel>();

	}

	void On_1000() {
		if(Application.systemLanguage == SystemLanguage.Greek){
			label.text = "텂턒턎턂 턙턤턹턛턩 턕턭턯텄턚";
		}else if(Application.systemLanguage == SystemLanguage.Afrikaans){
			label.text = "All items";
		}else if(Application.systemLanguage == SystemLanguage.Japanese){
			label.text = "すべて";
		}


	}
		
}
