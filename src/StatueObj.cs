/*
 * A team statue that shows a hit effect on every client. Only the master client passes clamped
 * damage to the champions map manager, and SetBroken swaps the intact model for the broken one.
 */
using UnityEngine;

public class StatueObj : MonoBehaviour {

	public bool isGrassTeam;

	public GameObject nomalObj;
	public GameObject brokenObj;

	public void SetBroken(){
		nomalObj.SetActive(false);
		brokenObj.SetActive(true);
	}	

	[PunRPC]
	void OnAttackDam(float damage,int viewId){
		float ranRange = Random.Range(-3.5f,3.5f);
		// The same random value shifts the effect both forward and left, so hits scatter along one
		// diagonal within 3.5 units.
		Instantiate(Resources.Load("Effect/Earth_Obstacle_Su"),transform.position+Vector3.forward*ranRange+Vector3.left*ranRange+Vector3.up*1.5f,Quaternion.identity);

		if(PhotonNetwork.isMasterClient == false){
			return;
		}
		// Damage is clamped to 1 through 15: 0.4 becomes 1, 40 becomes 15, and 7 stays 7.
		float damValue = damage;
		if(damValue <= 1){
			damValue = 1;
		}else if(damValue >= 15){
			damValue = 15;
		}

		ChampionsMapManager.instance.SetDamage(damValue,isGrassTeam);

	}
	[PunRPC]
	void OnSkillDam(float damage,int viewId){
		float ranRange = Random.Range(-3.5f,3.5f);
		Instantiate(Resources.Load("Effect/Earth_Obstacle_Su"),transform.position+Vector3.forward*ranRange+Vector3.left*ranRange+Vector3.up*1.5f,Quaternion.identity);

		if(PhotonNetwork.isMasterClient == false){
			return;
		}

		float damValue = damage;
		if(damValue <= 1){
			damValue = 1;
		}else if(damValue >= 15){
			damValue = 15;
		}	

		ChampionsMapManager.instance.SetDamage(damValue,isGrassTeam);
	}

}
