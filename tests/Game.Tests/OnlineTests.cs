/*
 * Plays online matches end to end against PlayGamesPlatform's real-time client. Messages the game
 * sends are logged in SentMessages, where the first byte is the message kind, and Deliver feeds
 * the last one of a kind back through the client's listener as if the opponent had sent it. The
 * constructor makes the OnlineMultiplayer scene come from BuildMatch, which sets up a board, coin,
 * goals, nails, star rows and a camera in code. Enter reaches a match by quick match, invite,
 * inbox, accept or decline. Flick makes a pull-and-release shot, and each test then runs time and
 * checks turns, scores, coins and panels.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
	public OnlineTests()
	{
		// Every other scene is still built by the shared Scenes builder.
		Host.sceneBuilder = name => { if (name == "OnlineMultiplayer") BuildMatch(); else Scenes.Build(name); };
	}

	static void BuildMatch()
	{
		Scenes.Make<LanguageHandle>("LanguageHandle").languageList = new[] { new LanguageList { name = "en" }, new LanguageList { name = "tr" } };
		var c = Scenes.Make<OnlineMultiplayerController>("Controller");
		// A finish score of 1 lets a single goal end the match.
		c.finishScore = 1;
		c.options = Scenes.Make<Options>("Options");
		c.options.shootTypeGo = Scenes.Make<Image>("ShootType").gameObject;
		c.localStarContainer = Stars();
		c.otherStarContainer = Stars();
		c.msgCountImage = new GameObject("MsgCount");
		Scenes.Make<Text>("Count", c.msgCountImage.transform);

		// The coin sits on layer 8 and the board on layer 9, with the coin at y 0.4 resting on the
		// board.
		var w = c.woodBallManager = Scenes.Make<MultiplayerWoodBallManager>("Coin");
		w.gameObject.tag = "coin";
		w.gameObject.layer = 8;
		w.transform.position = new Vector3(0f, 0.4f, 0f);
		w.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.2f, 0.5f);
		w.gameObject.AddComponent<LineRenderer>();
		w.gameObject.AddComponent<Reminder>();
		w.forceMultiplier = 10f;
		w.totalShootTime = 3;
		w.timerForConnection = 3;
		// Two empty clips are enough for the goal sound to have something to index.
		w.goalSound = new AudioClip[2];
		w.timer = new GameObject("Timer");
		Scenes.Make<Text>("TimerText", w.timer.transform);
		w.switchCamBtn = Scenes.Make<Animation>("SwitchCam").gameObject;
		w.lokalCrossSign = Scenes.Make<Renderer>("LocalCross").gameObject;
		w.otherCrossSign = Scenes.Make<Renderer>("OtherCross").gameObject;
		// The goals are trigger boxes at z -3 and z 3, one at each end of the coin.
		w.goalA = Goal(-3f);
		w.goalB = Goal(3f);
		var board = Scenes.Make<BoxCollider>("Board");
		board.size = new Vector3(20f, 0.2f, 20f);
		board.gameObject.layer = 9;
		// The nails are placed by tag, which is how the game and the tests find them later.
		Nail("localKaleNail", 1f, -2f);
		Nail("opponentKaleNail", -1f, 2f);

		// The camera sits at (0, 3, -3) looking at the coin, so the coin appears in the middle of
		// the screen, where Flick touches.
		w.localCamera = Scenes.Make<Camera>("LocalCamera");
		w.localCamera.transform.position = new Vector3(0f, 3f, -3f);
		w.localCamera.transform.LookAt(w.transform);
		var cam = w.localCamera.gameObject.AddComponent<OnlineMultiplayerCamera>();
		// The camera's coin Rigidbody is added to the coin object itself, giving the kicks a body
		// to move.
		cam.coin = w.gameObject.AddComponent<Rigidbody>();
		cam.controller = w;
	}

	static Transform Stars()
	{
		Transform t = new GameObject("Stars").transform;
		// Five star images, matching the star indexes 3 and 4 read in the player message test.
		for (int i = 0; i < 5; i++) Scenes.Make<Image>("Star" + i, t);
		return t;
	}

	static Transform Goal(float z)
	{
		var goal = Scenes.Make<BoxCollider>("Goal");
		goal.isTrigger = true;
		goal.size = new Vector3(2f, 1f, 1f);
		goal.transform.position = new Vector3(0f, 0.4f, z);
		return goal.transform;
	}

	static void Nail(string tag, float x, float z)
	{
		var nail = new GameObject(tag);
		nail.tag = tag;
		nail.transform.position = new Vector3(x, 0.4f, z);
	}

	static RealTimeMultiplayerClient RT { get { return PlayGamesPlatform.Instance.RealTime; } }

	/// <summary>
	/// Returns the latest sent message of that kind; Last with a predicate throws if none was sent.
	/// </summary>
	static byte[] Sent(char kind) { return RT.SentMessages.Last(m => m.Data[0] == kind).Data; }

	// The opponent's side sends what ours sent last of that kind.
	static void Deliver(char kind) { RT.Listener.OnRealTimeMessageReceived(true, "p_opponent", Sent(kind)); }

	static string Lang(string key) { return LanguageManager.Instance.GetTextValue(key); }

	// The room lists its players by id: an inviter sorting after "p_self" makes the local player first;
	// "p_friend", like the quick match's "p_opponent", makes it second.
	static void Enter(string via, int variant, string inviter = "p_friend")
	{
		UIManager ui = UIManager.Instance;
		// variant - 3 maps 3, 4 and 5 to the low, medium and high game types; other variants would
		// be out of range on these paths.
		if (via == "quick" || via == "invite")
		{
			ui.winGameModesOnlineMultiplayerBtnClick();
			if (via == "quick") ui.winMultiplayerQuickMatchBtnClick();
			else ui.winMultiplayerInviteFriendBtnClick();
			new Action[] { ui.winGameTypeLessClick, ui.winGameTypeMediumClick, ui.winGameTypeHighClick }[variant - 3]();
		}
		else
		{
			// The invitation carries the variant, which is how variants 2 and 6 reach the version
			// checks.
			PlayGamesPlatform.Instance.RaiseInvitation(new Invitation("inv", new Participant(inviter, "Friend"), variant), false);
			Host.Frame();
			Assert.True(ui.pupInvitation.GetBool("IsOpen"));
			// The popup shows the inviter's display name upper-cased: "Friend" becomes "FRIEND".
			Assert.Equal("FRIEND " + Lang("Invite"), ui.invitationText.text);
			if (via == "inbox") ui.winMultiplayerInvitationsBtnClick();
			else if (via == "accept") ui.pupInvitationAcceptBtnClick();
			else ui.pupInvitationDeclineBtnClick();
		}
		// Two frames give the handlers time to switch scene and set up the room.
		Host.Frame();
		Host.Frame();
	}

	// Pull-and-release from the middle of the screen, where the camera shows the coin.
	static void Flick()
	{
		// The finger is pulled from y 640 down to y 300 (340 pixels) and released without a
		// trailing frame; callers run time afterwards.
		Host.Touch(Finger(TouchPhase.Began, 360, 640));
		Host.Frame();
		Host.Touch(Finger(TouchPhase.Moved, 360, 300));
		Host.Frame();
		Host.Touch(Finger(TouchPhase.Ended, 360, 300));
	}

	[Fact]
	public void OnlineMatch()
	{
		StartGame();
		// The inviter id sorts after "p_self", so the local player is first and starts on turn.
		Enter("accept", 4, "p_zoe");
		var c = OnlineMultiplayerController.Instance;
		Assert.Equal("OnlineMultiplayer", Application.loadedLevelName);
		Assert.Equal("PLAYER", c.localPlayerName.text);
		// The first four sent messages, in order, are of kinds N, M, J and P.
		Assert.Equal("NMJP", string.Concat(RT.SentMessages.Select(m => (char)m.Data[0])));
		Assert.True(c.woodBallManager.isYourTurn);

		Flick();
		Host.Run(1f);
		// The kick message carries a float at byte offset 9, and a real shot gives a value above
		// 1.
		Assert.True(BitConverter.ToSingle(Sent('K'), 9) > 1f);
		Assert.Equal("1", c.localPlayerScore.text);
		Assert.True(c.IsFinishPanel);
		Assert.Equal(Lang("YouWin"), c.localFinishText.text);
		// Variant 4 costs 25 and the win pays twice the fee: 50 - 25 + 50 = 75.
		Assert.Equal(50 - 25 + 25 * 2, ObscuredPrefs.GetInt("Coin"));
		Assert.Equal(3, ObscuredPrefs.GetInt("Score"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SecondPlayerWaitsForTheNailsThenPlaysAfterTheOpponentsKick()
	{
		StartGame();
		Enter("accept", 3);
		var c = OnlineMultiplayerController.Instance;
		var w = c.woodBallManager;
		MultiplayerManager m = MultiplayerManager.Instance;
		// As second player the local side waits; within a second the match pauses at timeScale 0
		// until the nails arrive.
		Assert.False(w.isYourTurn);
		Host.Run(1f);
		Assert.True(c.GamePaused);
		Assert.Equal(0f, Time.timeScale);
		var nail = new GameObject("Nail");
		nail.transform.position = new Vector3(0.7f, 0f, -1.5f);
		// The nail is sent at y 0 and arrives on localKaleNail at y 0.4, keeping its x and z.
		m.SendNailsPositions(new[] { nail });
		Deliver('P');
		Host.Frame();
		Assert.False(c.GamePaused);
		Assert.Equal(new Vector3(0.7f, 0.4f, -1.5f), GameObject.FindGameObjectWithTag("localKaleNail").transform.position);

		// The opponent's kick and then its final position are replayed; only after F does the turn
		// pass to the local player.
		m.SendkickPosPack(new Vector3(4.1f, 0f, 0f));
		Deliver('K');
		Host.Run(2.1f);
		m.SendFinalPosPack(w.transform.position);
		Deliver('F');
		Host.Frame();
		Assert.True(w.isYourTurn);
		// The camera turns and moves behind the coin, which shows in the middle of the screen.
		var cam = w.localCamera.GetComponent<OnlineMultiplayerCamera>();
		// Raising the damping values lets the camera settle behind the coin within the one second
		// run below.
		cam.camLookDumping = 60f;
		cam.camMoveDumping = 100f;
		Host.Run(1f);
		Flick();
		Host.Run(1f);
		Assert.Equal("1", c.localPlayerScore.text);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("invite", 3, 50, 5, "OnlineMultiplayer")]
	[InlineData("accept", 4, 50, 25, "OnlineMultiplayer")]
	[InlineData("inbox", 5, 50, 50, "OnlineMultiplayer")]
	[InlineData("quick", 5, 40, 50, "winBuyCoin")]
	[InlineData("accept", 4, 10, 25, "winBuyCoin")]
	[InlineData("inbox", 3, 4, 5, "winBuyCoin")]
	[InlineData("accept", 6, 50, 50, "pupUpgrade")]
	[InlineData("inbox", 6, 50, 50, "pupUpgrade")]
	[InlineData("accept", 2, 50, 50, "pupVersionDiff")]
	[InlineData("inbox", 2, 50, 50, "pupVersionDiff")]
	[InlineData("decline", 3, 50, 5, "pupInvitation")]
	public void EntryFeeByVariantAndTheRefusedEntries(string via, int variant, int coins, int fee, string expect)
	{
		StartGame();
		UserSessionScript session = UserSessionScript.Instance;
		session.coin = coins;
		Enter(via, variant);
		bool joined = expect == "OnlineMultiplayer";
		// The fee is recorded even when the entry is refused.
		Assert.Equal(fee, (int)session.gameTypeCost);
		Assert.Equal(joined ? "OnlineMultiplayer" : "MainMenu", Application.loadedLevelName);
		Assert.Equal(joined ? coins - fee : coins, (int)session.coin);
		// MultiplayerManager exists only once a match is joined.
		Assert.Equal(joined, MultiplayerManager.Instance != null);
		if (!joined)
			Assert.Equal(via != "decline", ((Animator)typeof(UIManager).GetField(expect).GetValue(UIManager.Instance)).GetBool("IsOpen"));
		// Accepting and declining both clear the pending invitation.
		if (via == "accept" || via == "decline") Assert.Null(InvitationManager.Instance.Invitation);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TurnMessagesRoundTrip()
	{
		StartGame();
		Enter("accept", 3, "p_zoe");
		var w = MultiplayerWoodBallManager.Instance;
		MultiplayerManager m = MultiplayerManager.Instance;
		Transform local = GameObject.FindGameObjectWithTag("localKaleNail").transform;
		// Delivering our own nail message makes the opponent nail mirror the local one.
		Deliver('P');
		m.SendSwitchCamRequestPack(true);
		Deliver('S');
		Host.Frame();
		Assert.Equal(local.position, GameObject.FindGameObjectWithTag("opponentKaleNail").transform.position);
		// The switch camera request is sent unreliably, and the camera message carries the local
		// camera's z at byte offset 9.
		Assert.False(RT.SentMessages.Last().Reliable);
		Assert.Equal(w.localCamera.transform.position.z, BitConverter.ToSingle(Sent('C'), 9));

		// After 4.5 s without a shot the local turn has run out; delivering the T message hands it
		// back.
		Host.Run(4.5f, 0.25f);
		Assert.False(w.isYourTurn);
		Deliver('T');
		Host.Frame();
		Assert.True(w.isYourTurn);

		Host.Run(4.5f, 0.25f);
		w.SwitchCamBtnClick();
		// The switch request carries true as a bool at byte 1.
		Assert.True(BitConverter.ToBoolean(Sent('S'), 1));
		Deliver('C');
		m.SendkickPosPack(new Vector3(0f, 0f, 1f));
		Deliver('K');
		Host.Frame();
		// The opponent camera copies the local one, and a kick along +z leaves the coin moving in
		// +z.
		Assert.Equal(w.localCamera.transform.position, w.opponentCamera.transform.position);
		Assert.True(w.GetComponent<Rigidbody>().velocity.z > 0f);
		// The final position message snaps the coin to the sent point and keeps the turn local.
		m.SendFinalPosPack(new Vector3(0.5f, 0.4f, 0.5f));
		Deliver('F');
		Host.Run(1f);
		Assert.Equal(new Vector3(0.5f, 0.4f, 0.5f), w.transform.position);
		Assert.True(w.isYourTurn);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PlayerMessagesRoundTrip()
	{
		StartGame();
		// A score of 400 is in the four-star band, so the opponent's star at index 3 is lit and
		// the one at index 4 is not.
		UserSessionScript.Instance.score = 400;
		ObscuredPrefs.SetString("CurrentFlagTexture", "TR");
		Enter("quick", 3);
		var c = OnlineMultiplayerController.Instance;
		Deliver('N');
		Deliver('M');
		Deliver('J');
		Assert.Equal("PLAYER", c.otherPlayerName.text);
		Assert.Equal(new Color(1f, 0.92f, 0.6f, 1f), c.otherStarContainer.GetChild(3).GetComponent<Image>().color);
		Assert.NotEqual(new Color(1f, 0.92f, 0.6f, 1f), c.otherStarContainer.GetChild(4).GetComponent<Image>().color);
		// The flag pref "TR" becomes the opponent flag sprite "TR-FLAG".
		Assert.Equal("TR-FLAG", c.woodBallManager.opponentFlagImage.sprite.name);

		c.inputField.text = "<b>hi</b>";
		c.ChatSendBtnClick();
		Deliver('O');
		// Chat places a zero-width space after each '<', so the sender's tags show as text, and
		// colours the player's name red.
		Assert.EndsWith("<\u200BPLAYER>  <color=#BB0000><\u200Bb>hi<\u200B/b></color>\n", c.chatContent.text, StringComparison.Ordinal);
		Assert.True(c.msgCountImage.activeSelf);
		Assert.Equal("1", c.msgCountImage.GetComponentInChildren<Text>().text);

		var emotion = Scenes.Make<Image>("Emotion");
		emotion.sprite = new Sprite { name = "7" };
		c.SendEmotion(emotion);
		Deliver('E');
		Host.Frame();
		Assert.Equal("7", c.emotionImage.sprite.name);
		Assert.True(c.emotionImage.gameObject.activeSelf);

		// Blocking messages sends R, swaps the chat button sprite and hides the unread count.
		c.options.blockMessaging.isOn = true;
		c.options.MessagingToggleChanged();
		Deliver('R');
		Assert.Same(c.chatBlockSprite, c.chatBtn.image.sprite);
		Assert.False(c.msgCountImage.activeSelf);

		// G opens the play-again panel, a refusal sends B with the decline text, and an accepted
		// answer reloads the match with a new controller.
		c.PlayAgainBtnClick();
		Deliver('G');
		Assert.True(c.playAgainPanel.GetBool("IsOpen"));
		c.PlayAgainNoBtnClick();
		Deliver('B');
		Assert.Equal(Lang("PlayAgainDecline"), c.waitingOpponentText.text);
		MultiplayerManager.Instance.PlayAgainAnswer(true);
		Deliver('B');
		Host.Frame();
		Assert.NotSame(c, OnlineMultiplayerController.Instance);
		// The fee of 5 is charged again for the rematch: 50 - 5 - 5 = 40.
		Assert.Equal(50 - 5 - 5, (int)UserSessionScript.Instance.coin);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("left", "OpponentLeftGame", 50 - 5 + 5 * 3, 3)]
	[InlineData("pause", "PlayerLeftGame", 50 - 5, 0)]
	[InlineData("timeout", "ConnectionLost", 50 - 5, 0)]
	public void DisconnectAndTimeoutOpenTheDisconnectPanel(string cause, string text, int coins, int score)
	{
		StartGame();
		ObscuredPrefs.SetString("CurrentDayNightMode", "NightTime");
		Enter("quick", 3);
		var c = OnlineMultiplayerController.Instance;
		if (cause == "left") RT.Listener.OnPeersDisconnected(new[] { "p_opponent" });
		else if (cause == "pause") Host.ApplicationPause(true);
		else
		{
			// After the nail message, 8 s with nothing from the opponent ends in a lost
			// connection.
			Deliver('P');
			Host.Run(8f, 0.25f);
		}
		Assert.True(c.IsDisconnected);
		Assert.Equal(Lang(text), c.disconnectText.text);
		Assert.Equal(0f, Time.timeScale);

		c.DisconnectPanelBackBtn();
		Host.Frame();
		// Going back from the disconnect panel leaves the match only after a timeout; otherwise it
		// shows the finish panel.
		Assert.Equal(cause == "timeout" ? "MainMenu" : "OnlineMultiplayer", Application.loadedLevelName);
		Assert.Equal(cause != "timeout", c.IsFinishPanel);
		Assert.Equal(coins, (int)UserSessionScript.Instance.coin);
		Assert.Equal(score, (int)UserSessionScript.Instance.score);
		Assert.Empty(Host.errors);
	}
}
