/*
 * Shows the current save slot's point balance, spawns a display model chosen from the slot's
 * animal code and sex, and fills the price labels from IAPManager. Awake reads the slot and its
 * balance from ObscuredPrefs. Start waits half a second, then loads the model and the prices.
 * SetPoint adds a fixed amount for each purchase index, saves it under the slot's "Point" key and
 * refreshes the label. The OnPoint handlers only forward to IAPManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class PointShopManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so code that reaches it after this object is
	/// destroyed gets null.
	/// </summary>
	public static PointShopManager	instance;
	/// <summary>
	/// Cached balance for the current slot. SetPoint reloads it from prefs before adding, so the
	/// stored value takes precedence over this cache.
	/// </summary>
	private ObscuredLong			point;
    private ObscuredInt             slot			= 0;
	private ObscuredInt				animCode		= 0;
	
	/// <summary>
	/// Counts SetPoint calls during this object's life. It is never saved, so it starts again at
	/// zero each time the object is created.
	/// </summary>
	private ObscuredInt				tempHeckPoint	= 0;
	
	public UILabel[]				priceLabels;
	public UILabel					pointLabel;
	
    public Transform				instanPos;
	public string					tempStr;
	
	void Awake()
	{
		instance = this;
		pointLabel.text = "0";
		// Every per-slot key is formed by appending the slot number; for slot 2 this reads
		// "Point2".
		slot = ObscuredPrefs.GetInt("Slot");
		point = ObscuredPrefs.GetLong("Point" + slot);
		SetPointLabel();
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		// Slot is read again after the delay, so a change to "Slot" made in the meantime is picked
		// up.
		slot		= ObscuredPrefs.GetInt("Slot");
        animCode	= ObscuredPrefs.GetInt("AnimalCode" + slot);
		
		int sex = ObscuredPrefs.GetInt("PlayerSex" + slot);
		// Codes below 20 choose from the first group and 20 or more from the second. Only codes 1,
		// 7, 10 and 21 look at sex, where 0 gives the _M model and any other value the _W one. An
		// unmatched code leaves tempStr with whatever value it already holds.
		if(animCode < 20)
		{
			if(animCode == 0)
			{
				tempStr = "Rhino";
			}
			else if(animCode == 1)
			{
				if(sex == 0)
				{
					tempStr = "Moose_M";
				}
				else
				{
					tempStr = "Moose_W";
				}
			}
			else if(animCode == 2)
			{
				tempStr = "Gorilla";
			}
			else if(animCode == 3)
			{
				tempStr = "Elephant";
			}
			else if(animCode == 4)
			{
				tempStr = "Buffalo";
			}
			else if(animCode == 5)
			{
				tempStr = "Giraffe";
			}
			else if(animCode == 6)
			{
				tempStr = "Camel";
			}
			
			else if(animCode == 7)
			{
				if(sex == 0)
				{
					tempStr = "Deer_M";
				}
				else
				{
					tempStr = "Deer_W";
				}
			}
			else if(animCode == 8)
			{
				tempStr = "Zebra";
			}
			else if(animCode == 9)
			{
				tempStr = "Gazelle";
			}
			else if(animCode == 10)
			{
				if(sex == 0)
				{
					tempStr = "Boar_M";
				}
				else
				{
					tempStr = "Boar_W";
				}
			}
			else if(animCode == 11)
			{
				tempStr = "Hippo";
			}
		}
		else
		{
			if(animCode == 20)
			{
				tempStr = "Bear";
			}
			else if(animCode == 21)
			{
				if(sex == 0)
				{
					tempStr = "Lion_M";
				}
				else
				{
					tempStr = "Lion_W";
				}
			}
			else if(animCode == 22)
			{
				tempStr = "Cheetah";
			}
			else if(animCode == 23)
			{
				tempStr = "Tiger";
			}
			else if(animCode == 24)
			{
				tempStr = "Fox";
			}
			else if(animCode == 25)
			{
				tempStr = "Wolf";
			}
			else if(animCode == 26)
			{
				tempStr = "Hyena";
			}
			else if(animCode == 27)
			{
				tempStr = "Crocodile";
			}
		}
		
		// Codes 99 and 100 fall through the else branch without a match and are set here instead.
		if(animCode == 99)
		{
			tempStr = "Zombie_A";
		}
		else if(animCode == 100)
		{
			tempStr = "Zombie_B";
		}
		
		Instantiate(Resources.Load("PointShopAnimals/" + tempStr) , instanPos.position , Quaternion.identity);
		
		// OnSetPrice runs before the copy. Index a of IAPManager's priceLabels fills label a, so
		// that array must be at least as long as this one.
		IAPManager.instance.OnSetPrice();
		for(int a = 0; a < priceLabels.Length; a++)
		{
			priceLabels[a].text = IAPManager.instance.priceLabels[a];
		}
	}
	
	public void OnBack()
	{
		// Copies the slot's "MapIndex" value into its "MapSelectIndex" key, then disconnects from
		// Photon and loads the SceneChanger scene.
		ObscuredPrefs.SetInt("MapSelectIndex" + ObscuredPrefs.GetInt("Slot"), ObscuredPrefs.GetInt("MapIndex" + ObscuredPrefs.GetInt("Slot")));
        PhotonNetwork.Disconnect();
        Application.LoadLevel("SceneChanger");
	}
	
	private void SetPointLabel()
	{
		pointLabel.text = point.ToString();
	}
	
	/// <summary>
	/// For example, index 2 adds 90400, so a stored balance of 10000 becomes 100400 and is saved
	/// back under "Point" plus the slot. Index 6 also sets "wingE" plus the slot to 1. Any other
	/// index adds 0 but still counts toward tempHeckPoint.
	/// </summary>
	public void SetPoint(int index)
	{
		point = ObscuredPrefs.GetLong("Point" + slot);
		int tempInt = 0;
		
		if(index == 0)
		{
			tempInt = 20000;
		}
		else if(index == 1)
		{
			tempInt = 42000;
		}
		else if(index == 2)
		{
			tempInt = 90400;
		}
		else if(index == 3)
		{
			tempInt = 189000;
		}
		else if(index == 4)
		{
			tempInt = 347500;
		}
		else if(index == 5)
		{
			tempInt = 825000;
		}
		else if(index == 6)
		{
			tempInt = 1870000;
			ObscuredPrefs.SetInt("wingE" + slot, 1);
		}
		
		tempHeckPoint += 1;
		
		point += tempInt;
		ObscuredPrefs.SetLong("Point" + slot, point);
		SetPointLabel();
		
		// From the tenth SetPoint call in one object's life onward, "Heck" is set to 1. This key
		// has no slot suffix, so it is shared by all slots.
		if(tempHeckPoint >= 10)
		{
			ObscuredPrefs.SetInt("Heck", 1);
		}
	}
	
	/// <summary>
	/// The seven OnPoint handlers only call the matching IAPManager method. Points are credited in
	/// SetPoint, not here.
	/// </summary>
	void OnPoint1()
	{
		IAPManager.instance.OnPoint1();	
	}
	void OnPoint2()
	{
		IAPManager.instance.OnPoint2();	
	}
	void OnPoint3()
	{
		IAPManager.instance.OnPoint3();	
	}
	void OnPoint4()
	{
		IAPManager.instance.OnPoint4();	
	}
	void OnPoint5()
	{
		IAPManager.instance.OnPoint5();	
	}
	void OnPoint6()
	{
		IAPManager.instance.OnPoint6();	
	}
	void OnPoint7()
	{
		IAPManager.instance.OnPoint7();	
	}
	
}
