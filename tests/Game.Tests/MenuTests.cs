/*
 * Drives the main menu through the test host: splash timing, windows and popups closing under
 * Escape, star thresholds, options, language switching and session persistence. Tests mostly start
 * through GameTest's StartGame, Restart and Load, then call UIManager's button handlers directly
 * and advance time with Host.Frame or Host.Run. Most end by asserting that Host.errors stayed
 * empty. A window counts as open when its Animator's "IsOpen" bool is set. StartIn changes the UI
 * culture only for the length of StartGame.
 */
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// The instance is read on every use rather than cached, so after Restart or Load the
	/// assertions see the new scene's manager.
	/// </summary>
	static UIManager UI { get { return UIManager.Instance; } }

	static bool Open(Animator window) { return window.GetBool("IsOpen"); }

	/// <summary>
	/// A star counts only when its alpha is exactly 1, so dimmed stars (alpha 0.47 in the cloud
	/// load test) are not lit; starContainer needs at least five children or GetChild throws.
	/// </summary>
	static int Stars() { return Enumerable.Range(0, 5).Count(i => UI.starContainer.GetChild(i).GetComponent<Image>().color.a == 1f); }

	/// <summary>
	/// The key press is followed by one frame before the caller asserts anything about the result.
	/// </summary>
	static void Escape() { Host.Key(KeyCode.Escape); Host.Frame(); }

	static void StartIn(string culture)
	{
		// The culture is restored in finally, so a throwing StartGame cannot change the language
		// for later tests; the game reads it at startup to pick its first-run language.
		CultureInfo was = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try { StartGame(); } finally { CultureInfo.CurrentUICulture = was; }
	}

	[Fact]
	public void Splash()
	{
		// The hook fires when Splash is built and zeroes the image alpha, so the single Frame
		// below shows the splash bringing it to 1.
		Host.sceneBuilder += name => { if (name == "Splash") Object.FindObjectOfType<SplashScreen>().image.color = new Color(1f, 1f, 1f, 0f); };
		Host.LoadScene("Splash");
		Image image = Object.FindObjectOfType<SplashScreen>().image;
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.True(Vungle.isAdvertAvailable());
		Host.Frame();
		Assert.Equal(1f, image.color.a);
		// An invitation raised while the splash is up must outlive the scene change and open the
		// invitation popup in MainMenu.
		Invitation invitation = new Invitation("inv", null, 3);
		PlayGamesPlatform.Instance.RaiseInvitation(invitation, false);
		// These two checks bracket the splash length: still Splash with full alpha at 1.25 s,
		// MainMenu by 1.35 s.
		Host.Run(1.25f);
		Assert.Equal(("Splash", 1f), (Application.loadedLevelName, image.color.a));
		Host.Run(0.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Frame();
		Assert.Same(invitation, InvitationManager.Instance.Invitation);
		Assert.True(Open(UI.pupInvitation));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MainMenuAndItsWindows()
	{
		StartGame();
		// A fresh session has score 0 and 50 coins, which the threshold test shows gives one star.
		Assert.Equal(("0", "50"), (UI.scoreText.text, UI.coinText.text));
		Assert.Equal(1, Stars());
		// The version info popup opens on start and has to be closed before Escape reaches the
		// window stack.
		Assert.True(Open(UI.pupVersionInfo));
		Escape();
		Assert.False(Open(UI.pupVersionInfo));
		UI.winMainOptionsBtnClick();
		Assert.Equal((true, false), (Open(UI.winOptions), Open(UI.winMain)));
		Escape();
		Assert.Equal((false, true), (Open(UI.winOptions), Open(UI.winMain)));
		Escape();
		Assert.True(Open(UI.pupExitGame));
		// The coin value set just before confirming is what the exit handler writes to
		// ObscuredPrefs.
		UserSessionScript.Instance.Coin = 70;
		UI.pupExitGameYesBtnClick();
		Assert.Equal(70, ObscuredPrefs.GetInt("Coin"));
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(0, 1), InlineData(50, 1), InlineData(51, 2), InlineData(200, 2), InlineData(201, 3)]
	[InlineData(350, 3), InlineData(351, 4), InlineData(700, 4), InlineData(701, 5)]
	public void StarsFollowTheScoreThresholds(int score, int stars)
	{
		// The score goes into prefs before Restart so the new session loads it, and the MainMenu
		// load then draws the stars from it.
		ObscuredPrefs.SetInt("Score", score);
		Restart();
		Load("MainMenu");
		Assert.Equal(stars, Stars());
	}

	[Fact]
	public void EscapeClosesTheTopWindowOrPopupAndOnTheMainWindowAsksToExit()
	{
		StartGame();
		// Builds a stack of main, store, custom coin store, free coin popup, cloud wait popup and
		// an in-house ad, which Escape then takes apart from the top.
		UI.pupVersionInfoHide();
		UI.winMainStoreBtnClick();
		UI.winStoreCustomCoinBtnClick();
		UI.winStoreFreeCoinBtnClick();
		UI.pupCloudWaitShow();
		InHouseAds.Instance.ShowAd();
		Escape();
		Assert.False(InHouseAds.Instance.gameObject.activeSelf);
		// The cloud wait popup stays open under Escape and closes only through its own hide call.
		Escape();
		Assert.True(Open(UI.pupCloudWait));
		UI.pupCloudWaitHide();
		Escape();
		Assert.Equal((false, true), (Open(UI.pupFreeCoin), Open(UI.winCustomCoinStore)));
		Escape();
		Assert.Equal((false, true), (Open(UI.winCustomCoinStore), Open(UI.winStore)));
		Escape();
		// Once the store closes, the main window's object is active again; the next Escape leaves
		// it open, and only the one after that asks to exit.
		Assert.Equal((false, true), (Open(UI.winStore), UI.winMain.gameObject.activeSelf));
		Escape();
		Assert.True(Open(UI.winMain));
		Escape();
		Assert.True(Open(UI.pupExitGame));
		Escape();
		Assert.False(Open(UI.pupExitGame));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SessionKeptBetweenRuns()
	{
		StartGame();
		UserSessionScript s = UserSessionScript.Instance;
		// Every persisted field gets a non-default value; isZoomUsed is left unset, so it must
		// come back false.
		s.score = 120;
		s.Coin = 80;
		s.language = 1;
		s.soundVolume = 0.4f;
		s.graphicLevel = 3;
		s.shootDirectionOnOff = false;
		s.isOrbitUsed = s.isChatUsed = true;
		// One click of the shoot button gives shoot1 0 and shoot2 1, the pair asserted after the
		// restart.
		UI.OptionsShootBtnClick();
		// Pausing saves the session before Restart reloads it.
		Host.ApplicationPause(true);
		Restart();
		s = UserSessionScript.Instance;
		Assert.Equal((120, 80, 1, 0.4f, 3), ((int)s.score, s.Coin, (int)s.language, (float)s.soundVolume, (int)s.graphicLevel));
		Assert.Equal((0, 1, false), ((int)s.shoot1, (int)s.shoot2, (bool)s.shootDirectionOnOff));
		Assert.Equal((true, true, false), (s.isOrbitUsed, s.isChatUsed, s.isZoomUsed));
	}

	[Fact]
	public void SessionIsSavedOnPauseOrQuit()
	{
		UserSessionScript.Instance.Coin = 60;
		// Resuming does not save, so the 60 is lost and the default 50 returns; quitting does
		// save, so 65 survives the restart.
		Host.ApplicationPause(false);
		Restart();
		Assert.Equal(50, UserSessionScript.Instance.Coin);
		UserSessionScript.Instance.Coin = 65;
		Host.ApplicationQuit();
		Restart();
		Assert.Equal(65, UserSessionScript.Instance.Coin);
	}

	[Fact]
	public void Options()
	{
		StartGame();
		UI.winMainOptionsBtnClick();
		UI.soundSlider.value = 0.3f;
		UI.OptionsSoundSliderChanged();
		UI.shootDirection.isOn = false;
		UI.OptionsShootDirectionToggleChanged();
		UI.OptionsShootBtnClick();
		// One click from the default graphics setting goes to High, quality level 5.
		UI.OptionsGraphicsBtnClick();
		UserSessionScript s = UserSessionScript.Instance;
		Assert.Equal((0.3f, false, 0, 1, 5), ((float)s.soundVolume, (bool)s.shootDirectionOnOff, (int)s.shoot1, (int)s.shoot2, (int)s.graphicLevel));
		Assert.Equal(("(Swipe)", "High", 5), (UI.shootTypeText.text, UI.graphicText.text, QualitySettings.GetQualityLevel()));
		Assert.Same(UI.hit, UI.shootTypeImage.sprite);
		// In swipe mode the shoot direction toggle is hidden.
		Assert.False(UI.shootDirection.gameObject.activeSelf);
	}

	[Fact]
	public void InGameOptionsCycleGraphicsAndShowTheCameraTouchButtonForSwipe()
	{
		Options options = null;
		AudioSource coinSound = null;
		// Builds a scene with only an Options component, a coin-tagged AudioSource whose volume
		// the sound slider drives, and the shoot type image it needs.
		Host.Build(() =>
		{
			coinSound = Scenes.Make<AudioSource>("Coin");
			coinSound.tag = "coin";
			options = Scenes.Make<Options>("Options");
			options.shootTypeGo = Scenes.Make<Image>("ShootType").gameObject;
		});
		Assert.Equal("Normal", options.graphicText.text);
		// Clicks cycle Normal to High (5), Low (3) and back to Normal (4), and the session's
		// graphicLevel follows the quality level.
		foreach ((string text, int level) in new[] { ("High", 5), ("Low", 3), ("Normal", 4) })
		{
			options.GraphicsBtnClick();
			Assert.Equal((text, level, level), (options.graphicText.text, QualitySettings.GetQualityLevel(), (int)UserSessionScript.Instance.graphicLevel));
		}
		// The camera touch button is turned off first, so the switch to swipe visibly turns it on.
		options.cameraTouch.SetActive(false);
		options.ShootBtnClick();
		Assert.Equal((true, false, "(Swipe)"), (options.cameraTouch.activeSelf, options.shootDirection.gameObject.activeSelf, options.shootTypeText.text));
		options.ShootBtnClick();
		Assert.Equal((false, true, "(Pull and release)"), (options.cameraTouch.activeSelf, options.shootDirection.gameObject.activeSelf, options.shootTypeText.text));
		options.soundSlider.value = 0.6f;
		options.SoundSliderChanged();
		// The coin sound gets half the slider value: 0.6 gives 0.3.
		Assert.Equal((0.6f, 0.3f), ((float)UserSessionScript.Instance.soundVolume, coinSound.volume));
	}

	[Fact]
	public void Language()
	{
		StartIn("en-US");
		Text label = Scenes.Make<Text>("Label");
		// The LocalizedText is added after startup, so one frame runs before its text is read.
		label.gameObject.AddComponent<LocalizedText>().localizedKey = "Coins";
		Host.Frame();
		Assert.Equal(("ENGLISH", "Coins"), (UI.languageText.text, label.text));
		// With two languages, Right wraps from Turkish back to English and Left wraps from English
		// to Turkish; the shoot type text is relocalized as well.
		UI.OptionsLanguageRightButtonClick();
		Assert.Equal(("TÜRKÇE", "tr", 1), (UI.languageText.text, UI.languageImage.sprite.name, (int)UserSessionScript.Instance.language));
		Assert.Equal(("Altınlar", "(Çek ve bırak)"), (label.text, UI.shootTypeText.text));
		UI.OptionsLanguageRightButtonClick();
		Assert.Equal(("ENGLISH", "Coins"), (UI.languageText.text, label.text));
		UI.OptionsLanguageLeftButtonClick();
		Assert.Equal("TÜRKÇE", UI.languageText.text);
		// Quitting saves language index 1. After the restart the menu shows Turkish again even
		// though the manager was switched to "en", and the version popup does not open on this
		// run.
		Host.ApplicationQuit();
		Host.LoadScene("None");
		Restart();
		LanguageManager.Instance.ChangeLanguage("en");
		Load("MainMenu");
		Assert.Equal(("TÜRKÇE", "tr", false), (UI.languageText.text, LanguageManager.Instance.LoadedLanguage, Open(UI.pupVersionInfo)));
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("tr-TR", "TÜRKÇE", 1), InlineData("de-DE", "ENGLISH", 0)]
	public void FirstRunTakesTheSystemLanguageWhenShippedElseEnglish(string culture, string shown, int index)
	{
		StartIn(culture);
		Assert.Equal((shown, index, true), (UI.languageText.text, (int)UserSessionScript.Instance.language, Open(UI.pupVersionInfo)));
	}
}
