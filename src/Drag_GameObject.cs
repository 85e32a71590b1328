/*
 * Turns a target object about the world up axis while the primary button is held and moved
 * sideways inside a central screen zone, only when this component's index matches the lobby's
 * selected slot.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class Drag_GameObject : MonoBehaviour {

	public int index;
	public GameObject drag_object;
	public string search_target = "Player";
	private Vector3 lastMousePosition;
	
	private float wMax;
	private float wMin;
	private float hMax;
	private float hMin;
	
	void Awake () {
 

		// Integer division, so a 1920x1080 screen gives a zone of x 640 to 1280 and y 270 to 810.
		wMin = Screen.width / 3;
		wMax = Screen.width - wMin;
		hMin = Screen.height / 4;
		hMax = Screen.height - hMin;
	

		}
	void Start () {
	}

	void Update () {
        if (index != LobbyManager.instance.slotIndex) {
            return;
        } 

		if (Input.GetMouseButton (0) == true) {
			if (Input.mousePosition.y < hMin || Input.mousePosition.y > hMax || Input.mousePosition.x < wMin || Input.mousePosition.x > wMax) {
				// Tracking the pointer even outside the zone keeps the rotation from jumping when
				// it comes back in.
				lastMousePosition = Input.mousePosition;
				return;
			}

            if (drag_object == null) {
                return;
            }

            if (Input.GetMouseButtonDown (0) == true) {
				lastMousePosition = Input.mousePosition;
			} else {
				if (drag_object) {
					drag_object.transform.Rotate (Vector3.up * (lastMousePosition.x - Input.mousePosition.x));
				}
				lastMousePosition = Input.mousePosition;
			}
		} 
	}
	
	void Search_Player() {
		if (drag_object != null) {
			return;
		}
		
		drag_object = GameObject.FindWithTag (search_target);

	}//Search

}
