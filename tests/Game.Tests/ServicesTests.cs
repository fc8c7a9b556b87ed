/*
 * Tests announcements fetched over HTTP, Play Games sign-in and the leaderboard, coin purchases,
 * free coin rewards and cloud save and load. Serve starts a local HttpListener on a background
 * thread and rewrites the game's announcement host to it, counting answered requests in served.
 * Pump runs frames with short sleeps until a condition holds or 500 rounds pass. Saves are files
 * under persistentDataPath/SavedGames, written as "Key:Value;" entries. Dispose closes the
 * listener after each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : GameTest, IDisposable
{
	/// <summary>
	/// Board is the leaderboard key read from BestScores, and News is the body served for English.
	/// </summary>
	const string Board = "YOUR_LEADERBOARD_ID", News = "Tournament on Friday";
	HttpListener server;
	int served;

	// GameTest runs CloudSaveManager's initializer, which takes the session and the language manager, before it
	// clears their statics: a second session is left and the saves use stale ones. Keep one, shared as in the game.
	// Answers the English announcement on 127.0.0.1 and 404 for other languages; the game's URL is pointed there.
	void Serve()
	{
		// Binding port 0 lets the system pick a free port, whose number is then released for the
		// HttpListener.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new HttpListener();
		server.Prefixes.Add(root + "/");
		server.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					// GetContext blocks until a request arrives; once Dispose closes the listener
					// it throws, and the catch ends the loop.
					HttpListenerContext c = server.GetContext();
					// Only the English announcement path gets a body; every other path answers
					// 404.
					if (c.Request.Url.AbsolutePath == "/Announcements/Announcements-en.txt") c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(News));
					else c.Response.StatusCode = 404;
					c.Response.Close();
					// The count rises only after the response is closed, so served == 2 means the
					// second answer has gone out.
					Interlocked.Increment(ref served);
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		Host.urlRewrite = url => url.Replace("http://www.studio.example", root);
	}

	/// <summary>
	/// Only some tests call Serve, so the listener may be null.
	/// </summary>
	public void Dispose() { server?.Close(); }

	static void Pump(Func<bool> until)
	{
		// About 500 × 10 ms, roughly five seconds at most; a timeout does not fail here, only the
		// asserts that follow.
		for (int i = 0; i < 500 && !until(); i++) { Host.Frame(); Thread.Sleep(10); }
	}

	static string Text(string key) { return LanguageManager.Instance.GetTextValue(key); }

	static string SavedGame(string name) { return Path.Combine(Application.persistentDataPath, "SavedGames", name + ".sav"); }

	[Fact]
	public void Announcements()
	{
		Serve();
		StartGame();
		UIManager ui = UIManager.Instance;
		Pump(() => ui.announcementsBtn.interactable);
		Assert.Equal(News, ui.contentText.text);
		Assert.True(ui.announcementsBtn.blocksRaycasts);
		Assert.Equal(1f, ui.announcementsBtn.alpha);
		Assert.True(ui.newImage.gameObject.activeSelf);
	}

	[Fact]
	public void Announcements_FailedFetchLeavesButtonDisabled_NewMarkOnlyForUnreadText()
	{
		Serve();
		StartGame();
		UIManager ui = UIManager.Instance;
		Pump(() => ui.announcementsBtn.interactable);
		// Opening the popup marks the text as read and hides the new mark.
		ui.winMainAnnouncementsBtnClick();
		Assert.True(ui.pupAnnouncements.GetBool("IsOpen"));
		Assert.False(ui.newImage.gameObject.activeSelf);

		// Switching to Turkish makes a second fetch that gets a 404; the extra frames give the
		// game time to disable the button.
		ui.OptionsLanguageRightButtonClick();
		Pump(() => served == 2);
		for (int i = 0; i < 20; i++) { Host.Frame(); Thread.Sleep(10); }
		Assert.False(ui.announcementsBtn.interactable);
		Assert.False(ui.announcementsBtn.blocksRaycasts);
		Assert.False(ui.newImage.gameObject.activeSelf);

		// Back in English the same text is fetched again, and the new mark stays hidden because
		// that text was already read.
		ui.OptionsLanguageLeftButtonClick();
		Pump(() => ui.announcementsBtn.interactable);
		Assert.True(ui.announcementsBtn.interactable);
		Assert.False(ui.newImage.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PlayGamesSignInAndLeaderboard()
	{
		StartGame();
		UIManager ui = UIManager.Instance;
		Assert.Equal(Text("SignOut"), ui.loginText.text);
		Assert.True(ui.leaderBoardBtn.interactable);
		Assert.True(ui.cloudLoadBtn.interactable);
		Assert.Equal(0L, PlayGamesPlatform.Instance.BestScores[Board]);
		UserSessionScript.Instance.score = 120;
		// Clicking the leaderboard while signed in posts the session score, moving the best from 0
		// to 120.
		ui.winMainLeaderBoardBtnClick();
		Assert.Equal(120L, PlayGamesPlatform.Instance.BestScores[Board]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SignIn_RefusedOpensProblemPopup_SignInAndOutSwitchTextsAndButtons()
	{
		// Set before StartGame, so the automatic sign-in at startup fails.
		PlayGamesPlatform.SignInRefused = true;
		StartGame();
		UIManager ui = UIManager.Instance;
		Assert.Equal(Text("SignIn"), ui.loginText.text);
		Assert.False(ui.leaderBoardBtn.interactable);
		Assert.False(ui.cloudLoadBtn.interactable);
		Assert.False(ui.pupSignInProblem.GetBool("IsOpen"));
		// While signed out, the leaderboard click posts no score.
		ui.winMainLeaderBoardBtnClick();
		Assert.Empty(PlayGamesPlatform.Instance.BestScores);

		ui.OptionsLoginBtnClick();
		Assert.True(ui.pupSignInProblem.GetBool("IsOpen"));
		Assert.Equal(Text("SignIn"), ui.loginText.text);

		PlayGamesPlatform.SignInRefused = false;
		// The second click signs in, and the third signs out and sets the cloud load button's
		// alpha to 0.65.
		ui.OptionsLoginBtnClick();
		Assert.Equal(Text("SignOut"), ui.loginText.text);
		Assert.True(ui.leaderBoardBtn.interactable);
		Assert.True(ui.cloudLoadBtn.interactable && ui.cloudLoadBtn.blocksRaycasts);
		Assert.Equal(1f, ui.cloudLoadBtn.alpha);

		ui.OptionsLoginBtnClick();
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.Equal(Text("SignIn"), ui.loginText.text);
		Assert.False(ui.leaderBoardBtn.interactable);
		Assert.False(ui.cloudLoadBtn.interactable || ui.cloudLoadBtn.blocksRaycasts);
		Assert.Equal(0.65f, ui.cloudLoadBtn.alpha);
	}

	[Fact]
	public void BuyCoinsBillingUnpaid()
	{
		StartGame();
		UIManager ui = UIManager.Instance;
		ui.winMainStoreBtnClick();
		ui.winStoreCoinBtnClick();
		Assert.True(ui.winBuyCoin.GetBool("IsOpen"));
		Assert.Equal(Text("Coins"), ui.buyCoinText.text);
		// The purchase is never paid, so even after the pause save the coins stay at 50.
		ui.winBuyCoinItemBtnClick("coins_500");
		Host.Frame();
		Host.ApplicationPause(true);
		Assert.Equal(50, UserSessionScript.Instance.Coin);
		Assert.Equal(50, ObscuredPrefs.GetInt("Coin"));
		Assert.Equal("50", ui.coinText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FreeCoins()
	{
		StartGame();
		UIManager ui = UIManager.Instance;
		ui.winStoreFreeCoinBtnClick();
		Assert.True(ui.watchAdBtn.interactable);
		// A watched ad adds 10 coins (50 to 60), and the popup fills {1} in EarnedCoinText with
		// that amount.
		ui.pupFreeCoinWatchAndEarnBtnClick();
		Assert.Equal(60, UserSessionScript.Instance.Coin);
		Assert.True(ui.pupEarnedCoin.GetBool("IsOpen"));
		Assert.Equal(Text("EarnedCoinText").Replace("{1}", "10"), ui.pupEarnedCoin.GetComponentInChildren<Text>().text);

		// The like reward is paid when focus returns: 20 more coins (60 to 80), saved at once,
		// with its button disabled and its flag stored.
		ui.pupFreeCoinFacebookLikeBtnClick();
		Host.ApplicationFocus(false);
		Host.ApplicationFocus(true);
		Assert.Equal(80, UserSessionScript.Instance.Coin);
		Assert.Equal(80, ObscuredPrefs.GetInt("Coin"));
		Assert.False(ui.faceBookBtn.interactable);
		Assert.True(ObscuredPrefs.GetBool("LikedFacebook"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FreeCoins_EachSocialRewardOnceOnReturn_SavedAndCloudSaved_NoVideoNoCoins()
	{
		// The CloudSave pref makes rewards also write the AutoSave file; a focus return with
		// nothing pending pays nothing.
		ObscuredPrefs.SetBool("CloudSave", true);
		StartGame();
		UIManager ui = UIManager.Instance;
		UserSessionScript session = UserSessionScript.Instance;
		Host.ApplicationFocus(true);
		Assert.Equal(50, session.Coin);

		// Following and rating each pay 20 once (50 to 90); the extra focus return pays nothing
		// more, and each opens one URL.
		ui.pupFreeCoinTwitterFollowBtnClick();
		Host.ApplicationFocus(true);
		ui.pupFreeCoinRateWBBtnClick();
		Host.ApplicationFocus(true);
		Host.ApplicationFocus(true);
		Assert.Equal(2, Host.openedUrls.Count);
		Assert.Equal(90, session.Coin);
		Assert.Equal(90, ObscuredPrefs.GetInt("Coin"));
		Assert.False(ui.twitterBtn.interactable || ui.rateWBBtn.interactable);
		Assert.True(ui.faceBookBtn.interactable);
		Assert.True(ObscuredPrefs.GetBool("FollowedTwitter") && ObscuredPrefs.GetBool("RatedWB"));
		Assert.Contains("Coin:90;", File.ReadAllText(SavedGame("AutoSave")));

		// Without ads, the next frame disables the watch button and a click pays nothing.
		Vungle.AdsUnavailable = true;
		Host.Frame();
		Assert.False(ui.watchAdBtn.interactable);
		Assert.Equal(Text("WatchAgainLater"), ui.watchAndEarnText.text);
		ui.pupFreeCoinWatchAndEarnBtnClick();
		Assert.Equal(90, session.Coin);

		// After reloading the menu, the claimed rewards' buttons stay disabled because their flags
		// are in prefs.
		Load("MainMenu");
		ui = UIManager.Instance;
		Assert.False(ui.twitterBtn.interactable || ui.rateWBBtn.interactable);
		Assert.True(ui.faceBookBtn.interactable);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CloudSave()
	{
		ObscuredPrefs.SetString("OwnedFlags", "TR-DE");
		StartGame();
		UIManager ui = UIManager.Instance;
		UserSessionScript session = UserSessionScript.Instance;
		session.score = 120;
		CloudSaveManager.Instance.AutoSaveData();
		string saved = File.ReadAllText(SavedGame("AutoSave"));
		// The save lists Score, Coin and OwnedFlags in that order.
		Assert.Equal("Score:120;Coin:50;OwnedFlags:TR-DE;", saved);

		session.score = 0;
		session.Coin = 5;
		// Loading opens the wait popup; one frame later the values are restored, the wait popup
		// closes and the finished popup opens.
		ui.OptionsCloudLoadBtnClick();
		Assert.True(ui.pupCloudWait.GetBool("IsOpen"));
		Host.Frame();
		Assert.Equal(120, (int)session.score);
		Assert.Equal(50, session.Coin);
		Assert.Equal("120", ui.scoreText.text);
		Assert.True(ui.pupCloudFinished.GetBool("IsOpen"));
		Assert.False(ui.pupCloudWait.GetBool("IsOpen"));
		Assert.Equal(Text("CloudLoadSuccess"), ui.cloudFinishText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CloudLoad_FullStringRestoresEverything_EmptyEntriesSkipped_NoSaveNothing()
	{
		StartGame();
		UIManager ui = UIManager.Instance;
		UserSessionScript session = UserSessionScript.Instance;
		// With no saved game, loading opens neither popup and changes nothing, including the ad
		// banner.
		ui.OptionsCloudLoadBtnClick();
		Assert.False(ui.pupCloudWait.GetBool("IsOpen") || ui.pupCloudFinished.GetBool("IsOpen"));
		Assert.NotNull(AdManager.Instance.banner);

		Directory.CreateDirectory(Path.GetDirectoryName(SavedGame("Phone")));
		// Entries without a colon set their bool to true, OwnedCoins and OwnedFlags set one bool
		// per '-'-separated name, and RemoveAds:1 removes the banner.
		File.WriteAllText(SavedGame("Phone"), "Score:400;Coin:77;OwnedCoins:Gold-Silver;OwnedFlags:TR;CloudSave:True;NightTime;CreateYourArea;RemoveAds:1;");
		ui.OptionsCloudLoadBtnClick();
		Host.Frame();
		Assert.Equal(400, (int)session.score);
		Assert.Equal(400, ObscuredPrefs.GetInt("Score"));
		Assert.Equal("400", ui.scoreText.text);
		// Score 400 lights four stars: index 3 at alpha 1 and index 4 dimmed to 0.47.
		Assert.Equal(1f, ui.starContainer.GetChild(3).GetComponent<Image>().color.a);
		Assert.Equal(0.47f, ui.starContainer.GetChild(4).GetComponent<Image>().color.a);
		Assert.Equal(77, session.Coin);
		Assert.Equal(77, ObscuredPrefs.GetInt("Coin"));
		Assert.Equal("Gold-Silver", ObscuredPrefs.GetString("OwnedCoins"));
		Assert.Equal("TR", ObscuredPrefs.GetString("OwnedFlags"));
		foreach (string flag in new[] { "Gold", "Silver", "TR", "CloudSave", "NightTime", "CreateYourArea" })
			Assert.True(ObscuredPrefs.GetBool(flag), flag);
		Assert.Equal(1, (int)session.removeAds);
		Assert.Equal(1, ObscuredPrefs.GetInt("RemoveAds"));
		Assert.Null(AdManager.Instance.banner);

		// Empty entries between semicolons are skipped, and bools set by the earlier load, such as
		// NightTime, are not cleared.
		File.WriteAllText(SavedGame("Phone"), ";;Score:7;;;Coin:8;;");
		ui.OptionsCloudLoadBtnClick();
		Host.Frame();
		Assert.Equal(7, (int)session.score);
		Assert.Equal(8, session.Coin);
		Assert.True(ObscuredPrefs.GetBool("NightTime"));
		Assert.Equal(Text("CloudLoadSuccess"), ui.cloudFinishText.text);
		Assert.Empty(Host.errors);
	}
}
