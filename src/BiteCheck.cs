using UnityEngine;

/// <summary>
/// Up to three jaws on one player. The slot is the first free one, so every client that holds the
/// same synced bitePlayer1..3 picks the same slot; a biter already holding a slot keeps it.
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
		if (bitePlayer1 == bitePlayer)
			return 1;
		if (bitePlayer2 == bitePlayer)
			return 2;
		if (bitePlayer3 == bitePlayer)
			return 3;

		if (bitePlayer1 == 0) {
			bitePlayer1 = bitePlayer;
			weight += _weight;
			return 1;
		}
		if (bitePlayer2 == 0) {
			bitePlayer2 = bitePlayer;
			weight += _weight;
			return 2;
		}
		if (bitePlayer3 == 0) {
			bitePlayer3 = bitePlayer;
			weight += _weight;
			return 3;
		}
		return 0;
	}

	public void UnBite(int _weight, int bitePlayer)
	{
		if (bitePlayer1 == bitePlayer) {
			bitePlayer1 = 0;
		} else if (bitePlayer2 == bitePlayer) {
			bitePlayer2 = 0;
		} else if (bitePlayer3 == bitePlayer) {
			bitePlayer3 = 0;
		} else {
			return;
		}
		weight -= _weight;
	}
}
