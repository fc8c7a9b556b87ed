/*
 * Tests small UI and scene components on their own, each built inside Host.Build and driven by
 * timed frames or direct calls. Covered are hint reminders, emoticon panels, the orbit toggle
 * button, store item outlines, panels closed by an animator state, sprite strips, a rotator, a
 * label facing the camera and the coin counter text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : GameTest
{
	/// <summary>
	/// Builds inside Host.Build so the component is created the way the host expects for a scene
	/// object.
	/// </summary>
	static T Make<T>(string name, Transform parent = null) where T : Component
	{
		T made = null;
		Host.Build(() => made = Scenes.Make<T>(name, parent));
		return made;
	}

	static bool Open(Animator a, string flag = "IsOpen") { return a.GetBool(flag); }

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HintsOpenAfterTheirWaitUnlessUsed(bool zoomUsed)
	{
		Reminder r = Make<Reminder>("Reminder");
		r.zoomCamWaitTime = 3f;
		r.orbitCamWaitTime = 5f;
		Host.Run(1f);
		UserSessionScript.Instance.isZoomUsed = zoomUsed;
		Host.Run(4.2f);
		Assert.Equal((!zoomUsed, zoomUsed), (Open(r.zoomCamAnimator), Open(r.orbitCamAnimator)));
		r.ZoomCamReminderCloseBtnClick();
		Assert.True(UserSessionScript.Instance.isZoomUsed);
		Host.Run(30f, 0.1f);
		Assert.Equal((false, true), (Open(r.zoomCamAnimator), Open(r.orbitCamAnimator)));
		Assert.True(r.orbitCamAnimator.gameObject.activeSelf);
	}

	[Fact]
	public void EmoticonPanelsSwitch()
	{
		Emoticons e = Make<Emoticons>("Emoticons");
		Assert.True(Open(e.blackEmoticons, "Open"));
		e.YellowEmoticonsClick();
		Assert.Equal((false, true), (Open(e.blackEmoticons, "Open"), Open(e.yellowEmoticons, "Open")));
		e.FingerEmoticonsClick();
		Assert.Equal((false, true), (Open(e.yellowEmoticons, "Open"), Open(e.fingerEmoticons, "Open")));
		e.gameObject.SetActive(false);
		e.fingerEmoticons.SetBool("Open", false);
		e.gameObject.SetActive(true);
		Assert.True(Open(e.fingerEmoticons, "Open"));
	}

	[Fact]
	public void OrbitButtonToggles()
	{
		// The button is hidden with the default shoot mode and shown when shoot2 is 1. Each
		// release toggles orbit mode together with the button's interactable state.
		Assert.False(Make<Button>("Pull").gameObject.AddComponent<CameraTouch>().gameObject.activeSelf);
		UserSessionScript.Instance.shoot2 = 1;
		CameraTouch t = Make<Button>("Swipe").gameObject.AddComponent<CameraTouch>();
		Assert.True(t.gameObject.activeSelf);
		t.OnPointerUp(null);
		Assert.Equal((true, true), (t.isOrbit, t.GetComponent<Button>().interactable));
		t.OnPointerUp(null);
		Assert.Equal((false, false), (t.isOrbit, t.GetComponent<Button>().interactable));
	}

	[Fact]
	public void OutlinesRecolour()
	{
		StoreItem item = null;
		Outline outline = null;
		Host.Build(() => outline = Scenes.Make<Outline>("Frame", (item = Scenes.Make<StoreItem>("Item")).transform));
		item.OnPointerDown(null);
		Assert.Equal(new Color(132f / 255f, 48f / 255f, 0f, 198f / 255f), outline.effectColor);
		item.OnPointerUp(null);
		Assert.Equal(new Color(73f / 255f, 73f / 255f, 73f / 255f, 102f / 255f), outline.effectColor);
	}

	[Fact]
	public void ClosedPanelsDeactivate()
	{
		Animator panel = Make<Animator>("Panel");
		panel.SetBool("IsOpen", true);
		// The exit state hook leaves the panel active while IsOpen is set and deactivates it once
		// IsOpen is cleared.
		new StateMachineUI().OnStateExit(panel, new AnimatorStateInfo(), 0);
		Assert.True(panel.gameObject.activeSelf);
		panel.SetBool("IsOpen", false);
		new StateMachineUI().OnStateExit(panel, new AnimatorStateInfo(), 0);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void SpriteStripsStepAndWrap()
	{
		RectTransform a = null, b = null;
		ReminderItem hint = null;
		Host.Build(() =>
		{
			a = Scenes.Make<RectTransform>("Strip");
			b = Scenes.Make<RectTransform>("DeltaStrip");
			a.sizeDelta = b.sizeDelta = new Vector2(768f, 256f);
			a.gameObject.AddComponent<SpriteAnimation>();
			b.gameObject.AddComponent<DeltaTimeSpriteAnimation>();
			hint = Scenes.Make<ReminderItem>("Hint");
			hint.spritePack = new[] { new Sprite { name = "0" }, new Sprite { name = "1" }, new Sprite { name = "2" } };
		});
		string seen = "";
		for (int i = 0; i < 4; i++)
		{
			Host.Frame(0.5f);
			seen += a.localPosition.x + "," + b.localPosition.x + "," + hint.image.sprite.name + ";";
		}
		Assert.Equal("0,-256,0;-256,-512,1;-512,0,2;0,-256,0;", seen);
		// With time stopped, the plain strip must hold still, while the delta strip is expected to
		// move on one step within 17 frames.
		Time.timeScale = 0f;
		for (int i = 0; i < 17; i++) Host.Frame();
		Assert.Equal((0f, -512f), (a.localPosition.x, b.localPosition.x));
	}

	[Fact]
	public void RotatorSpins()
	{
		ActRotatorExample r = Make<ActRotatorExample>("Rotator");
		r.speed = 30f;
		// Four 0.25 s frames at 30 degrees per second give 30 degrees about y.
		Host.Run(1f, 0.25f);
		Assert.Equal(30f, r.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void LabelFacesTheCamera()
	{
		Camera cam = Make<Camera>("Main");
		cam.tag = "MainCamera";
		// The camera is pitched 30° and turned 90°. The label is expected to face world right,
		// which is the camera's heading without its pitch.
		cam.transform.rotation = Quaternion.Euler(30f, 90f, 0f);
		UICameraFace label = Make<UICameraFace>("Label");
		label.transform.position = new Vector3(2f, 1f, 5f);
		Host.Frame();
		Assert.True((label.transform.forward - Vector3.right).magnitude < 0.001f);
	}

	[Fact]
	public void CoinLabelFollowsTheSession()
	{
		Text label = Make<Text>("Coins");
		label.gameObject.AddComponent<CoinTextHandler>();
		// Shows the session's starting 50 and updates as soon as Coin is set, with no frame in
		// between.
		Assert.Equal("50", label.text);
		UserSessionScript.Instance.Coin = 135;
		Assert.Equal("135", label.text);
	}
}
