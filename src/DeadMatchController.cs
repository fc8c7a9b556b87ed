/*
 * Runs the flow of a local two-player match scene: which panel is shown, pausing and resuming, the
 * target score, the results and the coin payout. Each panel flag is a property over either a
 * GameObject's active state or an Animator's "IsOpen" bool, so reading a flag reports the panel's
 * state and writing it shows or hides the panel. Awake freezes time with timeScale 0 and
 * GamePaused true. OkBtnClick starts play. Escape in Update and the pause buttons switch between
 * the in-game panel and the pause panel, and MatchFinishes pays coins and opens the finish panel.
 * The camera scripts read GamePaused through Instance, and each path here that changes
 * Time.timeScale sets GamePaused to match.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngineInternal;
using UnityEngine.EventSystems;
using SmartLocalization;

public class DeadMatchController : MonoBehaviour
{
    /// <summary>
    /// Cached scene controller; Instance fills it on demand.
    /// </summary>
    private static DeadMatchController instance;
    public Options options;


    public GameObject startPanel;
    public GameObject sptPanel;
    public Animator instructionPanel;
    public Animator pauseScreenAnimator;
    public Animator finishScreenAnimator;
    public GameObject pausePanel;

    public InputField scoreInputField;
    public GameObject sameSide;
    public GameObject oppositeSide;

    public Text localPlayerScore;
    public Text otherPlayerScore;

    public Text localCoinText;
    public Text otherCoinText;
    public Text localFinishText;
    public Text otherFinishText;
    public CanvasGroup rewardAdBtn;
    public CanvasGroup faceBtn;
    public CanvasGroup twitterBtn;

    public GameObject localPlayerCamera;
    public GameObject otherPlayerCamera;

    public Text opponentVsScore;
    public Text localVsScore;
    public Image opponentVsCup;
    public Image localVsCup;

    /// <summary>
    /// Match tallies kept as ObscuredInt values. finishScore is the target score taken from
    /// scoreInputField, and OkBtnClick raises it to at least 3.
    /// </summary>
    public ObscuredInt localScore = 0;
    public ObscuredInt otherScore = 0;
    public ObscuredInt localCoin = 0;
    public ObscuredInt totalLocalCoin = 0;
    public ObscuredInt otherCoin = 0;
    public ObscuredInt finishScore;

    private bool gamePaused;
    /// <summary>
    /// True means both players share one camera (same side). False keeps a camera per player, each
    /// switched on during its owner's turn. The two side buttons set it, and OkBtnClick and the
    /// local camera read it.
    /// </summary>
    public bool oneCamera = true;

    /// <summary>
    /// Returns the cached controller. It runs FindObjectOfType on first use, or once Unity's null
    /// check reports the cached object destroyed, and it still returns null when the scene has no
    /// controller.
    /// </summary>
    public static DeadMatchController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DeadMatchController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Pause flag that both cameras check every frame. Setting it does not touch Time.timeScale, so
    /// every caller sets both.
    /// </summary>
    public bool GamePaused
    {
        set
        {
            gamePaused = value;
        }
        get
        {
            return gamePaused;
        }
    }

    public bool IsStartPanel
    {
        get
        {
            return startPanel.activeSelf;
        }
        set
        {
            startPanel.SetActive(value);
        }
    }

    public bool IsSptPanel
    {
        get
        {
            return sptPanel.activeSelf;
        }
        set
        {
            sptPanel.SetActive(value);
        }
    }

    /// <summary>
    /// Pause, finish and instruction flags use the Animator's IsOpen parameter. The getter returns
    /// that parameter, not whether the panel's GameObject is active.
    /// </summary>
    public bool IsPausePanel
    {
        get
        {
            return pauseScreenAnimator.GetBool("IsOpen");
        }
        set
        {
            pauseScreenAnimator.SetBool("IsOpen", value);
        }
    }

    public bool IsFinishPanel
    {
        get
        {
            return finishScreenAnimator.GetBool("IsOpen");
        }
        set
        {
            finishScreenAnimator.SetBool("IsOpen", value);
        }
    }

    public bool IsInstructionPanel
    {
        get
        {
            return instructionPanel.GetBool("IsOpen");
        }
        set
        {
            instructionPanel.SetBool("IsOpen", value);
        }
    }

    /// <summary>
    /// Applies the saved language. On a first visit (stored flag 0 or missing) it shows the
    /// instruction panel, otherwise the start panel. It then focuses the score field and freezes
    /// time until OkBtnClick.
    /// </summary>
    void Awake()
    {
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.ChangeLanguage(LanguageHandle.Instance.languageList[UserSessionScript.Instance.language].name);

        int seenBefore = PlayerPrefs.GetInt("SeenInstSetBefore");
        if (seenBefore == 0)
        {
            // The instruction object is switched on so its Animator can run when IsOpen is set
            // just after.
            instructionPanel.gameObject.SetActive(true);
            IsInstructionPanel = true;
            IsStartPanel = false;
        }
        else
        {
            IsStartPanel = true;
        }

        EventSystem.current.SetSelectedGameObject(scoreInputField.gameObject);
        Time.timeScale = 0;
        GamePaused = true;
    }

    /// <summary>
    /// Escape works as a back key, handled by the first matching case: an open in-house ad, the
    /// start or instruction panel, the finish panel, the in-game panel (pauses), the pause panel
    /// (resumes), and any other state, which closes options and reopens the pause panel.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (InHouseAds.Instance.gameObject.activeSelf)
            {
                InHouseAds.Instance.CloseBtnClick();
            }
            else if (IsStartPanel || IsInstructionPanel)
            {
                StartBackBtnClick();
            }
            else if (IsFinishPanel)
            {
                MainMenuBtnClick();
                // The finish panel left the game frozen, so time is restored here after
                // MainMenuBtnClick starts loading the menu.
                Time.timeScale = 1;
                GamePaused = false;
            }
            else if (IsSptPanel)
            {
                // Same steps as PauseBtnClick.
                IsSptPanel = false;

                pausePanel.SetActive(true);
                pauseScreenAnimator.gameObject.SetActive(true);
                IsPausePanel = true;

                AdManager.Instance.ShowBanner();
                FeedBackManager.Instance.MuteAudio(true);
                Time.timeScale = 0;
                GamePaused = true;
            }
            else if (IsPausePanel)
            {
                // Same steps as ContinueBtnClick.
                IsSptPanel = true;

                pausePanel.SetActive(false);
                IsPausePanel = false;
                AdManager.Instance.HideBanner();
                FeedBackManager.Instance.MuteAudio(false);
                Time.timeScale = 1;
                GamePaused = false;
            }
            else
            {
                options.IsOptios = false;
                pauseScreenAnimator.gameObject.SetActive(true);
                IsPausePanel = true;
            }
        }

        // While the finish panel is open, the reward button is re-evaluated every frame. It is
        // visible and clickable when a rewarded ad is ready and unityAdsCounter is 0, and hidden
        // otherwise.
        if (IsFinishPanel)
        {
            if (UnityAdsManager.Instance.IsRewardAdReady() && UserSessionScript.Instance.unityAdsCounter == 0)
            {
                rewardAdBtn.alpha = 1;
                rewardAdBtn.interactable = rewardAdBtn.blocksRaycasts = true;
            }
            else
            {
                rewardAdBtn.alpha = 0;
                rewardAdBtn.interactable = rewardAdBtn.blocksRaycasts = false;
            }

            // After a Twitter share the button is dimmed to half alpha and made unclickable.
            // Nothing in this class turns it back on.
            if (SocialManager.Instance.twitterShared)
            {
                twitterBtn.interactable = twitterBtn.blocksRaycasts = false;
                twitterBtn.alpha = 0.5f;
            }
        }
    }

    /// <summary>
    /// Starts the match: unfreezes time, writes the current scores and coins to the HUD and fixes
    /// the target score. Text that fails to parse gives 0, and anything below 3 becomes 3. For
    /// example, "abc" becomes 0 and then 3, "1" becomes 3, and "10" stays 10. An empty field keeps
    /// the previous finishScore before the clamp.
    /// </summary>
    public void OkBtnClick()
    {
        Time.timeScale = 1;
        GamePaused = false;

        localPlayerScore.text = localScore.ToString();
        otherPlayerScore.text = otherScore.ToString();

        localCoinText.text = localCoin.ToString();
        otherCoinText.text = otherCoin.ToString();

        if (!string.IsNullOrEmpty(scoreInputField.text))
        {
            finishScore = int.TryParse(scoreInputField.text, out int score) ? score : 0;
        }
        if (finishScore < 3)
        {
            finishScore = 3;
        }
        IsStartPanel = false;
        IsSptPanel = true;

        // In same-side mode the other player's finish text has its rotation reset to zero.
        // SendMessage then calls DeadMatchOtherCameraT.DestroySelf, which removes the second
        // camera.
        if (oneCamera)
        {
            otherFinishText.rectTransform.eulerAngles = new Vector3(0, 0, 0);
            otherPlayerCamera.SendMessage("DestroySelf");
        }
    }

    /// <summary>
    /// Stores the seen flag so the next Awake opens the start panel directly. It then switches to
    /// the start panel with the score field focused, and time stays frozen.
    /// </summary>
    public void InstructionPanelOkBtn()
    {
        PlayerPrefs.SetInt("SeenInstSetBefore", 1);

        IsInstructionPanel = false;
        IsStartPanel = true;
        EventSystem.current.SetSelectedGameObject(scoreInputField.gameObject);

    }
    /// <summary>
    /// Runs when score entry ends. An entry that fails to parse, or parses below 3, is replaced in
    /// the field by "3". finishScore keeps the parsed value here, and OkBtnClick applies the clamp.
    /// </summary>
    public void ScoreFieldEnd()
    {
        if (!string.IsNullOrEmpty(scoreInputField.text))
        {
            finishScore = int.TryParse(scoreInputField.text, out int score) ? score : 0;
        }

        if (finishScore < 3)
        {
            scoreInputField.text = "3";
        }
    }

    /// <summary>
    /// Chooses same-side mode. Each option's Outline marks the current choice, and checking its
    /// state first makes a repeat click do nothing. OppositeSideBtnClick is the mirror.
    /// </summary>
    public void SameSideBtnClick()
    {
        Outline sameSideOutline = sameSide.GetComponent<Outline>();
        Outline oppOutline = oppositeSide.GetComponent<Outline>();
        if (!sameSideOutline.enabled)
        {
            oneCamera = true;
            sameSideOutline.enabled = true;
            oppOutline.enabled = false;
        }
    }

    public void OppositeSideBtnClick()
    {
        Outline sameSideOutline = sameSide.GetComponent<Outline>();
        Outline oppOutline = oppositeSide.GetComponent<Outline>();
        if (!oppOutline.enabled)
        {
            oneCamera = false;
            sameSideOutline.enabled = false;
            oppOutline.enabled = true;
        }
    }

    /// <summary>
    /// Swaps the in-game panel for the pause panel, shows the banner, mutes audio and freezes time.
    /// ContinueBtnClick undoes each of these steps.
    /// </summary>
    public void PauseBtnClick()
    {
        pausePanel.SetActive(true);
        pauseScreenAnimator.gameObject.SetActive(true);
        IsPausePanel = true;
        IsSptPanel = false;

        AdManager.Instance.ShowBanner();
        FeedBackManager.Instance.MuteAudio(true);
        Time.timeScale = 0;
        GamePaused = true;
    }

    public void ContinueBtnClick()
    {
        IsSptPanel = true;
        IsPausePanel = false;
        pausePanel.SetActive(false);
        AdManager.Instance.HideBanner();
        FeedBackManager.Instance.MuteAudio(false);

        Time.timeScale = 1;
        GamePaused = false;
    }

    /// <summary>
    /// Counts main-menu exits. If ads are not removed and the count equals
    /// ProjectConsts.interstitialMainMenu, both interstitial counters reset and an ad is chosen.
    /// After its increment, intersInHouseCounter values 1, 4, 7 and so on show the in-house ad when
    /// the system language is Turkish. Other values or languages request an interstitial.
    /// </summary>
    public void MainMenuBtnClick()
    {
        UserSessionScript user = UserSessionScript.Instance;

        user.intersMainMenuCounter++;
        if (user.removeAds == 0 && user.intersMainMenuCounter == ProjectConsts.interstitialMainMenu)
        {
            user.intersMainMenuCounter = user.intersPlayAgainCounter = 0;
            user.intersInHouseCounter++;
            if (user.intersInHouseCounter % 3 == 1 && Application.systemLanguage == SystemLanguage.Turkish)
            {
                InHouseAds.Instance.ShowAd();
            }
            else
            {
                AdManager.Instance.RequestInterstitial();
            }
        }
        LoadingScreen.Instance.Load("MainMenu");
    }

    /// <summary>
    /// Same ad logic as MainMenuBtnClick, but it uses intersPlayAgainCounter and
    /// ProjectConsts.interstitialPlayAgain, then reloads the match scene. Both counters reset
    /// together, so an ad from either button restarts both countdowns.
    /// </summary>
    public void PlayAgainBtnClick()
    {
        AdManager.Instance.HideBanner();
        UserSessionScript user = UserSessionScript.Instance;

        user.intersPlayAgainCounter++;
        if (user.removeAds == 0 && user.intersPlayAgainCounter == ProjectConsts.interstitialPlayAgain)
        {
            user.intersMainMenuCounter = user.intersPlayAgainCounter = 0;
            user.intersInHouseCounter++;
            if (user.intersInHouseCounter % 3 == 1 && Application.systemLanguage == SystemLanguage.Turkish)
            {
                InHouseAds.Instance.ShowAd();
            }
            else
            {
                AdManager.Instance.RequestInterstitial();
            }
        }

        LoadingScreen.Instance.Load("LocalMultiplayer");
    }

    /// <summary>
    /// Opens options in place of the pause panel. OptionsBackBtnClick, or the last Escape case in
    /// Update, brings the pause panel back.
    /// </summary>
    public void OptionsBtnClick()
    {
        options.gameObject.SetActive(true);
        options.IsOptios = true;
        IsPausePanel = false;
    }

    public void OptionsBackBtnClick()
    {
        pauseScreenAnimator.gameObject.SetActive(true);
        IsPausePanel = true;
    }

    public void ShareWithFacebook()
    {
        SocialManager.Instance.FacebookUpdateStory();
    }

    public void ShareWithTwitter()
    {
        SocialManager.Instance.TwitterUpdateStatus();
    }

    /// <summary>
    /// Leaves for the main menu. Escape on the start or instruction panel also lands here.
    /// </summary>
    public void StartBackBtnClick()
    {
        LoadingScreen.Instance.Load("MainMenu");
        AdManager.Instance.ShowBanner();
    }

    /// <summary>
    /// Press highlight paired with PointerUp. The passed object must carry an Outline component.
    /// </summary>
    public void PointerDown(GameObject obj)
    {
        obj.GetComponent<Outline>().enabled = true;
    }

    public void PointerUp(GameObject obj)
    {
        obj.GetComponent<Outline>().enabled = false;
    }

    /// <summary>
    /// Puts time back to normal when the controller is disabled, so leaving from a frozen panel
    /// does not keep timeScale at 0.
    /// </summary>
    void OnDisable()
    {
        Time.timeScale = 1;
        GamePaused = false;
    }

    /// <summary>
    /// Ends the match: shows both scores and the win or lose texts, pays coins, saves the total and
    /// opens the finish panel with time frozen. Both coin amounts double when the saved mode is
    /// "NightTime". With matchWinCoin 10 and totalLocalCoin 4, a night win adds 20 + 8 = 28, a day
    /// win adds 14 and a day loss adds 4.
    /// </summary>
    void MatchFinishes(bool localPlayerWins)
    {
        opponentVsScore.text = otherScore.ToString();
        localVsScore.text = localScore.ToString();
        string dayNight = ObscuredPrefs.GetString("CurrentDayNightMode");

        if (localPlayerWins)
        {
            localFinishText.text = LanguageManager.Instance.GetTextValue("YouWin");
            otherFinishText.text = LanguageManager.Instance.GetTextValue("YouLost");
            if (dayNight.Equals("NightTime"))
            {
                UserSessionScript.Instance.coin += ProjectConsts.matchWinCoin * 2;
            }
            else
            {
                UserSessionScript.Instance.coin += ProjectConsts.matchWinCoin;
            }

            localVsCup.gameObject.SetActive(true);
        }
        else
        {
            localFinishText.text = LanguageManager.Instance.GetTextValue("YouLost");
            otherFinishText.text = LanguageManager.Instance.GetTextValue("YouWin");
            opponentVsCup.gameObject.SetActive(true);
        }

        // unityAdsCounter drops by one per finished match and stops at 0. At 0, Update can show
        // the reward button again.
        if (UserSessionScript.Instance.unityAdsCounter != 0)
        {
            UserSessionScript.Instance.unityAdsCounter--;
        }


        if (dayNight.Equals("NightTime"))
        {
            UserSessionScript.Instance.coin += totalLocalCoin * 2;
        }
        else
        {
            UserSessionScript.Instance.coin += totalLocalCoin;
        }

        // Saved after both rewards are added, so the stored total matches the session coin value.
        ObscuredPrefs.SetInt("Coin", UserSessionScript.Instance.coin);

        finishScreenAnimator.gameObject.SetActive(true);
        IsFinishPanel = true;
        IsSptPanel = false;

        AdManager.Instance.ShowBanner();
        FeedBackManager.Instance.MuteAudio(true);
        Time.timeScale = 0;
        GamePaused = true;
    }

    /// <summary>
    /// Reward button hook; the zone string is passed unchanged to UnityAdsManager.
    /// </summary>
    public void ShowRewardAd(string zone)
    {
        UnityAdsManager.Instance.ShowAd(zone);
    }
}
