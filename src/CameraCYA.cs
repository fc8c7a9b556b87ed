/*
 * Moves the camera around the coin as a state machine fed by the coin's squared speed from
 * CYAWoodBallManager. In LookAt it turns toward the target, in MoveTowards it travels to a point
 * behind the coin, and in Steady it stays put and accepts one-finger orbiting and two-finger zoom.
 * Update picks the target and can force LookAt, and LateUpdate then applies the state's motion
 * after all Update calls.
 */
using UnityEngine;

public class CameraCYA : MonoBehaviour
{
    //For Targeting
    [HideInInspector] public Vector3 targetPosition;
    //For Rotating
    public float camLookDumping;
    //For Moving
    public float camMoveDumping;
    public CameraTouch cameraTouch;
    public float mouseOrbitSpeed;
    public float camVerticalMax;
    public float camVerticalMin;
    public Transform targetKale;
    public CameraState camState;
    public CYAWoodBallManager controller;
    private Touch touch;
    private Touch touchZero;
    private Touch touchOne;
    private Ray ray;
    private RaycastHit rayhit;
    private Quaternion rotation;
    private float camVertical;
    private Vector3 diff;
    private bool mouseOrbit;
    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;
    private float currDist;
    private float lastDist;
    private float zoomFactor;
    private float magnitude;
    private LayerMask lmc = 1 << 8;
    private LayerMask lmb = 1 << 9;
    private Camera cam;
    private CreateYourAreaManager cyaManager;
    public float zoomSpeed = 0.5f;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        camState = CameraState.LookAt;
        cyaManager = CreateYourAreaManager.Instance;
    }

    void Update()
    {
        // The coin is followed only while the play button shows the pause sprite; otherwise
        // targetPosition keeps its last value.
        if (cyaManager.playBtn.sprite == cyaManager.pauseSprite)
        {
            targetPosition = cyaManager.coin.transform.position;
        }
        Pinch2Zoom();
        TouchOrbit();
        // coinSpeed is squared, so this fires above a speed of about 1.34.
        if (controller.coinSpeed > 1.8f)
        {
            camState = CameraState.LookAt;
        }
    }

    private void LateUpdate()
    {
        switch (camState)
        {
            case CameraState.LookAt:
                rotation = Quaternion.LookRotation(targetPosition - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * camLookDumping);
                // Moving on needs the rotation within 0.1 degrees of the target and a squared coin
                // speed under 0.5.
                if (Quaternion.Angle(transform.rotation, rotation) < 0.1f)
                {
                    if (controller.coinSpeed < 0.5f)
                    {
                        camState = CameraState.MoveTowards;
                    }
                }
                break;

            case CameraState.MoveTowards:
                // The camera goes 3 units past the coin on the side away from targetKale, at
                // height 2.5: coin at (0,0,0) and targetKale at (0,0,5) give (0, 2.5, -3).
                Vector3 targetCamPos = targetPosition + (targetPosition - targetKale.position).normalized * 3;
                targetCamPos.y = 2.5f;
                transform.position = Vector3.MoveTowards(transform.position, targetCamPos, Time.deltaTime * camMoveDumping);
                transform.LookAt(targetPosition);
                // Steady is reached within about 0.32 units, a squared distance of 0.1.
                if ((transform.position - targetCamPos).sqrMagnitude < 0.1f)
                {
                    camState = CameraState.Steady;
                }
                break;
            default:
                break;
        }
    }

    private void Pinch2Zoom()
    {
        if (Input.touchCount == 2)
        {
            if (camState == CameraState.Steady)
            {
                touchZero = Input.GetTouch(0);
                touchOne = Input.GetTouch(1);

                ExecuteZoom();
            }
        }
    }

    private void TouchOrbit()
    {
        if (Input.touchCount == 1)
        {
            if (camState == CameraState.Steady)
            {
                touch = Input.GetTouch(0);
                // In the flick scheme orbiting needs the orbit toggle on; otherwise any single
                // touch can orbit.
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
    }

    private void ExecuteOrbit()
    {
        if (touch.phase == TouchPhase.Began)
        {
            mouseOrbit = false;
            ray = cam.ScreenPointToRay(touch.position);
            // Orbiting starts only when the touch hits something other than the coin on layer 8 or
            // 9 within 10 units, so a touch on the coin stays a shot.
            if (Physics.Raycast(ray, out rayhit, 10f, lmb | lmc))
            {
                if (!rayhit.transform.tag.Equals("coin"))
                {
                    mouseOrbit = true;
                    UserSessionScript.Instance.isOrbitUsed = true;
                }
            }
        }

        if (touch.phase == TouchPhase.Moved && mouseOrbit && !cyaManager.changeNailPosition)
        {
            // camVertical is the dot of the camera's up with world up, the cosine of its pitch.
            // Vertical rotation is applied only inside the allowed range and is undone if it
            // leaves it. Horizontal rotation around world up has no limit.
            camVertical = Vector3.Dot(transform.up, Vector3.up);

            float mouseX = touch.deltaPosition.x;
            float mouseY = -touch.deltaPosition.y;
            transform.RotateAround(targetPosition, Vector3.up, mouseX * mouseOrbitSpeed * Time.deltaTime);
            if (camVertical >= camVerticalMin && camVertical <= camVerticalMax)
            {
                transform.RotateAround(targetPosition, transform.right, mouseY * mouseOrbitSpeed * Time.deltaTime);
                camVertical = Vector3.Dot(transform.up, Vector3.up);
                if (camVertical < camVerticalMin || camVertical > camVerticalMax)
                {
                    transform.RotateAround(targetPosition, transform.right, -mouseY * mouseOrbitSpeed * Time.deltaTime);
                }
            }
        }

        if (touch.phase == TouchPhase.Ended)
        {
            mouseOrbit = false;
        }
    }
    private void ExecuteZoom()
    {
        UserSessionScript.Instance.isZoomUsed = true;

        touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
        currDist = Vector2.Distance(touchZero.position, touchOne.position);
        lastDist = Vector2.Distance(touchZeroPrevPos, touchOnePrevPos);
        // Fingers moving together give a positive factor, which moves the camera away from the
        // target, and spreading moves it closer; the clamp makes a 10 pixel pinch count the same
        // as 1.
        zoomFactor = Mathf.Clamp(lastDist - currDist, -1f, 1f);

        diff = transform.position - targetPosition;
        magnitude = diff.magnitude;
        diff = diff.normalized;
        // Zoom works only while the distance is strictly between 1.5 and 7, and a step that leaves
        // that range is reversed.
        if (magnitude > 1.5f && magnitude < 7)
        {
            transform.position += diff * zoomFactor * zoomSpeed * Time.deltaTime;
            diff = transform.position - targetPosition;
            magnitude = diff.magnitude;
            diff = diff.normalized;
            if (magnitude <= 1.5f || magnitude >= 7)
            {
                transform.position -= diff * zoomFactor * zoomSpeed * Time.deltaTime;
            }
        }
    }
}
