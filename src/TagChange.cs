/*
 * Sets the tag and layer of a player's body object from whether its parent belongs to this client.
 * The owner's copy is tagged MY unless isChampMap is set, and it points the camera at itself while
 * alive. Other copies take TagManager's tag for AnimalCode, changed for zombie, isChampMap and
 * isDieObj cases, while monsters keep theirs.
 */
using UnityEngine;

public class TagChange : MonoBehaviour {

	public bool isMonster;
	public int AnimalCode;
	public Vector2 camDist;
	public bool isDie;
	public bool isChampMap;
	public GameObject parentObj;
	public bool isDieObj;
	public bool isZombie;
	public float camOffset = 2f;

	void Awake()
	{
		parentObj = transform.parent.gameObject;
	}

	void Start () {

		if (isMonster == true)
			return;
		
		if (transform.parent.GetComponent<PhotonView> ().isMine) {
			if(!isChampMap)
				gameObject.tag = "MY";
			if(!isZombie)
				gameObject.layer = LayerMask.NameToLayer(gameObject.tag);
			else gameObject.layer = LayerMask.NameToLayer("ZMY");
			if(!isDie)
				SetCamOption();
		}
		else {
			gameObject.tag = TagManager.instans.TagCheck(AnimalCode);
			if(!isZombie)
				gameObject.layer = LayerMask.NameToLayer(gameObject.tag);
			else
			{
				// The layer is chosen before EN turns into ZEN, so it uses the Z plus tag name.
				gameObject.layer = LayerMask.NameToLayer("Z"+gameObject.tag);
				if(gameObject.CompareTag("EN"))
				{
					gameObject.tag = "ZEN";
				}
			}
			if(isChampMap)
			{
				if(gameObject.CompareTag("EN"))
				{
					gameObject.tag = "MO";
				}
				else if(gameObject.CompareTag("TE"))
				{
					gameObject.tag = "Untagged";
				}
			}
			if(isDieObj)
			{
				if(gameObject.CompareTag("EN"))
					gameObject.tag = "Untagged";
			}
		}
	}

	public void SetCamOption()
	{
		DemoRPGMovement.instance.camDist = camDist;
		DemoRPGMovement.instance.camOffset = camOffset;
		DemoRPGMovement.instance.OnCamPlayerTarget ();
	}

	GameObject[] FindTeam()
	{
		return GameObject.FindGameObjectsWithTag ("TE");
	}
}
