/*
 * Plays a local two-player match on a hand-built LocalMultiplayer scene. The scene builder lays
 * out a 4 by 12 board with a trigger kale at each end, the coin with its WoodballManagerT, and one
 * camera per player. It also stores the scripts in fields, which are refilled on each build. Start
 * goes from the splash through the main menu's local-multiplayer button and the setup dialog.
 * Flick turns a pull-and-release into touches through whichever camera is active, and Pick drops a
 * trigger coin where the shot coin stands.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LocalMatchTests : GameTest
{
	DeadMatchController dm;
	WoodballManagerT wb;
	DeadMatchLocalCameraT local;
	DeadMatchOtherCameraT other;

	public LocalMatchTests()
	{
		Host.sceneBuilder = name => { if (name == "LocalMultiplayer") BuildMatch(); else Scenes.Build(name); };
	}

	void BuildMatch()
	{
		Scenes.Make<EventSystem>("EventSystem");
		Scenes.Make<LanguageHandle>("LanguageHandle").languageList = new[] { new LanguageList { name = "en" } };
		dm = Scenes.Make<DeadMatchController>("DeadMatchController");
		dm.sameSide = Scenes.Make<Outline>("SameSide").gameObject;
		dm.oppositeSide = Scenes.Make<Outline>("OppositeSide").gameObject;
		dm.oppositeSide.GetComponent<Outline>().enabled = false;
		dm.localCoinText = Scenes.Make<Animation>("LocalCoin").gameObject.AddComponent<Text>();
		dm.otherCoinText = Scenes.Make<Animation>("OtherCoin").gameObject.AddComponent<Text>();
		BoxCollider board = Scenes.Make<BoxCollider>("Board");
		board.size = new Vector3(4f, 0.1f, 12f);
		board.gameObject.layer = 9;
		// The local kale is at z -4 and the other at z 4; both are 2 by 2 trigger boxes at the
		// coin's height.
		Transform localKale = Kale("LocalKale", -4f), otherKale = Kale("OtherKale", 4f);
		GameObject coin = Scenes.Make<BoxCollider>("Coin").gameObject;
		coin.tag = "coin";
		coin.layer = 8;
		coin.transform.position = new Vector3(0f, 0.4f, 0f);
		coin.transform.localScale = new Vector3(0.3f, 0.1f, 0.3f);
		Rigidbody body = coin.AddComponent<Rigidbody>();
		coin.AddComponent<LineRenderer>();
		wb = coin.AddComponent<WoodballManagerT>();
		wb.forceMultiplier = 2.5f;
		wb.timeToShowTimer = 5;
		wb.totalShootTime = 15;
		wb.goalSound = new AudioClip[2];
		wb.timer = new GameObject("Timer");
		Scenes.Make<Text>("TimerText", wb.timer.transform);
		wb.localPlayerPanel = Scenes.Make<Image>("LocalPanel", Scenes.Make<RectTransform>("Panels").transform);
		wb.ownedItems = Scenes.Make<OwnedItemsInit>("OwnedItems");
		wb.spawnCoinManager = Scenes.Make<RandomSpawnCoin>("Spawner");
		wb.spawnCoinManager.spawnArea = Scenes.Make<Renderer>("SpawnArea").gameObject;
		// The local camera at z -3 aims at the other kale at z 4, and the other camera at z 3 aims
		// at the local kale with a downward up vector.
		local = Cam<DeadMatchLocalCameraT>(-3f, otherKale, Vector3.up, body);
		other = Cam<DeadMatchOtherCameraT>(3f, localKale, Vector3.down, body);
		wb.camLocal = local.GetComponent<Camera>();
		wb.camOther = other.GetComponent<Camera>();
		dm.otherPlayerCamera = other.gameObject;
	}

	static Transform Kale(string tag, float z)
	{
		BoxCollider kale = Scenes.Make<BoxCollider>(tag);
		kale.tag = tag;
		kale.isTrigger = true;
		kale.size = new Vector3(2f, 1f, 2f);
		kale.transform.position = new Vector3(0f, 0.4f, z);
		return kale.transform;
	}

	T Cam<T>(float z, Transform target, Vector3 up, Rigidbody coin) where T : MonoBehaviour
	{
		Camera cam = Scenes.Make<Camera>("Camera" + z);
		cam.transform.position = new Vector3(0f, 2.5f, z);
		cam.transform.LookAt(coin.transform.position, up);
		// dynamic lets one helper set the same-named fields on both camera types; a missing member
		// fails only when this runs.
		dynamic s = cam.gameObject.AddComponent<T>();
		s.coin = coin;
		s.controller = wb;
		s.targetKale = target;
		s.camLookDumping = s.camMoveDumping = 5f;
		return (T)s;
	}

	/// <summary>
	/// finish is the text typed into the setup dialog's score field; after OK, half a second lets
	/// the match begin.
	/// </summary>
	void Start(bool sameSide, string finish = "")
	{
		StartGame();
		UIManager.Instance.winGameModesLocalMultiplayerBtnClick();
		Host.Frame();
		dm.InstructionPanelOkBtn();
		if (sameSide) dm.SameSideBtnClick(); else dm.OppositeSideBtnClick();
		dm.scoreInputField.text = finish;
		dm.OkBtnClick();
		Host.Run(0.5f);
	}

	/// <summary>
	/// The same pinhole projection as the area tests, but using the camera's own field of view; a
	/// point on the view axis maps to (360, 640) on the default screen.
	/// </summary>
	static Vector2 OnScreen(Camera cam, Vector3 p)
	{
		Vector3 d = Quaternion.Inverse(cam.transform.rotation) * (p - cam.transform.position);
		float tan = (float)System.Math.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2f);
		return new Vector2((d.x / d.z / tan / Screen.width * Screen.height + 1f) * Screen.width / 2f, (d.y / d.z / tan + 1f) * Screen.height / 2f);
	}

	// Pull-and-release: touch the coin, pull back to a point of the board, let go.
	void Flick(Vector3 pullTo)
	{
		// The active camera changes with the turn and the side choice, so touches are projected
		// through the one the game currently uses.
		Camera cam = wb.ActiveCamera();
		Vector2 a = OnScreen(cam, wb.transform.position), b = OnScreen(cam, pullTo);
		Host.Touch(Finger(TouchPhase.Began, a.x, a.y));
		Host.Frame();
		Host.Touch(Finger(TouchPhase.Moved, b.x, b.y));
		Host.Frame();
		Host.Touch(Finger(TouchPhase.Ended, b.x, b.y));
		Host.Frame();
	}

	// A silver or gold coin lying where the coin stands is picked by it.
	void Pick(string tag)
	{
		BoxCollider c = Scenes.Make<BoxCollider>(tag);
		c.tag = tag;
		c.isTrigger = true;
		c.transform.position = wb.transform.position;
		// 0.3 s gives the trigger time to be picked by the coin.
		Host.Run(0.3f);
	}

	[Fact]
	public void LocalTwoPlayerMatch()
	{
		Start(true);
		Assert.Equal("LocalMultiplayer", Application.loadedLevelName);
		Assert.True(dm.IsSptPanel);
		Assert.True(other == null);
		// A pull toward z -1.8 must end in a local goal. The coin is then back at (0, 0.4, 0) and
		// the turn passes to the other player.
		Flick(new Vector3(0f, 0.05f, -1.8f));
		Host.Run(3.5f);
		Assert.Equal("1", dm.localPlayerScore.text);
		Assert.True(wb.goalAnimator.gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, 0.4f, 0f), wb.transform.position);
		Assert.Equal(WhoseTurn.otherPlayer, UserSessionScript.Instance.whoseTurn);
		Flick(new Vector3(0f, 0.05f, 1.8f));
		Host.Run(3.5f);
		Assert.Equal("1", dm.otherPlayerScore.text);
		Assert.Equal(WhoseTurn.localPlayer, UserSessionScript.Instance.whoseTurn);
		// Each gold coin adds one goal, taking the local score from 1 to 3. That ends the match,
		// and the finish panel leaves Time.timeScale at 0.
		Pick("GoldCoin");
		Pick("GoldCoin");
		Assert.Equal(("3", "0"), (dm.localPlayerScore.text, dm.localCoinText.text));
		Assert.True(dm.IsFinishPanel);
		Assert.Equal("You win!", dm.localFinishText.text);
		Assert.Equal(50 + 5 + 6, (int)UserSessionScript.Instance.coin);
		Assert.Equal(0f, Time.timeScale);
		dm.MainMenuBtnClick();
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CamerasAndTheTurnTimer(bool sameSide)
	{
		Start(sameSide);
		Assert.Equal(sameSide, other == null);
		// After 5 s, which is timeToShowTimer, the timer shows 15 − 5 = 10. Another 13 s brings
		// the turn to 18 s, past totalShootTime, so the turn passes.
		Host.Run(5f);
		Assert.Equal((true, "10"), (wb.timer.activeSelf, wb.timer.GetComponentInChildren<Text>().text));
		Assert.Equal(WhoseTurn.localPlayer, UserSessionScript.Instance.whoseTurn);
		Host.Run(13f, 0.1f);
		Assert.Equal(WhoseTurn.otherPlayer, UserSessionScript.Instance.whoseTurn);
		Assert.Same(sameSide ? wb.camLocal : wb.camOther, wb.ActiveCamera());
		// On the same side the other camera has been destroyed, so it is tested for existence
		// before enabled is read.
		Assert.Equal((sameSide, !sameSide), (wb.camLocal.enabled, wb.camOther && wb.camOther.enabled));
		// On the same side, the one local camera moves to the far end (z above 2.5) for the other
		// player's turn.
		Assert.True(!sameSide || local.transform.position.z > 2.5f);
		Host.Run(16f, 0.1f);
		Assert.Equal(WhoseTurn.localPlayer, UserSessionScript.Instance.whoseTurn);
		Assert.True(wb.camLocal.enabled);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PickedCoinsTurnIntoGoalsThreeToOne_PaidDoubledAtNight(bool localWins)
	{
		ObscuredPrefs.SetString("CurrentDayNightMode", "NightTime");
		Start(true, "1");
		Pick("SilverCoin");
		Pick("SilverCoin");
		Assert.Equal(("0", "2"), (dm.localPlayerScore.text, dm.localCoinText.text));
		// For the loss, 16.5 s runs past the 15 s turn, so the gold coin below is picked on the
		// other player's turn.
		if (!localWins) Host.Run(16.5f, 0.1f);
		Pick("GoldCoin");
		Assert.Equal(localWins ? ("1", "2") : ("1", "0"), localWins ? (dm.localPlayerScore.text, dm.localCoinText.text) : (dm.otherPlayerScore.text, dm.otherCoinText.text));
		Assert.False(dm.IsFinishPanel);
		Pick("GoldCoin");
		Pick("GoldCoin");
		Assert.True(dm.IsFinishPanel);
		Assert.Equal(localWins ? "You win!" : "You lost!", dm.localFinishText.text);
		Assert.True((localWins ? dm.localVsCup : dm.opponentVsCup).gameObject.activeSelf);
		// The night totals checked are 82 for a win and 54 for a loss, against 61 for the daytime
		// win in LocalTwoPlayerMatch.
		Assert.Equal(localWins ? 50 + 10 + 22 : 50 + 4, (int)UserSessionScript.Instance.coin);
		Assert.Empty(Host.errors);
	}
}
