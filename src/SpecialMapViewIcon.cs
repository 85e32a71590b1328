/*
 * Runs the event-map panel: it picks which event battle to offer from the current UTC hour and
 * shows that battle's name. OnEventGo counts the join and loads that battle's scene. Awake starts
 * the panel closed and reads the zombie flag. Update chooses the state once while it is None and
 * from then on only shows the go button. OnOpenButton slides the panel in and out.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;

public class SpecialMapViewIcon : MonoBehaviour
{
	public enum SpecialMapState
	{
		None,
		Eater,
		Zombie,
		Champions
	}
	public GameObject openSprite;

	public GameObject closeSprite;

	public TweenPosition tp;

	public UILabel eventLabel;

	public GameObject goBtn;

	public GameObject dontGoBtn;

	/// <summary>
	/// Stays None until the first Update sets it, and nothing here sets it back to None.
	/// </summary>
	SpecialMapState sms;

	SeverTimeCheck stc;

	System.DateTime dateTime;

	bool isOpen;

	ObscuredInt isZombieOpen = 0;
	int hour;
	void Awake ()
	{
		eventLabel.text = "Event map is closed";
		goBtn.SetActive (false);
		dontGoBtn.SetActive (true);
		stc = GetComponent<SeverTimeCheck> ();
		isZombieOpen = ObscuredPrefs.GetInt ("IS_ZOMBIE_OPEN");
		hour = System.DateTime.UtcNow.Hour;
	}

	void Start ()
	{
		// When IS_EVENT_OPEN is 1, the whole panel is hidden and the delayed hour refresh never
		// starts.
		if (ObscuredPrefs.GetInt ("IS_EVENT_OPEN") == 1) {
			gameObject.SetActive (false);
		} else {
			StartCoroutine (DelayStart ());	
		}
	}
	IEnumerator DelayStart ()
	{
		yield return new WaitForSeconds (3);
		hour = System.DateTime.UtcNow.Hour;
	}

	void Update ()
	{
		if (sms == SpecialMapState.None) {
			// With the zombie flag set, the hour cycles in threes: hour % 3 of 0 gives Zombie, 1
			// gives Champions and 2 gives Group. For hour 14, 14 % 3 = 2, so the label reads Group
			// Battle.
			if (isZombieOpen > 0) {
				if (hour == 0 || hour == 3 || hour == 6 || hour == 9 || hour == 12 || hour == 15 || hour == 18 || hour == 21) {
					sms = SpecialMapState.Zombie;
					eventLabel.text = "Zombie Battle";
				} else if (hour == 1 || hour == 4 || hour == 7 || hour == 10 || hour == 13 || hour == 16 || hour == 19 || hour == 22) {
					sms = SpecialMapState.Champions;
					eventLabel.text = "Champions Battle";
				} else {
					sms = SpecialMapState.Eater;
					eventLabel.text = "Group Battle";
				}
			} else {
				// Without the zombie flag, odd hours give Champions and even hours give Group.
				if (hour == 1 || hour == 3 || hour == 5 || hour == 7 || hour == 9 || hour == 11 || hour == 13 || hour == 15 || hour == 17 || hour == 19 || hour == 21 || hour == 23) {
					sms = SpecialMapState.Champions;
					eventLabel.text = "Champions Battle";
				} else {
					sms = SpecialMapState.Eater;
					eventLabel.text = "Group Battle";
				}			
			}
			
		} else {
			goBtn.SetActive (true);
		}
	}

	public void OnOpenButton ()
	{
		isOpen = !isOpen;

		if (isOpen) {
			tp.PlayReverse ();
			openSprite.SetActive (false);
			closeSprite.SetActive (true);
		} else {
			tp.Play ();
			openSprite.SetActive (true);
			closeSprite.SetActive (false);		
		}

	}

	public void OnEventGo (){	
		if (sms == SpecialMapState.Eater) {			
			int i = ObscuredPrefs.GetInt ("EventJoin" + GameManager.instans.slot) + 1;
			// The join counter stops at 500: a stored 500 gives i = 501, so nothing is written.
			if (i < 501) {
				ObscuredPrefs.SetInt ("EventJoin" + GameManager.instans.slot, i);
			}
			ObscuredPrefs.SetInt ("MapSelectIndex" + GameManager.instans.slot, 12);
			PhotonNetwork.Disconnect ();
			AdManager.instance.OffAd ();
			Application.LoadLevel ("Map_EthnicConfrontation");
		} else if (sms == SpecialMapState.Zombie) {
			int i = ObscuredPrefs.GetInt ("EventJoin" + GameManager.instans.slot) + 1;
			if (i < 501) {
				ObscuredPrefs.SetInt ("EventJoin" + GameManager.instans.slot, i);
			}			
			ObscuredPrefs.SetInt ("MapSelectIndex" + GameManager.instans.slot, 13);
			PhotonNetwork.Disconnect ();
			AdManager.instance.OffAd ();
			Application.LoadLevel ("Map_ZombieBattle");
		} else if (sms == SpecialMapState.Champions) {
			int i = ObscuredPrefs.GetInt ("EventJoin" + GameManager.instans.slot) + 1;
			if (i < 501) {
				ObscuredPrefs.SetInt ("EventJoin" + GameManager.instans.slot, i);
			}
			ObscuredPrefs.SetInt ("MapSelectIndex" + GameManager.instans.slot, 14);
			PhotonNetwork.Disconnect ();
			AdManager.instance.OffAd ();
			Application.LoadLevel ("Map_ChampionsBattle");
		}
	}
}
