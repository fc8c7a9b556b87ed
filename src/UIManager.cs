/*
 * Drives the main menu scene: it opens and closes every menu window and popup through Animator
 * "IsOpen" flags, keeps the options, language, sign-in, coin and score widgets in step with the
 * shared UserSessionScript, and grants coin rewards. Awake restores saved settings, picks the
 * language, starts Play Games sign-in and loads announcements. Update then routes the Android back
 * key to the topmost open panel, polls the invitation and multiplayer managers, and refreshes the
 * ad button each frame. Button handlers change session values, which the session writes out when
 * SetChanges runs, while coin rewards are written to ObscuredPrefs at once and may trigger a cloud
 * autosave.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

using Soomla;
using Soomla.Store;

using CodeStage.AntiCheat.ObscuredTypes;

using SmartLocalization;
using UnityEngine.SocialPlatforms;


public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// Popup animators; every Show/Hide pair below goes through PupupShow/PupupHide, except
	/// pupEarnedCoin, which uses the window helpers and so never touches the fade panel.
	/// </summary>
	public Animator pupExitGame;
	public Animator pupInvitation;
	public Animator pupWaitingOpponent;
	public Animator pupUpgrade;
	public Animator pupVersionDiff;
	public Animator pupInvitationRefused;
	public Animator pupSignInProblem;
	public Animator pupVersionInfo;
	public Animator pupAnnouncements;
	public Animator pupPurchaseCompleted;
	public Animator pupCloudWait;
	public Animator pupCloudFinished;
	public Animator pupBuyItem;
	public Animator pupFreeCoin;
	public Animator pupEarnedCoin;

	/// <summary>
	/// Full-screen window animators; Update checks their "IsOpen" flags to decide what the back key
	/// closes.
	/// </summary>
	public Animator winMain;
	public Animator winOptions;
	public Animator winInfo;
	public Animator winStore;
	public Animator winCustomCoinStore;
	public Animator winCustomFlagStore;
	public Animator winCreateYourArea;
	public Animator winCloudSaveStore;
	public Animator winRemoveAdsStore;
	public Animator winDayNightMode;
	public Animator winGameModes;
	public Animator winMultiplayer;
	public Animator winGameType;
	public Animator winBuyCoin;
	
	/// <summary>
	/// Shared dimming panel behind popups; any popup hide turns it off, even if another popup is
	/// still open.
	/// </summary>
	public GameObject panelFadeBack;
	public AudioClip btnClickSound;

	public Button leaderBoardBtn;
	public Text coinText;
	public Text scoreText;
	public Text invitationText;
	public Text invitationEntyFeeText;
	public Text invitationPriceText;

	public Slider soundSlider;

	public Toggle vibration;

	public Image shootTypeImage;
	public Text shootTypeText;
	public Text graphicText;
	public Sprite dragAndHold;
	public Sprite hit;

	public Toggle shootDirection;

	public Text loginText;

	public Image languageImage;
	public CanvasGroup cloudLoadBtn;
	public Text languageText;

	public CanvasGroup announcementsBtn;
	public Image newImage;
	public Text contentText;

	public Text buyCoinText;

	public Image purchaseImage;

	public Text cloudFinishText;

	public Transform starContainer;

	public Button faceBookBtn;

	public Button twitterBtn;
	
	public Button watchAdBtn;
	
	public Button rateWBBtn;

	public Text watchAndEarnText;
	
	/// <summary>
	/// Invitation last read from InvitationManager in Update; the accept handler relies on it still
	/// being set.
	/// </summary>
	private Invitation inv;

	/// <summary>
	/// Set when the invitation popup is shown, so Update does not reopen it every frame while
	/// InvitationManager still holds the same invitation; cleared on accept or decline.
	/// </summary>
	ObscuredBool isInvitationOpen;

	/// <summary>
	/// Set when a social link is opened; OnApplicationFocus grants the reward when the app regains
	/// focus and then clears the flag.
	/// </summary>
	ObscuredBool likeFacebook;

	ObscuredBool followTwitter;
	
	ObscuredBool rateWB = false;

	/// <summary>
	/// Store item passed to pupBuyItemShow; pupBuyItemYesBtnClick sends it the purchase message, so
	/// it must be set before the yes button is used.
	/// </summary>
	GameObject currentStoreItem;

	/// <summary>
	/// 0 = quick match, 1 = invite friends, set by the multiplayer window buttons; while it is
	/// still -1, GameTypeBtnClick creates no game even with enough coins.
	/// </summary>
	ObscuredInt choosenMultiplayerMode = -1;
	
	
	UserSessionScript userSession;

	
	LanguageManager languageManager;
	/// <summary>
	/// langCount is the length of LanguageHandle's language list; langIndex points into it and is
	/// wrapped into 0..langCount-1 by the language buttons.
	/// </summary>
	int langCount;
	int langIndex;

	/// <summary>
	/// Sign-in result handler passed to the first Authenticate call in Awake; it sets the sign-in
	/// text, the leaderboard button and the cloud load button.
	/// </summary>
	System.Action<bool> mAuthCallback;

	/// <summary>
	/// Set in Awake, so Instance is null until this component has woken.
	/// </summary>
	static UIManager instance;
	public static UIManager Instance
	{
		get
		{
			return instance;
		}
	}
	/// <summary>
	/// Restores the whole menu from UserSessionScript and ObscuredPrefs, and must run before Update
	/// because Update uses userSession and languageManager.
	/// </summary>
	void Awake(){
		userSession = UserSessionScript.Instance;
		
		// When the scene was reached from the create-your-area screen, that window is shown at
		// once without its animator: the animator is disabled and the canvas group is forced
		// visible and clickable. winCreateYourAreaBackBtnClick undoes exactly these changes.
		if(userSession.wasSceneCreateYourArea){
			winCreateYourArea.enabled = false;
			CanvasGroup canvasGroup = winCreateYourArea.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 1f;
			canvasGroup.interactable = canvasGroup.blocksRaycasts = true;
			winCreateYourArea.gameObject.SetActive(true);
			winMain.gameObject.SetActive(false);
		}

		// Subscribed here and removed in both OnDisable and OnDestroy.
		Vungle.onAdEndedEvent += onAdEndedEvent;

		instance = this;

		// Resets the time scale in case a previous scene left the game paused or slowed.
		Time.timeScale = 1;

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		
		//0.DİL
		languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnLanguageChanged;

		// Banner Show
		if(AdManager.Instance.banner == null && userSession.removeAds == 0){
			AdManager.Instance.RequestBanner();
		}

		//1.SKOR
		scoreText.text = userSession.score.ToString();

		//2.COIN
		coinText.text = userSession.coin.ToString();

		//3.BEĞENİLER
		if(ObscuredPrefs.GetBool ("LikedFacebook")){
			faceBookBtn.interactable = false;
		}
		
		if(ObscuredPrefs.GetBool ("FollowedTwitter")){
			twitterBtn.interactable = false;
		}
		
		if(ObscuredPrefs.GetBool ("RatedWB")){
			rateWBBtn.interactable = false;
		}
		
		//4.STAR
		PlayerStarCalculator(userSession.score);
		
		langCount=LanguageHandle.Instance.languageList.Length;
		
		bool isPlayedBefore = ObscuredPrefs.GetBool("isPlayedBefore");
		
		// First run: take the system language if it is supported, else English, then find its
		// index in the language list by a case-insensitive name match. If no entry matches,
		// langIndex keeps its default of 0, so the flag and index may not match the loaded
		// culture.
		if(!isPlayedBefore){
			
			SmartCultureInfo systemWideLanguage = languageManager.GetSupportedSystemLanguage ();  
			if(systemWideLanguage != null){
				languageManager.ChangeLanguage(systemWideLanguage);  
			}else{
				languageManager.ChangeLanguage("en");  
			}
			
			string currentLanguage = languageManager.CurrentlyLoadedCulture.languageCode;
			
			for(int i=0; i<LanguageHandle.Instance.languageList.Length; i++){
				if(LanguageHandle.Instance.languageList[i].name.ToLower().Equals(currentLanguage.ToLower())){
					langIndex=i;
				}
			}
			// Marked before the version info popup is shown, so that popup appears only on the
			// first run.
			ObscuredPrefs.SetBool("isPlayedBefore", true);
			
			pupVersionInfoShow();
		}else{
			// Later runs reload the language saved by index; a saved index outside the list would
			// throw here.
			langIndex = userSession.language; 
			languageManager.ChangeLanguage(LanguageHandle.Instance.languageList[langIndex].name);
		}
		
		languageImage.sprite=LanguageHandle.Instance.languageList[langIndex].image;
		languageText.text=languageManager.CurrentlyLoadedCulture.nativeName.ToUpper();
		
		// Writes the index back so the first-run choice is stored like a manual choice.
		userSession.language = langIndex;

		//5.ANNOUNCEMENTS
		if(userSession.announcementsIsDone){
			announcementsBtn.interactable = announcementsBtn.blocksRaycasts = true;
			announcementsBtn.alpha = 1;
			contentText.text=userSession.announcementsContent;

			int savedHashCode = ObscuredPrefs.GetInt("AnnouncementsHash");
			int packageHashCode = TextHash(contentText.text);

			if(packageHashCode != savedHashCode){
				newImage.gameObject.SetActive(true);
			}
		}else{
			StartCoroutine( AnnouncementsDownload());
		}
		//5.LOGIN
		mAuthCallback = (bool success) => {
			if(success){
				loginText.text = languageManager.GetTextValue("SignOut");
				leaderBoardBtn.interactable = true;
				Social.ReportScore(userSession.score, "YOUR_LEADERBOARD_ID", OK => { });
				cloudLoadBtn.alpha = 1;
				cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = true;

				if(ObscuredPrefs.GetBool("CloudSave")){
					CloudSaveManager.Instance.AutoSaveData();
				}
			}else{
				loginText.text = languageManager.GetTextValue("SignIn");
				leaderBoardBtn.interactable = false;
				cloudLoadBtn.alpha = 0.65f;
				cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = false;
			}
		};
		PlayGamesPlatform.Instance.Authenticate(mAuthCallback, true);

		//6.OBITONS
		if(userSession.shoot1 == 1){
			shootTypeImage.sprite = dragAndHold;
			shootTypeText.text = "("+languageManager.GetTextValue("PullAndRelease")+")";
			shootDirection.gameObject.SetActive(true);
			
		}else{
			shootTypeImage.sprite = hit;
			shootTypeText.text = "("+languageManager.GetTextValue("Swipe")+")";
			shootDirection.gameObject.SetActive(false);
		}
		
		if(userSession.shootDirectionOnOff){
			shootDirection.isOn = true;
		}else{
			shootDirection.isOn = false;
		}
		
		// Graphic level 3 maps to Low and 4 to Normal, and any other value (including an unset
		// one) to High at quality level 5; the same mapping is used in OnLanguageChanged and
		// OptionsGraphicsBtnClick.
		if(graphicText){
			if(userSession.graphicLevel == 3){
				graphicText.text = languageManager.GetTextValue("Low");
				QualitySettings.SetQualityLevel(3);
			}else if(userSession.graphicLevel == 4){
				graphicText.text = languageManager.GetTextValue("Normal");
				QualitySettings.SetQualityLevel(4);
			}else{
				graphicText.text = languageManager.GetTextValue("High");
				QualitySettings.SetQualityLevel(5);
			}
		}
		
		// The vibration toggle is always hidden here, so its change handler can only run if
		// something else shows it.
		vibration.gameObject.SetActive(false);
		
		soundSlider.value = userSession.soundVolume;
	}
	
	
	
	/// <summary>
	/// Both OnDestroy and OnDisable remove the same handlers; removing a handler that is not
	/// subscribed does nothing, so running both is harmless.
	/// </summary>
	void OnDestroy(){
		Vungle.onAdEndedEvent -= onAdEndedEvent;
		languageManager.OnChangeLanguage -= OnLanguageChanged;
	}
	void OnDisable(){
		Vungle.onAdEndedEvent -= onAdEndedEvent;
		languageManager.OnChangeLanguage -= OnLanguageChanged;
	}
	/// <summary>
	/// Rewarded video finished: shows the earned-coin popup with the amount put into its "{1}"
	/// placeholder, adds the coins, saves them, and autosaves to the cloud only when the player is
	/// signed in and cloud save is on.
	/// </summary>
	void onAdEndedEvent (){
		pupEarnedCoinShow();
		Text text = pupEarnedCoin.GetComponentInChildren<Text>();
		text.text = languageManager.GetTextValue("EarnedCoinText").Replace("{1}",ProjectConsts.videoWatchCoin.ToString());
		userSession.Coin += (int)ProjectConsts.videoWatchCoin;
		
		ObscuredPrefs.SetInt ("Coin", userSession.coin);
		
		if(PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave")){
			CloudSaveManager.Instance.AutoSaveData();
		}
	}
	
	/// <summary>
	/// Runs every frame: handles the back key, then polls invitations and the multiplayer state,
	/// then refreshes the watch-ad button.
	/// </summary>
	void Update(){
		
		// The back key closes only the first open item in this chain, so the order is the
		// priority. In-house ads come first, then popups, then the store sub-windows and menus,
		// and finally the main window, which opens the exit prompt. While the cloud wait popup is
		// open the key is ignored, and if nothing is open the main window is shown.
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(InHouseAds.Instance.gameObject.activeSelf){
				InHouseAds.Instance.CloseBtnClick();
			}else if(pupWaitingOpponent.GetBool("IsOpen")){
				pupWaitingOpponentCancelBtnClick();
			}else if(pupVersionDiff.GetBool("IsOpen")){
				pupVersionDiffOkBtnClick();
			}else if(pupUpgrade.GetBool("IsOpen")){
				pupUpgradeHide();
			}else if(pupInvitationRefused.GetBool("IsOpen")){
				pupInvitationRefusedCancelBtnClick();
			}else if(pupInvitation.GetBool("IsOpen")){
				pupInvitationDeclineBtnClick();
			}else if(pupSignInProblem.GetBool("IsOpen")){
				pupSignInProblemHide();
			}else if(pupVersionInfo.GetBool("IsOpen")){
				pupVersionInfoHide();
			}else if(pupAnnouncements.GetBool("IsOpen")){
				pupAnnouncementsBackBtnClick();
			}else if(pupPurchaseCompleted.GetBool("IsOpen")){
				pupPurchaseCompletedHide();
			}else if(pupCloudWait.GetBool("IsOpen")){
				return;
			}else if(pupCloudFinished.GetBool("IsOpen")){
				pupCloudFinishedHide();
			}else if(pupBuyItem.GetBool("IsOpen")){
				pupBuyItemHide();
			}else if(pupEarnedCoin.GetBool("IsOpen")){
				pupEarnedCoinHide();
			}else if(pupFreeCoin.GetBool("IsOpen")){
				pupFreeCoinHide();
			}else if(pupExitGame.GetBool("IsOpen")){
				pupExitGameHide();
			}else if(winInfo.GetBool("IsOpen")){
				winInfoBackBtnClick();
			}else if(winBuyCoin.GetBool("IsOpen")){
				winBuyCoinBackBtnClick();
			}else if(winStore.GetBool("IsOpen")){
				winStoreBackBtnClick();
			}else if(winCustomCoinStore.GetBool("IsOpen")){
				winCustomCoinStoreBackBtnClick();
			}else if(winCustomFlagStore.GetBool("IsOpen")){
				winCustomFlagStoreBackBtnClick();
			}else if(winCloudSaveStore.GetBool("IsOpen")){
				winCloudSaveStoreBackBtnClick();
			}else if(winCreateYourArea.GetBool("IsOpen") || userSession.wasSceneCreateYourArea){
				winCreateYourAreaBackBtnClick();
			}else if(winRemoveAdsStore.GetBool("IsOpen")){
				winRemoveAdsStoreBackBtnClick();
			}else if(winDayNightMode.GetBool("IsOpen")){
				winDayNightModeBackBtnClick();
			}else if(winOptions.GetBool("IsOpen")){
				winOptionsBackBtnClick();
			}else if(winGameModes.GetBool("IsOpen")){
				winGameModesBackBtnClick();
			}else if(winMultiplayer.GetBool("IsOpen")){
				winMultiplayerBackBtnClick();
			}else if(winGameType.GetBool("IsOpen")){
				winGameTypeBackBtnClick();
			}else if(winMain.GetBool("IsOpen")){
				pupExitGameShow();
			}else{
				winMainShow();
			}
		}

		if (InvitationManager.Instance != null)
		{
			inv = InvitationManager.Instance.Invitation;
			if (inv != null && !isInvitationOpen)
			{
				isInvitationOpen = true;
				// Falls back to "Someone" when the inviter or its display name is missing.
				string someone = (inv.Inviter == null || inv.Inviter.DisplayName == null) ? "Someone" : inv.Inviter.DisplayName;
				invitationText.text = someone.ToUpper() + " " + LanguageManager.Instance.GetTextValue("Invite");

				// The entry fee and prize come from the invitation's variant, and the fee is
				// stored as gameTypeCost for the coin check in pupInvitationAcceptBtnClick. Any
				// variant that is not Less or Medium is shown with the High values, even unknown
				// ones.
				if(inv.Variant == MultiplayerManager.GameTypeLessVariant){
					invitationEntyFeeText.text = ProjectConsts.gameTypeLessEntryFee.ToString();
					invitationPriceText.text = ProjectConsts.gameTypeLessAward.ToString();
					userSession.gameTypeCost = ProjectConsts.gameTypeLessEntryFee;
				}else if(inv.Variant == MultiplayerManager.GameTypeMediumVariant){
					invitationEntyFeeText.text = ProjectConsts.gameTypeMediumEntryFee.ToString();
					invitationPriceText.text = ProjectConsts.gameTypeMediumAward.ToString();
					userSession.gameTypeCost = ProjectConsts.gameTypeMediumEntryFee;
				}else{
					invitationEntyFeeText.text = ProjectConsts.gameTypeHighEntryFee.ToString();
					invitationPriceText.text = ProjectConsts.gameTypeHighAward.ToString();
					userSession.gameTypeCost = ProjectConsts.gameTypeHighEntryFee;
				}

				pupInvitationShow();
			}
		}

		if (MultiplayerManager.Instance != null)
		{
			// The state is polled every frame, so SettingUp calls pupWaitingOpponentShow again
			// each frame until the state changes; CleanUp after Refused and SetupFailed keeps
			// those branches from repeating.
			switch (MultiplayerManager.Instance.State)
			{
			case MultiplayerManager.GameState.SettingUp:
				pupWaitingOpponentShow();
				break;
				
			case MultiplayerManager.GameState.Refused:
				// The waiting popup's flag is cleared directly rather than through PupupHide, so
				// the fade panel stays on under the refused popup.
				pupWaitingOpponent.SetBool("IsOpen",false);
				pupInvitationRefusedShow();
				MultiplayerManager.Instance.CleanUp();
				break;
				
			case MultiplayerManager.GameState.SetupFailed:
				pupWaitingOpponentHide();
				MultiplayerManager.Instance.CleanUp();
				break;
				
			case MultiplayerManager.GameState.Playing:
				// Once the match is playing, the player's name, score and flag are sent before the
				// online scene loads; with no saved flag, a default flag name is sent.
				MultiplayerManager.Instance.SendNamePack();
				MultiplayerManager.Instance.SendScorePack(userSession.score);
				string currentFlagTexture = ObscuredPrefs.GetString("CurrentFlagTexture");
				if(string.IsNullOrEmpty(currentFlagTexture)){
					currentFlagTexture = "WBR";
				}
				MultiplayerManager.Instance.SendFlag(currentFlagTexture);
				Application.LoadLevel("OnlineMultiplayer");
				AdManager.Instance.HideBanner();
				break;
				
			default:
				break;
			}
		}

		//7.Watch And Earn Button
		if(Vungle.isAdvertAvailable()){
			watchAdBtn.interactable = true;
			watchAndEarnText.text = languageManager.GetTextValue("WatchEarn");
		}else{
			watchAdBtn.interactable = false;
			watchAndEarnText.text = languageManager.GetTextValue("WatchAgainLater");
		}
	}
	
	
	
	//UI Anim
	public void pupExitGameShow(){
		
		PupupShow(pupExitGame);
		
	}
	public void pupExitGameHide(){
		
		PupupHide(pupExitGame);
	}

	public void pupInvitationShow(){
		PupupShow(pupInvitation);
	}
	public void pupInvitationHide(){
		PupupHide(pupInvitation);
	}

	public void pupWaitingOpponentShow(){
		PupupShow(pupWaitingOpponent);
	}
	public void pupWaitingOpponentHide(){
		PupupHide(pupWaitingOpponent);
	}

	public void pupUpgradeShow(){
		PupupShow(pupUpgrade);
	}
	public void pupUpgradeHide(){
		PupupHide(pupUpgrade);
	}

	public void pupVersionDiffShow(){
		PupupShow(pupVersionDiff);
	}
	public void pupVersionDiffHide(){
		PupupHide(pupVersionDiff);
	}

	public void pupInvitationRefusedShow(){
		PupupShow(pupInvitationRefused);
	}
	public void pupInvitationRefusedHide(){
		PupupHide(pupInvitationRefused);
	}

	public void pupSignInProblemShow(){
		PupupShow(pupSignInProblem);
	}
	public void pupSignInProblemHide(){
		PupupHide(pupSignInProblem);
	}

	public void pupVersionInfoShow(){
		PupupShow(pupVersionInfo);
	}
	public void pupVersionInfoHide(){
		PupupHide(pupVersionInfo);
	}

	public void pupAnnouncementsShow(){
		PupupShow(pupAnnouncements);
	}
	public void pupAnnouncementsHide(){
		PupupHide(pupAnnouncements);
	}

	public void pupPurchaseCompletedShow(){
		PupupShow(pupPurchaseCompleted);
	}
	public void pupPurchaseCompletedHide(){
		PupupHide(pupPurchaseCompleted);
	}

	public void pupCloudWaitShow(){
		PupupShow(pupCloudWait);
	}
	public void pupCloudWaitHide(){
		PupupHide(pupCloudWait);
	}

	public void pupFreeCoinShow(){
		PupupShow(pupFreeCoin);
	}
	public void pupFreeCoinHide(){
		PupupHide(pupFreeCoin);
	}

	public void pupEarnedCoinShow(){
		WindowShow(pupEarnedCoin);
	}
	public void pupEarnedCoinHide(){
		WindowHide(pupEarnedCoin);
	}

	public void pupCloudFinishedShow(){
		PupupShow(pupCloudFinished);
	}
	public void pupCloudFinishedHide(){
		PupupHide(pupCloudFinished);
	}

	public void pupBuyItemShow(GameObject obj){
		PupupShow(pupBuyItem);
		currentStoreItem = obj;
	}

	public void pupBuyItemHide(){
		PupupHide(pupBuyItem);
	}
	

	
	
	public void winMainShow(){
		WindowShow(winMain);
	}
	public void winMainHide(){
		WindowHide(winMain);
	}
	
	public void winOptionsShow(){
		WindowShow(winOptions);
	}
	public void winOptionsHide(){
		WindowHide(winOptions);
	}

	public void winInfoShow(){
		WindowShow(winInfo);
	}
	public void winInfoHide(){
		WindowHide(winInfo);
	}

	public void winStoreShow(){
		WindowShow(winStore);
	}
	public void winStoreHide(){
		WindowHide(winStore);
	}

	public void winCustomCoinStoreShow(){
		WindowShow(winCustomCoinStore);
	}
	public void winCustomCoinStoreHide(){
		WindowHide(winCustomCoinStore);
	}

	public void winCustomFlagStoreShow(){
		WindowShow(winCustomFlagStore);
	}
	public void winCustomFlagStoreHide(){
		WindowHide(winCustomFlagStore);
	}

	public void winCloudSaveStoreShow(){
		WindowShow(winCloudSaveStore);
	}
	public void winCloudSaveStoreHide(){
		WindowHide(winCloudSaveStore);
	}

	public void winRemoveAdsStoreShow(){
		WindowShow(winRemoveAdsStore);
	}
	public void winRemoveAdsStoreHide(){
		WindowHide(winRemoveAdsStore);
	}

	public void winCreateYourAreaShow(){
		WindowShow(winCreateYourArea);
	}
	public void winCreateYourAreaHide(){
		WindowHide(winCreateYourArea);
	}

	public void winDayNightModeShow(){
		WindowShow(winDayNightMode);
	}
	public void winDayNightModeHide(){
		WindowHide(winDayNightMode);
	}

	public void winBuyCoinShow(){
		WindowShow(winBuyCoin);
	}
	public void winBuyCoinHide(){
		WindowHide(winBuyCoin);
	}

	/// <summary>
	/// Game modes and multiplayer windows use CloseLeft/CloseRight flags to pick which way they
	/// slide out; Show clears both so the next close starts clean.
	/// </summary>
	public void winGameModesShow(){
		winGameModes.gameObject.SetActive(true);
		winGameModes.SetBool("IsOpen",true);
		winGameModes.SetBool("CloseLeft",false);
		winGameModes.SetBool("CloseRight",false);
	}
	public void winGameModesHideLeft(){
		winGameModes.SetBool("CloseLeft",true);
		winGameModes.SetBool("IsOpen",false);
	}
	public void winGameModesHideRight(){
		winGameModes.SetBool("CloseRight",true);
		winGameModes.SetBool("IsOpen",false);
	}

	public void winMultiplayerShow(){
		winMultiplayer.gameObject.SetActive(true);
		winMultiplayer.SetBool("IsOpen",true);
		winMultiplayer.SetBool("CloseLeft",false);
		winMultiplayer.SetBool("CloseRight",false);
	}
	public void winMultiplayerHideLeft(){
		winMultiplayer.SetBool("CloseLeft",true);
		winMultiplayer.SetBool("IsOpen",false);
	}
	public void winMultiplayerHideRight(){
		winMultiplayer.SetBool("CloseRight",true);
		winMultiplayer.SetBool("IsOpen",false);
	}
	
	public void winGameTypeShow(){
		WindowShow(winGameType);
	}
	public void winGameTypeHide(){
		WindowHide(winGameType);
	}


	
	/// <summary>
	/// Activates the object before setting "IsOpen" so the animator runs; the hide helpers only
	/// clear the flag and leave the object active.
	/// </summary>
	public void PupupShow(Animator anim){
		panelFadeBack.SetActive(true);
		anim.gameObject.SetActive(true);
		anim.SetBool("IsOpen",true);
	}
	
	public void PupupHide(Animator anim){
		panelFadeBack.SetActive(false);
		anim.SetBool("IsOpen",false);
	}
	
	
	public void WindowShow(Animator anim){
		anim.gameObject.SetActive(true);
		anim.SetBool("IsOpen",true);
	}
	public void WindowHide(Animator anim){
		anim.SetBool("IsOpen",false);
	}


	//The same hash for the same text in every run (string.GetHashCode differs from run to run)
	static int TextHash(string text){
		int hash = 0;
		foreach(char c in text)
			hash = hash*31 + c;
		return hash;
	}

	/// <summary>
	/// Hides the badge and greys out the button while downloading the announcement file for the
	/// loaded language. On success it caches the text in the session, re-enables the button and
	/// compares hashes as Awake does. On error the button stays greyed out and announcementsIsDone
	/// stays false, so the next Awake retries.
	/// </summary>
	IEnumerator AnnouncementsDownload(){
		newImage.gameObject.SetActive(false);
		announcementsBtn.interactable = announcementsBtn.blocksRaycasts = false;
		announcementsBtn.alpha = 0.75f;
		WWW www = new WWW("http://www.studio.example/Announcements/Announcements-"+languageManager.LoadedLanguage+".txt");
		yield return www;
		if(string.IsNullOrEmpty(www.error)){
			userSession.announcementsIsDone = true;
			string content = contentText.text = userSession.announcementsContent = www.text;
			announcementsBtn.interactable = announcementsBtn.blocksRaycasts = true;
			announcementsBtn.alpha = 1;
			
			int savedHashCode = ObscuredPrefs.GetInt("AnnouncementsHash");
			int packageHashCode = TextHash(content);
			
			if(packageHashCode != savedHashCode){
				newImage.gameObject.SetActive(true);
			}
		}
	}
	
	//DİL
	void OnLanguageChanged(LanguageManager thisLanguageManager){
		
		if(userSession.shoot1 == 1){
			shootTypeText.text = "("+languageManager.GetTextValue("PullAndRelease")+")";
		}else{
			shootTypeText.text = "("+languageManager.GetTextValue("Swipe")+")";
		}
		
		if(graphicText){
			if(userSession.graphicLevel == 3){
				graphicText.text = languageManager.GetTextValue("Low");
			}else if(userSession.graphicLevel == 4){
				graphicText.text = languageManager.GetTextValue("Normal");
			}else{
				graphicText.text = languageManager.GetTextValue("High");
			}
		}
		
		
		if(PlayGamesPlatform.Instance.IsAuthenticated()){
			loginText.text = languageManager.GetTextValue("SignOut");
		}else{
			loginText.text = languageManager.GetTextValue("SignIn");
		}
		
	}
	
	
	/// <summary>
	/// Pointer helpers for event triggers; they expect an Outline component on the object passed
	/// in.
	/// </summary>
	public void PointerDown(GameObject obj){
		obj.GetComponent<Outline>().enabled = true;
	}
	public void PointerUp(GameObject obj){
		obj.GetComponent<Outline>().enabled = false;
	}
	public void PointerDownColorChange(GameObject obj){
		obj.GetComponent<Outline>().effectColor = new Color(0.517f, 0.188f, 0f, 0.776f);
	}
	public void PointerUpColorChange(GameObject obj){
		obj.GetComponent<Outline>().effectColor = new Color(0.286f, 0.286f, 0.286f, 0.4f);
	}
	/// <summary>
	/// Plays the click clip at the world origin at the given volume; handlers here use 0.3.
	/// </summary>
	public void BtnClickSoundPlay(float volume){
		AudioSource.PlayClipAtPoint(btnClickSound,Vector3.zero,volume); 
	}
	public void OptionsSoundSliderChanged(){
		userSession.soundVolume = soundSlider.value;
	}
	/// <summary>
	/// Toggles between the two shoot modes, always keeping shoot1 and shoot2 as opposites, and
	/// shows the direction toggle only for pull-and-release.
	/// </summary>
	public void OptionsShootBtnClick(){
		BtnClickSoundPlay(0.3f);
		if(userSession.shoot1 == 1){
			userSession.shoot1 = 0;
			userSession.shoot2 = 1;
			shootTypeImage.sprite = hit;
			shootTypeText.text = "("+languageManager.GetTextValue("Swipe")+")";
			shootDirection.gameObject.SetActive(false);
		}else{
			userSession.shoot1 = 1;
			userSession.shoot2 = 0;
			shootTypeImage.sprite = dragAndHold;
			shootTypeText.text = "("+languageManager.GetTextValue("PullAndRelease")+")";
			shootDirection.gameObject.SetActive(true);
		}
	}

	public void OptionsVibrationToggleChanged(){
		BtnClickSoundPlay(0.3f);
		if(vibration.isOn){
			userSession.vibrationOnOff = true;
		}else{
			userSession.vibrationOnOff = false;
		}
	}
	public void OptionsShootDirectionToggleChanged(){
		BtnClickSoundPlay(0.3f);
		if(shootDirection.isOn){
			userSession.shootDirectionOnOff = true;
		}else{
			userSession.shootDirectionOnOff = false;
		}
	}

	/// <summary>
	/// Cycles the engine quality level 3 → 4 → 5 → 3, starting from the level actually active
	/// rather than the saved one; any level outside 3 to 5 goes to 3.
	/// </summary>
	public void OptionsGraphicsBtnClick(){
		BtnClickSoundPlay(0.3f);
		int qualityValue = QualitySettings.GetQualityLevel();

		if(qualityValue == 3){
			QualitySettings.SetQualityLevel(4, true);
			userSession.graphicLevel = 4;
			graphicText.text = languageManager.GetTextValue("Normal");
		}else if(qualityValue == 4){
			QualitySettings.SetQualityLevel(5, true);
			userSession.graphicLevel = 5;
			graphicText.text = languageManager.GetTextValue("High");
		}else{
			QualitySettings.SetQualityLevel(3, true);
			userSession.graphicLevel = 3;
			graphicText.text = languageManager.GetTextValue("Low");
		}
	}

	/// <summary>
	/// Signs out when signed in. Otherwise it starts an interactive sign-in, and a failure also
	/// shows the sign-in problem popup.
	/// </summary>
	public void OptionsLoginBtnClick(){
		if(PlayGamesPlatform.Instance.IsAuthenticated()){
			PlayGamesPlatform.Instance.SignOut();
			loginText.text = languageManager.GetTextValue("SignIn");
			leaderBoardBtn.interactable = false;
			cloudLoadBtn.alpha = 0.65f;
			cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = false;
		}else{
			Social.localUser.Authenticate((bool success) => {
				if(success){
					loginText.text = languageManager.GetTextValue("SignOut");
					leaderBoardBtn.interactable = true;
					if(ObscuredPrefs.GetBool("CloudSave")){
						CloudSaveManager.Instance.AutoSaveData();
					}
					cloudLoadBtn.alpha = 1; 
					cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = true;
				}else{
					loginText.text = languageManager.GetTextValue("SignIn");
					leaderBoardBtn.interactable = false;
					cloudLoadBtn.alpha = 0.65f; 
					cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = false;
					pupSignInProblemShow();
				}
				
			});
		}
	}

	public void OptionsCloudLoadBtnClick(){
		CloudSaveManager.Instance.LoadFromCloud();
	}

	/// <summary>
	/// Moves to the next language and wraps to 0 past the end; with 4 languages, index 3 goes to 0.
	/// The language is changed before the flag and name are read, and announcements are downloaded
	/// again for the new language.
	/// </summary>
	public void OptionsLanguageRightButtonClick(){
		BtnClickSoundPlay(0.3f);
		langIndex ++;
		if(langIndex > langCount-1){
			langIndex = 0;
		}
		
		languageManager.ChangeLanguage(LanguageHandle.Instance.languageList[langIndex].name);
		
		languageImage.sprite=LanguageHandle.Instance.languageList[langIndex].image;
		languageText.text=languageManager.CurrentlyLoadedCulture.nativeName.ToUpper();
		userSession.language = langIndex;
		StartCoroutine(AnnouncementsDownload());
		
	}
	/// <summary>
	/// Moves to the previous language and wraps to the last index below 0; with 4 languages, index
	/// 0 goes to 3.
	/// </summary>
	public void OptionsLanguageLeftButtonClick(){
		BtnClickSoundPlay(0.3f);
		langIndex --;
		if(langIndex < 0){
			langIndex = langCount-1;
		}
		
		
		languageManager.ChangeLanguage(LanguageHandle.Instance.languageList[langIndex].name);
		
		languageImage.sprite=LanguageHandle.Instance.languageList[langIndex].image;
		languageText.text=languageManager.CurrentlyLoadedCulture.nativeName.ToUpper();
		userSession.language = langIndex;
		StartCoroutine(AnnouncementsDownload());
		
	}
	//Exit Game
	public void pupExitGameYesBtnClick(){
		userSession.SetChanges();

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		
		activity.Call <bool> ("moveTaskToBack", true);
	}

	//INVATITION SCREEN
	public void pupInvitationAcceptBtnClick(){
		//version compatible
		if(inv.Variant == MultiplayerManager.GameTypeLessVariant ||
		   inv.Variant == MultiplayerManager.GameTypeMediumVariant ||
		   inv.Variant == MultiplayerManager.GameTypeHighVariant){
			// gameTypeCost was set from this invitation's variant when Update showed the popup.
			if(userSession.coin >= userSession.gameTypeCost){
				
				// Clears the invitation before accepting so Update will not pick it up again and
				// reopen the popup.
				InvitationManager.Instance.Clear();
				MultiplayerManager.AcceptInvitation(inv.InvitationId);
				
				pupInvitationHide();
				isInvitationOpen = false;
				
			}else{
				pupInvitationDeclineBtnClick();
				
				buyCoinText.text = languageManager.GetTextValue("NotEnoughCoin");
				winBuyCoinShow();
				AdManager.Instance.HideBanner();
				
			}
		}else
			if(inv.Variant > MultiplayerManager.GameTypeHighVariant){
				pupInvitationDeclineBtnClick();
				pupUpgradeShow();
			}else{
				pupInvitationDeclineBtnClick();
				pupVersionDiffShow();
			}
	}
	/// <summary>
	/// Declines through InvitationManager and resets the open flag so a later invitation can be
	/// shown.
	/// </summary>
	public void pupInvitationDeclineBtnClick(){
		InvitationManager.Instance.DeclineInvitation();
		pupInvitationHide();
		isInvitationOpen = false;
	}

	//Waiting Opponent
	public void pupWaitingOpponentCancelBtnClick(){
		if (MultiplayerManager.Instance != null)
		{
			MultiplayerManager.Instance.CleanUp();
		}
		pupWaitingOpponentHide();
	}

	//Upgrade
	public void pupUpgradeUpdateBtnClick(){
		Application.OpenURL("http://play.google.com/store/apps/details?id=com.JallevexSimulation.Woodball");
		pupUpgradeHide();
	}

	//Invitation Refused
	public void pupInvitationRefusedCancelBtnClick(){
		if (MultiplayerManager.Instance != null)
		{
			MultiplayerManager.Instance.CleanUp();
		}
		pupInvitationRefusedHide();
	}

	//Version Diff
	public void pupVersionDiffOkBtnClick(){
		if (MultiplayerManager.Instance != null)
		{
			MultiplayerManager.Instance.CleanUp();
		}
		pupVersionDiffHide();
	}

	//Sign in Problem
	public void pupSignInProblemServiceBtnClick(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.google.android.gms");
	}


	/// <summary>
	/// Each game type button stores its entry fee before GameTypeBtnClick, which compares it with
	/// the player's coins.
	/// </summary>
	public void winGameTypeLessClick(){
		userSession.gameTypeCost = ProjectConsts.gameTypeLessEntryFee;

		GameTypeBtnClick(MultiplayerManager.GameTypeLessVariant);
	}

	public void winGameTypeMediumClick(){
		userSession.gameTypeCost = ProjectConsts.gameTypeMediumEntryFee;
		
		GameTypeBtnClick(MultiplayerManager.GameTypeMediumVariant);
	}

	public void winGameTypeHighClick(){
		userSession.gameTypeCost = ProjectConsts.gameTypeHighEntryFee;
		
		GameTypeBtnClick(MultiplayerManager.GameTypeHighVariant);
	}
	/// <summary>
	/// With enough coins, starts a quick match or opens the invite screen according to
	/// choosenMultiplayerMode; without them, it opens the buy-coin window with a not-enough-coins
	/// title and hides the banner.
	/// </summary>
	public void GameTypeBtnClick(uint variant){
		if(userSession.coin >= userSession.gameTypeCost){
			if(choosenMultiplayerMode == 0){
				MultiplayerManager.CreateQuickGame(variant);
			}else if(choosenMultiplayerMode == 1){
				MultiplayerManager.CreateWithInvitationScreen(variant);
			}
		}else{
			buyCoinText.text = languageManager.GetTextValue("NotEnoughCoin");
			winBuyCoinShow();
			AdManager.Instance.HideBanner();
		}
	}

	/// <summary>
	/// Shows the purchase-completed popup before telling the stored item to complete its purchase.
	/// </summary>
	public void pupBuyItemYesBtnClick(){
		pupBuyItemHide();
		pupPurchaseCompletedShow();
		currentStoreItem.SendMessage("BuyItemYesBtnClicked");
	}

	/// <summary>
	/// Starts a rewarded video; the reward itself is granted in onAdEndedEvent.
	/// </summary>
	public void pupFreeCoinWatchAndEarnBtnClick(){
		Vungle.playAd(false, string.Empty, 6);
	}
	/// <summary>
	/// Opening a social link only sets a flag; the coins are granted when the app gets focus back.
	/// </summary>
	public void pupFreeCoinFacebookLikeBtnClick(){
		Application.OpenURL("http://www.facebook.com/WoodBallGame");
		likeFacebook = true;
	}
	public void pupFreeCoinTwitterFollowBtnClick(){
		Application.OpenURL("http://www.twitter.com/WoodBallGame");
		followTwitter = true;
	}
	public void pupFreeCoinRateWBBtnClick(){
		Application.OpenURL("http://play.google.com/store/apps/details?id=com.JallevexSimulation.Woodball");
		rateWB = true;
	}
	
	/// <summary>
	/// When the app regains focus, grants the social coin reward for at most one pending link per
	/// focus event, in the order Facebook, Twitter, rating. Each branch clears its flag, disables
	/// its button, adds and saves the coins, and stores a flag that keeps the button disabled on
	/// later runs.
	/// </summary>
	void OnApplicationFocus(bool focusStatus){
		
		if(focusStatus){
			if(likeFacebook){
				likeFacebook = false;
				faceBookBtn.interactable = false;
				
				pupEarnedCoinShow();
				Text text = pupEarnedCoin.GetComponentInChildren<Text>();
				text.text = languageManager.GetTextValue("EarnedCoinText").Replace("{1}",ProjectConsts.likeSocialCoin.ToString());
				userSession.Coin += (int)ProjectConsts.likeSocialCoin;
				
				ObscuredPrefs.SetInt ("Coin", userSession.coin);

				ObscuredPrefs.SetBool("LikedFacebook",true);
				
				if(PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave")){				
					CloudSaveManager.Instance.AutoSaveData();
				}
			}else if(followTwitter){
				followTwitter = false;
				twitterBtn.interactable = false;
				
				pupEarnedCoinShow();
				Text text = pupEarnedCoin.GetComponentInChildren<Text>();
				text.text = languageManager.GetTextValue("EarnedCoinText").Replace("{1}",ProjectConsts.likeSocialCoin.ToString());
				userSession.Coin += (int)ProjectConsts.likeSocialCoin;
				
				ObscuredPrefs.SetInt ("Coin", userSession.coin);
				
				ObscuredPrefs.SetBool("FollowedTwitter",true);
				
				if(PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave")){				
					CloudSaveManager.Instance.AutoSaveData();
				}
			}else if(rateWB){
				rateWB = false;
				rateWBBtn.interactable = false;
				
				pupEarnedCoinShow();
				Text text = pupEarnedCoin.GetComponentInChildren<Text>();
				text.text = languageManager.GetTextValue("EarnedCoinText").Replace("{1}",ProjectConsts.likeSocialCoin.ToString());
				userSession.Coin += (int)ProjectConsts.likeSocialCoin;
				
				ObscuredPrefs.SetInt ("Coin", userSession.coin);
				
				ObscuredPrefs.SetBool("RatedWB",true);
				
				if(PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave")){				
					CloudSaveManager.Instance.AutoSaveData();
				}
			}
		}
		
	}





	/// <summary>
	/// Navigation handlers hide the current window and show the next; the store hides the banner,
	/// while the back handlers restore it.
	/// </summary>
	public void winMainPlayBtnClick(){
		BtnClickSoundPlay(0.3f);
		winMainHide();
		winGameModesShow();
	}
	public void winMainOptionsBtnClick(){
		BtnClickSoundPlay(0.3f);
		winMainHide();
		winOptionsShow();
	}
	public void winOptionsBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winOptionsHide();
		winMainShow();
	}


	/// <summary>
	/// The main window is deactivated rather than animated out while the store is open, and
	/// winStoreBackBtnClick reactivates it.
	/// </summary>
	public void winMainStoreBtnClick(){
		BtnClickSoundPlay(0.3f);
		AdManager.Instance.HideBanner();
		winStoreShow();
		winMain.gameObject.SetActive(false);
	}
	public void winStoreBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winMain.gameObject.SetActive(true);
		
		AdManager.Instance.ShowBanner();
		
		winStoreHide();
	}

	public void winStoreCoinBtnClick(){
		BtnClickSoundPlay(0.3f);

		buyCoinText.text = languageManager.GetTextValue("Coins");

		winBuyCoinShow();
	}

	public void winStoreCustomCoinBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCustomCoinStoreShow();
		winStoreHide();
	}

	public void winStoreCustomFlagBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCustomFlagStoreShow();
		winStoreHide();
	}

	public void winStoreCloudSaveBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCloudSaveStoreShow();
		winStoreHide();
	}

	public void winStoreCreateYourAreaBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCreateYourAreaShow();
		winStoreHide();
	}

	public void winStoreRemoveAdsBtnClick(){
		BtnClickSoundPlay(0.3f);
		winRemoveAdsStoreShow();
		winStoreHide();
	}
	public void winStoreDayNightModeBtnClick(){
		BtnClickSoundPlay(0.3f);
		winDayNightModeShow();
		winStoreHide();
	}
	
	public void winStoreFreeCoinBtnClick(){
		BtnClickSoundPlay(0.3f);
		pupFreeCoinShow();
	}

	public void winCustomCoinStoreBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCustomCoinStoreHide();
		winStoreShow();
	}

	public void winCustomFlagStoreBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCustomFlagStoreHide();
		winStoreShow();
	}

	public void winCloudSaveStoreBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winCloudSaveStoreHide();
		winStoreShow();
	}

	/// <summary>
	/// If the window was opened directly by Awake, it is hidden by reversing Awake's setup and
	/// clearing the session flag; otherwise it closes through its animator. Either way the store is
	/// shown again.
	/// </summary>
	public void winCreateYourAreaBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		if(userSession.wasSceneCreateYourArea){
			winCreateYourArea.gameObject.SetActive(false);
			winCreateYourArea.enabled = true;
			userSession.wasSceneCreateYourArea = false;
		}else{
			winCreateYourAreaHide();
		}
		winStoreShow();
	}

	public void winRemoveAdsStoreBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winRemoveAdsStoreHide();
		winStoreShow();
	}	
	public void winDayNightModeBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winDayNightModeHide();
		winStoreShow();
	}
	
	
	public void winMainAboutBtnClick(){
		BtnClickSoundPlay(0.3f);
		winMainHide();
		winInfoShow();
	}
	public void winInfoBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winInfoHide();
		winMainShow();
	}
	/// <summary>
	/// The banner comes back only if a window that shows it is still open underneath; the store
	/// windows keep it hidden.
	/// </summary>
	public void winBuyCoinBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winBuyCoinHide();

		if(winGameType.GetBool("IsOpen")
		   || winMultiplayer.GetBool("IsOpen")
		   || winGameModes.GetBool("IsOpen")
		   || winMain.GetBool("IsOpen")
		   || winOptions.GetBool("IsOpen")){
			AdManager.Instance.ShowBanner();
		}
	}
	public void pupAnnouncementsBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		pupAnnouncementsHide();
	}
	
	
	/// <summary>
	/// Does nothing when the player is not signed in; otherwise it reports the current score before
	/// opening the leaderboard.
	/// </summary>
	public void winMainLeaderBoardBtnClick(){
		if(PlayGamesPlatform.Instance.IsAuthenticated()){
			BtnClickSoundPlay(0.3f);
			Social.ReportScore(userSession.score, "YOUR_LEADERBOARD_ID", success => {});
			Social.ShowLeaderboardUI();
		}
	}
	public void winMainRateBtnClick(){
		BtnClickSoundPlay(0.3f);
		Application.OpenURL("http://play.google.com/store/apps/details?id=com.JallevexSimulation.Woodball");
	}
	
	public void winMainFacebookBtnClick(){
		BtnClickSoundPlay(0.3f);
		Application.OpenURL("http://www.facebook.com/WoodBallGame");
	}
	
	public void winMainTwitterBtnClick(){
		BtnClickSoundPlay(0.3f);
		Application.OpenURL("http://www.twitter.com/WoodBallGame");
	}
	
	public void winMainJallevexBtnClick(){
		BtnClickSoundPlay(0.3f);
		Application.OpenURL("http://www.studio.example");
	}
	
	public void winMainHelpBtnClick(){
		winMainAboutBtnClick();
	}
	
	/// <summary>
	/// Saving the hash of the shown text clears the "new" badge until the downloaded text changes.
	/// </summary>
	public void winMainAnnouncementsBtnClick(){
		BtnClickSoundPlay(0.3f);
		pupAnnouncementsShow();
		newImage.gameObject.SetActive(false);
		ObscuredPrefs.SetInt("AnnouncementsHash", TextHash(contentText.text));
	}
	
	public void winGameModesSinglePlayerBtnClick(){
		BtnClickSoundPlay(0.3f);
		LoadingScreen.Instance.Load("SinglePlayer");
		AdManager.Instance.HideBanner();
	}
	public void winGameModesLocalMultiplayerBtnClick(){
		BtnClickSoundPlay(0.3f);
		LoadingScreen.Instance.Load("LocalMultiplayer");
		AdManager.Instance.HideBanner();
	}
	/// <summary>
	/// When not signed in, the player is asked to sign in first, and the multiplayer window opens
	/// only if sign-in succeeds.
	/// </summary>
	public void winGameModesOnlineMultiplayerBtnClick(){
		if(PlayGamesPlatform.Instance.IsAuthenticated()){
			BtnClickSoundPlay(0.3f);
			winGameModesHideLeft();
			winMultiplayerShow();
		}else{
			Social.localUser.Authenticate((bool success) => {
				if(success){
					winGameModesHideLeft();
					winMultiplayerShow();
					loginText.text = languageManager.GetTextValue("SignOut");
					leaderBoardBtn.interactable = true;
					if(ObscuredPrefs.GetBool("CloudSave")){
						CloudSaveManager.Instance.AutoSaveData();
					}
					cloudLoadBtn.alpha = 1; 
					cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = true;
				}else{
					loginText.text = languageManager.GetTextValue("SignIn");
					leaderBoardBtn.interactable = false;
					cloudLoadBtn.alpha = 0.65f; 
					cloudLoadBtn.interactable = cloudLoadBtn.blocksRaycasts = false;
					pupSignInProblemShow();
				}
				
			});
		}
	}
	
	public void winGameModesBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winGameModesHideRight();
		winMainShow();
	}
	
	/// <summary>
	/// Records the mode that GameTypeBtnClick later reads when a game type is picked.
	/// </summary>
	public void winMultiplayerQuickMatchBtnClick(){
		BtnClickSoundPlay(0.3f);
		winGameTypeShow();
		winMultiplayerHideLeft();
		
		choosenMultiplayerMode = 0;
	}
	public void winMultiplayerInviteFriendBtnClick(){
		BtnClickSoundPlay(0.3f);

		winGameTypeShow();
		winMultiplayerHideLeft();

		choosenMultiplayerMode = 1;
	}
	
	public void winMultiplayerInvitationsBtnClick(){
		BtnClickSoundPlay(0.3f);
		MultiplayerManager.AcceptFromInbox();

	}
	public void winMultiplayerBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winMultiplayerHideRight();
		winGameModesShow();
	}

	public void winGameTypeBackBtnClick(){
		BtnClickSoundPlay(0.3f);
		winMultiplayerShow();
		winGameTypeHide();
	}


	/// <summary>
	/// Purchase errors thrown by the store are caught and ignored here, so a failed call leaves the
	/// UI unchanged.
	/// </summary>
	public void winBuyCoinItemBtnClick(string itemId){
		try{
			StoreInventory.BuyItem(itemId);
		}catch(System.Exception){
		}
	}


	
	/// <summary>
	/// Maps the score to 1–5 stars: up to 50 gives 1, up to 200 gives 2, up to 350 gives 3, up to
	/// 700 gives 4, and above 700 gives 5; a negative score keeps the default of 1. For example,
	/// 300 gives 3, so the first three children are tinted and the last two dimmed. starContainer
	/// must have at least five children.
	/// </summary>
	public void PlayerStarCalculator(int score){
		int scoreStar=1;
		
		if(score >= 0 && score <= 50){
			scoreStar=1;
		}else if(score > 50 && score <= 200){
			scoreStar=2;
		}else if(score > 200  && score <= 350){
			scoreStar=3;
		}else if(score > 350 && score <= 700){
			scoreStar=4;
		}else if(score > 700){
			scoreStar=5;
		}
		
		for(int i=0; i<scoreStar; i++){
			Image image = starContainer.GetChild(i).GetComponent<Image>();
			image.color = new Color(1f, 0.920f, 0.6f,1f);
		}
		
		for(int i=scoreStar; i<5; i++){
			Image image = starContainer.GetChild(i).GetComponent<Image>();
			image.color= new Color(1f, 1f, 1f, 0.47f);
		}
	}
}
