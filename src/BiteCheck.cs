using UnityEngine;

/// <summary>
/// Up to three jaws on one player. The slot is the first free one, so every client that holds the
/// same synced bitePlayer1..3 picks the same slot.
/// </summary>
public class BiteCheck : MonoBehaviour {

	public GameObject JawPoint1;
	public GameObject JawPoint2;
	public GameObject JawPoint3;

	public int weight;
	public int bitePlayer1;
	public int bitePlayer2;
	public int bitePlayer3;

	public int SetBite(int _weight, int bitePlayer)
	{
		int slot = bitePlayer1 == 0 ? 1 : bitePlayer2 == 0 ? 2 : bitePlayer3 == 0 ? 3 : 0;
		if (slot == 1)
			bitePlayer1 = bitePlayer;
		else if (slot == 2)
			bitePlayer2 = bitePlayer;
		else if (slot == 3)
			bitePlayer3 = bitePlayer;
		else
			return 0;
		weight += _weight;
		return slot;
	}

	public void UnBite(int _weight, int bitePlayer)
	{
		if (bitePlayer1 == bitePlayer)
			bitePlayer1 = 0;
		else if (bitePlayer2 == bitePlayer)
			bitePlayer2 = 0;
		else if (bitePlayer3 == bitePlayer)
			bitePlayer3 = 0;
		else
			return;
		weight -= _weight;
	}
}
