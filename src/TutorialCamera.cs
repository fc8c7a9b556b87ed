/*
 * Drives the tutorial camera through a state machine that it shares with CYATutorial. In
 * LateUpdate the LookAt state turns toward targetPosition. Once aligned, MoveTowards slides to a
 * point 3 units beyond the target at height 2.5, and the camera then stays Steady. In the Steady
 * state, one finger orbits around the target and two fingers zoom. When other code sets
 * stepFinish, Update turns the camera toward the next nail or indicator, advances the tutorial
 * state and sets the new targetPosition.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialCamera : MonoBehaviour {
	
	public CameraTouch cameraTouch;
	
	public float camLookDumping;
	public float camMoveDumping;
	
	public float mouseOrbitSpeed;
	
	public float camVerticalMax;
	public float camVerticalMin;
	
	/// <summary>
	/// These masks select layers 8 and 9, the only layers the orbit raycast tests.
	/// </summary>
	private LayerMask lmc = 1<<8;
	private LayerMask lmb = 1<<9;
	
	public float zoomSpeed = 0.5f;
	
	private Touch touch;
	private Touch touchZero;
	private Touch touchOne;
	
	public Transform targetKale;
	
	private Ray ray;
	private RaycastHit rayhit;
	private Quaternion rotation;
	private float camVertical;
	private Vector3 diff;
	
	[HideInInspector]
	public Vector3 targetPosition;
	
	private bool mouseOrbit = false;
	
	private Vector2 touchZeroPrevPos;
	private Vector2 touchOnePrevPos;
	
	private float currDist;
	private float lastDist;
	
	private float zoomFactor;
	
	private float magnitude;
	
	public CameraState camState;
	
	[HideInInspector]
	public bool stepFinish = false;
	
	private CYATutorial cyaManager;

	private void Awake () {
		
		camState = CameraState.LookAt;

		cyaManager = CYATutorial.Instance;

	}
	
	private void Update () {
		
		Pinch2Zoom ();
		
		TouchOrbit ();
		
		if (stepFinish) {
			
			if (cyaManager.currentState == TutorialState.changeNail1) {

				rotation = Quaternion.LookRotation (cyaManager.targetNail2.position - transform.position);
				
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * 6f);
				
				// Slerp by a fraction of deltaTime * 6 only nears the target rotation, so the step
				// ends within 0.1 degrees instead of at an exact match.
				if (Quaternion.Angle (transform.rotation, rotation) < 0.1f) {

					cyaManager.currentState = TutorialState.changeNail2;

					targetPosition = cyaManager.targetNail2.position;
					
					// Clearing the flag makes each transition happen once per signalled step.
					stepFinish = false;
					
				}
				
			} else if (cyaManager.currentState == TutorialState.changeNail2) {

				rotation = Quaternion.LookRotation (cyaManager.targetPosIndicator1.position - transform.position);
				
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * 6f);
							
				if (Quaternion.Angle (transform.rotation, rotation) < 0.1f) {

					cyaManager.currentState = TutorialState.doubleClickTarget1;
					
					targetPosition = cyaManager.targetPosIndicator1.position;

					stepFinish = false;
					
				}

			}
			
		}

	}

	private void LateUpdate () {
		
		switch (camState) {
			
		case CameraState.LookAt:

			rotation = Quaternion.LookRotation (targetPosition - transform.position);
			
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * camLookDumping);
			
			if (Quaternion.Angle (transform.rotation, rotation) < 0.1f) {
				
				// Within this class, only Awake sets LookAt, so the camera re-aims only if
				// something else resets camState.
				camState = CameraState.MoveTowards;
				
			}
			
			break;
			
		case CameraState.MoveTowards:
			
			Vector3 moveVector;

			if (cyaManager.currentState == TutorialState.doubleClickTarget1 && 
			    cyaManager.doubleClickInside) {

				// The point lies 3 units past the target, on the side away from the reference.
				// With the target at (0,0,0) and indicator 2 at (0,0,5), the result is (0,0,-3),
				// and it becomes (0,2.5,-3) once y is fixed.
				moveVector = targetPosition + (targetPosition - cyaManager.targetPosIndicator2.position).normalized * 3f;

			} else {

				moveVector = targetPosition + (targetPosition - targetKale.position).normalized * 3f;
			
			}
			
			moveVector.y = 2.5f;
			
			// camMoveDumping is a speed in units per second, not a smoothing fraction.
			transform.position = Vector3.MoveTowards (transform.position, moveVector, Time.deltaTime * camMoveDumping);

			transform.LookAt (targetPosition);
			
			// A squared distance under 0.1 means the camera is within about 0.32 units of the
			// point.
			if ((transform.position - moveVector).sqrMagnitude < 0.1f) {

				camState = CameraState.Steady;

				if (cyaManager.currentState == TutorialState.doubleClickTarget1 && 
				    cyaManager.doubleClickInside) {

					// The flag is consumed here, so the second target needs a fresh double-click
					// before the finish branch runs.
					cyaManager.doubleClickInside = false;

					cyaManager.currentState = TutorialState.doubleClickTarget2;

				} else if (cyaManager.currentState == TutorialState.doubleClickTarget2 &&
				           cyaManager.doubleClickInside) {

					cyaManager.panelFadeBack.SetActive (true);
					
					cyaManager.tutorialFinishScreen.gameObject.SetActive (true);
					
					cyaManager.tutorialFinishScreen.SetBool ("IsOpen", true);
					
					cyaManager.GamePaused = true;
					
					// With timeScale at 0, deltaTime is 0, which freezes every Slerp and
					// MoveTowards driven by it.
					Time.timeScale = 0f;
					
				}
				
			}
			
			break;
			
		}

	}

	private void Pinch2Zoom () {

		// Zoom and orbit react only in the Steady state, so touches do nothing while the camera is
		// turning or moving.
		if (Input.touchCount == 2 && camState == CameraState.Steady) {

			touchZero = Input.GetTouch (0);
			
			touchOne = Input.GetTouch (1);
			
			ExecuteZoom ();

		}

	}

	private void TouchOrbit () {

		if (Input.touchCount == 1 && camState == CameraState.Steady) {

			touch = Input.GetTouch (0);
			
			// When shoot2 is 1, orbiting also needs cameraTouch.isOrbit; otherwise any single
			// touch may orbit.
			if (UserSessionScript.Instance.shoot2 == 1) {
				
				if (cameraTouch.isOrbit) {
					
					ExecuteOrbit ();
					
				}
				
			} else {
				
				ExecuteOrbit();
				
			}

		}
		
	}

	private void ExecuteOrbit () {
			
		if (touch.phase == TouchPhase.Began) {
			
			mouseOrbit = false;
			ray = Camera.main.ScreenPointToRay (touch.position);
			
			// An orbit starts only if the touch's ray hits something on layers 8 or 9 within 10
			// units that is not tagged coin.
			if (Physics.Raycast (ray, out rayhit, 10, lmb | lmc)) {

				if (!rayhit.transform.tag.Equals ("coin")) {
					
					mouseOrbit = true;

					UserSessionScript.Instance.isOrbitUsed = true;

				}
			
			}
		
		}
		
		if (touch.phase == TouchPhase.Moved && mouseOrbit && 
		    !cyaManager.changeNailPosition) {
			
			// The dot product of the camera's up and world up is 1 when level and falls toward 0
			// as the camera tilts to vertical.
			camVertical = Vector3.Dot (transform.up, Vector3.up);
		
			float horizontalOrbit = touch.deltaPosition.x;
			float verticalOrbit = - touch.deltaPosition.y;
			
			transform.RotateAround (targetPosition, Vector3.up, horizontalOrbit * mouseOrbitSpeed * Time.deltaTime);
			
			// The vertical turn is tried only inside the allowed band and is undone if it leaves
			// the band. Once outside the band, vertical orbiting stops.
			if (camVertical >= camVerticalMin && camVertical <= camVerticalMax) {

				transform.RotateAround (targetPosition, transform.right, verticalOrbit * mouseOrbitSpeed * Time.deltaTime);

				camVertical = Vector3.Dot (transform.up, Vector3.up);
				
				if (camVertical < camVerticalMin || camVertical > camVerticalMax) {
					
					transform.RotateAround(targetPosition, transform.right, -verticalOrbit * mouseOrbitSpeed * Time.deltaTime);

				}

			}
		
		}
		
		if (touch.phase == TouchPhase.Ended) {
			
			mouseOrbit = false;
		
		}
	
	}

	private void ExecuteZoom () {

		UserSessionScript.Instance.isZoomUsed = true;

		touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;

		touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

		currDist = Vector2.Distance (touchZero.position, touchOne.position);

		lastDist = Vector2.Distance (touchZeroPrevPos, touchOnePrevPos);

		// Spreading the fingers makes this negative, which moves the camera toward the target. The
		// step is clamped to ±1 per frame.
		zoomFactor = Mathf.Clamp ((lastDist - currDist), -1, 1);

		diff = transform.position - targetPosition;
		
		magnitude = diff.magnitude;
		
		diff = diff.normalized;

		// The distance to the target stays between 1.5 and 7; a step that crosses either limit is
		// reversed.
		if (magnitude > 1.5f && magnitude < 7f) {

			transform.position = transform.position + diff * zoomFactor * zoomSpeed * Time.deltaTime;

			diff = transform.position - targetPosition;
			
			magnitude = diff.magnitude;
			
			diff = diff.normalized;
			
			if (magnitude <= 1.5f || magnitude >= 7f) {

				transform.position = transform.position - diff * zoomFactor * zoomSpeed * Time.deltaTime;

			}

		}

	}

}
