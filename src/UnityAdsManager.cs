/*
 * Initializes Unity Ads with a platform-specific game id. On the first frame an ad is ready, it
 * shows an ad if at least 259200 seconds have passed since the time stored under "SaveLastTime".
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class UnityAdsManager : MonoBehaviour
{
    public static UnityAdsManager instance;

    private string lastTime;
    private DateTime lastDateTime;

    private bool isOn;

    void Awake()
    {
        instance = this;
        
        if (Application.platform == RuntimePlatform.Android)
        {
            // The second argument turns test mode off.
            Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
        }
        else
        {
            Advertisement.Initialize("YOUR_IOS_GAME_ID", false);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        
    }
    void Update()
    {
        // isOn is set only once an ad is ready, so the stored-time check runs once per instance,
        // on the first ready frame.
        if (isOn == false)
        {
            if (Advertisement.IsReady())
            {
                string SaveLastTime = ObscuredPrefs.GetString("SaveLastTime");

                // An empty stored string skips the ad but still sets isOn.
                if (SaveLastTime != string.Empty)
                {
                    lastTime = SaveLastTime;
                    // If the stored string does not parse, DateTime.Parse throws before isOn is
                    // set, so the attempt repeats on later frames.
                    lastDateTime = DateTime.Parse(lastTime);

                    // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds;
                    // 259200 seconds is 72 hours.
                    double passedTime = (DateTime.Now.Ticks - lastDateTime.Ticks) / 10000000.0f;

                    if (passedTime >= 259200)
                    {
                        Advertisement.Show();
                    }

                    Debug.Log(passedTime);
                }
                isOn = true;
            }
        }

    }

}
