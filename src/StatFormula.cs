using UnityEngine;

/// <summary>
/// Sits beside HackCheck. Every stat level costs one point, whatever the stat, so a stat at level
/// n has cost n points.
/// </summary>
public class StatFormula : MonoBehaviour {

	public long GetHackCheck(int statValue, int statIndex) {
		return statValue;
	}
}
