// Stand-in for NGUI 3's UIPlaySound: Play plays nothing, it counts the plays.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public int playCount;

	public void Play()
	{
		playCount++;
	}
}
