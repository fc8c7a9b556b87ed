/*
 * Runs the online match scene: panels, pause state, chat, emotions, the play-again exchange,
 * disconnects and the final reward. Panels open and close through an Animator bool "IsOpen".
 * GamePaused is a plain flag that the camera reads to stop its input and movement. Awake charges
 * the entry cost, and MatchFinishes pays out the result and saves coins and score. Update polls
 * flags on MultiplayerManager, for play-again requests and received emotions, rather than being
 * called back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using SmartLocalization;

public class OnlineMultiplayerController : MonoBehaviour {
	
	public Options options;
	public MultiplayerWoodBallManager woodBallManager;
	public GameObject sptPanel;
	#region PANELS
	public Animator pauseScreenAnimator;
	public Animator finishScreenAnimator;
	public Animator disconnectPanel;
	public Animator playAgainPanel;
	public Animator emotionPanelAnimator;
	public Animator chatBlockedAnimator;
    #endregion
	
	public Image emotionImage;
	public Image localEmotionImage;
	
	public Text disconnectText;
	
	public GameObject pausePanel;
	
	public Text localPlayerName;
	public Text localPlayerScore;

	public Text otherPlayerName;
	public Text otherPlayerScore;
	
	public Text coinText;

	public Text localFinishText;

	[HideInInspector]
	public bool connectionLost;
	[HideInInspector]
	public bool matchFinished;
	
	public CanvasGroup rewardAdBtn;
	public CanvasGroup playAgainBtn;
	public CanvasGroup faceBtn;
	public CanvasGroup twitterBtn;
	public Animator playAgainWaitAnimator;
	
	public Text waitingOpponentText;

	public Text opponentVsName;
	public Text localVsName;
	public Text opponentVsScore;
	public Text localVsScore;
	public Image opponentVsCup;
	public Image localVsCup;
	
	public AudioClip btnClickSound;
	
	public Transform localStarContainer;
	public Transform otherStarContainer;
	
	public Animator chatAnimator;
	public InputField inputField;
	public CanvasGroup chatControls;
	public Button chatBtn;
	public GameObject msgCountImage;
	public Sprite chatAllowSprite;
	public Sprite chatBlockSprite;
	public Text chatContent;
	public Scrollbar chatScrollBar;
	/// <summary>
	/// Only a flag. Setting it does not touch Time.timeScale, so callers that freeze time set both.
	/// </summary>
	public bool GamePaused
	{
		get;
		set;
	}
	public bool IsPausePanel
	{
		get
		{
			return pauseScreenAnimator.GetBool("IsOpen");
		}
		set
		{
			pauseScreenAnimator.SetBool("IsOpen",value);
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

	public bool IsFinishPanel
	{
		get
		{
			return finishScreenAnimator.GetBool("IsOpen");
		}
		set
		{
			finishScreenAnimator.SetBool("IsOpen",value);
		}
	}

	public bool IsEmotionPanel
	{
		get
		{
			return emotionPanelAnimator.GetBool("IsOpen");
		}
		set
		{
			emotionPanelAnimator.SetBool("IsOpen",value);
		}
	}

		public bool IsDisconnected
	{
		get
		{
			return disconnectPanel.GetBool("IsOpen");
		}
		set
		{
			disconnectPanel.SetBool("IsOpen",value);
		}
	}
	
	private static OnlineMultiplayerController instance;
	
	/// <summary>
	/// Falls back to a scene search when read before this object's Awake. Awake then stores itself
	/// here.
	/// </summary>
	public static OnlineMultiplayerController Instance
	{
		get
		{
			if(instance==null)
			{
				instance=FindObjectOfType<OnlineMultiplayerController>();
			}
			return instance;
		}
	}
	
	private bool disconnected;
	private bool localLoseConnect;
	
	private Image localEmotionClicked;
	
	private bool playAgainClicked;
	[HideInInspector]
	public int msgCount;
	
	public ObscuredInt localScore=0;
	public ObscuredInt otherScore=0;
	public ObscuredInt coinCount=0;
	public ObscuredInt finishScore;
		private UserSessionScript userSession;
	
	
	void Awake () 
	{
		instance=this;
		userSession = UserSessionScript.Instance;
		var languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(LanguageHandle.Instance.languageList[userSession.language].name);

		MultiplayerManager mPManager=MultiplayerManager.Instance;
		// Clears a request left over from a previous match, so Update does not reload the scene at
		// once.
		mPManager.playAgainRequestReceived=false;


		Screen.sleepTimeout=SleepTimeout.NeverSleep;

        otherPlayerScore.text = localPlayerScore.text = localScore.ToString();
        coinText.text=coinCount.ToString();
		// The scene reloads itself for play-again, so the entry cost is deducted and saved again
		// for each match.
		userSession.coin -= userSession.gameTypeCost;
		ObscuredPrefs.SetInt("Coin",userSession.coin);
		localPlayerName.text=mPManager.myself.DisplayName.ToUpper();
		chatContent.text += "<color=#808080ff>"+localPlayerName.text+" "+languageManager.GetTextValue("ConnectedGame")+"</color>\n";
		PlayerStarCalculator(userSession.score,localStarContainer);
		
			if(!String.IsNullOrEmpty(mPManager.opponentName))
			{
				otherPlayerName.text=mPManager.opponentName.ToUpper();
				chatContent.text += "<color=#808080ff>"+otherPlayerName.text+" "+languageManager.GetTextValue("ConnectedGame")+"</color>\n";
			}
		// -1 means the opponent's score is not known, and their stars stay unset.
		if(mPManager.playerScore!=-1)
		{
			PlayerStarCalculator(mPManager.playerScore,otherStarContainer);
		}
	}
	
	void Update () 
	{
		// Escape acts as a back button, checked in a fixed priority. Finish panel goes to the
		// menu, then disconnect, then chat-blocked. The sptPanel object opens pause. An open pause
		// panel resumes. Otherwise the pause screen opens without setting GamePaused.
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			if(IsFinishPanel)
			{
				MainMenuBtnClick();
				Time.timeScale=1f;
				GamePaused=false;
			}
			else if(IsDisconnected)
			{
				DisconnectPanelBackBtn();
			}
			else if(chatBlockedAnimator.GetBool("IsOpen"))
			{
				ChatBlockedBackBtnClick();
			}
			else if(IsSptPanel)
			{
				PauseBtnClick();	
			}
			else if(IsPausePanel)
			{
				IsSptPanel=true;
				pausePanel.SetActive(false);
				IsPausePanel=false;
				AdManager.Instance.HideBanner();
				FeedBackManager.Instance.MuteAudio(false);
				Time.timeScale=1f;
				GamePaused=false;
			}
			else 
			{
				options.IsOptios=false;
				pauseScreenAnimator.gameObject.SetActive(true);
				IsPausePanel=true;
			}
		}


		if(IsFinishPanel)
		{
			// The reward ad button shows only while an ad is ready and unityAdsCounter is 0.
			// MatchFinishes counts that counter down once per match.
			if(UnityAdsManager.Instance.IsRewardAdReady() && userSession.unityAdsCounter==0)
			{
				rewardAdBtn.alpha=1f;
				rewardAdBtn.blocksRaycasts=rewardAdBtn.interactable=true;
			}
			else
			{
				rewardAdBtn.alpha=0f;
				rewardAdBtn.blocksRaycasts=rewardAdBtn.interactable=false;
			}
			
			if(SocialManager.Instance.twitterShared)
			{
				twitterBtn.blocksRaycasts=twitterBtn.interactable=false;
				twitterBtn.alpha=.5f;
			}
		}

		// The local player asked first, so the match reloads once the other side's request flag
		// arrives.
		if(playAgainClicked && MultiplayerManager.Instance!=null && MultiplayerManager.Instance.playAgainRequestReceived)
		{
			Application.LoadLevel("OnlineMultiplayer");
			AdManager.Instance.HideBanner();
		}


		if(MultiplayerManager.Instance!=null && MultiplayerManager.Instance.emotionReceived)
		{
			// Stopping by name and restarting lets a new emotion restart the 2 second display.
			// This works because the coroutine is always started by name.
			StopCoroutine("PlaySprite");
			StartCoroutine("PlaySprite");
			MultiplayerManager.Instance.emotionReceived=false;
		}
	}
	IEnumerator PlaySprite()
	{
		emotionImage.sprite=MultiplayerManager.Instance.emotionSprite;
		emotionImage.gameObject.SetActive(true);
		// WaitForSeconds uses scaled time, so while timeScale is 0 the image stays shown.
		yield return new WaitForSeconds(2f);
		emotionImage.gameObject.SetActive(false);
	}


	IEnumerator PlayLocalSprite()
	{
		localEmotionImage.sprite=localEmotionClicked.sprite;
		localEmotionImage.gameObject.SetActive(true);
		yield return new WaitForSeconds(2f);
		localEmotionImage.gameObject.SetActive(false);
	}
	
	public void PointerDown(GameObject obj)
	{
		obj.GetComponent<Outline>().enabled=true;
	}
	
	public void PointerUp(GameObject obj)
	{
		obj.GetComponent<Outline>().enabled=false;
	}

	public void PauseBtnClick()
	{
		if(!woodBallManager.isGoal)
		{
            pausePanel.SetActive(true);
            pauseScreenAnimator.gameObject.SetActive(true);
			IsPausePanel=true;
			IsSptPanel=false;
			AdManager.Instance.ShowBanner();
			FeedBackManager.Instance.MuteAudio(true);
			GamePaused=true;
		}
	}
	
	public void EmotionBtnClick()
	{
		if(IsEmotionPanel)
		{
			IsEmotionPanel=false;
		}
		else
		{
            emotionPanelAnimator.gameObject.SetActive(true);
			IsEmotionPanel=true;
		}

	}
	
	public void SendEmotion(Image emotion)
	{
		localEmotionClicked=emotion;
		BtnClickSoundPlay(.7f);
		IsEmotionPanel=false;
		// The sprite name must be a numeric string, or Convert.ToInt32 throws.
		MultiplayerManager.Instance.SendEmotionPack(Convert.ToInt32(emotion.sprite.name));
		StopCoroutine("PlayLocalSprite");
		StartCoroutine("PlayLocalSprite");
	}
	
	public void ContinueBtnClick()
	{
		IsSptPanel=true;
		IsPausePanel=false;
		pausePanel.SetActive(false);
		AdManager.Instance.HideBanner();
		FeedBackManager.Instance.MuteAudio(false);
		Time.timeScale=1f;
		GamePaused=false;
	}
	
	public void MainMenuBtnClick()
	{
		userSession.intersMainMenuCounter++;
		// The interstitial is due only when the counter exactly equals the constant. It then
		// resets both counters.
		if(userSession.removeAds==0 && userSession.intersMainMenuCounter==ProjectConsts.interstitialMainMenu)
		{
			userSession.intersMainMenuCounter=0;
			userSession.intersPlayAgainCounter=0;
			userSession.intersInHouseCounter++;
			// Counts 1, 4, 7 and so on show the in-house ad, but only on a Turkish system
			// language. Every other due count requests an interstitial.
			if(userSession.intersInHouseCounter%3==1 && Application.systemLanguage==SystemLanguage.Turkish)
			{
				InHouseAds.Instance.ShowAd();
			}
			else
			{
				AdManager.Instance.RequestInterstitial();
			}
		}
		
		if (MultiplayerManager.Instance != null) {
			                MultiplayerManager.Instance.CleanUp ();
		}
		LoadingScreen.Instance.Load("MainMenu");
	}
	
	
	
	public void PlayAgainBtnClick()
	{
		playAgainBtn.alpha=.8f;
		playAgainBtn.interactable=playAgainBtn.blocksRaycasts=false;
		waitingOpponentText.text=LanguageManager.Instance.GetTextValue("PlayerWait");
		playAgainWaitAnimator.gameObject.SetActive(true);
		playAgainWaitAnimator.SetBool("IsOpen",true);
		MultiplayerManager.Instance.SendPlayAgainPack();
		// Update watches this flag together with playAgainRequestReceived to reload the scene.
		playAgainClicked=true;
	}
	
	public void PlayAgainWaitCancelBtnClick()
	{
		playAgainWaitAnimator.SetBool("IsOpen",false);
		if (MultiplayerManager.Instance != null) {
			                MultiplayerManager.Instance.CleanUp ();
		}
	}
	
	public void PlayAgainYesBtnClick()
	{
		MultiplayerManager.Instance.PlayAgainAnswer(true);
		Application.LoadLevel("OnlineMultiplayer");
		AdManager.Instance.HideBanner();
	}
	public void PlayAgainNoBtnClick()
	{
		
		MultiplayerManager.Instance.PlayAgainAnswer(false);
		playAgainPanel.SetBool("IsOpen",false);
		pausePanel.SetActive(false);
		finishScreenAnimator.gameObject.SetActive(true);
		// After a refusal the finish panel returns with play-again disabled.
		IsFinishPanel=true;
		playAgainBtn.alpha=.8f;
		playAgainBtn.interactable=playAgainBtn.blocksRaycasts=false;
		playAgainWaitAnimator.SetBool("IsOpen",false);
		waitingOpponentText.text=string.Empty;
	}
	
	public void OptionsBtnClick()
	{
		options.gameObject.SetActive(true);
		options.IsOptios=true;
		IsPausePanel=false;
	}
	public void OptionsBackBtnClick()
	{
      
      pauseScreenAnimator.gameObject.SetActive(true);
		IsPausePanel=true;
	}
	
	public void ShareWithFacebook()
	{
		SocialManager.Instance.FacebookUpdateStory();
	}
	public void ShareWithTwitter()
	{
		SocialManager.Instance.TwitterUpdateStatus();
	}
	
	#region CHAT
	public void ChatBtnClick()
	{
		userSession.isChatUsed=true;
		bool isOpen=chatAnimator.GetBool("IsOpen");
		if(isOpen)
		{
			chatAnimator.SetBool("IsOpen",false);
		}
		else if(chatBtn.image.sprite==chatAllowSprite)
		{
           chatAnimator.gameObject.SetActive(true);
			chatAnimator.SetBool("IsOpen",true);
			msgCountImage.SetActive(false);
			msgCount=0;
			StartCoroutine(WaitForAWhile());
		}
		else
		{
			pausePanel.SetActive(true);
			IsSptPanel=false;
			GamePaused=true;
			chatBlockedAnimator.gameObject.SetActive(true);
			chatBlockedAnimator.SetBool("IsOpen",true);
		}
	}
	IEnumerator WaitForAWhile()
	{
		// Scaled time again, so the scrollbar reset waits while time is frozen.
		yield return new WaitForSeconds(.03f);
		chatScrollBar.value=0f;
	}
	
	
	public void ChatBoxOnInputChanged(Button sendButton)
	{
		// Send is enabled only for non-empty input.
		sendButton.interactable= string.IsNullOrEmpty(inputField.text)?false:true;
	}
	
	public void ChatSendBtnClick()
	{
		MultiplayerManager.Instance.SendChatMessage(inputField.text);
		chatContent.text+="<"+localPlayerName.text+">  "+inputField.text+"\n";
		chatScrollBar.value=0f;
		inputField.text=string.Empty;
	}
	
	public void ChatBlockedBackBtnClick()
	{
		GamePaused=false;
		IsSptPanel=true;
		pausePanel.SetActive(false);
		chatBlockedAnimator.SetBool("IsOpen",false);
	}
	#endregion
	private void OnDisable()
	{
		// Time.timeScale is global and outlives the scene. Resetting it here keeps a frozen
		// timeScale from reaching the next scene.
		Time.timeScale=1f;
		GamePaused=false;
	}
	
	public void OnApplicationPause(bool pauseStatus)
	{
		// Backgrounding the app mid-match counts as the local player leaving. The disconnected
		// flag keeps the panel from reopening on a later pause.
		if(pauseStatus && !disconnected && !matchFinished)
		{
			localLoseConnect=true;
			disconnectText.text=LanguageManager.Instance.GetTextValue("PlayerLeftGame");
			OpenDisconnectPanel();
		}
	}
	
	public void OpenDisconnectPanel()
	{
		IsSptPanel=false;
		IsPausePanel=false;
		options.IsOptios=false;
		disconnected=true;
		pausePanel.SetActive(true);
		disconnectPanel.gameObject.SetActive(true);
		IsDisconnected=true;
		Time.timeScale=0f;
		GamePaused=true;
	}
	
	public void DisconnectPanelBackBtn()
	{
		AdManager.Instance.ShowBanner();
		pausePanel.SetActive(false);
		IsDisconnected=false;
		// connectionLost is set elsewhere and sends the player straight to the menu without a
		// result.
		if(connectionLost)
		{
			MainMenuBtnClick();
		}
		else
		{
			playAgainBtn.alpha=.8f;
			playAgainBtn.interactable=playAgainBtn.blocksRaycasts=false;
			// Whoever left scores 0 and the other shows finishScore. The result then passes as
			// !localLoseConnect, so the local player wins when the opponent left.
			if(localLoseConnect)
			{
				localPlayerScore.text="0";
				otherPlayerScore.text=finishScore.ToString();
			}
			else
			{
				localPlayerScore.text=finishScore.ToString();
				otherPlayerScore.text="0";
			}
			MatchFinishes(!localLoseConnect);
		}
	}
	
	public void MatchFinishes(bool localPlayerWins)
	{
		matchFinished=true;
		localVsName.text=localPlayerName.text;
		opponentVsName.text=otherPlayerName.text;
		localVsScore.text=localPlayerScore.text;
		opponentVsScore.text=otherPlayerScore.text;

		string dayNight = ObscuredPrefs.GetString("CurrentDayNightMode");
		
		// For example, with gameTypeCost 100 and 5 collected coins, a daytime win adds 200 + 5, a
		// net +105 after the entry fee. At night it adds 300 + 10. A loss adds only the collected
		// coins.
		if(localPlayerWins)
		{
			localVsCup.gameObject.SetActive(true);
			localFinishText.text=LanguageManager.Instance.GetTextValue("YouWin");
			
			userSession.score+=ProjectConsts.matchWinScore;
			if(dayNight.Equals("NightTime"))
			{
				userSession.coin+= userSession.gameTypeCost*3; //WIN WINNINGS
			}
			else
			{
				userSession.coin+= userSession.gameTypeCost*2; //WIN WINNINGS
			}
		}
		else
		{
			
			opponentVsCup.gameObject.SetActive(true);
			localFinishText.text=LanguageManager.Instance.GetTextValue("YouLost");
		}
		if(userSession.unityAdsCounter!=0)
		{
			userSession.unityAdsCounter--;
		}
		if(dayNight.Equals("NightTime"))
		{
			userSession.coin+=coinCount*2;
		}
		else
		{
			userSession.coin+=coinCount;
		}
		ObscuredPrefs.SetInt("Coin",userSession.coin);
		ObscuredPrefs.SetInt("Score",userSession.score);

		finishScreenAnimator.gameObject.SetActive(true);
		IsFinishPanel=true;
		IsSptPanel=false;
		AdManager.Instance.ShowBanner();
		FeedBackManager.Instance.MuteAudio(true);
		// Time freezes here, so WaitForSeconds coroutines do not finish while the finish panel is
		// up.
		Time.timeScale=0f;
		GamePaused=true;
	}
	
	public void ShowRewardAd(string zone)
	{
		playAgainBtn.interactable=playAgainBtn.blocksRaycasts=false;
		playAgainBtn.alpha=.8f;
		UnityAdsManager.Instance.ShowAd(zone);
	}
	
	private void BtnClickSoundPlay(float volume)
	{
		AudioSource.PlayClipAtPoint(btnClickSound,Vector3.zero,volume);
	}

	public void PlayerStarCalculator(int score,Transform container)
	{
		// A negative score matches no band and keeps 1 star. For example, 120 falls in 51 to 200
		// and gives 2 stars.
		int starCount=1;
		if(score>=0 && score<=50)
		{
			starCount=1;
		}
		else if(score>50 && score<=200)
		{
			starCount=2;
		}
		else if(score>200 && score<=350)
		{
			starCount=3;
		}
		else if(score>350 && score<=700)
		{
			starCount=4;
		}
		else if(score>700)
		{
			starCount=5;
		}
		
		// Only the first starCount children are tinted. A score above 700 needs at least 5
		// children in the container, or GetChild throws.
		for(int i=0;i<starCount;i++)
		{
			Image star=container.GetChild(i).GetComponent<Image>();
			star.color=new Color(1f,0.92f,0.6f,1f);
		}
		
	}
}
