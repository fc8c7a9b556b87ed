/*
 * Drives a full single-player match through the real menus with simulated touches, key presses and
 * timed frames, then checks scores, turns, coin pickups and payouts, pause and Escape handling,
 * banner and interstitial ads, reward videos and social sharing. The constructor puts a hand-built
 * table scene in place of the SinglePlayer scene, and every other scene is still built by
 * Scenes.Build. Play, FromMenu and Begin take the game from start-up past the instruction and
 * score panels into play. Touch turns a world point into screen coordinates so that Pull can grab
 * the coin and aim on the board. The tests share the static goldEvery and the sp and coin fields,
 * which Begin and Again refresh after each scene load.
 */
using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using SmartLocalization;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SinglePlayerTests : GameTest
{
	SinglePlayerController sp;
	Transform coin;

	public SinglePlayerTests()
	{
		// Set before any scene is built, because the spawner reads it when SinglePlayer is built.
		goldEvery = 4;
		// Only the SinglePlayer scene is replaced; the menu and other scenes still come from
		// Scenes.Build.
		Host.sceneBuilder = name => { if (name == "SinglePlayer") BuildSinglePlayer(); else Scenes.Build(name); };
	}

	/// <summary>
	/// A box collider marked as a trigger and tagged, used for the two goal zones the game looks up
	/// by tag.
	/// </summary>
	static void Trigger(string tag, Vector3 pos, Vector3 scale)
	{
		BoxCollider box = Make<BoxCollider>(tag, 0, pos, scale);
		box.isTrigger = true;
		box.gameObject.tag = tag;
	}

	// Every how many spawns a gold coin comes: set before the scene, since a coin may spawn at once.
	static int goldEvery = 4;

	/// <summary>
	/// Builds a small table: a board, goal triggers at z = -3 (LocalKale) and z = +3 (OtherKale),
	/// four nails at x = ±1.5 and z = ±1, and a coin at the origin. The coin carries the AI, the
	/// match manager and a Rigidbody. A spawner, a camera following that Rigidbody and the
	/// controller with its UI are added around it.
	/// </summary>
	static void BuildSinglePlayer()
	{
		Scenes.Make<EventSystem>("EventSystem");
		Scenes.Make<LanguageHandle>("LanguageHandle").languageList = new[] { new LanguageList { name = "en" }, new LanguageList { name = "tr" } };
		Make<BoxCollider>("Board", 9, new Vector3(0f, 0.1f, 0f), new Vector3(6f, 0.2f, 10f));
		Trigger("LocalKale", new Vector3(0f, 0.4f, -3f), new Vector3(1f, 0.4f, 0.6f));
		Trigger("OtherKale", new Vector3(0f, 0.4f, 3f), new Vector3(1f, 0.4f, 0.6f));
		for (int i = 0; i < 4; i++) Make<Civi>("Nail" + i, 10, new Vector3(i < 2 ? -1.5f : 1.5f, 0.4f, i % 2 == 0 ? -1f : 1f), Vector3.one * 0.1f).gameObject.AddComponent<BoxCollider>();

		SphereCollider coin = Make<SphereCollider>("Coin", 8, new Vector3(0f, 0.4f, 0f), Vector3.one);
		coin.radius = 0.1f;
		coin.gameObject.tag = "coin";
		Rigidbody body = coin.gameObject.AddComponent<Rigidbody>();
		WBAI ai = coin.gameObject.AddComponent<WBAI>();
		ai.forceMultiplier = 4.5f;
		// The AI aims at a point in front of LocalKale, so its shots go toward the player's goal.
		ai.targets = new[] { new GameObject("AITarget").transform };
		ai.targets[0].position = new Vector3(0f, 0.4f, -2f);
		SPWoodballManagerT manager = coin.gameObject.AddComponent<SPWoodballManagerT>();
		manager.forceMultiplier = 5f;
		manager.goalSound = new AudioClip[2];
		Scenes.Make<LineRenderer>("Line", coin.transform);
		manager.ownedItems = Scenes.Make<OwnedItemsInit>("OwnedItems");
		manager.cameraTouch = Scenes.Make<CameraTouch>("CameraTouch");
		RandomSpawnCoin spawn = manager.spawnCoinManager = Scenes.Make<RandomSpawnCoin>("Spawner");
		// Coins spawn inside this small box near the OtherKale side of the board.
		spawn.spawnArea = Make<Renderer>("SpawnArea", 0, new Vector3(0f, 0.3f, 1.1f), new Vector3(0.2f, 0.1f, 0.4f)).gameObject;
		spawn.goldPrefab = Prefab("GoldCoin");
		spawn.silverPrefab = Prefab("SilverCoin");
		spawn.goldCoinSpawnCount = goldEvery;

		Camera cam = manager.cam = Make<Camera>("Main Camera", 0, new Vector3(0f, 2.5f, -3f), Vector3.one);
		cam.gameObject.tag = "MainCamera";
		SPCameraT camera = cam.gameObject.AddComponent<SPCameraT>();
		camera.coin = body;
		camera.controller = manager;
		camera.cameraTouch = manager.cameraTouch;
		camera.camLookDumping = 60f;
		camera.camMoveDumping = 100f;

		SinglePlayerController sp = Scenes.Make<SinglePlayerController>("SinglePlayerController");
		sp.options = Scenes.Make<Options>("Options");
		sp.options.shootTypeGo = Scenes.Make<Image>("ShootType").gameObject;
		sp.coinText = Scenes.Make<Text>("CoinText");
		sp.coinText.gameObject.AddComponent<Animation>();
		Scenes.Make<Text>("EarnedCoinText", Scenes.Make<Animator>("EarnedCoin").gameObject.AddComponent<EarnedCoin>().transform);
		Scenes.Make<InHouseAds>("InHouseAds");
	}

	/// <summary>
	/// Tagged template coins are parked at y = -50, below the board. Because of this, a tag search
	/// always counts the template as well as any spawned copy.
	/// </summary>
	static GameObject Prefab(string tag)
	{
		BoxCollider c = Make<BoxCollider>(tag, 0, new Vector3(0f, -50f, 0f), new Vector3(0.2f, 0.05f, 0.2f));
		c.isTrigger = true;
		c.gameObject.tag = tag;
		return c.gameObject;
	}

	void Play(string finish = "")
	{
		StartGame();
		FromMenu(finish);
	}

	// The main menu's single player button, then the match's start panels.
	void FromMenu(string finish = "")
	{
		UIManager.Instance.winGameModesSinglePlayerBtnClick();
		Host.Frame();
		Begin(finish);
	}

	/// <summary>
	/// Passes the instruction panel, types the finish score and confirms it, then runs 0.1 s so
	/// play has started. An empty finish string leaves the score to the controller.
	/// </summary>
	void Begin(string finish = "")
	{
		sp = SinglePlayerController.Instance;
		coin = GameObject.FindGameObjectWithTag("coin").transform;
		sp.InstructionPanelOkBtn();
		sp.scoreInputField.text = finish;
		sp.ScoreFieldEnd();
		sp.OkBtnClick();
		Host.Run(0.1f);
	}

	/// <summary>
	/// The controller is looked up again after the frame, because a reload puts a new instance in
	/// place.
	/// </summary>
	void Again(bool playAgain = true)
	{
		if (playAgain) sp.PlayAgainBtnClick();
		else sp.MainMenuBtnClick();
		Host.Frame();
		sp = SinglePlayerController.Instance;
	}

	// Touches the screen where a world point shows through the main camera (ScreenPointToRay inverted).
	static void Touch(TouchPhase phase, Vector3 at, float dx = 0f)
	{
		Camera cam = Camera.main;
		Vector3 d = Quaternion.Inverse(cam.transform.rotation) * (at - cam.transform.position);
		float tan = (float)Math.Tan(cam.fieldOfView * Math.PI / 360), w = Screen.width, h = Screen.height;
		Host.Touch(Finger(phase, (d.x / d.z / (tan * w / h) + 1f) * w / 2f, (d.y / d.z / tan + 1f) * h / 2f, dx));
		Host.Frame();
	}

	// Pull-and-release: takes the coin, pulls back to a board point and lets go.
	void Pull(Vector3 back)
	{
		// The touch begins on the coin itself, which makes it a shot rather than a camera drag.
		Touch(TouchPhase.Began, coin.position);
		Touch(TouchPhase.Moved, back);
		Touch(TouchPhase.Ended, back);
	}

	/// <summary>
	/// Teleports the coin into the tagged goal and waits 1.6 s for each goal to be scored and the
	/// coin to be reset.
	/// </summary>
	void Goals(string kale, int count)
	{
		for (int i = 0; i < count; i++)
		{
			coin.position = GameObject.FindGameObjectWithTag(kale).transform.position;
			Host.Run(1.6f);
		}
	}

	[Fact]
	public void SinglePlayerMatchAgainstTheAI()
	{
		Play();
		// Pulling back toward z = -1 fires the coin forward, toward OtherKale at z = +3.
		Pull(new Vector3(0f, 0.2f, -1f));
		Host.Run(0.2f);
		Assert.True(coin.position.z > 0.5f);
		Host.Run(2.5f);
		Assert.Equal(1, (int)sp.localScore);
		Assert.Equal("1", sp.localPlayerScore.text);
		// After a goal the coin is expected back exactly at its start point, and the turn passes
		// to the AI.
		Assert.Equal(new Vector3(0f, 0.4f, 0f), coin.position);
		Assert.Equal(WhoseTurn.otherPlayer, UserSessionScript.Instance.whoseTurn);
		// The AI is given 6 s to score against LocalKale, after which the turn comes back to the
		// player.
		Host.Run(6f);
		Assert.Equal(1, (int)sp.otherScore);
		Assert.Equal(WhoseTurn.localPlayer, UserSessionScript.Instance.whoseTurn);
		Pull(new Vector3(0f, 0.2f, -1f));
		Host.Run(2.5f);
		Assert.Equal(2, (int)sp.localScore);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("2", 3)]
	[InlineData("4", 4)]
	public void FinishScoreComesFromTheFieldWithAFloorOf3(string typed, int finish)
	{
		Play(typed);
		Assert.Equal(finish.ToString(), sp.scoreInputField.text);
		Goals("OtherKale", finish - 1);
		Assert.False(sp.IsFinishPanel);
		Goals("OtherKale", 1);
		Assert.True(sp.IsFinishPanel);
	}

	[Fact]
	public void AimingAfterACancelledOrbitLeavesTheCameraStill()
	{
		Play();
		Transform cam = Camera.main.transform;
		cam.GetComponent<SPCameraT>().mouseOrbitSpeed = 10f;
		Vector3 board = new Vector3(1f, 0.2f, 1.5f);
		Touch(TouchPhase.Began, board);
		Quaternion steady = cam.rotation;
		Touch(TouchPhase.Moved, board, 30f);
		Assert.True(Quaternion.Angle(steady, cam.rotation) > 1f);
		Touch(TouchPhase.Canceled, board);
		Quaternion orbited = cam.rotation;
		Touch(TouchPhase.Began, coin.position);
		Touch(TouchPhase.Moved, new Vector3(0f, 0.2f, -1f), 30f);
		Assert.Equal(orbited, cam.rotation);
	}

	[Fact]
	public void SwipeFlickMovesTheCoin()
	{
		// Selects the second shooting mode. Restart makes the session read the prefs again before
		// the match.
		ObscuredPrefs.SetInt("Shoot1", 0);
		ObscuredPrefs.SetInt("Shoot2", 1);
		Restart();
		Play();
		// Starts behind the coin and moves forward past it with no Ended phase. The flick alone
		// must send the coin over z = 0.5.
		Touch(TouchPhase.Began, new Vector3(0f, 0.2f, -0.6f));
		Touch(TouchPhase.Moved, new Vector3(0f, 0.2f, 0f));
		Host.Run(0.5f);
		Assert.True(coin.position.z > 0.5f);
	}

	[Theory]
	[InlineData(4, "SilverCoin", 1, false)]
	[InlineData(0, "GoldCoin", 3, true)]
	public void PickedCoinsCountAndArePaidWithTheWinDoubledAtNight(int every, string tag, int worth, bool night)
	{
		if (night) ObscuredPrefs.SetString("CurrentDayNightMode", "NightTime");
		goldEvery = every;
		Play();
		// Waits up to 1300 frames of 0.05 s (65 s) until a spawned copy exists next to the parked
		// template. Once the coin is picked up, only the template is left.
		for (int i = 0; i < 1300 && GameObject.FindGameObjectsWithTag(tag).Length < 2; i++) Host.Frame(0.05f);
		Pull(new Vector3(0f, 0.2f, -1f));
		Host.Run(1f);
		Assert.Single(GameObject.FindGameObjectsWithTag(tag));
		Assert.Equal(worth, (int)sp.coinCount);
		Assert.Equal(worth.ToString(), sp.coinText.text);
		// Waits out the AI's turn. Two more goals are then enough to finish, because the field was
		// left empty.
		Host.Run(10f);
		Goals("OtherKale", 2);
		Assert.True(sp.IsFinishPanel);
		Assert.True(sp.localVsCup.gameObject.activeSelf);
		Assert.Equal(LanguageManager.Instance.GetTextValue("YouWin"), sp.localFinishText.text);
		int coins = 50 + (5 + worth) * (night ? 2 : 1);
		Assert.Equal(coins, (int)UserSessionScript.Instance.coin);
		Assert.Equal(coins, ObscuredPrefs.GetInt("Coin"));
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void PauseContinueOptionsAndMainMenu()
	{
		// Escape is layered: it closes Options back to the pause panel, then resumes play with
		// volume and time scale at 1, and pressed during play it pauses again.
		Play();
		sp.PauseBtnClick();
		Assert.True(sp.IsPausePanel && sp.pausePanel.activeSelf && sp.GamePaused);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, Time.timeScale);
		sp.OptionsBtnClick();
		Assert.True(sp.options.IsOptios);
		Assert.False(sp.IsPausePanel);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.False(sp.options.IsOptios);
		Assert.True(sp.IsPausePanel);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.True(sp.IsSptPanel && !sp.pausePanel.activeSelf && !sp.GamePaused);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, Time.timeScale);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.True(sp.IsPausePanel);
		sp.ContinueBtnClick();
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(sp.GamePaused);
		sp.PauseBtnClick();
		Again(false);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Ads()
	{
		// The banner is expected only while paused. Interstitials are expected on every second
		// Play Again, and also when leaving to the main menu after a second match.
		Play();
		BannerView banner = AdManager.Instance.banner;
		Assert.False(banner.Visible);
		sp.PauseBtnClick();
		Assert.True(banner.Visible);
		sp.ContinueBtnClick();
		Assert.False(banner.Visible);
		Again();
		Assert.Equal(0, InterstitialAd.ShownCount);
		Again();
		Assert.Equal(1, InterstitialAd.ShownCount);
		Again(false);
		Assert.Equal(1, InterstitialAd.ShownCount);
		FromMenu();
		Again(false);
		Assert.Equal(2, InterstitialAd.ShownCount);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void RemovedAdsShowNoBannerNorInterstitial()
	{
		// With RemoveAds set, the session must be restarted for the flag to apply. After that no
		// banner is created at all.
		ObscuredPrefs.SetInt("RemoveAds", 1);
		Restart();
		Play();
		sp.PauseBtnClick();
		Assert.Null(AdManager.Instance.banner);
		Again();
		Again();
		Assert.Equal(0, InterstitialAd.ShownCount);
	}

	[Fact]
	public void TurkishPlayersGetTheInHouseAdOnEveryThirdTurn()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("tr-TR");
		try
		{
			Play();
			for (int turn = 1; turn <= 7; turn++)
			{
				Again();
				Again();
				Assert.Equal(turn % 3 == 1, InHouseAds.Instance.gameObject.activeSelf);
				Host.Key(KeyCode.Escape);
				Host.Frame();
				Assert.False(InHouseAds.Instance.gameObject.activeSelf);
			}
			Assert.Equal(4, InterstitialAd.ShownCount);
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void RewardVideoAfterAMatch()
	{
		Play();
		// Losing 0–3 shows the opponent's cup and the loss text. The reward button is visible, and
		// a reward adds 10 coins to the starting 50.
		Goals("LocalKale", 3);
		Assert.True(sp.opponentVsCup.gameObject.activeSelf);
		Assert.Equal(LanguageManager.Instance.GetTextValue("YouLost"), sp.localFinishText.text);
		Assert.Equal(1f, sp.rewardAdBtn.alpha);
		sp.ShowRewardAd("REWARD_ZONE_ID");
		Assert.Equal(60, (int)UserSessionScript.Instance.coin);
		Assert.Equal(60, ObscuredPrefs.GetInt("Coin"));
		Assert.True(EarnedCoin.Instance.gameObject.activeSelf && EarnedCoin.Instance.GetComponent<Animator>().GetBool("IsOpen"));
		Assert.Equal("You earned 10 coins!", EarnedCoin.Instance.GetComponentInChildren<Text>().text);
		Host.Frame();
		// The reward button hides one frame after it is used.
		Assert.Equal(0f, sp.rewardAdBtn.alpha);
	}

	[Fact]
	public void RewardVideoNeedsAReadyAdAndComesBackTwoMatchesLater()
	{
		Advertisement.AdsUnavailable = true;
		Play();
		Goals("LocalKale", 3);
		Assert.Equal(0f, sp.rewardAdBtn.alpha);
		sp.ShowRewardAd("REWARD_ZONE_ID");
		Assert.Equal(50, (int)UserSessionScript.Instance.coin);
		Assert.False(EarnedCoin.Instance.gameObject.activeSelf);
		Advertisement.AdsUnavailable = false;
		sp.ShowRewardAd("REWARD_ZONE_ID");
		for (int match = 1; match <= 2; match++)
		{
			Again();
			Begin();
			Goals("LocalKale", 3);
			Assert.Equal(match == 2 ? 1f : 0f, sp.rewardAdBtn.alpha);
		}
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ShareOnFacebookTwitter()
	{
		Play();
		Again(false);
		FromMenu();
		Goals("LocalKale", 3);
		// The first Twitter share only logs in; the second pays 10 coins. The button then stays
		// disabled, including in the next match.
		sp.ShareWithTwitter();
		Assert.True(SoomlaProfile.IsLoggedIn(Provider.TWITTER));
		Assert.Equal(50, (int)UserSessionScript.Instance.coin);
		sp.ShareWithTwitter();
		Assert.Equal(60, (int)UserSessionScript.Instance.coin);
		Assert.True(EarnedCoin.Instance.gameObject.activeSelf);
		Host.Frame();
		Assert.False(sp.twitterBtn.interactable);
		Again();
		Begin();
		Goals("LocalKale", 3);
		Host.Frame();
		Assert.False(sp.twitterBtn.interactable);
		// Scene reloads must not duplicate these managers.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SocialManager>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UnityAdsManager>());
		sp.ShareWithFacebook();
		// Two Facebook shares pay only once: 60 + 10 = 70.
		sp.ShareWithFacebook();
		Assert.True(SocialManager.Instance.faceShared);
		Assert.Equal(70, ObscuredPrefs.GetInt("Coin"));
	}
}
