/*
 * Lets the player drag nails across a board by touch, keeping each nail inside a box and out of a
 * central circle, and turns the save, test and back buttons into events. Awake reads the camera
 * script from the tutorial and, unless the tutorial was completed, disables this component. Each
 * drag step raises OnChangeNailPosition and marks the layout unsaved. Save and test run only while
 * every Region allows play, and back saves unsaved changes before loading the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class CreateYourAreaManager : MonoBehaviour
{
	public delegate void AreaAction ();
	//Regions recount their nails
	public event AreaAction OnChangeNailPosition;
	//Nails write their positions
	public event AreaAction OnSaveBtnClick;
	//Nails switch between editing and test play
	public event AreaAction OnTestBtnClick;

	public BoxCollider allowedBounds;
	public SphereCollider allowedMidBounds;

	public Image playBtn;
	public Sprite pauseSprite;
	public GameObject coin;

	[HideInInspector]
	public bool changeNailPosition;
	[HideInInspector]
	public bool shouldSave;

	Touch touch;
	Ray ray;
	RaycastHit rayhit;
	Transform currentNail;
	Vector3 delta;

	Sprite playSprite;
	bool testPlay;
	CameraCYA cameraScript;

	static CreateYourAreaManager instance;

	public static CreateYourAreaManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<CreateYourAreaManager> ();
			}

			return instance;
		}
	}

	void Awake ()
	{
		playSprite = playBtn.sprite;

		CYATutorial tutorial = GetComponent<CYATutorial> ();
		cameraScript = tutorial.cameraScript.GetComponent<CameraCYA> ();

		//A returning player edits at once, the others wait for the end of the tutorial
		if (ObscuredPrefs.GetBool ("TutorialCompleted")) {
			tutorial.enabled = false;
			tutorial.cameraScript.enabled = false;
			cameraScript.enabled = true;
		} else {
			// A disabled component gets no Update calls, so no nail can be dragged until this
			// component is enabled again.
			enabled = false;
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			BackBtnClick ();
			return;
		}

		// Only single-finger touches are handled, and none during test play.
		if (!testPlay && Input.touchCount == 1) {
			touch = Input.GetTouch (0);

			//Double click turns the camera to the board point
			if (touch.tapCount == 2 && touch.phase == TouchPhase.Began) {
				ray = Camera.main.ScreenPointToRay (touch.position);
				if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {
					cameraScript.targetPosition = rayhit.point;
					cameraScript.camState = CameraState.LookAt;
					return;
				}
			}

			if (touch.phase == TouchPhase.Began) {
				ray = Camera.main.ScreenPointToRay (touch.position);
				//Fixed nails (layer 14) catch the touch but never move
				if (Physics.Raycast (ray, out rayhit, 20, 1 << 10 | 1 << 14) && rayhit.transform.gameObject.layer == 10) {
					currentNail = rayhit.transform;
					changeNailPosition = true;

					if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {
						// delta keeps the x and z offset between the nail and the touched board
						// point, so the nail does not jump under the finger; a nail at (2, y, 3)
						// touched at (1.5, _, 3) gives (0.5, 0, 0). If this ray misses, delta
						// keeps its last value.
						delta = currentNail.position - new Vector3 (rayhit.point.x, currentNail.position.y, rayhit.point.z);
					}
				}
			} else if (touch.phase == TouchPhase.Moved) {

				if (currentNail) {
					ray = Camera.main.ScreenPointToRay (touch.position);
					if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {

						currentNail.position = new Vector3 (rayhit.point.x, currentNail.position.y, rayhit.point.z) + delta;

						// x and z are clamped separately to the box; y never changes.
						if (currentNail.position.x > allowedBounds.bounds.max.x) {
							currentNail.position = new Vector3 (allowedBounds.bounds.max.x, currentNail.position.y, currentNail.position.z);
						} else if (currentNail.position.x < allowedBounds.bounds.min.x) {
							currentNail.position = new Vector3 (allowedBounds.bounds.min.x, currentNail.position.y, currentNail.position.z);
						}

						if (currentNail.position.z > allowedBounds.bounds.max.z) {
							currentNail.position = new Vector3 (currentNail.position.x, currentNail.position.y, allowedBounds.bounds.max.z);
						} else if (currentNail.position.z < allowedBounds.bounds.min.z) {
							currentNail.position = new Vector3 (currentNail.position.x, currentNail.position.y, allowedBounds.bounds.min.z);
						}

						Vector3 dragPos = new Vector3 (currentNail.position.x, 0.1f, currentNail.position.z);

						// A nail inside the circle, compared by squared lengths, is pushed along
						// the line from the center out to the radius: center (0, 0.1, 0), radius 2
						// and a nail at (1, _, 0) give (2, _, 0).
						Vector3 directionVector = allowedMidBounds.center - dragPos;
						if (directionVector.sqrMagnitude < allowedMidBounds.radius * allowedMidBounds.radius) {
							Vector3 projectionPos = dragPos - allowedMidBounds.center;
							Vector3 normalProjectionPos = projectionPos.normalized;
							Vector3 expectedPos = allowedMidBounds.center + normalProjectionPos * allowedMidBounds.radius;

							currentNail.position = new Vector3 (expectedPos.x, currentNail.position.y, expectedPos.z);
						}

						shouldSave = true;

						if (OnChangeNailPosition != null) {
							OnChangeNailPosition ();
						}
					}
				}

			} else if (touch.phase == TouchPhase.Ended) {
				// Lifting the finger drops the nail and clears the offset.
				currentNail = null;
				changeNailPosition = false;
				delta = Vector3.zero;
			}
		}
	}

	public void SaveBtnClick ()
	{
		if (PlayAllowed ()) {
			if (OnSaveBtnClick != null) {
				OnSaveBtnClick ();
			}
			// shouldSave is cleared only when the save actually ran.
			shouldSave = false;
		}
	}

	public void TestBtnClick ()
	{
		if (PlayAllowed ()) {
			testPlay = !testPlay;
			//The camera follows the coin while the button shows the pause sprite
			playBtn.sprite = testPlay ? pauseSprite : playSprite;

			if (OnTestBtnClick != null) {
				OnTestBtnClick ();
			}
		}
	}

	public void BackBtnClick ()
	{
		if (shouldSave) {
			SaveBtnClick ();
		}

		// The time scale goes back to 1 before leaving, so the next scene does not start with a
		// changed scale.
		Time.timeScale = 1;

		LoadingScreen.Instance.Load ("MainMenu");
	}

	//A region crowded with nails forbids play and save
	bool PlayAllowed ()
	{
		// The scene is searched on every call; with no regions, play is allowed.
		foreach (Region region in FindObjectsOfType<Region> ()) {
			if (!region.allowPlay) {
				return false;
			}
		}

		return true;
	}
}
