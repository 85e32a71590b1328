/*
 * Shows gained experience as labels at targetTr, going round a fixed pool so the oldest label is
 * reused next.
 */
using UnityEngine;

public class ExpMoveManager : MonoBehaviour {
	public static ExpMoveManager instance;
	
	public ExpMove[] labels;
	public Transform targetTr;
	private int index = 0;
	
	private void Awake()
	{
		instance = this;
	}
	
	public void OnExp(int exp)
	{
		labels[index].Init(exp.ToString(),targetTr.position);
		labels[index].gameObject.SetActive(true);
		index++;
		if(index >= labels.Length) index = 0;
	}
}
