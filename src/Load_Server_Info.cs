/*
 * Fetches a remote XML settings file at startup, copies tuning values from it into ObscuredPrefs
 * and decides whether to go on to the tutorial scene or show an update popup. Start records the
 * local version, then StartLoad runs the StartLoadXML coroutine. Any server version above the
 * local one for the running platform calls Popup_Update, which sets Popup_Server_flag and opens
 * openObj. DelayNextScene loads the next scene only when that flag is still false after parsing;
 * otherwise the player stays on the popup, whose buttons OnOpenMarket and OnCloseGame open the
 * store page or quit.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class Load_Server_Info : MonoBehaviour {
	/// <summary>
	/// Set once the download and parsing finish, whether or not the request failed.
	/// </summary>
	public bool end_flag = false;
	public bool Popup_Server_flag = false;
    public GameObject openObj;

    public float SERVER_VERSION_ANDROID = 1.00f;
	public float SERVER_VERSION_IOS     = 1.00f;


void Start () {
		if(Application.systemLanguage == SystemLanguage.Chinese){
			ObscuredPrefs.SetInt("Heck",1);
		}

	// Any other platform, desktop players included, quits here; the editor on macOS passes and is
	// treated as iOS below.
	if(Application.platform != RuntimePlatform.Android &&
	   Application.platform != RuntimePlatform.IPhonePlayer &&
       Application.platform != RuntimePlatform.OSXEditor) {
        Application.Quit();
        return;
    }

    if (Application.platform == RuntimePlatform.Android) {               
        ObscuredPrefs.SetFloat("GameVersion_", SERVER_VERSION_ANDROID); 
    }
    else {
        ObscuredPrefs.SetFloat("GameVersion_", SERVER_VERSION_IOS); 
    }

    Debug.Log("SERVER_VERSION_ANDROID: " + ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID"));
	Debug.Log("SERVER_VERSION_IOS: " + ObscuredPrefs.GetFloat("SERVER_VERSION_IOS"));

    StartLoad();
}

	public void StartLoad() {
		StartCoroutine("StartLoadXML");
	}

	IEnumerator StartLoadXML() {
		string url = "https://www.wildgames.example/Wild_Animals_Online/Wild_Animals_Online_ServerInfo.xml";
		
		WWW www = new WWW(url);
		// Suspends the coroutine until the request completes or fails.
		yield return www;
		if (www.error == null)
		{
			XmlDocument xmldoc = new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the file are not fetched.
			xmldoc.XmlResolver = null;
			
			try
			{
				
				xmldoc.LoadXml(www.text.Trim());
			}
			catch (System.Exception e)
			{
				Debug.Log("StartLoadXML Error: " + e);
				
			}
			
			XmlNodeList nodes = xmldoc.GetElementsByTagName("FORCE_ONLINE");
			int index = 0;
			foreach (XmlNode node in nodes)
			{
			
			XmlNodeList childnodes = node.ChildNodes;
				foreach (XmlNode childnode in childnodes)
				{
					if(childnode.Name == "SERVER_VERSION_ANDROID") {
						// The file's decimal separator is a dot, whatever the device locale.
						float temp = System.Convert.ToSingle(childnode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
						Debug.Log("SERVER_VERSION_ANDROID: " + temp);
						// Only a newer server version triggers the popup: with a local 1.00, a
						// server 1.05 shows it and 1.00 does not.
						if(Application.platform == RuntimePlatform.Android && temp > SERVER_VERSION_ANDROID){
							Popup_Update();
						}

					}
					else if(childnode.Name == "SERVER_VERSION_IOS") {
						float temp = System.Convert.ToSingle(childnode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
						Debug.Log("SERVER_VERSION_IOS: " + temp);
						if(Application.platform == RuntimePlatform.IPhonePlayer && temp > SERVER_VERSION_IOS){
							Popup_Update();
						}

					}
                    else if (childnode.Name == "HACK_NOMAL_DAMAGE") {
                        // ToInt16 throws on non-numeric text or on values outside -32768 to 32767,
                        // and because this is outside the try block, that ends the coroutine
                        // before end_flag is set.
                        int temp = System.Convert.ToInt16(childnode.InnerText);
                        Debug.Log("HACK_NOMAL_DAMAGE: " + temp);
                        ObscuredPrefs.SetInt("HACK_NOMAL_DAMAGE", temp);
                    }
                    else if (childnode.Name == "HACK_SKILL_DAMAGE") {
                        int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("HACK_SKILL_DAMAGE: " + temp);
                        ObscuredPrefs.SetInt("HACK_SKILL_DAMAGE", temp);
                    }
                    else if (childnode.Name == "HACK_MAX_LEVEL") {
                        int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("HACK_MAX_LEVEL: " + temp);
                        // Stored under a different key from its element name.
                        ObscuredPrefs.SetInt("hackLevel", temp);
                    }
                    else if (childnode.Name == "ZOMBIE_NOMAL_HP") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("ZOMBIE_NOMAL_HP: " + temp);
						ObscuredPrefs.SetInt("ZOMBIE_NOMAL_HP", temp);
					}
					else if (childnode.Name == "ZOMBIE_UP_HP") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("ZOMBIE_UP_HP: " + temp);
						ObscuredPrefs.SetInt("ZOMBIE_UP_HP", temp);
					}
					else if (childnode.Name == "IS_ZOMBIE_OPEN") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("IS_ZOMBIE_OPEN: " + temp);
						ObscuredPrefs.SetInt("IS_ZOMBIE_OPEN", temp);
					}
					else if (childnode.Name == "HACK_MAX_SPEED") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("HACK_MAX_SPEED: " + temp);
						ObscuredPrefs.SetInt("HACK_MAX_SPEED", temp);
					}
					else if (childnode.Name == "HACK_MAX_HP") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("HACK_MAX_HP: " + temp);
						ObscuredPrefs.SetInt("HACK_MAX_HP", temp);
					}
					else if (childnode.Name == "HACK_MAX_HP_ZOMBIE") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("HACK_MAX_HP_ZOMBIE: " + temp);
						ObscuredPrefs.SetInt("HACK_MAX_HP_ZOMBIE", temp);
					}
					else if (childnode.Name == "IS_IOS_IN") {
						int temp = System.Convert.ToInt16(childnode.InnerText);
						Debug.Log("IS_IOS_IN: " + temp);
						// Android always stores 0 here; iOS and the editor store the server value.
						if(Application.platform != RuntimePlatform.Android){
							ObscuredPrefs.SetInt("IS_IOS_IN", temp);
						}
						else {
							ObscuredPrefs.SetInt("IS_IOS_IN", 0);
						}
					}
				}//inner for
                
                
                
				index ++;
			} // for			
		}
		else {
            // If the request fails, only the two damage values get fixed defaults; every other key
            // keeps whatever was stored before.
            ObscuredPrefs.SetInt("HACK_NOMAL_DAMAGE", 100);
            ObscuredPrefs.SetInt("HACK_SKILL_DAMAGE", 150);
            Debug.Log("ERROR: " + www.error);

        }

		end_flag = true;

		// Skipped when a version check opened the update popup, so the scene does not change under
		// it.
		if(Popup_Server_flag == false) {
			StartCoroutine(DelayNextScene());
		}

	}

    public IEnumerator DelayNextScene() {
        // Gives a three-second pause before loading the tutorial scene.
        yield return new WaitForSeconds(3.0f);
        Application.LoadLevel("TutorialScene");
    }

	void Popup_Update() {
		Popup_Server_flag = true;
		openObj.SetActive (true);
	}

	public void OnOpenMarket() {
		if(Application.platform == RuntimePlatform.Android){
            Application.OpenURL("market://details?id=com.lanmeVan.WildAnimalsOnline");
        }
		else {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
		}	
	}

	public void OnCloseGame() {
		Application.Quit();
	}
}
