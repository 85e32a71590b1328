using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Security;

/// <summary>
/// Loads the lobby model for one save slot from the saved animal code and sex.
/// </summary>
public class LobbyAnimalSpwan : MonoBehaviour {
    public int animalCode = 0;
    public int slot;    
    private GameObject tempAnimalObj;
    public GameObject viewQuad;
    void Start () {
       // A slot with level 0 or an unset level counts as empty: no model is loaded and the view
       // quad is hidden.
       if(ObscuredPrefs.GetInt("PlayerLevel" + slot) > 0) {
            // Crocodile is the default, so any code not handled below shows a crocodile.
            string charterPath = "LobbyAnimal/Crocodile";
            // This local hides the public animalCode field, so the Inspector value is never used
            // here.
            ObscuredInt animalCode = ObscuredPrefs.GetInt ("AnimalCode" + slot);
            if (animalCode < 20) {
                if (animalCode == 0) {
                    charterPath = "LobbyAnimal/Rhino";
                } else if (animalCode == 1) {
                     if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                         charterPath = "LobbyAnimal/Moose_M";
                     }
                     else {
                        charterPath = "LobbyAnimal/Moose_W";
                     }
                } else if (animalCode == 2) {
                    charterPath = "LobbyAnimal/Gorilla";
                } else if (animalCode == 3) {
                    charterPath = "LobbyAnimal/Elephant";
                } else if (animalCode == 4) {
                    charterPath = "LobbyAnimal/Buffalo";
                } else if (animalCode == 5) {
                    charterPath = "LobbyAnimal/Giraffe";
                } else if (animalCode == 6) {
                    charterPath = "LobbyAnimal/Camel";
                } else if (animalCode == 7) {
                     if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                         charterPath = "LobbyAnimal/Deer_M";
                     }
                     else {
                        charterPath = "LobbyAnimal/Deer_W";
                     }
                } else if (animalCode == 8) {
                    charterPath = "LobbyAnimal/Zebra";
                } else if (animalCode == 9) {
                    charterPath = "LobbyAnimal/Gazelle";
                } else if (animalCode == 10) {
                    if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                        charterPath = "LobbyAnimal/Boar_M";                        
                    }
                    else {
                        charterPath = "LobbyAnimal/Boar_W";
                    }               
                } else if (animalCode == 11) {
                    charterPath = "LobbyAnimal/Hippo";
                }
            } else {
                if (animalCode == 20) {
                    charterPath = "LobbyAnimal/Bear";
                } else if (animalCode == 21) {
                    if (ObscuredPrefs.GetInt ("PlayerSex" + slot) == 0) {
                        charterPath = "LobbyAnimal/Lion_M";                    
                    }
                    else {
                        charterPath = "LobbyAnimal/Lion_W";
                    }
                } else if (animalCode == 22) {
                    charterPath = "LobbyAnimal/Cheetah";
                } else if (animalCode == 23) {
                    charterPath = "LobbyAnimal/Tiger";
                } else if (animalCode == 24) {
                    charterPath = "LobbyAnimal/Fox";
                } else if (animalCode == 25) {
                    charterPath = "LobbyAnimal/Wolf";
                } else if (animalCode == 26) {
                    charterPath = "LobbyAnimal/Hyena";
                } else if (animalCode == 27) {
                    charterPath = "LobbyAnimal/Crocodile";
                } else if (animalCode == 99) {                   
                    charterPath = "LobbyAnimal/aa";                    
                }
            }
            // The path must exist under a Resources folder; if the load returns null, Instantiate
            // throws.
            tempAnimalObj = (GameObject) Instantiate (Resources.Load (charterPath), this.transform.position, Quaternion.identity);
            // Parenting after spawning at this transform's position, then clearing the local
            // rotation, lines the model up with the spawner.
            tempAnimalObj.transform.parent = this.transform;
            tempAnimalObj.transform.localRotation = Quaternion.identity;
            viewQuad.SetActive(true);
        } else {
            viewQuad.SetActive(false);
        }   
	}

    public void DeleteAnimal() {        
        // Only the selected slot's spawner removes its model.
        if(slot == LobbyManager.instance.slotIndex) {
            Destroy(tempAnimalObj);
        }
    }
}
