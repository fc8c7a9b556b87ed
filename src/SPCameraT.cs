/*
 * Follows the coin through a three-state camera and lets the player orbit and pinch-zoom around
 * it. Update reads touch input while the game is not paused and forces LookAt whenever
 * controller.coinSpeed exceeds 1.8. LateUpdate turns toward the coin, then once it faces the coin
 * and the coin has nearly stopped, moves to a viewpoint behind it and settles in Steady. Orbit
 * movement and zoom take effect only in Steady.
 */
using UnityEngine;

public class SPCameraT : MonoBehaviour
{
    public Rigidbody coin;
    public CameraTouch cameraTouch;
    public float camLookDumping;
    public float camMoveDumping;
    public float mouseOrbitSpeed;
    public float zoomSpeed = 0.5f;
    public float camVerticalMax;
    public float camVerticalMin;
    public Transform targetKale;
    public CameraState camState;
    public SPWoodballManagerT controller;

    Touch touch;
    Touch touchZero;
    Touch touchOne;
    Ray ray;
    RaycastHit rayhit;
    Quaternion rotation;
    Transform coinTransform;
    float camVertical;
    Vector3 diff;
    /// <summary>
    /// Masks for layers 8 and 9, combined in the raycast that decides whether a touch may start
    /// orbiting.
    /// </summary>
    LayerMask lmc = (1 << 8);
    LayerMask lmb = (1 << 9);
    bool mouseOrbit;
    Vector2 touchZeroPrevPos;
    Vector2 touchOnePrevPos;
    float currDist;
    float lastDist;
    float zoomFactor;
    float magnitude;
    SinglePlayerController singlePLayerController;
    Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
        camState = CameraState.LookAt;
        coinTransform = coin.transform;
        singlePLayerController = SinglePlayerController.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (!singlePLayerController.GamePaused)
        {
            Pinch2Zoom();
            TouchOrbit();
            // Above this speed the follow sequence restarts from LookAt, whatever the current
            // state.
            if (controller.coinSpeed > 1.8f)
            {
                camState = CameraState.LookAt;
            }
        }
    }

    void LateUpdate()
    {
        if (!singlePLayerController.GamePaused)
        {
            switch (camState)
            {
                case CameraState.LookAt:
                    // camera tries to look at the ball
                    rotation = Quaternion.LookRotation(coinTransform.position - transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * camLookDumping);
                    // Leaves LookAt only within 0.1 degrees of facing the coin and with the coin's
                    // squared speed under 0.5, a speed of about 0.71.
                    if (Quaternion.Angle(transform.rotation, rotation) < 0.1f)
                    {
                        if (coin.velocity.sqrMagnitude < 0.5f)
                        {
                            camState = CameraState.MoveTowards;
                        }
                    }
                    break;

                case CameraState.MoveTowards:
                    // Target is 3 units beyond the coin on the line from targetKale through it, at
                    // height 2.5; e.g. coin (0,0,0) and targetKale (0,0,5) give (0,2.5,-3). Steady
                    // begins within about 0.32 units (squared 0.1).
                    Vector3 targetPos = coinTransform.position + (coinTransform.position - targetKale.position).normalized * 3;
                    targetPos.y = 2.5f;
                    transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * camMoveDumping);
                    transform.LookAt(coinTransform);
                    if ((transform.position - targetPos).sqrMagnitude < 0.1f)
                    {
                        camState = CameraState.Steady;
                    }
                    break;
            }
        }
    }

    void Pinch2Zoom()
    {
        // pinch to zoom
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
            // With shoot2 equal to 1, orbiting also needs cameraTouch.isOrbit; otherwise any
            // single touch may orbit.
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
        // orbit mode
        if (touch.phase == TouchPhase.Began)
        {
            mouseOrbit = false;
            ray = cam.ScreenPointToRay(touch.position);
            // Orbit starts only if the ray hits something on layer 8 or 9 within 10 units that is
            // not tagged "coin"; a miss or a coin hit leaves mouseOrbit false for the whole
            // gesture.
            if (Physics.Raycast(ray, out rayhit, 10.0f, (lmb | lmc)))
            {
                if (!rayhit.transform.tag.Equals("coin"))
				{
					mouseOrbit = true;
                    UserSessionScript.Instance.isOrbitUsed = true;
				}
            }
        }
        if (touch.phase == TouchPhase.Moved && mouseOrbit && camState == CameraState.Steady)
        {
            // camVertical is the dot of the camera's up with world up, the cosine of its pitch;
            // vertical rotation runs only when it starts inside [camVerticalMin, camVerticalMax]
            // and is undone if it leaves that range, while horizontal rotation has no limit.
            camVertical = Vector3.Dot(transform.up, Vector3.up);
            float horizontal = touch.deltaPosition.x;
            float vertical = -touch.deltaPosition.y;
            transform.RotateAround(coinTransform.position, Vector3.up, horizontal * mouseOrbitSpeed * Time.deltaTime);
            if (camVertical >= camVerticalMin && camVertical <= camVerticalMax)
            {
                transform.RotateAround(coinTransform.position, transform.right, vertical * mouseOrbitSpeed * Time.deltaTime);
                camVertical = Vector3.Dot(transform.up, Vector3.up);
                if (camVertical < camVerticalMin || camVertical > camVerticalMax)
                {
                    transform.RotateAround(coinTransform.position, transform.right, -vertical * mouseOrbitSpeed * Time.deltaTime);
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
        // zoom mode
        UserSessionScript.Instance.isZoomUsed = true;
        touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
        currDist = Vector2.Distance(touchZero.position, touchOne.position);
        lastDist = Vector2.Distance(touchZeroPrevPos, touchOnePrevPos);
        // Positive when the fingers move together, clamped to ±1 per frame; e.g. going from 200 to
        // 190 pixels apart gives 10, clamped to 1. As diff points from coin to camera, pinching in
        // moves away and spreading moves closer.
        zoomFactor = Mathf.Clamp(lastDist - currDist, -1.0f, +1.0f);
        diff = transform.position - coinTransform.position;
        magnitude = diff.magnitude;
        diff = diff.normalized;

        // Zoom acts only between 1.5 and 7 units from the coin, and a step that leaves that band
        // is stepped back.
        if (magnitude > 1.5f && magnitude < 7f)
        {
            transform.position += diff * zoomFactor * zoomSpeed * Time.deltaTime;
            diff = transform.position - coinTransform.position;
            magnitude = diff.magnitude;
            diff = diff.normalized;
            if (magnitude <= 1.5f || magnitude >= 7f)
            {
                transform.position -= diff * zoomFactor * zoomSpeed * Time.deltaTime;
            }
        }
    }
}
