/*
 * Runs a touch tutorial: the player drags two nails in turn, then double-taps two marked spots,
 * which unlocks the Play and Save buttons and stores completion in ObscuredPrefs. Update reads a
 * single touch. A double tap on layer 9 hands the hit point to TutorialCamera and stores it for
 * LateUpdate. A tap on layers 10 or 14 picks a nail or opens the fixed-nail panel, and a drag
 * moves the picked nail inside a box but outside a sphere. LateUpdate compares movement or the tap
 * point with currentState to swap hint objects. Every panel pauses through Time.timeScale and
 * GamePaused, and each button handler undoes that.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public enum TutorialState
{
    changeNail1,
	changeNail2,
	finished,
	doubleClickTarget1,
	doubleClickTarget2
}

public class CYATutorial : MonoBehaviour
{
	//Targets
	public Transform targetNail1;
	public Transform targetNail2;

	//Target position indicators
	public Transform targetPosIndicator1;
	public Transform targetPosIndicator2;

	public Material nailMat;
	public Material blinkMat;

	public CanvasGroup saveBtn;
	public CanvasGroup playBtn;
	public BoxCollider allowedBounds;
	public SphereCollider allowedMidBounds;

	public GameObject panelFadeBack;
	public Animator welcomeScreen;
	public Animator tutorialFinishScreen;
	public Animator fixedNailPanel;

	public TutorialCamera cameraScript;

	/// <summary>
	/// True from the touch that grabs a target nail until that touch ends.
	/// </summary>
	[HideInInspector]
	public bool changeNailPosition;
	/// <summary>
	/// Set when a double tap lands inside the current marker; this class never sets it back to
	/// false.
	/// </summary>
	[HideInInspector]
	public bool doubleClickInside;

	Touch touch;
	Ray ray;
	RaycastHit rayhit;
	Transform currentNail;
	/// <summary>
	/// Offset from the finger's ground hit to the nail at grab time, so the nail keeps its distance
	/// from the finger instead of jumping under it.
	/// </summary>
	Vector3 delta;

	/// <summary>
	/// Nail position at grab time; LateUpdate measures the drag distance from here.
	/// </summary>
	Vector3 initialPos;

	/// <summary>
	/// Ground point of the last double tap; Vector3.zero means no tap is pending, so LateUpdate
	/// resets it after each check.
	/// </summary>
	Vector3 doubleClickPos;

	bool gamePaused;
		
	public TutorialState currentState;

	static CYATutorial instance;

	public bool GamePaused {
		get {
			return gamePaused;
		}
		set {
			gamePaused = value;
		}
	}

	public static CYATutorial Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<CYATutorial> ();
			}

			return instance;
		}
	}

	void Awake ()
	{
        currentState = TutorialState.changeNail1;

        targetPosIndicator1.gameObject.SetActive(false);
        targetPosIndicator2.gameObject.SetActive(false);

        // Child 0 of each nail is its hint object; LateUpdate hides it once the nail has been
        // moved far enough.
        targetNail1.GetChild(0).gameObject.SetActive(false);
        targetNail2.GetChild(0).gameObject.SetActive(false);

        bool tutorialCompleted = ObscuredPrefs.GetBool("TutorialCompleted");

        if (tutorialCompleted)
        {
            playBtn.alpha = 1;
            playBtn.blocksRaycasts = playBtn.interactable = true;
        }
        else
        {
            playBtn.alpha = 0.5f;
            playBtn.blocksRaycasts = playBtn.interactable = false;

            panelFadeBack.SetActive(true);
            welcomeScreen.gameObject.SetActive(true);
            welcomeScreen.SetBool("IsOpen", true);
            // Until the tutorial has been completed once, the scene starts paused behind the
            // welcome screen with Play half faded and unclickable.
            Time.timeScale = 0;
            GamePaused = true;
        }
	}

	void Update ()
	{
		// Escape closes whichever panel is open; with no panel open, it leaves for the main menu.
		if (Input.GetKeyDown (KeyCode.Escape)) {
            if (welcomeScreen.GetBool("IsOpen"))
            {
                BackBtnClick();
            }
            else if (tutorialFinishScreen.GetBool("IsOpen")) {
				TutorialFinishStartBtnClick ();
			} else if (fixedNailPanel.GetBool("IsOpen")) {
				FixedNailPanelOkBtnClick ();
			} else {
				BackBtnClick ();
			}
		}

		//Pause handling
		if (!GamePaused) {

			// Only a single-finger touch is handled; with two or more fingers nothing is read this
			// frame.
			if (Input.touchCount == 1) {
				touch = Input.GetTouch (0);
				//Double click handling

				if (touch.tapCount == 2 && touch.phase == TouchPhase.Began) {
					ray = Camera.main.ScreenPointToRay (touch.position);
					if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {				
						cameraScript.targetPosition = rayhit.point;
						cameraScript.camState = CameraState.LookAt;
						doubleClickPos = rayhit.point;
						// Returning here keeps the double tap from also grabbing a nail in the
						// same frame.
						return;
					}
				}

				//NOT A DOUBLE TAP
				if (touch.phase == TouchPhase.Began) {
					ray = Camera.main.ScreenPointToRay (touch.position);
					if (Physics.Raycast (ray, out rayhit, 20, 1 << 10 | 1 << 14)) {
						currentNail = rayhit.transform;

						// Nails on layer 14 cannot move; tapping one pauses the game behind the
						// fixed-nail panel and drops the selection.
						if (currentNail.gameObject.layer == 14) {
							panelFadeBack.SetActive (true);
							fixedNailPanel.gameObject.SetActive (true);
							fixedNailPanel.SetBool ("IsOpen", true);
							Time.timeScale = 0;
							GamePaused = true;
							currentNail = null;
							return;
						}
							
						// Only the nail that matches the current step can be grabbed; any other
						// hit clears currentNail.
						if (currentNail == targetNail1 && currentState == TutorialState.changeNail1) {
							changeNailPosition = true;
							initialPos = currentNail.position;

							Renderer rend = currentNail.GetComponent<Renderer> ();
							rend.material = nailMat;

							// Reading rend.material after assigning nailMat gives the renderer its
							// own material instance, so the green tint does not touch other users
							// of nailMat.
							Material m = rend.material;
							m.color = Color.green;

							ray = Camera.main.ScreenPointToRay (touch.position);
							if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {
								// Example: nail at (2, 0.5, 3) and ground hit at (1.5, 0, 2.5)
								// give a point of (1.5, 0.5, 2.5), so delta is (0.5, 0, 0.5); the
								// height part is always zero.
								delta = initialPos - new Vector3 (rayhit.point.x, currentNail.position.y, rayhit.point.z);
							}
						} else if (currentNail == targetNail2 && currentState == TutorialState.changeNail2) {
							changeNailPosition = true;
							initialPos = currentNail.position;

							Renderer rend = currentNail.GetComponent<Renderer> ();
							rend.material = nailMat;

							Material m = rend.material;
							m.color = Color.green;

							ray = Camera.main.ScreenPointToRay (touch.position);
							if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {
								delta = initialPos - new Vector3 (rayhit.point.x, currentNail.position.y, rayhit.point.z);
							}
						} else {
							currentNail = null;
						}
					}
				} else if (touch.phase == TouchPhase.Moved) {

					if (currentNail) {
						ray = Camera.main.ScreenPointToRay (touch.position);
						if (Physics.Raycast (ray, out rayhit, 20, 1 << 9)) {

							// The new position is the ground hit plus the grab offset, at the
							// nail's current height.
							currentNail.position = new Vector3 (rayhit.point.x, currentNail.position.y, rayhit.point.z) + delta;

							// x and z are clamped to allowedBounds separately, so a drag past a
							// corner slides along the edge.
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

							Vector3 directionVector = allowedMidBounds.center - dragPos;
							// A nail inside the sphere radius is pushed out to its edge along the
							// line from allowedMidBounds.center. Example: center (0, 0.1, 0),
							// radius 1 and drag point (0.5, 0.1, 0) give 0.25 < 1, so the nail
							// moves to (1, 0.1, 0).
							if (directionVector.sqrMagnitude < allowedMidBounds.radius * allowedMidBounds.radius) {
								Vector3 projectionPos = dragPos - allowedMidBounds.center;
								Vector3 normalProjectionPos = projectionPos.normalized;
								Vector3 expectedPos = allowedMidBounds.center + normalProjectionPos * allowedMidBounds.radius;

								currentNail.position = new Vector3 (expectedPos.x, currentNail.position.y, expectedPos.z);
							}
						}
					}


				} else if (touch.phase == TouchPhase.Ended) {
					if (currentNail) {
						Material m = currentNail.GetComponent<Renderer> ().material;
						// Release restores the grey colour on the instance and clears all grab
						// state.
						m.color = new Color32 (68, 68, 68, 255);

						currentNail = null;
						changeNailPosition = false;
						delta = initialPos = Vector3.zero;

						// The step counts as finished only if LateUpdate has already hidden this
						// nail's hint, meaning the drag went far enough.
						if (currentState == TutorialState.changeNail1 && !targetNail1.GetChild (0).gameObject.activeSelf) {
							cameraScript.stepFinish = true;
						} else if (currentState == TutorialState.changeNail2 && !targetNail2.GetChild (0).gameObject.activeSelf) {
							cameraScript.stepFinish = true;
						}
					}
				}

			} 
		}
	}

	void LateUpdate () 
	{
		if (currentState == TutorialState.changeNail1) {
			if (currentNail == targetNail1) {
				// A squared distance above 0.03 means the nail moved more than about 0.173 units;
				// nail 1's hint then moves to nail 2, which starts blinking.
				if ((currentNail.position - initialPos).sqrMagnitude > 0.03f) {
					targetNail1.GetChild (0).gameObject.SetActive (false);
					targetNail2.GetChild (0).gameObject.SetActive (true);

					targetNail2.GetComponent <Renderer> ().material = blinkMat;
				}
			}
		} else if (currentState == TutorialState.changeNail2) {
			if (currentNail == targetNail2) {
				if ((currentNail.position - initialPos).sqrMagnitude > 0.03f) {
					targetNail2.GetChild (0).gameObject.SetActive (false);
					targetPosIndicator1.gameObject.SetActive (true);
				}
			}
		} else if (currentState == TutorialState.doubleClickTarget1) {
			if (doubleClickPos != Vector3.zero) {
				GameObject marker = targetPosIndicator1.GetChild (0).gameObject;
				Bounds markerBounds = marker.GetComponent<Renderer> ().bounds;
				// The tap is placed at the marker's own height, so only its x and z decide whether
				// it lies inside the marker's renderer bounds.
				Vector3 inPos = new Vector3 (doubleClickPos.x, marker.transform.position.y, doubleClickPos.z);
				if (markerBounds.Contains (inPos)) {
					targetPosIndicator1.gameObject.SetActive (false);
					targetPosIndicator2.gameObject.SetActive (true);
					doubleClickInside = true;
				}
				// The tap is used up whether it hit or missed, so each double tap is checked once.
				doubleClickPos = Vector3.zero;
			}
		} else if (currentState == TutorialState.doubleClickTarget2) {
			if (doubleClickPos != Vector3.zero) {
				GameObject marker = targetPosIndicator2.GetChild (0).gameObject;
				Bounds markerBounds = marker.GetComponent<Renderer> ().bounds;
				Vector3 inPos = new Vector3 (doubleClickPos.x, marker.transform.position.y, doubleClickPos.z);
				if (markerBounds.Contains (inPos)) {
					targetPosIndicator2.gameObject.SetActive (false);

					playBtn.alpha = saveBtn.alpha = 1;
					doubleClickInside = playBtn.blocksRaycasts = playBtn.interactable = saveBtn.blocksRaycasts = saveBtn.interactable = true;

					// Saving this makes Awake enable Play and skip the welcome screen on later
					// loads.
					ObscuredPrefs.SetBool ("TutorialCompleted", true);
				}
				doubleClickPos = Vector3.zero;
			}
		}
	}
		
	public void WelComeStartBtnClick ()
	{
		targetNail1.GetComponent<Renderer> ().material = blinkMat;
		// Starts the first step by making nail 1 blink and showing its hint.
		targetNail1.GetChild (0).gameObject.SetActive (true);
		panelFadeBack.SetActive (false);
		welcomeScreen.SetBool ("IsOpen", false);
		Time.timeScale = 1;
		GamePaused = false;
	}

	public void TutorialFinishStartBtnClick ()
	{
		Time.timeScale = 1;
		GamePaused = false;
		panelFadeBack.SetActive (false);
		tutorialFinishScreen.SetBool ("IsOpen", false);

		var manager = GetComponent <CreateYourAreaManager> ();
		// Hands the scene to CreateYourAreaManager with saving on, turns off this tutorial and
		// TutorialCamera, and turns on CameraCYA.
		manager.enabled = manager.shouldSave = true;
		enabled = false;
		cameraScript.enabled = false;
		cameraScript.gameObject.GetComponent <CameraCYA> ().enabled = true;
	}

	public void BackBtnClick ()
	{
		// Time.timeScale carries over between scenes, so it is restored before leaving; otherwise
		// the main menu could load paused behind an open panel.
		Time.timeScale = 1;

        LoadingScreen.Instance.Load ("MainMenu");
	}

	public void FixedNailPanelOkBtnClick ()
	{
		fixedNailPanel.SetBool ("IsOpen", false);
		panelFadeBack.SetActive (false);
		Time.timeScale = 1;
		GamePaused = false;
	}
}
