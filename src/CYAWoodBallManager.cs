/*
 * Drives a coin with touch: on load it puts the saved coin and flag textures on the shared
 * materials, then each frame records the coin's squared speed and turns touches into impulses. The
 * session's shoot1 and shoot2 flags choose between two schemes. One is a drag-back slingshot that
 * starts on the coin. The other is a flick that starts off the coin and must run into it. Entering
 * a tagged goal trigger plays a goal sequence that resets the coin and puts CameraCYA back into
 * LookAt, and coinPicked carries a gesture from its Began touch to its end.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CYAWoodBallManager : MonoBehaviour
{
    public AudioClip coinPickSound;
    public AudioClip[] goalSound;
    public float coinSpeed;
    /// <summary>
    /// Impulse scale for the drag-back scheme; the final impulse is the capped drag strength (at
    /// most 1.6) times this value.
    /// </summary>
    public ObscuredFloat forceMultiplier;
    public Animator goalAnimator;
    public Material goalMaterial;
    public Material coinMaterial;
    public Material localFlagMaterial;
    public Material opponentFlagMaterial;
    public Material tahtaMat;
    public Texture tahtaAlbedo;
    public Texture tahtaGloss;
    public Texture tahtaDetail;
    public CameraCYA cameraScript;
    public CameraTouch cameraTouch;

    private UserSessionScript userSession;
    private Touch touch;
    private bool coinPicked;
    /// <summary>
    /// Layer masks for layers 8 and 9; raycasts use both, except the flick scheme's drag step,
    /// which tests only layer 9.
    /// </summary>
    private LayerMask lmc = 1 << 8;
    private LayerMask lmb = 1 << 9;
    private Ray ray;
    private RaycastHit rayhit;
    private Vector3 kickStartPos;
    private Vector3 kickEndPos;
    private Vector3 force;
    private Vector3 pos;
    private Vector3 diff;
    /// <summary>
    /// Drag strength shared between the Moved and Ended phases of the drag-back scheme, so release
    /// fires with the last value computed while dragging.
    /// </summary>
    private float magnitude;
    private LineRenderer lineRenderer;
    private Color lineColor;
    private Rigidbody rigidBody;
    /// <summary>
    /// Time and point where a flick last started; both are refreshed while the finger lingers, so
    /// speed reflects only the final movement.
    /// </summary>
    private float startTime;
    private float finishTime;
    /// <summary>
    /// Set for the length of the goal sequence so repeated trigger contacts don't restart it.
    /// </summary>
    private bool isGoal;

    private void Awake()
    {
        userSession = UserSessionScript.Instance;
        lineRenderer = GetComponentInChildren<LineRenderer>();
        rigidBody = GetComponent<Rigidbody>();
        #region Load Textures From Save
        // Saved coin texture key, with a default when none is stored; the key names both the
        // albedo and its "-Gloss" companion under Resources/CoinTextures.
        string textureKey = ObscuredPrefs.GetString("CurrentCoinTexture");
        if (string.IsNullOrEmpty(textureKey))
        {
            textureKey = "WB";
        }
        // These calls change the Material objects themselves, so every renderer using
        // coinMaterial, the flag materials or tahtaMat shows the new shader and textures.
        coinMaterial.shader = Shader.Find("Mobile/Specular (1Directional)");
        coinMaterial.SetFloat("_Shininess", 0.68f);
        Texture tex = Resources.Load<Texture>("CoinTextures/" + textureKey);
        coinMaterial.SetTexture("_MainTex", tex);
        tex = Resources.Load<Texture>("CoinTextures/" + textureKey + "-Gloss");
        coinMaterial.SetTexture("_Gloss", tex);

        textureKey = ObscuredPrefs.GetString("CurrentFlagTexture");
        if (string.IsNullOrEmpty(textureKey))
        {
            textureKey = "WBR";
        }        
        tex = Resources.Load<Texture>("FlagTextures/" + textureKey);
        localFlagMaterial.SetTexture("_MainTex", tex);
        Sprite flagSprite = Resources.Load<Sprite>("FlagTextures/" + textureKey + "-FLAG");
        // The opponent gets the other of the two flag keys: a local "WBB" gives "WBR", and any
        // other key gives "WBB".
        textureKey = textureKey.Equals("WBB") ? "WBR" : "WBB";
        tex = Resources.Load<Texture>("FlagTextures/" + textureKey);
        opponentFlagMaterial.SetTexture("_MainTex", tex);
        flagSprite = Resources.Load<Sprite>("FlagTextures/" + textureKey + "-FLAG");

        tahtaMat.shader = Shader.Find("Mobile/SpecularDetail (1Directional2ETC)");
        tahtaMat.SetFloat("_Shininess", 0.458f);
        tahtaMat.SetTexture("_MainTex", tahtaAlbedo);
        tahtaMat.SetTexture("_Gloss", tahtaGloss);
        tahtaMat.SetTexture("_Detail", tahtaDetail);
        #endregion        
    }
    private void Update()
    {
        // Squared velocity magnitude, not speed; CameraCYA's thresholds of 1.8 and 0.5 compare
        // against this squared value.
        coinSpeed = rigidBody.velocity.sqrMagnitude;
        Shoot();
    }

    private void OnTriggerEnter(Collider other)
    {
        // A goal in the local goal shows the opponent's flag on the goal material, and the other
        // goal shows the local flag.
        if (other.gameObject.tag == "LocalKale" && !isGoal)
        {
            goalMaterial.SetTexture("_BaseColor", opponentFlagMaterial.mainTexture);
            StartCoroutine("GoalActionPlay");
        }
        else if (other.gameObject.tag == "OtherKale" && !isGoal)
        {
            goalMaterial.SetTexture("_BaseColor", localFlagMaterial.mainTexture);
            StartCoroutine("GoalActionPlay");
        }
    }

    private System.Collections.IEnumerator GoalActionPlay()
    {
        isGoal = true;
        // Random.Range with integer bounds excludes the upper one, so only goalSound entries 0 and
        // 1 are played.
        AudioSource.PlayClipAtPoint(goalSound[Random.Range(0, 2)], Vector3.zero, userSession.soundVolume);
        goalAnimator.gameObject.SetActive(true);
        goalAnimator.SetBool("IsOpen", true);
        yield return new WaitForSeconds(1.5f);
        goalAnimator.SetBool("IsOpen", false);
        isGoal = false;
        // After the 1.5 second animation the camera returns to LookAt and the coin is placed at
        // (0, 0.4, 0); isGoal is already cleared, so later triggers count again.
        cameraScript.camState = CameraState.LookAt;
        this.transform.position = new Vector3(0, 0.4f, 0);
    }

    private void Shoot()
    {
        // Drag-back scheme: the gesture must begin on the coin, and the impulse points from the
        // finger back through the coin.
        if (userSession.shoot1 == 1)
        {
            if (Input.touchCount == 1)
            {
                touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began && !coinPicked)
                {
                    ray = Camera.main.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 10f, lmc | lmb))
                    {
                        // A hit not tagged "coin" ends the frame without starting a gesture.
                        if (!rayhit.transform.tag.Equals("coin"))
                        {
                            return;
                        }
                        kickStartPos = transform.position;
                        coinPicked = true;
                        if (userSession.shootDirectionOnOff)
                        {
                            lineRenderer.enabled = true;
                            lineRenderer.SetPosition(0, transform.position);
                            lineRenderer.SetPosition(1, transform.position);
                        }
                        PickFeedBack();
                    }
                }

                if (touch.phase == TouchPhase.Moved && coinPicked)
                {
                    ray = Camera.main.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 25f, lmb | lmc))
                    {
                        if (!rayhit.transform.tag.Equals("coin"))
                        {
                            kickEndPos = rayhit.point;
                            kickEndPos.y = transform.position.y;
                            // diff points from the finger toward the coin's start, opposite the
                            // drag, so pulling back shoots forward.
                            diff = kickStartPos - kickEndPos;
                            // Strength is drag length minus 0.261, scaled by 4 over the camera's
                            // distance and capped at 1.6: a 0.661 drag with the camera 4 units
                            // away gives 0.4, and 2 units away gives 0.8.
                            magnitude = diff.magnitude - 0.261f;
                            magnitude *= 4 / (Camera.main.transform.position - transform.position).magnitude;
                            if (magnitude >= 1.6f)
                            {
                                magnitude = 1.6f;
                            }

                            if (userSession.shootDirectionOnOff)
                            {
                                // Color.Lerp clamps its factor, so the aim line is fully red at
                                // strength 1.4 and above; its length is 1.25 times the strength.
                                lineColor = Color.Lerp(Color.yellow, Color.red, magnitude / 1.4f);
                                lineRenderer.SetColors(lineColor, lineColor);
                                lineRenderer.SetPosition(1, transform.position + diff.normalized * magnitude * 1.25f);
                            }
                        }
                        else
                        {
                            // With the finger back over the coin the aim line collapses to a
                            // point.
                            if (userSession.shootDirectionOnOff)
                            {
                                lineRenderer.SetPosition(1, transform.position);
                            }                                
                        }
                    }
                }

                if (touch.phase == TouchPhase.Ended && coinPicked)
                {
                    ray = Camera.main.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 25f, lmb | lmc))
                    {
                        // Releasing over the coin cancels the shot without an impulse.
                        if (rayhit.transform.tag.Equals("coin"))
                        {
                            coinPicked = false;
                            lineRenderer.enabled = false;
                            return;
                        }
                        coinPicked = false;
                        lineRenderer.enabled = false;
                        diff = diff.normalized;
                        // diff and magnitude still hold the values from the last Moved frame.
                        rigidBody.AddForce(diff * magnitude * forceMultiplier, ForceMode.Impulse);
                    }
                }
            }
        }
        else if (userSession.shoot2 == 1)
        {
            if (Input.touchCount == 1 && !cameraTouch.isOrbit)
            {
                touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began && !coinPicked)
                {
                    ray = Camera.main.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 10f, lmb | lmc))
                    {
                        if (!rayhit.transform.tag.Equals("coin"))
                        {
                            kickStartPos = rayhit.point;
                            kickStartPos.y = transform.position.y;
                            startTime = Time.time;
                            coinPicked = true;
                        }
                    }
                }
                if (touch.phase == TouchPhase.Moved && coinPicked)
                {
                    ray = Camera.main.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 10f, lmb))
                    {
                        pos = rayhit.point;
                        pos.y = transform.position.y;
                        // While the finger stays within 0.1 units of the start point and outside
                        // the coin, the start point and time move with it, so a pause before the
                        // flick doesn't lower the measured speed.
                        if ((pos - kickStartPos).sqrMagnitude < 0.01f)
                        {
                            if (!GetComponent<Collider>().bounds.Contains(pos))
                            {
                                kickStartPos = pos;
                                startTime = Time.time;
                            }
                        }
                        if (GetComponent<Collider>().bounds.Contains(pos))
                        {
                            finishTime = Time.time;
                            float timeInterval = finishTime - startTime;
                            float distance = (pos - kickStartPos).magnitude;
                            // Speed is flat distance over time, capped at 10, and the impulse is
                            // 0.4 times that, so at most 4: a 0.5 unit flick in 0.1 seconds gives
                            // speed 5 and an impulse of 2.
                            float speed = distance / timeInterval;
                            diff = (pos - kickStartPos).normalized;
                            coinPicked = false;
                            if (speed >= 10)
                            {
                                speed = 10;
                            }
                            force = diff * speed * 0.4f;
                            rigidBody.AddForce(force, ForceMode.Impulse);
                            PickFeedBack();
                        }
                    }
                }
                // Lifting the finger ends the gesture whether or not it reached the coin.
                if (touch.phase == TouchPhase.Ended)
                {
                    coinPicked = false;
                }
            }
        }
    }

    public void PickFeedBack()
    {
        // Plays at the world origin, scaled by the session sound volume.
        AudioSource.PlayClipAtPoint(coinPickSound, Vector3.zero, 1 * UserSessionScript.Instance.soundVolume);
    }
}
