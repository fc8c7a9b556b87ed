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
    // so its active state tells whether the ad is showing
    private void Awake()
    {
        instance = this;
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
