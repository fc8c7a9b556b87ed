/*
 * Controls one player's camera around the coin. After a shot the camera turns to track the coin,
 * and once the coin almost stops it glides to a spot behind the coin. It then settles in a steady
 * state where one finger orbits and two fingers zoom. Update reads touches, resets the state when
 * the coin moves fast and, in two-camera mode, renders only on the local player's turn. LateUpdate
 * runs the state machine after all Update calls. Both do nothing while DeadMatchController reports
 * the game paused.
 */
using UnityEngine;
using SmartLocalization;


public class DeadMatchLocalCameraT : MonoBehaviour
{
    public Rigidbody coin;
    public CameraTouch cameraTouch;
    public float camLookDumping;
    public float camMoveDumping;
    public float mouseOrbitSpeed;
    public float camVerticalMax;
    public float camVerticalMin;

    /// <summary>
    /// The resting spot lies on the far side of the coin from this transform.
    /// </summary>
    public Transform targetKale;

    public CameraState camState;

    public WoodballManagerT controller;

    Touch touch;
    Touch touchZero;
    Touch touchOne;

    /// <summary>
    /// Raycast masks for layers 8 and 9. A touch starts an orbit only when its ray hits one of
    /// these layers and the hit is not tagged "coin".
    /// </summary>
    private LayerMask lmc = (1 << 8);
    private LayerMask lmb = (1 << 9);
    private Ray ray;
    private RaycastHit rayhit;

    private Quaternion rotation;

    private Transform coinTransform;
    private float camVertical;

    public float zoomSpeed = 0.5f;
    private Vector3 diff;
    private bool mouseOrbit;

    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;
    private float currDist;
    private float lastDist;
    private float zoomFactor;
    private float magnitude;

    private DeadMatchController deadMatchController;
    private Camera cam;

    void Awake()
    {
        deadMatchController = DeadMatchController.Instance;
        camState = CameraState.LookAt;
        coinTransform = coin.transform;

        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (!deadMatchController.GamePaused)
        {
            Pinch2Zoom();
            TouchOrbit();

            // A coin speed above 1.8 sends the camera back to tracking, which cancels MoveTowards
            // or Steady once the coin is moving again.
            if (controller.coinSpeed > 1.8f)
            {
                camState = CameraState.LookAt;
            }
            //Local Camera Renders based on turn

            if (!DeadMatchController.Instance.oneCamera)
            {
                if (UserSessionScript.Instance.whoseTurn == WhoseTurn.localPlayer)
                {
                    cam.enabled = true;
                }
                else
                {
                    cam.enabled = false;
                }
            }
        }
    }

    void LateUpdate()
    {
        if (!deadMatchController.GamePaused)
        {
            switch (camState)
            {
                case CameraState.LookAt:
                    {
                        // Slerps toward the coin every frame. It switches to MoveTowards once
                        // within 0.1 degrees of the coin while the coin's squared speed is below
                        // 0.5.
                        rotation = Quaternion.LookRotation(coinTransform.position - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * camLookDumping);
                        if (Quaternion.Angle(transform.rotation, rotation) < 0.1f)
                        {
                            if (coin.velocity.sqrMagnitude < 0.5f)
                            {
                                camState = CameraState.MoveTowards;
                            }
                        }
                        break;
                    }
                case CameraState.MoveTowards:
                    {
                        // The destination is 3 units past the coin on the line from targetKale
                        // through the coin, at height 2.5. For a coin at (0,0,0) and targetKale at
                        // (0,0,10) it is (0,2.5,-3). Steady begins within squared distance 0.1.
                        Vector3 dest = coinTransform.position + (coinTransform.position - targetKale.position).normalized * 3f;
                        dest.y = 2.5f;
                        transform.position = Vector3.MoveTowards(transform.position, dest, Time.deltaTime * camMoveDumping);
                        transform.LookAt(coinTransform);
                        if ((transform.position - dest).sqrMagnitude < 0.1f)
                        {
                            camState = CameraState.Steady;
                        }
                        break;
                    }
            }
        }
    }

