/*
 * Initializes Unity Ads once as a persistent singleton, reports whether the reward placement is
 * ready, and shows ads. A show for the reward zone gets a callback: on a finished view it resets
 * the ad counter, opens the earned-coin panel, grants ProjectConsts.videoWatchCoin coins and saves
 * the new balance.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsManager : MonoBehaviour
{
    public string gameID;
    public string rewardZoneID;
    public bool disableTestMode;

    static UnityAdsManager instance;

    public static UnityAdsManager Instance
    {
        get
        {
            return instance;
        }
    }

	private void Awake() {
		// Each Awake overwrites instance, so the most recent one wins; Instance stays null until
		// one has run.
		instance = this;
		DontDestroyOnLoad(gameObject);
		Advertisement.debugLevel = Advertisement.DebugLevel.None;
		// Test mode is used only in a debug build with disableTestMode unchecked; a non-debug
		// build never uses test mode.
		bool testingMode = (Debug.isDebugBuild && !disableTestMode) ? true : false;
		Advertisement.Initialize (gameID, testingMode);
	}

    public bool IsRewardAdReady()
    {   
        if(Advertisement.isInitialized) 
        {
            return Advertisement.IsReady(rewardZoneID);
        }
        return false;
    }

    public void ShowAd(string zone) {
        if (string.IsNullOrEmpty(zone)) {
            zone = null;
        }

        ShowOptions options = new ShowOptions();
        // Only a zone equal to this literal gets the reward callback; any other zone is shown with
        // no result handling.
        if(zone == "REWARD_ZONE_ID") {
            options.resultCallback = HandleShowResultWithReward;
        }

        Advertisement.Show(zone, options);
    }

	private void HandleShowResultWithReward(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
            UserSessionScript.Instance.unityAdsCounter = ProjectConsts.unityAdsReset;
            EarnedCoin earnedcoin = EarnedCoin.Instance;
            earnedcoin.OpenPanel();
			Text coinText = earnedcoin.gameObject.GetComponentInChildren<Text>();
			coinText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("EarnedCoinText").Replace("{1}", ProjectConsts.videoWatchCoin.ToString());
			// Coins are added through the Coin property so OnCoinChanged fires, then saved at once
			// instead of waiting for SetChanges.
			UserSessionScript.Instance.Coin += ProjectConsts.videoWatchCoin;
            
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Coin", UserSessionScript.Instance.coin);
			break;
		case ShowResult.Skipped:
			// ödülü göndermiyoruz
			break;
		case ShowResult.Failed:
			// ödülü göndermiyoruz
			break;
		}
	}
}
