/*
 * Rotates drag_object about its own up axis as the mouse is dragged sideways while this quad is
 * marked as pressed.
 */
using UnityEngine;

public class DragQuad : MonoBehaviour
{
	public int index;
	public bool isMouseDown;
	public GameObject drag_object;
	private Vector3 lastMousePosition;
	public bool isLobby = true;
	
	
	void Start()
	{
	
	}	
	// Update is called once per frame
	void Update () 
	{
		// In the lobby, only the quad whose index matches the selected slot responds.
		if(isLobby && LobbyManager.instance.slotIndex != index)
			return;
		
		if (isMouseDown && Input.GetMouseButton (0))
		{
			if(drag_object == null)
				return;
			// On the first frame of a press, only the start position is stored, so the first delta
			// isn't measured from an old position.
			if (Input.GetMouseButtonDown (0))
			{
				lastMousePosition = Input.mousePosition;
				return;
			} 
			else 
			{
				if(drag_object)
					drag_object.transform.Rotate (Vector3.up * (lastMousePosition.x - Input.mousePosition.x));
				
				lastMousePosition = Input.mousePosition;
			}
		} 
	}
	
	/// <summary>
	/// Flips the flag on every call, so press and release must alternate to keep it in step.
	/// </summary>
	public void OnPress()
	{
		isMouseDown = !isMouseDown;	
	}
}