    void Pinch2Zoom()
    {
        // Zoom is accepted only in Steady, so it never competes with the LookAt or MoveTowards
        // motion.
        if (Input.touchCount == 2 && camState == CameraState.Steady)
        {
            touchZero = Input.GetTouch(0);
            touchOne = Input.GetTouch(1);
            ExecuteZoom();
        }
    }

    void TouchOrbit()
    {
        if (Input.touchCount == 1)
        {
            touch = Input.GetTouch(0);

            // When shoot2 is 1, orbiting also needs cameraTouch.isOrbit. Otherwise any single
            // touch may orbit.
            if (UserSessionScript.Instance.shoot2 == 1)
            {
                if (cameraTouch.isOrbit)
                {
                    ExecuteOrbit();
                }
            }
            else
            {
                ExecuteOrbit();
            }
        }
    }

    void ExecuteOrbit()
    {
        // The ray cast when the touch begins, 10 units long, decides whether the drag orbits; a
        // touch that hits the coin does not orbit. Starting an orbit also records isOrbitUsed in
        // the session.
        if (touch.phase == TouchPhase.Began)
        {
            mouseOrbit = false;
            ray = cam.ScreenPointToRay(touch.position);
            if (Physics.Raycast(ray, out rayhit, 10, lmc | lmb) && !rayhit.transform.tag.Equals("coin"))
            {
                mouseOrbit = true;
                UserSessionScript.Instance.isOrbitUsed = true;
            }
        }
        if (touch.phase == TouchPhase.Moved)
        {
            if (mouseOrbit && camState == CameraState.Steady)
            {
                // Horizontal drag turns around world up. Vertical drag tilts around the camera's
                // right axis only while the dot of up with world up is within [camVerticalMin,
                // camVerticalMax], and a tilt that leaves that range is undone in the same frame.
                camVertical = Vector3.Dot(transform.up, Vector3.up);
                float mouseX = touch.deltaPosition.x;
                float mouseY = -touch.deltaPosition.y;

                transform.RotateAround(coinTransform.position, Vector3.up, mouseX * mouseOrbitSpeed * Time.deltaTime);
                if (camVertical >= camVerticalMin && camVertical <= camVerticalMax)
                {
                    transform.RotateAround(coinTransform.position, transform.right, mouseY * mouseOrbitSpeed * Time.deltaTime);
                    camVertical = Vector3.Dot(transform.up, Vector3.up);
                    if (camVertical <camVerticalMin || camVertical > camVerticalMax)
                    {
                        transform.RotateAround(coinTransform.position, transform.right, -mouseY * mouseOrbitSpeed * Time.deltaTime);
                    }
                }
            }
        }
        if (touch.phase == TouchPhase.Ended)
        {
            mouseOrbit = false;
        }
    }

    void ExecuteZoom()
    {
        UserSessionScript.Instance.isZoomUsed = true;
        touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
        currDist = Vector2.Distance(touchZero.position, touchOne.position);
        lastDist = Vector2.Distance(touchZeroPrevPos, touchOnePrevPos);
        // Change in pinch gap, clamped to ±1 per frame. Fingers closing give a positive factor
        // that moves the camera away from the coin, and spreading them moves it closer.
        zoomFactor = Mathf.Clamp(lastDist - currDist, -1f, 1f);

        diff = transform.position - coinTransform.position;
        magnitude = diff.magnitude;
        diff = diff.normalized;
        // Distance to the coin stays strictly between 1.5 and 7, and a step that would leave that
        // band is reverted. If the camera is already outside the band, zoom does nothing.
        if (magnitude > 1.5f && magnitude < 7)
        {
            transform.position += diff * zoomFactor * zoomSpeed * Time.deltaTime;
            diff = transform.position - coinTransform.position;
            magnitude = diff.magnitude;
            diff = diff.normalized;
            if (magnitude <= 1.5f || magnitude>=7)
            {
                transform.position -= diff * zoomFactor * zoomSpeed * Time.deltaTime;
            }
        }
    }
}
