/*
 * Runs at startup. On platforms other than Android, iPhone and the macOS editor it quits;
 * otherwise it downloads a server info XML file. From its FORCE_ONLINE elements it reads a maximum
 * stat point total and compares it with the current slot's stats as scored by StatFormula, setting
 * the Heck preference when the stats exceed it. It also stores the IS_EVENT_OPEN value. It then
 * starts SceneChanger.DelayStart on both the success path and the error path. SceneChanger and
 * StatFormula are expected on the same object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

public class HackCheck : MonoBehaviour
{
	public bool end_flag;

	public long severPoint;

	public bool Popup_Server_flag;
	
	public GameObject openObj;
	
	SceneChanger sceneChanger;
	StatFormula statFormula;
	
	void Awake()
	{
		sceneChanger = (SceneChanger)this.GetComponent(typeof(SceneChanger));
		statFormula = (StatFormula)this.GetComponent(typeof(StatFormula));
	}
	
	void Start()
	{
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXEditor)
		{
			Application.Quit();
			return;
		}
		
		StartLoad();
	}
	
	public void StartLoad()
	{
		// Started by name, so StopCoroutine can stop it with the same string.
		StartCoroutine("StartLoadXML");
	}
	
	IEnumerator StartLoadXML()
	{	
		string url = "http://www.serverinfo.example/Wild_Animals_Online/Wild_Animals_Online_ServerInfo.xml";

		WWW www = new WWW(url);

		yield return www;
		
		if(www.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument ();
			// With no resolver, LoadXml doesn't fetch external DTDs or entities.
			xmlDoc.XmlResolver = null;
			
			string remote_xml = www.text.Trim();
			
			try
			{
				// A parse failure is only logged. The empty document then yields no nodes, and the
				// scene flow still continues.
				xmlDoc.LoadXml (remote_xml);
			}
			catch(Exception ex)
			{Debug.Log("StartLoadXML Error: " + ex);}
			
			XmlNodeList nodes = xmlDoc.GetElementsByTagName("FORCE_ONLINE");
		
			foreach (XmlNode node in nodes)
			{
		        XmlNodeList nodeValues = node.ChildNodes;
		
		        foreach (XmlNode inner in nodeValues)
				{
					if(inner.Name == "HACK_FREE_MAX_POINT")
					{
						severPoint = long.Parse(inner.InnerText);
						
						#region
						
						int myslots = ObscuredPrefs.GetInt("Slot");
						int myDamage = ObscuredPrefs.GetInt("Stat_Damege" + myslots);
						int mySkillDamage = ObscuredPrefs.GetInt("Stat_SkillDamege" + myslots);
						int myDefense = ObscuredPrefs.GetInt("Stat_Defance" + myslots);
						int mySpeed = ObscuredPrefs.GetInt("Stat_Speed" + myslots);
						int myHp = ObscuredPrefs.GetInt("Stat_Hp" + myslots);
						
						// Each stat is scored with its index 0 to 4 (damage, defense, speed, HP,
						// skill damage), and the sum is compared with the server limit.
						long tempPoint = 0;
						tempPoint += statFormula.GetHackCheck(myDamage,0);
						tempPoint += statFormula.GetHackCheck(myDefense,1);
						tempPoint += statFormula.GetHackCheck(mySpeed,2);
						tempPoint += statFormula.GetHackCheck(myHp,3);
						tempPoint += statFormula.GetHackCheck(mySkillDamage,4);
						
						// This only raises the flag. Stats at or under the limit leave any earlier
						// Heck value as it was.
						if(severPoint < tempPoint)
						{
							ObscuredPrefs.SetInt("Heck",1);
						}

						#endregion
					}
					else if(inner.Name == "IS_EVENT_OPEN")
					{
						// Convert.ToInt16 limits the value to the short range.
						int openIs = Convert.ToInt16(inner.InnerText);
						Debug.Log("IS_IOS_IN: " + openIs);
						ObscuredPrefs.SetInt("IS_EVENT_OPEN",openIs);
					}
		        }
		    }
			
		}
		else
		{
			Debug.Log("ERROR: "+ www.error);
		}
		
		// Runs after both the success branch and the error branch, so startup continues without
		// the server data.
		sceneChanger.StartCoroutine(sceneChanger.DelayStart());
	}
}
