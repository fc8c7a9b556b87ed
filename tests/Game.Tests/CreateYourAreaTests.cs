/*
 * Drives the area editor with touches on a hand-built scene. The constructor swaps in a scene
 * builder that lays out the board, the nails, the coin, the cameras and the tutorial objects at
 * fixed points, and turns SinglePlayer into two bare nails. The helpers project world points to
 * screen touches, one frame per touch. The static fields hold the objects of the last built scene,
 * so a test may read them only after its own Load. Editor marks the tutorial done first, so the
 * scene opens straight into editing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreateYourAreaTests : GameTest
{
	static Transform[] nails;
	static Transform fixedNail, coin;
	static Region region;

	public CreateYourAreaTests()
	{
		// SinglePlayer becomes two Civi nails at (0, 1), one tagged for each side, so the final
		// check can see where the game moves them; every other scene comes from Scenes.Build.
		Host.sceneBuilder = name =>
		{
			if (name == "CreateYourArea") BuildArea();
			else if (name == "SinglePlayer") { Make<Civi>("Nail1", 10, V(0f, 1f), Vector3.one).tag = "localKaleNail"; Make<Civi>("Nail1", 10, V(0f, 1f), Vector3.one).tag = "opponentKaleNail"; }
			else Scenes.Build(name);
		};
	}

	/// <summary>
	/// Takes points in board terms: x and z lie in the board's plane, and y is the height, 0.2
	/// unless given.
	/// </summary>
	static Vector3 V(float x, float z, float y = 0.2f) { return new Vector3(x, y, z); }

	/// <summary>
	/// A tutorial double-tap target: an empty object at the point with a flat Marker object made
	/// under it.
	/// </summary>
	static Transform Indicator(float x, float z)
	{
		Transform t = new GameObject("Indicator").transform;
		t.position = V(x, z);
		Scenes.Make<Renderer>("Marker", t).transform.localScale = new Vector3(0.3f, 0.1f, 0.3f);
		return t;
	}

	static void BuildArea()
	{
		// The board is 6 by 10 around the origin, so it spans x -3..3 and z -5..5; a drag started
		// at (1, 1) therefore begins on it.
		Make<BoxCollider>("Board", 9, V(0f, 0f, 0.1f), new Vector3(6f, 0.2f, 10f));
		fixedNail = Make<BoxCollider>("FixedNail", 14, V(0f, -1.3f), Vector3.one * 0.1f).transform;
		nails = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			// The movable nails start at (-0.5, -1) and (0.3, -1), both inside the allowed box and
			// outside the region.
			BoxCollider n = Make<BoxCollider>("Nail" + (i + 1), 10, V(i == 0 ? -0.5f : 0.3f, -1f), Vector3.one * 0.1f);
			n.tag = "localKaleNail";
			// The capsule collider starts disabled; the main test expects it enabled only while
			// test play runs.
			n.gameObject.AddComponent<CapsuleCollider>().enabled = false;
			n.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			n.gameObject.AddComponent<Renderer>();
			n.gameObject.AddComponent<CiviCYA>();
			// The Arrow is parented without keeping its world position, so it sits at the nail's
			// origin; nails[i] is filled in the same expression.
			new GameObject("Arrow").transform.SetParent(nails[i] = n.transform, false);
		}
		// From its position and scale, the region box spans x 0.6..1.0 and z -1.0..0.0. The tests'
		// drops at (0.8, -0.5) and (0.8, -0.2) lie inside it, while (0.3, -1) and (-0.5, -1) lie
		// outside.
		region = Make<Renderer>("Region", 0, V(0.8f, -0.5f), new Vector3(0.4f, 0.4f, 1f)).gameObject.AddComponent<Region>();

		SphereCollider c = Make<SphereCollider>("Coin", 8, V(0f, 0f, 0.25f), Vector3.one * 0.1f);
		coin = c.transform;
		c.tag = "coin";
		c.gameObject.AddComponent<Rigidbody>();
		Scenes.Make<LineRenderer>("Line", coin);
		CYAWoodBallManager ball = c.gameObject.AddComponent<CYAWoodBallManager>();
		ball.forceMultiplier = 5f;

		// Touch projects every point through this pose, so moving the camera shifts every screen
		// position the tests send.
		Camera cam = Make<Camera>("Main Camera", 0, new Vector3(0f, 2.5f, -3f), Vector3.one);
		cam.tag = "MainCamera";
		cam.transform.LookAt(Vector3.zero);
		Transform kale = new GameObject("Kale").transform;
		kale.position = new Vector3(0f, 0f, 3f);
		CameraCYA cya = cam.gameObject.AddComponent<CameraCYA>();
		// CameraCYA starts off; the tutorial test expects it on once the finish screen's start
		// button is pressed.
		cya.enabled = false;
		cya.controller = ball;
		cya.targetKale = kale;
		TutorialCamera tc = cam.gameObject.AddComponent<TutorialCamera>();
		tc.targetKale = kale;
		tc.camLookDumping = tc.camMoveDumping = 10f;

		CYATutorial t = Scenes.Make<CYATutorial>("CreateYourArea");
		t.cameraScript = tc;
		t.targetNail1 = nails[0];
		t.targetNail2 = nails[1];
		t.targetPosIndicator1 = Indicator(-0.6f, -0.5f);
		t.targetPosIndicator2 = Indicator(0.6f, -0.5f);
		CreateYourAreaManager m = t.gameObject.AddComponent<CreateYourAreaManager>();
		// The box is 2 wide and 1.5 deep around (0, -0.75), so it spans x -1..1 and z -1.5..0; the
		// manager and the tutorial share the same collider.
		m.allowedBounds = t.allowedBounds = Make<BoxCollider>("AllowedBounds", 0, V(0f, -0.75f), new Vector3(2f, 0.2f, 1.5f));
		// Unit scale gives the mid sphere radius 0.5, which matches the clamping theory, where
		// every nail pushed out of the middle ends 0.5 from the origin.
		m.allowedMidBounds = t.allowedMidBounds = Make<SphereCollider>("AllowedMidBounds", 0, Vector3.zero, Vector3.one);
		m.allowedMidBounds.center = V(0f, 0f, 0.1f);
		m.playBtn = Scenes.Make<Image>("PlayBtn");
		m.playBtn.sprite = new Sprite { name = "play" };
		m.pauseSprite = new Sprite { name = "pause" };
		m.coin = c.gameObject;
	}

	/// <summary>
	/// Pinhole projection: 0.57735 is tan 30°, so it assumes a 60° vertical field of view, with the
	/// horizontal widened by width/height. A point straight ahead maps to (360, 640) on the default
	/// 720×1280 screen. Each call sends one touch and runs one frame.
	/// </summary>
	static void Touch(TouchPhase phase, Vector3 at, int taps = 1, float dx = 0f)
	{
		Transform c = Camera.main.transform;
		Vector3 d = Quaternion.Inverse(c.rotation) * (at - c.position);
		float tan = 0.57735f, w = Screen.width, h = Screen.height;
		Host.Touch(Finger(phase, (d.x / d.z / (tan * w / h) + 1f) * w / 2f, (d.y / d.z / tan + 1f) * h / 2f, dx, taps: taps));
		Host.Frame();
	}

	/// <summary>
	/// Press on the nail where it stands, move, and release at the target; the result is wherever
	/// the game leaves the nail after the release.
	/// </summary>
	static void Drag(Transform nail, Vector3 to)
	{
		Touch(TouchPhase.Began, nail.position);
		Touch(TouchPhase.Moved, to);
		Touch(TouchPhase.Ended, to);
	}

	/// <summary>
	/// Checks only x and z, to three decimals; the height is not compared.
	/// </summary>
	static void At(float x, float z, Vector3 p)
	{
		Assert.Equal(x, p.x, 3);
		Assert.Equal(z, p.z, 3);
	}

	/// <summary>
	/// Setting TutorialCompleted before the load makes the scene open without the tutorial;
	/// CreateYourAreaTutorial loads without it and sees the welcome screen.
	/// </summary>
	static CreateYourAreaManager Editor()
	{
		ObscuredPrefs.SetBool("TutorialCompleted", true);
		Load("CreateYourArea");
		return CreateYourAreaManager.Instance;
	}

	[Fact]
	public void CreateYourArea()
	{
		ObscuredPrefs.SetString("CurrentUsedArea", "CreateYourArea");
		StartGame();
		UserSessionScript.Instance.wasSceneCreateYourArea = true;
		CreateYourAreaManager m = Editor();
		Sprite play = m.playBtn.sprite;
		// At x -1.4 the drop lies left of the allowed box, so the nail stops on its edge at x -1.
		Drag(nails[0], V(-1.4f, -1f));
		At(-1f, -1f, nails[0].position);
		// With nail 2 inside the region, play is forbidden and the region shows. Save then writes
		// nothing, and test play leaves the play sprite in place.
		Drag(nails[1], V(0.8f, -0.5f));
		Assert.False(region.allowPlay);
		Assert.True(region.GetComponent<Renderer>().enabled);
		m.SaveBtnClick();
		m.TestBtnClick();
		Assert.False(ObscuredPrefs.HasKey("Nail2"));
		Assert.Same(play, m.playBtn.sprite);
		// Back outside the region, play is allowed again, and Save stores each nail as a Vector2
		// of its x and z.
		Drag(nails[1], V(0.3f, -1f));
		Assert.True(region.allowPlay);
		m.SaveBtnClick();
		Assert.True(Vector2.Distance(new Vector2(-1f, -1f), ObscuredPrefs.GetVector2("Nail1")) < 0.001f);
		Assert.True(Vector2.Distance(new Vector2(0.3f, -1f), ObscuredPrefs.GetVector2("Nail2")) < 0.001f);

		// Test play shows the pause sprite and turns the nails' capsules on. A pull from the coin
		// to z -0.8 must carry the coin past z 0.2 within 0.2 s, with CameraCYA following it.
		m.TestBtnClick();
		Assert.Same(m.pauseSprite, m.playBtn.sprite);
		Assert.True(nails[0].GetComponent<CapsuleCollider>().enabled);
		Touch(TouchPhase.Began, coin.position);
		Touch(TouchPhase.Moved, V(0f, -0.8f));
		Touch(TouchPhase.Ended, V(0f, -0.8f));
		Host.Run(0.2f);
		Assert.True(coin.position.z > 0.2f);
		Assert.Equal(coin.position, Camera.main.GetComponent<CameraCYA>().targetPosition);
		m.TestBtnClick();
		Assert.Same(play, m.playBtn.sprite);
		Assert.False(nails[0].GetComponent<CapsuleCollider>().enabled);

		// Back leads to MainMenu with the Create Your Area window shown instead of the main
		// window.
		m.BackBtnClick();
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(UIManager.Instance.winCreateYourArea.gameObject.activeSelf);
		Assert.False(UIManager.Instance.winMain.gameObject.activeSelf);
		// Both bare nails started at (0, 1), so finding the first at the saved (-1, -1) shows the
		// layout was applied. The check assumes FindObjectsOfType returns the local nail first.
		Load("SinglePlayer");
		Civi[] civis = Object.FindObjectsOfType<Civi>();
		At(-1f, -1f, civis[0].transform.position);
		At(1f, 0.984f, civis[1].transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CreateYourAreaTutorial()
	{
		// Without TutorialCompleted, the manager is off and play is disabled until the tutorial
		// ends. Each step is one gesture followed by 2 s for the tutorial to move to its next
		// state.
		Load("CreateYourArea");
		CYATutorial t = CYATutorial.Instance;
		CreateYourAreaManager m = CreateYourAreaManager.Instance;
		Assert.True(t.welcomeScreen.GetBool("IsOpen"));
		Assert.False(m.enabled || t.playBtn.interactable);
		t.WelComeStartBtnClick();
		Drag(nails[0], V(-0.5f, -0.6f));
		// A touch on the fixed nail opens its panel, and OK closes both the panel and its fade
		// backdrop.
		Touch(TouchPhase.Began, fixedNail.position);
		Assert.True(t.fixedNailPanel.GetBool("IsOpen"));
		t.FixedNailPanelOkBtnClick();
		Assert.False(t.fixedNailPanel.GetBool("IsOpen") || t.panelFadeBack.activeSelf);
		Host.Run(2f);
		Assert.Equal(TutorialState.changeNail2, t.currentState);
		Drag(nails[1], V(0.3f, -0.6f));
		Host.Run(2f);
		Assert.Equal(TutorialState.doubleClickTarget1, t.currentState);
		// A taps value of 2 makes this a double tap on the first indicator.
		Touch(TouchPhase.Began, t.targetPosIndicator1.position, 2);
		Host.Run(2f);
		Assert.Equal(TutorialState.doubleClickTarget2, t.currentState);
		Touch(TouchPhase.Began, t.targetPosIndicator2.position, 2);
		Host.Run(2f);
		Assert.True(t.tutorialFinishScreen.GetBool("IsOpen"));
		Assert.True(t.playBtn.interactable);
		Assert.True(ObscuredPrefs.GetBool("TutorialCompleted"));

		t.TutorialFinishStartBtnClick();
		Assert.True(m.enabled && Camera.main.GetComponent<CameraCYA>().enabled);
		// After the tutorial, a drop inside the box and outside the mid circle lands exactly:
		// (-0.8, -1.2) stays (-0.8, -1.2).
		Drag(nails[0], V(-0.8f, -1.2f));
		At(-0.8f, -1.2f, nails[0].position);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Worked cases against the box x -1..1, z -1.5..0. (1.4, -0.8) becomes (1, -0.8), (-0.5, -1.8)
	/// becomes (-0.5, -1.5), and (-0.8, 0.4) becomes (-0.8, 0). (0.1, -0.2) has length 0.2236,
	/// inside radius 0.5, so it is scaled by 2.236 to (0.2236, -0.4472).
	/// </summary>
	[Theory]
	[InlineData(1.4f, -0.8f, 1f, -0.8f)]
	[InlineData(-0.5f, -1.8f, -0.5f, -1.5f)]
	[InlineData(-0.8f, 0.4f, -0.8f, 0f)]
	[InlineData(0.1f, -0.2f, 0.2236f, -0.4472f)]
	public void NailsAreClampedIntoTheBoxAndPushedOutOfTheMiddleCircle(float x, float z, float ex, float ez)
	{
		Editor();
		Drag(nails[0], V(x, z));
		At(ex, ez, nails[0].position);
	}

	[Fact]
	public void RegionForbidsPlayOnlyAboveItsAllowedNailCount()
	{
		Editor();
		// With one nail allowed, one nail in the region still permits play; a second nail there
		// forbids it until one leaves.
		region.allowedNailCount = 1;
		Drag(nails[1], V(0.8f, -0.5f));
		Assert.True(region.allowPlay);
		Drag(nails[0], V(0.8f, -0.2f));
		Assert.False(region.allowPlay);
		Drag(nails[0], V(-0.5f, -1f));
		Assert.True(region.allowPlay);
	}

	[Fact]
	public void FixedNailDoesNotMove()
	{
		CreateYourAreaManager m = Editor();
		Vector3 at = fixedNail.position;
		// The fixed nail stays put, and since nothing moved, shouldSave stays false.
		Drag(fixedNail, V(0.5f, -1.3f));
		Assert.Equal(at, fixedNail.position);
		Assert.False(m.shouldSave);
	}

	[Fact]
	public void DoubleTapTurnsTheCameraAndDragsNothing()
	{
		Editor();
		CameraCYA cya = Camera.main.GetComponent<CameraCYA>();
		cya.camLookDumping = 10f;
		Vector3 p = nails[1].position;
		// A double tap turns CameraCYA to LookAt instead of picking the nail, so the following
		// move leaves the nail in place. After 1 s a dot product above 0.9999 means the camera
		// faces the nail within about 0.8°.
		Touch(TouchPhase.Began, p, 2);
		Touch(TouchPhase.Moved, V(0.8f, -0.2f));
		Assert.Equal(p, nails[1].position);
		Assert.Equal(CameraState.LookAt, cya.camState);
		Host.Run(1f);
		Transform cam = Camera.main.transform;
		Assert.True(Vector3.Dot(cam.forward, (p - cam.position).normalized) > 0.9999f);
	}

	[Fact]
	public void OnlyADragStartedOnTheBoardOrbitsTheCamera()
	{
		Editor();
		Transform cam = Camera.main.transform;
		cam.GetComponent<CameraCYA>().mouseOrbitSpeed = 10f;
		Host.Frame();
		Quaternion steady = cam.rotation;
		// A 30-pixel sideways drag begun on the board must orbit the camera by more than 1°; after
		// the cancel, the same drag begun on the coin must leave the rotation unchanged.
		Touch(TouchPhase.Began, V(1f, 1f));
		Touch(TouchPhase.Moved, V(1f, 1f), dx: 30f);
		Quaternion orbited = cam.rotation;
		Assert.True(Quaternion.Angle(steady, orbited) > 1f);
		Touch(TouchPhase.Canceled, V(1f, 1f));
		Touch(TouchPhase.Began, coin.position);
		Touch(TouchPhase.Moved, coin.position, dx: 30f);
		Assert.Equal(orbited, cam.rotation);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EscapeSavesFirstWhenANailMoved(bool moved)
	{
		Editor();
		// Escape returns to MainMenu either way, and Nail1 is saved only when a nail was dragged
		// first.
		if (moved) Drag(nails[0], V(-0.8f, -1.2f));
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(moved, ObscuredPrefs.HasKey("Nail1"));
	}
}
