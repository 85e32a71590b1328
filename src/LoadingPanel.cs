/*
 * Shows a loading panel with one of two randomly chosen store promotions, whose go button opens
 * the matching store page.
 */
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
    public GameObject loadingObj;
    public UISprite sprite;
    public int isUrlIndex = 0;
    public GameObject goBtn;
    public void Awake()
    {
        this.loadingObj.SetActive(true);
        // Random.Range with int bounds excludes the max, so num is 0 or 1, each about half the
        // time.
        int num = Random.Range(0, 2);
        goBtn.SetActive(false);
        if (num == 0)
        {
            // Variant 2 uses the sprite name with "2" appended; variant 1 keeps the sprite as set.
            sprite.spriteName = sprite.spriteName + "2";
            isUrlIndex = 2;
            goBtn.SetActive(true);
        }
        else
        {
            isUrlIndex = 1;
            goBtn.SetActive(true);
        }
    }

    public void Start()
    {
        AdManager.instance.OffAd();
    }

    public void OffPanel()
    {
        this.loadingObj.SetActive(false);
    }

    public void OpenUrl()
    {
        if (isUrlIndex == 1)
        {
            // Android opens the store app page; every other platform gets the web store link.
            if (Application.platform == RuntimePlatform.Android)
            {
                GoUrl("market://details?id=com.lanmeVan.DinosOnline");
            }
            else
            {
                GoUrl("https://itunes.apple.com/app/idDINOS_APP_ID");
            }
        }
        else if (isUrlIndex == 2)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                GoUrl("market://details?id=com.lanmeVan.WolfOnline");
            }
            else
            {
                GoUrl("https://itunes.apple.com/app/idWOLF_APP_ID");
            }
        }
    }

    public void GoUrl(string url)
    {
        // The network session is left and the lobby scene requested before the store page is
        // opened.
        PhotonNetwork.Disconnect();
        Application.LoadLevel("LobbyScene");
        Application.OpenURL(url);
    }
}
