/*
 * Runs a two-player, turn-based kicking game: single-touch input launches this object through its
 * Rigidbody, goals and picked coins are scored on the shared DeadMatchController, and the turn
 * passes once the body is at rest or the shot timer runs out. Each unpaused frame, Update calls
 * Shoot (skipped during a goal sequence), samples the squared velocity into coinSpeed and then
 * calls ChangeTurn. ChangeTurn only acts after a shot or a timeout has set turnChanged. The
 * current player is kept in UserSessionScript.whoseTurn, and ActiveCamera and ActiveCameraState
 * read it to pick the camera used for rays and state checks. The countdown runs on Invoke and
 * InvokeRepeating: ShowTimer starts TimerCount, and HideTimer resets the count and cancels every
 * pending invoke on this component.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WoodballManagerT : MonoBehaviour
{
    // Drag random spawn coin manager
    public RandomSpawnCoin spawnCoinManager;

    // Drag OwnedItemsInit to know flag material
    public OwnedItemsInit ownedItems;

    // Drag slider object 
    public Slider slider;

    // Drag camLocal object 
    public Camera camLocal;

    // Drag camOther object 
    public Camera camOther;

    // Force multiplier for how hard should coin kick
    public ObscuredFloat forceMultiplier;

    // Drag goalAnimator object
    public Animator goalAnimator;

    // Drag goalMaterial object
    public Material goalMaterial;

    // Coin speed for detect that if it is possible to kick again or not
    public float coinSpeed;

    // Coin picking sound
    public AudioClip coinPickSound;

    // Goal sound
    public AudioClip[] goalSound;

    // Coin get sound
    public AudioClip coinGetSound;

    // Timer sound
    public AudioClip timerSound;

    // Pause button
    public RectTransform pauseBtn;

    // Drag timer object
    public GameObject timer;

    // Time that how many seconds after turn changes timer should shows
    public int timeToShowTimer;

    // Total shooting time
    public int totalShootTime;

    // Local kale cross
    public GameObject localKaleCross;

    // Other kale cross
    public GameObject otherKaleCross;

    // Change turn UI color
    public Color colorTurn;
    /// <summary>
    /// Applied to the panel and score background of the player who is not on turn, while colorTurn
    /// marks the player who is.
    /// </summary>
    public Color colorNotTurn;

    // Drag local player panel UI object
    public Image localPlayerPanel;
    /// <summary>
    /// Recolored together with localPlayerPanel on every turn change.
    /// </summary>
    public Image localScoreBackground;

    // Drag other player panel UI object
    public Image otherPlayerPanel;
    /// <summary>
    /// Recolored together with otherPlayerPanel on every turn change.
    /// </summary>
    public Image otherScoreBackground;

    // Drag CameraTouch object
    public CameraTouch cameraTouch;

    // Initiate important variables
    UserSessionScript userSession;
    /// <summary>
    /// Shot data kept between touch phases; in shoot type 1, diff is set while the finger moves and
    /// read, normalized, when the touch ends.
    /// </summary>
    Vector3 force, pos, diff;
    /// <summary>
    /// Set 0.03 s after a shot by WaitAndSet, or at once by a timer timeout; ChangeTurn swaps
    /// players only while it is true and then clears it, so one shot gives one turn change.
    /// </summary>
    bool turnChanged = false;
    /// <summary>
    /// Overwritten on every Shoot call from UserSessionScript.Instance.shoot1, so the initial value
    /// only matters before the first frame.
    /// </summary>
    bool shoot1 = true;
    Vector3 kickStartPos;
    Vector3 kickEndPos;
    /// <summary>
    /// True while a drag or swipe is in progress; it gates the Moved and Ended handling and blocks
    /// starting a new one.
    /// </summary>
    bool coinPicked = false;
    bool shoot2;
    /// <summary>
    /// Layer masks for layers 8 and 9. Most raycasts use both, but the Moved phase of shoot type 2
    /// hits only layer 9.
    /// </summary>
    LayerMask lmc = 1 << 8;
    LayerMask lmb = 1 << 9;
    Ray ray;
    RaycastHit rayhit;
    Touch touch;
    /// <summary>
    /// Shot strength in shoot type 1, clamped to 1.6 and mirrored on the slider.
    /// </summary>
    float magnitude;
    /// <summary>
    /// startTime and finishTime time the swipe in shoot type 2 to get its speed.
    /// </summary>
    float startTime;
    float finishTime;
    /// <summary>
    /// Parent RectTransform of the local player panel, re-anchored and rotated on turn changes in
    /// two-camera mode.
    /// </summary>
    RectTransform rectTrans;
    DeadMatchController deadMatchController;
    DeadMatchLocalCameraT localCameraScript;
    DeadMatchOtherCameraT otherCameraScript;
    Transform localKale;
    Transform otherKale;
    Text timerText;
    /// <summary>
    /// Seconds shown on the countdown. It starts at totalShootTime - timeToShowTimer because the
    /// timer only appears timeToShowTimer seconds into a turn; for example, 15 and 5 show 10.
    /// </summary>
    int timeRemaningToShoot;
    /// <summary>
    /// Blocks coin triggers for 0.2 s after a pickup, until CoinPickPlay clears it.
    /// </summary>
    bool randomCoinPicked = false;
    /// <summary>
    /// True during the 2-second goal sequence; it stops Shoot and ignores further goal triggers.
    /// </summary>
    bool isGoal = false;
    Rigidbody rigidBody;
    LineRenderer lineRenderer;
    Color lineColor;

    /// <summary>
    /// Needs GameObjects tagged LocalKale and OtherKale in the scene; without them,
    /// FindGameObjectWithTag returns null and reading .transform throws.
    /// </summary>
    private void Awake()
    {
        timeRemaningToShoot = (totalShootTime - timeToShowTimer);
        timerText = timer.GetComponentInChildren<Text>();
        timer.SetActive(false);
        // Schedules the first countdown timeToShowTimer seconds in; a shot made before then
        // cancels it through HideTimer's CancelInvoke.
        Invoke(nameof(ShowTimer), timeToShowTimer);
        rectTrans = localPlayerPanel.transform.parent.GetComponent<RectTransform>();
        slider.gameObject.SetActive(false);
        localKale = GameObject.FindGameObjectWithTag("LocalKale").transform;
        otherKale = GameObject.FindGameObjectWithTag("OtherKale").transform;
        localCameraScript = camLocal.GetComponent<DeadMatchLocalCameraT>();
        otherCameraScript = camOther.GetComponent<DeadMatchOtherCameraT>();
        deadMatchController = DeadMatchController.Instance;
        userSession = UserSessionScript.Instance;
        // The local player always takes the first turn, which matches the panel colors set below.
        userSession.whoseTurn = WhoseTurn.localPlayer;
        rigidBody = GetComponent<Rigidbody>();
        lineRenderer = GetComponentInChildren<LineRenderer>();
        localScoreBackground.color = localPlayerPanel.color = colorTurn;
        otherScoreBackground.color = otherPlayerPanel.color = colorNotTurn;
        deadMatchController.IsSptPanel = false;
    }

    private void Update()
    {
        // While paused, no input is read, no speed is sampled and the turn cannot change.
        if (deadMatchController.GamePaused == false)
        {
            if (isGoal == false)
            {
                Shoot();
            }

            // Squared speed, so the 0.01 threshold in ChangeTurn means a speed below 0.1, and a
            // new shot needs coinSpeed to be exactly 0.
            coinSpeed = rigidBody.velocity.sqrMagnitude;

            ChangeTurn();

            // Shows the cross of the player on turn while the active camera is in LookAt;
            // ChangeTurn hides the other player's cross.
            if (ActiveCameraState() == CameraState.LookAt)
            {
                if (userSession.whoseTurn == WhoseTurn.localPlayer)
                {
                    localKaleCross.SetActive(true);

                }
                else
                {
                    otherKaleCross.SetActive(true);
                }
            }
        }

    }

    // Detects every trigger
    private void OnTriggerEnter(Collider other)
    {
        // A body entering LocalKale scores for the other player, and entering OtherKale scores for
        // the local player. The finish checks use ==, so MatchFinishes is sent only on the step
        // that reaches finishScore exactly.
        if (other.gameObject.tag == "LocalKale" && isGoal == false)
        {
            // The goal material takes the flag texture of the side that scored.
            goalMaterial.SetTexture("_BaseColor", ownedItems.opponentFlagMaterial.mainTexture);

            deadMatchController.otherScore++;
            deadMatchController.otherPlayerScore.text = deadMatchController.otherScore.ToString();
            if (deadMatchController.otherScore == deadMatchController.finishScore)
            {
                deadMatchController.SendMessage("MatchFinishes", false);
            }

            StartCoroutine(nameof(GoalActionPlay));
        }
        else if (other.gameObject.tag == "OtherKale" && isGoal == false)
        {
            goalMaterial.SetTexture("_BaseColor", ownedItems.localFlagMaterial.mainTexture);
            deadMatchController.localScore++;
            deadMatchController.localPlayerScore.text = deadMatchController.localScore.ToString();
            if (deadMatchController.localScore == deadMatchController.finishScore)
            {
                deadMatchController.SendMessage("MatchFinishes", true);
            }
            StartCoroutine(nameof(GoalActionPlay));
        }
        else if (other.gameObject.tag == "GoldCoin" && randomCoinPicked == false)
        {
            // The coin is destroyed before it is credited. The value goes to the player whose turn
            // it is, not to a side of the field.
            Destroy(other.gameObject);

            if (userSession.whoseTurn == WhoseTurn.localPlayer)
            {
                // totalLocalCoin is only added to, so it keeps counting coins that
                // CoinToScoreCalculate later turns into points.
                deadMatchController.totalLocalCoin += ProjectConsts.goldCoin;
                deadMatchController.localCoin += ProjectConsts.goldCoin;
                deadMatchController.localCoinText.GetComponent<Animation>().Play();
                deadMatchController.localCoinText.text = deadMatchController.localCoin.ToString();
                // The conversion can raise the score, so the finish check has to come after it.
                CoinToScoreCalculate(ref deadMatchController.localCoin, ref deadMatchController.localScore, ref deadMatchController.localCoinText ,ref deadMatchController.localPlayerScore);
                if (deadMatchController.localScore == deadMatchController.finishScore)
                {
                    deadMatchController.SendMessage("MatchFinishes", true);
                }
            }
            else
            {
                deadMatchController.otherCoin += ProjectConsts.goldCoin;
                deadMatchController.otherCoinText.GetComponent<Animation>().Play();
                deadMatchController.otherCoinText.text = deadMatchController.otherCoin.ToString();
                CoinToScoreCalculate(ref deadMatchController.otherCoin, ref deadMatchController.otherScore, ref deadMatchController.otherCoinText ,ref deadMatchController.otherPlayerScore);
                if (deadMatchController.otherScore == deadMatchController.finishScore)
                {
                    deadMatchController.SendMessage("MatchFinishes", false);
                }
            }

            // Starts the 0.2 s pickup lockout and has spawnCoinManager destroy its coin.
            StartCoroutine(nameof(CoinPickPlay));
        }
        else if (other.gameObject.tag == "SilverCoin" && randomCoinPicked == false)
        {
            Destroy(other.gameObject);

            if (userSession.whoseTurn == WhoseTurn.localPlayer)
            {
                deadMatchController.totalLocalCoin += ProjectConsts.silverCoin;
                deadMatchController.localCoin += ProjectConsts.silverCoin;
                deadMatchController.localCoinText.GetComponent<Animation>().Play();
                deadMatchController.localCoinText.text = deadMatchController.localCoin.ToString();
                CoinToScoreCalculate(ref deadMatchController.localCoin, ref deadMatchController.localScore, ref deadMatchController.localCoinText ,ref deadMatchController.localPlayerScore);
                if (deadMatchController.localScore == deadMatchController.finishScore)
                {
                    deadMatchController.SendMessage("MatchFinishes", true);
                }
            }
            else
            {
                deadMatchController.otherCoin += ProjectConsts.silverCoin;
                deadMatchController.otherCoinText.GetComponent<Animation>().Play();
                deadMatchController.otherCoinText.text = deadMatchController.otherCoin.ToString();
                CoinToScoreCalculate(ref deadMatchController.otherCoin, ref deadMatchController.otherScore, ref deadMatchController.otherCoinText ,ref deadMatchController.otherPlayerScore);
                if (deadMatchController.otherScore == deadMatchController.finishScore)
                {
                    deadMatchController.SendMessage("MatchFinishes", false);
                }
            }

            StartCoroutine(nameof(CoinPickPlay));
        }
    }

    // Goal action play
    IEnumerator GoalActionPlay()
    {
        isGoal = true;

        // Random.Range with int arguments excludes the upper bound, so only index 0 or 1 is picked
        // and goalSound needs at least two clips.
        AudioSource.PlayClipAtPoint(goalSound[Random.Range(0, 2)], Vector3.zero, UserSessionScript.Instance.soundVolume);

        goalAnimator.gameObject.SetActive(true);
        goalAnimator.SetBool("IsOpen", true);
        // The goal panel stays open for 2 seconds, and Shoot stays disabled for that time through
        // isGoal.
        yield return new WaitForSeconds(2f);
        goalAnimator.SetBool("IsOpen", false);

        isGoal = false;

        // Cameras return to LookAt after the goal, and the kicked object is placed back at (0,
        // 0.4, 0).
        localCameraScript.camState = CameraState.LookAt;

        if (deadMatchController.oneCamera == false)
        {
            otherCameraScript.camState = CameraState.LookAt;
        }

        transform.position = new Vector3(0, 0.4f, 0);
    }

    // Coin picked action play
    IEnumerator CoinPickPlay()
    {
        randomCoinPicked = true;

        spawnCoinManager.DestroyCoin();

        AudioSource.PlayClipAtPoint(coinGetSound, Vector3.zero, UserSessionScript.Instance.soundVolume);

        yield return new WaitForSeconds(0.2f);
        randomCoinPicked = false;
    }

    // Calculate coin to score
    private void CoinToScoreCalculate(ref ObscuredInt coin, ref ObscuredInt score, ref Text coinText ,ref Text scoreText)
    {
        int coinToScoreOne = (int)coin / 3;
        if (coinToScoreOne != 0)
        {
            score += coinToScoreOne;
            scoreText.text = score.ToString();
            coin = coin % 3;
            coinText.text = coin.ToString();
        }
    }

    // Shoot the coins
    private void Shoot()
    {
        // Select shoot type
        if (UserSessionScript.Instance.shoot1 == 1)
        {
            // The shot mode is re-read every frame, so changing UserSessionScript.Instance.shoot1
            // takes effect mid-game.
            shoot1 = true;
            shoot2 = false;
        }
        else
        {
            shoot2 = true;
            shoot1 = false;
        }

        // Shoot type 1, touch move for shoot mode
        if (shoot1 == true)
        {
            if (Input.touchCount == 1)
            {
                touch = Input.GetTouch(0);

                // Shoot type 1 drag: it must start on the object tagged "coin", with no drag
                // active and the body fully at rest.
                if (touch.phase == TouchPhase.Began && coinPicked == false && coinSpeed == 0)
                {
                    ray = ActiveCamera().ScreenPointToRay(touch.position);

                    if (Physics.Raycast(ray, out rayhit, 10f, (lmc | lmb)))
                    {
                        // A hit on anything other than the coin ignores the touch.
                        if (rayhit.transform.tag.Equals("coin") == false)
                        {
                            return;
                        }

                        // The drag is measured from the body's position, so the pull vector is
                        // independent of where on the coin the finger landed.
                        kickStartPos = transform.position;
                        coinPicked = true;
                        slider.gameObject.SetActive(true);
                        if (userSession.shootDirectionOnOff == true)
                        {

                            lineRenderer.enabled = true;
                            lineRenderer.SetPosition(0, transform.position);
                            lineRenderer.SetPosition(1, transform.position);
                        }
                        // The direction line starts collapsed at the body and grows as the finger
                        // moves.
                        PickFeedBack();
                    }

                }

                if (touch.phase == TouchPhase.Moved && coinPicked == true)
                {
                    ray = ActiveCamera().ScreenPointToRay(touch.position);

                    if (Physics.Raycast(ray, out rayhit, 25, (lmb | lmc)))
                    {
                        // Moving back over the coin zeroes the slider and collapses the line.
                        if (rayhit.transform.tag.Equals("coin") == true)
                        {
                            slider.value = 0;
                            if (userSession.shootDirectionOnOff == true)
                            {
                                lineRenderer.SetPosition(1, transform.position);
                            }
                            return;
                        }

                        // The finger point is flattened to the body's height; diff = start - end,
                        // so the shot goes opposite to the pull.
                        kickEndPos = rayhit.point;
                        kickEndPos.y = transform.position.y;
                        diff = kickStartPos - kickEndPos;
                        // 0.261 is subtracted from the pull length, and the result is scaled by 4
                        // over the camera distance so a given screen drag gives a similar strength
                        // at any zoom. For example, a 1.261 pull with the camera 8 units away
                        // gives 1.0 × 0.5 = 0.5.
                        magnitude = diff.magnitude - 0.261f;
                        magnitude *= 4 / (ActiveCamera().transform.position - transform.position).magnitude;

                        if (magnitude >= 1.6f)
                        {
                            magnitude = 1.6f;
                        }

                        slider.value = magnitude;

                        if (userSession.shootDirectionOnOff == true)
                        {
                            // Color.Lerp clamps t, so the line is fully red from a magnitude of
                            // 1.4 up to the 1.6 cap. The line's length is magnitude × 1.25 along
                            // the shot direction.
                            lineColor = Color.Lerp(Color.green, Color.red, magnitude / 1.4f);
                            lineRenderer.SetColors(lineColor, lineColor);
                            lineRenderer.SetPosition(1, transform.position + diff.normalized * magnitude * 1.25f);
                        }
                    }

                }

                if (touch.phase == TouchPhase.Ended && coinPicked == true)
                {
                    ray = ActiveCamera().ScreenPointToRay(touch.position);

                    if (Physics.Raycast(ray, out rayhit, 25f, (lmb | lmc)))
                    {
                        // Releasing over the coin cancels the shot without applying force.
                        if (rayhit.transform.tag.Equals("coin") == true)
                        {
                            coinPicked = false;
                            lineRenderer.enabled = false;
                            slider.gameObject.SetActive(false);
                            return;
                        }

                        coinPicked = false;

                        lineRenderer.enabled = false;
                        slider.gameObject.SetActive(false);

                        slider.value = 0;
                        diff = diff.normalized;
                        // Applies an impulse along the last pull direction, scaled by magnitude
                        // and forceMultiplier. It then stops the countdown and arms the turn
                        // change.
                        rigidBody.AddForce(diff * magnitude * forceMultiplier, ForceMode.Impulse);
                        HideTimer();
                        StartCoroutine(nameof(WaitAndSet));
                    }
                }
            }
        }

        // Shoot type 2, click the coin and slide to shoot
        else if (shoot2 == true)
        {
            // Сompare if UI is not touched but we touch the screen.
            if (Input.touchCount == 1 && cameraTouch.isOrbit == false)
            {
                touch = Input.GetTouch(0);

                // Shoot type 2 swipe: it starts on a hit that is not the coin, while the body is
                // at rest. That point, flattened to the body's height, and the time become the
                // swipe origin.
                if (touch.phase == TouchPhase.Began && coinPicked == false && coinSpeed == 0)
                {
                    ray = ActiveCamera().ScreenPointToRay(touch.position);

                    if (Physics.Raycast(ray, out rayhit, 10f, (lmb | lmc)))
                    {
                        if (rayhit.transform.tag.Equals("coin") == false)
                        {
                            kickStartPos = rayhit.point;
                            kickStartPos.y = transform.position.y;
                            startTime = Time.time;

                            coinPicked = true;
                        }
                    }
                }

                if (touch.phase == TouchPhase.Moved && coinPicked == true)
                {
                    ray = ActiveCamera().ScreenPointToRay(touch.position);

                    // Only layer 9 is hit here, so the tracked point ignores layer 8 colliders.
                    if (Physics.Raycast(ray, out rayhit, 10f, lmb))
                    {
                        pos = rayhit.point;
                        pos.y = transform.position.y;

                        // If first touch is less than specified value and user slides far from coin, take specified value.
                        if ((pos - kickStartPos).sqrMagnitude < 0.01f)
                        {
                            if (GetComponent<Collider>().bounds.Contains(pos) == false)
                            {
                                kickStartPos = pos;
                                startTime = Time.time;
                            }
                        }

                        // The swipe fires when the tracked point enters the body's collider
                        // bounds. Speed is distance over elapsed time, and the direction runs from
                        // origin to contact.
                        if (GetComponent<Collider>().bounds.Contains(pos) == true)
                        {
                            finishTime = Time.time;

                            float timeInterval = finishTime - startTime;
                            float distance = (pos - kickStartPos).magnitude;
                            float speed = distance / timeInterval;
                            diff = (pos - kickStartPos).normalized;

                            // The swipe ends here even if no force is applied below, so a swipe
                            // made outside LookAt is lost.
                            coinPicked = false;

                            // Restrict coins max velocity for help make all devices equal
                            if (speed >= 10)
                            {
                                speed = 10;
                            }

                            // If camState is lookAt then force apply
                            if (ActiveCameraState() == CameraState.LookAt)
                            {
                                // With speed capped at 10, the impulse magnitude is at most 4. For
                                // example, 0.5 units in 0.1 s gives speed 5 and an impulse of 2.
                                force = diff * speed * 0.4f;

                                rigidBody.AddForce(force, ForceMode.Impulse);
                                PickFeedBack();
                                HideTimer();

                                StartCoroutine(nameof(WaitAndSet));
                            }
                        }
                    }
                }

                // Lifting the finger always ends a pending swipe.
                if (touch.phase == TouchPhase.Ended)
                {
                    coinPicked = false;
                }
            }
        }
    }

    // Pick up sound play
    public void PickFeedBack()
    {
        // Played when a type 1 drag starts on the coin and when a type 2 swipe fires.
        AudioSource.PlayClipAtPoint(coinPickSound, Vector3.zero, 1f * UserSessionScript.Instance.soundVolume);
    }

    // Changes turn and rotates camera
    public void ChangeTurn()
    {
        // Runs only once a shot or timeout has set turnChanged and the body has slowed below a
        // speed of 0.1. Until then it returns every frame.
        if (coinSpeed < 0.01f && turnChanged == true)
        {
            // For oneCamera mode, change camera target to other player
            if (deadMatchController.oneCamera == true)
            {
                // In one-camera mode, the next player is chosen from the camera's targetKale, not
                // from whoseTurn. When the camera targets localKale, it switches to otherKale and
                // the local player is set on turn.
                if (localCameraScript.targetKale == localKale)
                {
                    localCameraScript.targetKale = otherKale;
                    localScoreBackground.color = localPlayerPanel.color = colorTurn;
                    otherScoreBackground.color = otherPlayerPanel.color = colorNotTurn;
                    userSession.whoseTurn = WhoseTurn.localPlayer;
                    otherKaleCross.SetActive(false);
                }
                else
                {
                    localCameraScript.targetKale = localKale;
                    localScoreBackground.color = localPlayerPanel.color = colorNotTurn;
                    otherScoreBackground.color = otherPlayerPanel.color = colorTurn;
                    userSession.whoseTurn = WhoseTurn.otherPlayer;
                    localKaleCross.SetActive(false);
                }

                localCameraScript.camState = CameraState.LookAt;
            }

            // Change camera for localCamera and otherCamera mode, camera not change position its just turns by itself to other side
            else
            {
                // In two-camera mode, whoseTurn flips. The panel row is anchored to the top edge
                // or the bottom edge, the pause button moves to the opposite corner, and the HUD
                // elements are rotated 180 degrees about X or reset to 0.
                if (userSession.whoseTurn == WhoseTurn.localPlayer)
                {
                    userSession.whoseTurn = WhoseTurn.otherPlayer;
                    localScoreBackground.color = localPlayerPanel.color = colorNotTurn;
                    otherScoreBackground.color = otherPlayerPanel.color = colorTurn;

                    rectTrans.anchorMin = new Vector2(0, 1);
                    rectTrans.anchorMax = new Vector2(1, 1);

                    pauseBtn.anchorMax = pauseBtn.anchorMin = pauseBtn.pivot = new Vector2(0, 0);
                    pauseBtn.anchoredPosition = new Vector2(6, 6);

                    timer.transform.eulerAngles = 
                        slider.transform.eulerAngles = 
                        deadMatchController.otherCoinText.rectTransform.eulerAngles = 
                        deadMatchController.localCoinText.rectTransform.eulerAngles = 
                        deadMatchController.otherPlayerScore.rectTransform.eulerAngles = 
                        deadMatchController.localPlayerScore.rectTransform.eulerAngles = 
                        rectTrans.eulerAngles = new Vector3(180, 0, 0);

                    deadMatchController.localCoinText.alignment = deadMatchController.otherCoinText.alignment = TextAnchor.LowerRight;
                    localKaleCross.SetActive(false);
                }
                else
                {
                    userSession.whoseTurn = WhoseTurn.localPlayer;
                    localScoreBackground.color = localPlayerPanel.color = colorTurn;
                    otherScoreBackground.color = otherPlayerPanel.color = colorNotTurn;

                    rectTrans.anchorMin = new Vector2(0, 0);
                    rectTrans.anchorMax = new Vector2(1, 0);

                    pauseBtn.anchorMax = pauseBtn.anchorMin = pauseBtn.pivot = new Vector2(1, 1);
                    pauseBtn.anchoredPosition = new Vector2(-6, -6);

                    rectTrans.eulerAngles = new Vector3(0, 0, 0);                    
                    timer.transform.eulerAngles = 
                        slider.transform.eulerAngles = 
                        deadMatchController.otherCoinText.rectTransform.eulerAngles = 
                        deadMatchController.localCoinText.rectTransform.eulerAngles = 
                        deadMatchController.otherPlayerScore.rectTransform.eulerAngles = 
                        deadMatchController.localPlayerScore.rectTransform.eulerAngles = 
                        rectTrans.eulerAngles = new Vector3(0, 0, 0);

                    deadMatchController.localCoinText.alignment = deadMatchController.otherCoinText.alignment = TextAnchor.LowerLeft;
                    otherKaleCross.SetActive(false);
                }

                // Both cameras return to LookAt so the next player can shoot, since shoot type 2
                // needs that state.
                localCameraScript.camState = CameraState.LookAt;
                otherCameraScript.camState = CameraState.LookAt;
            }

            // Clears the drag state and slider, schedules the next countdown timeToShowTimer
            // seconds later, and clears turnChanged so the switch happens once.
            slider.gameObject.SetActive(false);
            slider.value = 0;
            coinPicked = false;
            Invoke(nameof(ShowTimer), timeToShowTimer);
            turnChanged = false;
        }
    }

    // Show Timer
    public void ShowTimer()
    {
        // The first value appears at once, and TimerCount then ticks every second starting one
        // second later.
        timerText.text = timeRemaningToShoot.ToString();
        timer.SetActive(true);


        AudioSource.PlayClipAtPoint(timerSound, Vector3.zero, 0.7f * UserSessionScript.Instance.soundVolume);

        InvokeRepeating(nameof(TimerCount), 1, 1);
    }

    // Hide Timer
    public void HideTimer()
    {
        // Resets the count for the next turn. CancelInvoke without arguments stops every invoke on
        // this component, both a pending ShowTimer and a running TimerCount.
        timeRemaningToShoot = (totalShootTime - timeToShowTimer);
        timer.SetActive(false);
        CancelInvoke();
    }

    // Timer count calculator
    public void TimerCount()
    {
        // Timeout comes one tick after 0 is shown. Starting from 10, it displays 9 through 0 and
        // forces the turn change at -1, 11 seconds after the timer appeared.
        timeRemaningToShoot--;

        timerText.text = timeRemaningToShoot.ToString();

        if (timeRemaningToShoot < 0)
        {
            turnChanged = true;
            HideTimer();
            lineRenderer.enabled = false;
            // Called directly, but it still needs coinSpeed below 0.01; if the body is moving,
            // Update's later call makes the switch.
            ChangeTurn();
            return;
        }

        AudioSource.PlayClipAtPoint(timerSound, Vector3.zero, 0.7f * UserSessionScript.Instance.soundVolume);
    }

    // Use as a delay
    IEnumerator WaitAndSet()
    {
        // The delay lets the impulse take effect in physics before ChangeTurn sees the flag. Set
        // at once, coinSpeed could still read below 0.01 and the turn would pass straight away.
        yield return new WaitForSeconds(0.03f);
        turnChanged = true;
    }

    // Make all scripts that should communicate with active camera work, just returns active camera
    public Camera ActiveCamera()
    {
        // One-camera mode always uses camLocal; otherwise the camera follows whoseTurn.
        if (deadMatchController.oneCamera == true)
        {
            return camLocal;
        }
        else
        {
            if (userSession.whoseTurn == WhoseTurn.localPlayer)
            {
                return camLocal;
            }
            else
            {
                return camOther;
            }
        }

    }

    // Make all scripts that should communicate with active state, just returns active state
    public CameraState ActiveCameraState()
    {
        // Uses the same camera choice as ActiveCamera, so rays and state checks always refer to
        // the same camera.
        if (deadMatchController.oneCamera == true)
        {
            return localCameraScript.camState;
        }

        if (userSession.whoseTurn == WhoseTurn.localPlayer)
        {
            return localCameraScript.camState;
        }

        return otherCameraScript.camState;
    }
}
