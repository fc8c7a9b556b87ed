using UnityEngine;

public class InHouseAds : MonoBehaviour
{
    static InHouseAds instance;

    public static InHouseAds Instance
    {
        get
        {
            return instance;
        }
    }

    // The ad panel registers itself while the scene loads and stays hidden until it is shown,
    // so its active state tells whether the ad is showing. It is shown just before a scene load,
    // so it is kept across loads (as AdManager is) and a later scene's panel gives way to it
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.SetActive(false);
    }

    public void ShowAd()
    {
        gameObject.SetActive(true);
    }

    public void CloseBtnClick()
    {
        gameObject.SetActive(false);
    }
}
