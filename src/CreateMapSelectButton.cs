using UnityEngine;

/// <summary>
/// Passes this button's map index to CreateManager when clicked.
/// </summary>
public class CreateMapSelectButton : MonoBehaviour {
	public int index;

	void OnClick(){
		CreateManager.instance.OnSelectMap (index);
	}
}
