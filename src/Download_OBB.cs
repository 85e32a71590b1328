using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

using System.Collections;
 
/// <summary>
/// Boot screen that makes sure the Android main expansion (OBB) file exists before nextScene is
/// loaded. In the macOS editor, or with test_direct_flag set, it loads nextScene at once. Otherwise
/// OnGUI finds the expansion path on each GUI pass. If the main OBB exists it starts loadLevel
/// once; if not, it starts the download once, starts loadLevel and shows a notice. loadLevel polls
/// every second for the file, then loads it through WWW and switches scenes on success.
/// </summary>
public class Download_OBB : MonoBehaviour
{
	private string expPath;
	private string logtxt;
	private bool alreadyLogged = false;
	private bool downloadStarted = false;
	private bool down_load_flag = false;
	public bool test_direct_flag = false;
	public string nextScene = "WolfOnline_Main";
	public ObscuredBool isZombie = false;

	void Awake(){		
		if (Application.platform == RuntimePlatform.OSXEditor || test_direct_flag) {
			Application.LoadLevel (nextScene);
			Destroy (this.gameObject);
		}
		// This still runs after Destroy above, because Destroy takes effect only at the end of the
		// frame.
		ObscuredPrefs.SetBool ("IsZombieApp", isZombie);
	}

	 
	void log(string t)
	{
		logtxt += t + "\n";
		print ("MYLOG " + t);
	}
	 
	void OnGUI()
	{
		
		if( !GooglePlayDownloader.RunningOnAndroid() )
		{
			GUI.Label (new Rect (10, 10, Screen.width-10, 20), "Use GooglePlayDownloader only on Android device!");
			return;
		}
		 
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		if( expPath == null )
		{
			GUI.Label (new Rect (10, 10, Screen.width-10, 20), "External storage is not available!");
		}
		else
		{
			var mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			var patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			// Logging and the first loadLevel start happen only on the first GUI pass that finds a
			// path.
			if( !alreadyLogged )
			{
				alreadyLogged = true;
				log ("expPath = " + expPath);
				log ("Main = " + mainPath);
				log ("Main = " + (mainPath==null ? "NULL" : mainPath.Substring(expPath.Length)));
				 
				if( mainPath != null ) 
				{
					StartCoroutine (loadLevel());
				}
			} 
			 
			if( mainPath == null )
			{
				GUI.Label (new Rect (Screen.width-600, Screen.height-230, 430, 60), "The game needs to download 200MB of game content. It's recommanded to use WIFI connexion.");

				// The flag keeps FetchOBB from being called again on later GUI passes.
				if (!down_load_flag) {
					down_load_flag = true;
					GooglePlayDownloader.FetchOBB ();
					StartCoroutine (loadLevel ());
				}
			}
		}
	}

	protected IEnumerator loadLevel()
	{
		string mainPath;
		do {
			yield return new WaitForSeconds(1);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			log ("waiting mainPath " + mainPath);
		} while( mainPath == null );

		// Several loadLevel coroutines can be running; only the first one to find the file
		// performs the load.
		if (! downloadStarted) {
			downloadStarted = true;
		 
			string uri = "file://" + mainPath;
			log ("downloading " + uri);
		 
			WWW www = WWW.LoadFromCacheOrDownload (uri, 0);
			yield return www;
			if( www.error != null )
			{
				log ("wwww error " + www.error);
			}
			else
			{
				Application.LoadLevel (nextScene);
			}
		}
	}
}
