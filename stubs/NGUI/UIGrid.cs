// Stand-in for NGUI 3's UIGrid: Reposition lays the children out in one column, cellHeight apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(0f, -i * cellHeight, 0f);
	}
}
