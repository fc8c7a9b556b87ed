using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Placeholder for main UI manager and psedo singleTon
/// </summary>
public class SinglePlayerController : MonoBehaviour
{
    public Options options;
    public GameObject startPanel;
    public GameObject sptPanel;
    public Animator instructionPanel;
    public Animator pauseScreenAnimator;
    public Animator finishScreenAnimator;
    public GameObject pausePanel;
    public InputField scoreInputField;
    public Text localPlayerScore;
    public Text otherPlayerScore;
    public Text coinText;
    public Text localFinishText;
    public CanvasGroup rewardAdBtn;
    public CanvasGroup faceBtn;
    public CanvasGroup twitterBtn;
    public Text opponentVsScore;
    public Text localVsScore;
    public Image opponentVsCup;
    public Image localVsCup;
    public ObscuredInt localScore = 0;
    public ObscuredInt otherScore = 0;
    public ObscuredInt finishScore;
    public ObscuredInt coinCount = 0;


    private static SinglePlayerController instance;

    private bool gamePaused;
                // Pseudo singleton
    public static SinglePlayerController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<SinglePlayerController>();
            return instance;
        }
    }
                // Pause bool which some scripts observe
    public bool GamePaused
    {
        get
        {
            return gamePaused;
        }
        set
        {
            gamePaused = value;
        }
    }
                // Start panel which associated to whose user started the game
    public bool IsStartPanel
    {
        get { return startPanel.activeSelf; }
        set { startPanel.SetActive(value); }
    }
                // Start panel which associated to whose user started the game
    public bool IsSptPanel
    {
        get { return sptPanel.activeSelf; }
        set { sptPanel.SetActive(value); }
    }
                // Pause panel which associated to whose user started the game
    public bool IsPausePanel
    {
        get { return pauseScreenAnimator.GetBool("IsOpen"); }
        set { pauseScreenAnimator.SetBool("IsOpen", value); }
    }
                // Finish panel which associated to whose user started the game
    public bool IsFinishPanel
    {
        get { return finishScreenAnimator.GetBool("IsOpen"); }
        set { finishScreenAnimator.SetBool("IsOpen", value); }
    }
                // Start Instruction panel which associated to whose user started the game
    public bool IsInstructionPanel
    {
        get { return instructionPanel.GetBool("IsOpen"); }
        set { instructionPanel.SetBool("IsOpen", value); }
    }

    private void Awake()
    {
                // LanguageChange changes the language easily because it is language manger of the game
                // It is in usersession list
        LanguageManager lm = LanguageManager.Instance;
        lm.ChangeLanguage(LanguageHandle.Instance.languageList [UserSessionScript.Instance.language].name);
                // If we use first time we need instruction and we need to take that prefs
        int seenBefore = PlayerPrefs.GetInt("SeenInstSetBefore");
        if (seenBefore == 0)
        {
            instructionPanel.gameObject.SetActive(true);
            IsInstructionPanel = true;
            IsStartPanel = false;
                // show instructioan
        }
        else 
            IsStartPanel = true; 
                // In other way we use start panel to set point what if finish point and so on
        IsSptPanel = false;

                // First selected game object is score field to modify point
        EventSystem.current.SetSelectedGameObject (scoreInputField.gameObject);

                // Time scale zero so that game could wait for choices and show instruction
        Time.timeScale = 0;
        GamePaused = true;
    }
    private void Update ()
        {

                // Pause pannels are open for users if game is not ended and backkey is pressed in android platform
            if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // In home menu it is application panels there are chips popu at each game and being able to close it would help user  to progress to the game faster.
                    if (InHouseAds.Instance.gameObject.activeSelf == true)
                        InHouseAds.Instance.CloseBtnClick();
                    // Further buttons are associated with panels
                    else if (IsStartPanel == true || IsInstructionPanel == true)
                        StartBackBtnClick();
                        else if (IsFinishPanel == true)
                        {
                            MainMenuBtnClick();
                            Time.timeScale = 1;
                            GamePaused = false;
                        }
                        else if (IsSptPanel == true)
                            {
                                IsSptPanel = false;
                                pausePanel.SetActive(true);
                                pauseScreenAnimator.gameObject.SetActive(true);
                                IsPausePanel = true;
                                AdManager.Instance.ShowBanner();
                                FeedBackManager.Instance.MuteAudio(true);
                                Time.timeScale = 0;
                                GamePaused = true;
                            }
                            else if (IsPausePanel == true)
                                {
                                    IsSptPanel = true;
                                    pausePanel.SetActive(false);
                                    IsPausePanel = false;
                                    AdManager.Instance.HideBanner();
                                    FeedBackManager.Instance.MuteAudio(false);
                                    Time.timeScale = 1;
                                    GamePaused = false;
                                }
                                else // if game pause as opening in sptPanel
                                {
                                    options.IsOptios = false;
                                    pauseScreenAnimator.gameObject.SetActive(true);
                                    IsPausePanel = true;
                                }    
                }
        if (IsFinishPanel == true)
        {
            // if it is finish panel and user didn't watch reward ad until this moment
            if (UnityAdsManager.Instance.IsRewardAdReady() && UserSessionScript.Instance.unityAdsCounter == 0 )
            {
                rewardAdBtn.alpha = 1;
                rewardAdBtn.interactable = rewardAdBtn.blocksRaycasts = true;
            }
            // if otherwise button is deactive becuase rewarde ad playerd before or not ready yet
            else
            {
                rewardAdBtn.alpha = 0;
                rewardAdBtn.interactable = rewardAdBtn.blocksRaycasts = false;
            }
            // if sharing is finished ones it cannot be shared again
            if (SocialManager.Instance.twitterShared == true)
            {
                twitterBtn.interactable = twitterBtn.blocksRaycasts = false;
                twitterBtn.alpha = 0.5f;
            }
        }
    }
                // Start panel ok btn
    public void OkBtnClick()
    {
                // Time to shoot
        Time.timeScale = 1;
        GamePaused = false;
        localPlayerScore.text = localScore.ToString();
        otherPlayerScore.text = otherScore.ToString();
        coinText.text = coinCount.ToString();
                // Check for the finish score
        if (!string.IsNullOrEmpty(scoreInputField.text))
            finishScore = int.TryParse(scoreInputField.text, out int score) ? score : 0;

                // If ıt is less than 3 number of goal is 3 is the minimum
        if (finishScore < 3)
            finishScore = 3;

                // Start panel is disactivated and spt panel comes
        IsStartPanel = false;
        IsSptPanel = true;
    }
                // Instruction goes otu after ok pressed
    public void InstructionPanelOkBtn()
    {
        PlayerPrefs.SetInt("SeenInstSetBefore", 1);
        IsInstructionPanel = false;
        IsStartPanel = true;
        EventSystem.current.SetSelectedGameObject (scoreInputField.gameObject);
    }
                // When we finished type inside the score field
    public void ScoreFieldEnd()
    {
        if (!string.IsNullOrEmpty(scoreInputField.text))
            finishScore = int.TryParse(scoreInputField.text, out int score) ? score : 0;
        if (finishScore < 3)
            scoreInputField.text = "3";
    }
                // Pause button on spt panel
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
                // Continue button on pause panel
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
                // Main menu button on pause panel
    public void MainMenuBtnClick()
    {
                // This is full version ads control which is settled at the singleton at the usersession class scene after scene
                // Ads show depending on counter and users removeAds state what has been taken by store
        UserSessionScript userSession = UserSessionScript.Instance;
        userSession.intersMainMenuCounter++;
        if (userSession.removeAds == 0)
            if (userSession.intersMainMenuCounter == ProjectConsts.interstitialMainMenu)
            {
                userSession.intersMainMenuCounter = 0;
                userSession.intersPlayAgainCounter = 0;
                // If ıt is Turkish language app ıts promotion time free ads every 3 times
                userSession.intersInHouseCounter++;
                if (userSession.intersInHouseCounter % 3 == 1 && Application.systemLanguage == SystemLanguage.Turkish)
                    InHouseAds.Instance.ShowAd();
                else
                    AdManager.Instance.RequestInterstitial();
            }

                            // Load main menu
        LoadingScreen.Instance.Load ("MainMenu");
    }
                // Play again button on finish panel
    public void PlayAgainBtnClick()
    {
        AdManager.Instance.HideBanner();
                // This is full version ads control which is settled at the singleton at the usersession class scene after scene
                // Ads show depending on counter and users removeAds state what has been taken by store
        UserSessionScript userSession = UserSessionScript.Instance;
        userSession.intersPlayAgainCounter++;
        if (userSession.removeAds == 0)
            if (userSession.intersPlayAgainCounter == ProjectConsts.interstitialPlayAgain)
            {
                userSession.intersMainMenuCounter = 0;
                userSession.intersPlayAgainCounter = 0;
                // If ıt is Turkish language app ıts promotion time free ads every 3 times
                userSession.intersInHouseCounter++;
                if (userSession.intersInHouseCounter % 3 == 1 && Application.systemLanguage == SystemLanguage.Turkish)
                    InHouseAds.Instance.ShowAd();
                else
                    AdManager.Instance.RequestInterstitial();
            }

        LoadingScreen.Instance.Load("SinglePlayer");
    }
                // option button on pause panel
    public void OptionsBtnClick()
    {
        options.gameObject.SetActive(true);
        options.IsOptios = true;
        IsPausePanel = false;
    }
                // back button from options
    public void OptionsBackBtnClick()
    {
        pauseScreenAnimator.gameObject.SetActive(true);
        IsPausePanel = true;
    }
                // To share some statistic by facebook
    public void ShareWithFacebook()
    {
        SocialManager.Instance.FacebookUpdateStory();
    }
                // To share some statistic by twitter
    public void ShareWithTwitter()
    {
        SocialManager.Instance.TwitterUpdateStatus();
    }
                // Start back button if pressed 
    public void StartBackBtnClick()
    {
        LoadingScreen.Instance.Load("MainMenu");
        AdManager.Instance.ShowBanner();
    }
                // On pointer down enable outline of sprite
    public void PointerDown (GameObject obj)
    {
        obj.GetComponent<Outline> ().enabled = true;
    }
                // On pointer up disable outline
    public void PointerUp (GameObject obj)
    {
        obj.GetComponent<Outline> ().enabled = false;
    }
                // Time scale is restored when disabled
    private void OnDisable() 
    {
        Time.timeScale = 1;
        GamePaused = false;
    }
                // When local user or opponentwins coroutines change the text and show finish panel
    private void MatchFinishes (bool localPlayerWins)
    {
        opponentVsScore.text = otherScore.ToString();
        localVsScore.text = localScore.ToString();

                // Users earn coin depending on times and on whether he is won
                // Which time change which plus coin for Night games between 22.00 - 06.00
        string dayNight = ObscuredPrefs.GetString("CurrentDayNightMode");
        if (localPlayerWins == true)
            {
                localFinishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("YouWin");
                if (dayNight.Equals("NightTime"))
                        UserSessionScript.Instance.coin += ProjectConsts.matchWinCoin * 2;
                else
                        UserSessionScript.Instance.coin += ProjectConsts.matchWinCoin;
                localVsCup.gameObject.SetActive(true);
            }
            else
            {
                localFinishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("YouLost");
                opponentVsCup.gameObject.SetActive(true);
            }
        // If user watched rewardad interstitial ad counter is decrased by one
        if (UserSessionScript.Instance.unityAdsCounter != 0)
            UserSessionScript.Instance.unityAdsCounter--;

        if (dayNight.Equals("NightTime"))
                UserSessionScript.Instance.coin += coinCount * 2;
        else
                UserSessionScript.Instance.coin += coinCount;

        // Save to prefs
        ObscuredPrefs.SetInt("Coin", UserSessionScript.Instance.coin);

        //the ui manamgement
        finishScreenAnimator.gameObject.SetActive(true);

        IsFinishPanel = true;
        IsSptPanel = false;

        AdManager.Instance.ShowBanner();
        FeedBackManager.Instance.MuteAudio(true);

        Time.timeScale = 0;
        GamePaused = true;

    }
                // This is our reward ad methods which function differently from show interstitial ads at the usersession mainmenu event
                // It could be shown differenlt but message of reward ad feedback  begin played in showad unity
    public void ShowRewardAd (string zone)
    {
        UnityAdsManager.Instance.ShowAd (zone);
    }
}
