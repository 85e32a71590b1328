// Stand-in for NGUI 3's UIScrollView (nothing scrolls here, so the view is always at its start).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
