using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds one animal's data for the creation screen and passes all of it to CreateManager when
/// SetInfo is called or sent as a message.
/// </summary>
public class CreateSceneAnimalInfo : MonoBehaviour {
	public string name;
	public int foodGroup;
	public int lifeGroup;
	public ObscuredInt animalCode;
	public string instantiateName;
	public bool isWoman;
    public ObscuredInt animalGrade = 0;

    public void SetInfo(){
		CreateManager.instance.SetInfo (name, foodGroup, lifeGroup, animalCode, instantiateName, isWoman, animalGrade);
	}
}
