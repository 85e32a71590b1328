/*
 * Tracks how much experience a food object still holds and hands out a fixed share per bite. The
 * object is destroyed when the amount runs out.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EatObject : MonoBehaviour
{
	public ObscuredInt getPoint;
	public ObscuredInt maxExpPoint = 0;
	public ObscuredInt expPoint = 0;
	
	public int eatCount = 10;
	
	public bool isGrassEater;
	
	PhotonView pv;

	void Awake()
	{
		expPoint = maxExpPoint;	
		// One bite is maxExpPoint/eatCount, truncated. For example, 105 with eatCount 10 gives 10,
		// so 11 bites empty it.
		getPoint = (int)((int)maxExpPoint * (1f / eatCount));
		try
		{
			pv = GetComponent<PhotonView>();
		}
		catch{}
	}
	
	public int GetPoint()
	{
		if(pv)
		{
			// A networked object asks its owner to run GetPoint by RPC instead of subtracting
			// locally. The caller still receives getPoint at once.
			pv.RPC("GetPoint",pv.owner,null);
		}
		else
		{
			expPoint -= getPoint;
			if(expPoint <= 0)
			{
				Destroy(gameObject);
			}
		}
		return getPoint;	
	}
	
	/// <summary>
	/// Networked counterpart that removes the object for all clients with PhotonNetwork.Destroy.
	/// </summary>
	public void NGetPoint()
	{
		expPoint -= getPoint;
		
		if(expPoint <= 0)
		{
			PhotonNetwork.Destroy(gameObject);
		}
	}
	
	public void GetBugOnPoint()
	{
		// Subtracts two shares and asks the master client to run RagdollDestroy when empty.
		expPoint -= (getPoint * 2);
		if(expPoint <= 0)
		{
			pv.RPC("RagdollDestroy",PhotonTargets.MasterClient,null);
		}
	}
	
}
