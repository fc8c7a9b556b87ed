/*
 * Keeps one persistent AdManager that loads a top banner and an interstitial ad. Instance creates
 * the object on first use, and Awake keeps it alive across scene loads. An interstitial shows
 * itself as soon as it loads and is destroyed when it closes. ShowBanner shows an existing banner,
 * or requests a new one only while UserSessionScript's removeAds is 0. A banner that fails to load
 * is destroyed and nulled, so the next ShowBanner call requests a fresh one.
 */
using GooglePlayGames;
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdManager : MonoBehaviour {
	
	public BannerView banner;

    public InterstitialAd interstitial;
		
	string bannerId = "ca-app-pub-0000000000000000/0000000000";
	string interstitialId = "ca-app-pub-0000000000000000/0000000000";

    private static AdManager instance;
    public static AdManager Instance
    {
        get
        {
            if (instance == null)
            {
                // The object is built here, so callers never need an AdManager placed in a scene;
                // AddComponent runs Awake, which marks it DontDestroyOnLoad.
                GameObject go = new GameObject();
                go.name = "AdManager";

                instance = go.AddComponent<AdManager>();
            }
            return instance;
        }
    }

	void Awake ()
	{
        DontDestroyOnLoad(gameObject);
    }

	public void RequestBanner ()
	{
		// Destroying the old banner first keeps at most one banner alive when RequestBanner runs
		// again.
		if (banner != null) {
			DestroyBanner ();
		}
			
		banner = new BannerView (bannerId, AdSize.Banner, AdPosition.Top);

		// Called when an ad request failed to load.
		banner.AdFailedToLoad += BannerFailedToLoad;
		AdRequest request = new AdRequest.Builder ().Build ();

		banner.LoadAd (request);
	}
		
	public void RequestInterstitial ()
	{
        interstitial = new InterstitialAd(interstitialId);

        // Called when an ad is loaded.
        interstitial.AdLoaded += this.HandleAdLoaded;
        // Called when the ad is closed.
        interstitial.AdClosed += this.HandleAdClosed;

        AdRequest request = new AdRequest.Builder().Build();

        interstitial.LoadAd(request);
    }
		
	public void BannerFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		DestroyBanner ();
	}
		
	public void HandleAdLoaded (object sender, EventArgs args)
	{
        if (interstitial != null) {
			ShowInterstitial ();
		}
	}

	public void HandleAdClosed (object sender, EventArgs args)
	{
        DestroyInterstitial ();
	}
		
	public void ShowInterstitial ()
	{
	    interstitial.Show ();
	}
		
	public void ShowBanner ()
	{
		if (banner != null) {
			banner.Show ();
		} else if (banner == null && UserSessionScript.Instance.removeAds == 0) {
			RequestBanner ();
		}
	}

	public void HideBanner ()
	{
		if (banner != null) {
			banner.Hide ();
		}
	}

	public void DestroyInterstitial ()
	{
        interstitial.Destroy ();
	}
		
	public void DestroyBanner ()
	{
		banner.Destroy ();
		// ShowBanner, HideBanner, OnDestroy and the remove-ads purchase test this null to tell
		// whether a banner exists.
		banner = null;
	}

	void OnDestroy ()
	{
		if (banner != null) {
			DestroyBanner ();
		}

		if (interstitial != null) {
			DestroyInterstitial ();
		}
	}
}
