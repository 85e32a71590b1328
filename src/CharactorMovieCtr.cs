/*
 * Drives a character in a scripted cutscene. Awake reads the saved slot's animal code and sex,
 * maps them to a model name and, for the player instance, loads that model from
 * Resources/MovieAnimal as a child. Until waitTime runs out the character faces lookAtTr. After
 * that it starts the walk animation once and moves its NavMesh agent toward the target. When
 * nextTime runs out, the player instance loads the SceneChanger scene once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharactorMovieCtr : MonoBehaviour {
	public Transform tartgetTr;
	public Transform lookAtTr;
	public bool isAnimStart;
	public float nextTime = 6;
	public float waitTime = 4;
	[HideInInspector]public UnityEngine.AI.NavMeshAgent	nv;
	public bool isPlayer;
	public string tempStr;
	bool isEnd;

	void Awake(){
		nv = GetComponent<UnityEngine.AI.NavMeshAgent> ();

		// The animal code and sex are stored per slot under keys suffixed with the slot index.
		int saveIndex = ObscuredPrefs.GetInt("Slot");
		int animalCode = ObscuredPrefs.GetInt("AnimalCode"+saveIndex);
		int animalSex = ObscuredPrefs.GetInt("PlayerSex"+saveIndex);

		// Sex 0 picks the _M variant for moose, deer, boar and lion, and any other value picks _W.
		// Codes with no branch leave tempStr at its serialized value.
		if (animalCode < 20) {
			if (animalCode == 0) {
				tempStr = "Rhino";
			} else if (animalCode == 1) {
				if (animalSex == 0) {
					tempStr = "Moose_M";
				} else {
					tempStr = "Moose_W";
				}
			} else if (animalCode == 2) {
				tempStr = "Gorilla";
			} else if (animalCode == 3) {
				tempStr = "Elephant";
			} else if (animalCode == 4) {
				tempStr = "Buffalo";
			} else if (animalCode == 5) {
				tempStr = "Giraffe";
			} else if (animalCode == 6) {
				tempStr = "Camel";
			} else if (animalCode == 7) {
				if (animalSex == 0) {
					tempStr = "Deer_M";
				} else {
					tempStr = "Deer_W";
				}
			} else if (animalCode == 8) {
				tempStr = "Zebra";
			} else if (animalCode == 9) {
				tempStr = "Gazelle";
			} else if (animalCode == 10) {
				if (animalSex == 0) {
					tempStr = "Boar_M";
				} else {
					tempStr = "Boar_W";
				}
			} else if (animalCode == 11) {
				tempStr = "Hippo";
			}
		} else if (animalCode == 20) {
			tempStr = "Bear";
		} else if (animalCode == 21) {
			if (animalSex == 0) {
				tempStr = "Lion_M";
			} else {
				tempStr = "Lion_W";
			}
		} else if (animalCode == 22) {
			tempStr = "Cheetah";
		} else if (animalCode == 23) {
			tempStr = "Tiger";
		} else if (animalCode == 24) {
			tempStr = "Fox";
		} else if (animalCode == 25) {
			tempStr = "Wolf";
		} else if (animalCode == 26) {
			tempStr = "Hyena";
		} else if (animalCode == 27) {
			tempStr = "Crocodile";
		} else if(animalCode == 99){
			tempStr = "Zombie_A";
		}else if(animalCode == 100){
			tempStr = "Zombie_B";
		}
			
		if (isPlayer) {
			GameObject go = (GameObject)Instantiate (Resources.Load ("MovieAnimal/" + tempStr), transform.position, Quaternion.identity);
			go.transform.parent = this.transform;
			go.transform.localRotation = Quaternion.identity;
		}
	}

	void Update () {
		waitTime -= Time.deltaTime;
		nextTime -= Time.deltaTime;

		if (waitTime <= 0) {
			if (isAnimStart == false) {
				// The Animator is found among the children, which for the player is the model
				// loaded in Awake.
				GetComponentInChildren<Animator> ().SetFloat ("Speed", 1);
			}
			// The destination is set every frame, so a moving target is followed.
			nv.SetDestination (tartgetTr.position);
			isAnimStart = true;
		} else if (lookAtTr) {
			transform.LookAt (lookAtTr.position);
		}
		if (isPlayer && nextTime <= 0 && !isEnd) {
			// isEnd makes sure the scene load is requested only once.
			isEnd = true;
			Application.LoadLevel ("SceneChanger");
		}
	}
}
