/*
 * Chooses a scene and loads it. A map changer only turns the stored map index into nextSceneName
 * at Start. Any other instance waits 0.1 s, unloads unused assets, waits another 0.5 s, then loads
 * nextSceneName or, when isLobby is set, a lobby scene.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class SceneChanger : MonoBehaviour {
	#region Var
	public string nextSceneName = "Map_NomalTest";

	public bool isMapChanger;
	public bool isSyncLoad;
	#endregion

	public ObscuredBool isLobby = false;
	
	#region Start
	void Start () {
		if(Application.systemLanguage == SystemLanguage.Chinese){
			ObscuredPrefs.SetInt("Heck", 2);
		}
		
		if(isMapChanger){
			// The key joins MapSelectIndex with the slot number, so slot 2 reads MapSelectIndex2;
			// unlisted values such as 7 keep the inspector name.
			int tempNextIndex = ObscuredPrefs.GetInt("MapSelectIndex"+ObscuredPrefs.GetInt("Slot"));
			
			if(tempNextIndex == 0){//Map_Nomal_Siberia
				nextSceneName = "Map_Nomal_Siberia";
			}else if(tempNextIndex == 1){//Map_Nomal_Pantanal
				nextSceneName = "Map_Nomal_Pantanal";
			}else if(tempNextIndex == 2){//Map_Nomal_Amazon
				nextSceneName = "Map_Nomal_Amazon";
			}else if(tempNextIndex == 3){//Map_Nomal_Sahara
				nextSceneName = "Map_Nomal_Sahara";
			}else if(tempNextIndex == 4){//Map_Nomal_Savanna
				nextSceneName = "Map_Nomal_Savanna";
			}else if(tempNextIndex == 5){//Map_Nomal_Venice
				nextSceneName = "Map_Nomal_Venice";
			}else if(tempNextIndex == 6){//Map_Nomal_WildLand
				nextSceneName = "Map_Nomal_WildLand";
			}else if(tempNextIndex == 10){//Map_MonsterField
				nextSceneName = "Map_MonsterField";
			}else if(tempNextIndex == 11){//Map_Dragon
				nextSceneName = "Map_Dragon";
			}else if(tempNextIndex == 112){//Map_Dragon_Zombie
				nextSceneName = "Map_Dragon_Zombie";
			}
		}else{
			StartCoroutine(DelayStart());
		}
	}
	
	public IEnumerator DelayStart(){
		yield return new WaitForSeconds(0.1f);
		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0.5f);
		
		if(!isLobby){
			Application.LoadLevel(nextSceneName);
		}else{
			// The IsZombieApp preference picks the zombie lobby over the regular one.
			if(ObscuredPrefs.GetBool("IsZombieApp"))
				Application.LoadLevel("LobbyScene_Zombie");
			else
				Application.LoadLevel("LobbySceneIn");
		}
		
		Resources.UnloadUnusedAssets();
	}
	#endregion
}
