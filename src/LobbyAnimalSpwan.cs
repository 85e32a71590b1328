/*
 * Shows the animal saved in one character slot as a lobby model, or hides the slot's view quad
 * when that slot has no character. Start reads the slot's level, animal code and sex from
 * ObscuredPrefs and maps them to a prefab path under LobbyAnimal. It then instantiates that prefab
 * as a child of this object and shows viewQuad. DeleteAnimal later removes that instance when the
 * lobby's selected slot is this one.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Security;

public class LobbyAnimalSpwan : MonoBehaviour {
    public int animalCode = 0;
    /// <summary>
    /// Suffix for every prefs key read here, so slot 2 reads PlayerLevel2, AnimalCode2 and
    /// PlayerSex2.
    /// </summary>
    public int slot;    
    private GameObject tempAnimalObj;
    public GameObject viewQuad;
    void Start () {
       // A level of 0 or below counts as an empty slot.
       if(ObscuredPrefs.GetInt("PlayerLevel" + slot) > 0) {
            // Default path, kept for any code that matches no branch below, such as 15 or 30.
            string characterPath = "LobbyAnimal/Crocodile";
            ObscuredInt animalCode = ObscuredPrefs.GetInt ("AnimalCode" + slot);
            // Codes under 20 and codes from 20 up form two groups checked separately; within each,
            // only the listed codes change the path.
            if (animalCode < 20) {
                if (animalCode == 0) {
                    characterPath = "LobbyAnimal/Rhino";
                } else if (animalCode == 1) {
                     // Sex 0 picks the _M prefab and any other value the _W one, here and for
                     // codes 7, 10 and 21.
                     if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                         characterPath = "LobbyAnimal/Moose_M";
                     }
                     else {
                        characterPath = "LobbyAnimal/Moose_W";
                     }
                } else if (animalCode == 2) {
                    characterPath = "LobbyAnimal/Gorilla";
                } else if (animalCode == 3) {
                    characterPath = "LobbyAnimal/Elephant";
                } else if (animalCode == 4) {
                    characterPath = "LobbyAnimal/Buffalo";
                } else if (animalCode == 5) {
                    characterPath = "LobbyAnimal/Giraffe";
                } else if (animalCode == 6) {
                    characterPath = "LobbyAnimal/Camel";
                } else if (animalCode == 7) {
                     if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                         characterPath = "LobbyAnimal/Deer_M";
                     }
                     else {
                        characterPath = "LobbyAnimal/Deer_W";
                     }
                } else if (animalCode == 8) {
                    characterPath = "LobbyAnimal/Zebra";
                } else if (animalCode == 9) {
                    characterPath = "LobbyAnimal/Gazelle";
                } else if (animalCode == 10) {
                    if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                        characterPath = "LobbyAnimal/Boar_M";                        
                    }
                    else {
                        characterPath = "LobbyAnimal/Boar_W";
                    }               
                } else if (animalCode == 11) {
                    characterPath = "LobbyAnimal/Hippo";
                }
            } else {
                if (animalCode == 20) {
                    characterPath = "LobbyAnimal/Bear";
                } else if (animalCode == 21) {
                    if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                        characterPath = "LobbyAnimal/Lion_M";                    
                    }
                    else {
                        characterPath = "LobbyAnimal/Lion_W";
                    }
                } else if (animalCode == 22) {
                    characterPath = "LobbyAnimal/Cheetah";
                } else if (animalCode == 23) {
                    characterPath = "LobbyAnimal/Tiger";
                } else if (animalCode == 24) {
                    characterPath = "LobbyAnimal/Fox";
                } else if (animalCode == 25) {
                    characterPath = "LobbyAnimal/Wolf";
                } else if (animalCode == 26) {
                    characterPath = "LobbyAnimal/Hyena";
                } else if (animalCode == 27) {
                    characterPath = "LobbyAnimal/Crocodile";
                } else if (animalCode == 99) {                   
                    characterPath = "LobbyAnimal/aa";                    
                }
            }
            // Spawned at this object's position, then parented and given an identity local
            // rotation so it faces the way this spawn point does.
            tempAnimalObj = (GameObject) Instantiate (Resources.Load (characterPath), this.transform.position, Quaternion.identity);
            tempAnimalObj.transform.parent = this.transform;
            tempAnimalObj.transform.localRotation = Quaternion.identity;
            // The quad is shown only when a model was spawned.
            viewQuad.SetActive(true);
        } else {
            viewQuad.SetActive(false);
        }   
	}

    public void DeleteAnimal() {        
        // Only the instance in the currently selected slot is destroyed; other slots ignore the
        // call.
        if(slot == LobbyManager.instance.slotIndex) {
            Destroy(tempAnimalObj);
        }
    }
}
