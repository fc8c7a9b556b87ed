/*
 * Runs one side of a turn-based online flick game. On load it uses the participant order to decide
 * which goal is local and who moves first, applies the flag textures, and passes one set of goal
 * nails to the network manager. Each frame, Update does one of two things. On the local turn it
 * reads touches in Shoot, which pushes this rigidbody with an impulse and sends the same force to
 * the peer. On the opponent's turn it replays the received kick and then snaps the object to the
 * received final position. The isYourTurn, isShootDone and coinSpeed fields decide when a shot has
 * ended and ChangeTurn should flip sides. Invoke-based timers count down the local shot time and
 * watch for a silent peer during the other turn.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerWoodBallManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the Instance getter only searches the scene if Awake has not run yet.
    /// </summary>
    private static MultiplayerWoodBallManager instance;

    private UserSessionScript userSession;
    private OnlineMultiplayerController onlineMultiplayerController;
    public RandomSpawnCoin spawnCoinManager;
    public Slider slider;

    private Vector3 force;
    private Vector3 diff;
    private Vector3 kickStartPos;
    private Ray ray;
    private RaycastHit rayhit;
    private float magnitude;
    public Camera localCamera, opponentCamera;
    public Transform goalA, goalB;

    public Material materialA;
    public Image localFlagImage;
    public Image opponentFlagImage;
    public Image localVsFlag, opponentVsFlag;
    public Material materialB;
    /// <summary>
    /// Scales the impulse in the drag-back shooting mode only; the swipe mode uses a fixed 0.4
    /// factor instead.
    /// </summary>
    public ObscuredFloat forceMultiplier;
    [HideInInspector]
    public bool isGoal, isYourTurn;

    public Animator goalAnimator;
    public Material goalMaterial;
    public float coinSpeed;
    public AudioClip coinPickSound, coinGetSound, timerSound;
    public AudioClip[] goalSound;


    /// <summary>
    /// Shoot overwrites both flags on every call from userSession.shoot1, so these starting values
    /// matter only before the first call.
    /// </summary>
    private bool shoot1 = true, shoot2;
    private Touch touch;
    /// <summary>
    /// Used only by the swipe mode; their difference is the time that divides the swipe distance to
    /// give a speed.
    /// </summary>
    private float startTime, finishTime;

    public GameObject switchCamBtn;
    private Animation switchCamAnimation;

    /// <summary>
    /// coinPicked is true while a drag or swipe is in progress. randomCoinPicked blocks a second
    /// coin pickup for 0.2 s. isShootDone turns on 0.03 s after a kick. isRed marks the player who
    /// owns goal A and moves first.
    /// </summary>
    private bool switchCam, randomCoinPicked, coinPicked, isShootDone, isRed;
    private Rigidbody rigidBody;

    public Color colorTurn, colorNotTurn;
    public Image localPlayerPanel, localScoreBackground, otherPlayerPanel, otherScoreBackground;
    private LineRenderer lineRenderer;

    //Timer
    public GameObject timer;
    /// <summary>
    /// All values are in seconds. For example, with totalShootTime 15 and timeToShowTimer 5, the
    /// countdown appears 5 s into the turn showing 10. timerForConnection is how many one-second
    /// ticks of the opponent's turn pass before the match is treated as disconnected.
    /// </summary>
    public int timeToShowTimer, totalShootTime, timerForConnection;
    private int timeRemaningToShoot, connectionTimer;
    private Text timerText;

    private OnlineMultiplayerCamera cameraScript;

    /// <summary>
    /// Both arrays are sorted by name so that index i names the same nail on both devices; the
    /// nailsPos pairing in Update relies on this.
    /// </summary>
    private GameObject[] localKaleNails, opponentKaleNails;
    [HideInInspector]
    public Transform localKale, otherKale;

    //Player informations
    [HideInInspector]
    public GameObject crossSign;
    [HideInInspector]
    public Material opponentFlagMaterial, opponentCrossMaterial;
    private Color lineColor;
    public GameObject lokalCrossSign, otherCrossSign;
    private GooglePlayGames.BasicApi.Multiplayer.Participant myself;
    public GameObject opponentTurnImage;

    public CameraTouch cameraTouch;
    public Transform directionalLight;

    /// <summary>
    /// Falls back to FindObjectOfType only while the cached field is null.
    /// </summary>
    public static MultiplayerWoodBallManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<MultiplayerWoodBallManager>();
            }
            return instance;
        }
    }

    void Awake() {
        instance = this;
        switchCamAnimation = switchCamBtn.GetComponent<Animation>();
        rigidBody = GetComponent<Rigidbody>();
        lineRenderer = GetComponentInChildren<LineRenderer>();
        // Both sets are looked up here before the owner branch below decides which set gets sent.
        localKaleNails = FindObsWithTag("localKaleNail");
        opponentKaleNails = FindObsWithTag("opponentKaleNail");
        connectionTimer = timerForConnection;
        // The countdown starts from the shot time left after the delay before the timer is shown.
        timeRemaningToShoot = totalShootTime - timeToShowTimer;
        timerText = timer.GetComponentInChildren<Text>();
        timer.SetActive(false);
        cameraScript = localCamera.GetComponent<OnlineMultiplayerCamera>();
        onlineMultiplayerController = OnlineMultiplayerController.Instance;
        userSession = UserSessionScript.Instance;
        slider.gameObject.SetActive(false);

        // With no saved flag choice, the texture name falls back to "WBR" for both the material
        // texture and the "-FLAG" sprite.
        string textureName = ObscuredPrefs.GetString("CurrentFlagTexture");
        if (string.IsNullOrEmpty(textureName)) {
            textureName = "WBR";
        }
        Texture flagTexture = Resources.Load<Texture>("FlagTextures/" + textureName);

        Sprite sprite = Resources.Load<Sprite>("FlagTextures/" + textureName + "-FLAG");
        localFlagImage.sprite = sprite;
        localVsFlag.sprite = sprite;

        AdManager.Instance.HideBanner();
        MultiplayerManager mPManager = MultiplayerManager.Instance;
        myself = mPManager.myself;

        //1. Rakip ile önden eşleşen A kalesini kurar var ise ilk nail position'larını rakibe gönderir.
        //2. GetParticipants ile bize gönderdiginde 0. index te kale A ya sahip olan kişi yer aliyor. ilk gelen 0 index te diye varsayarsak;
        //çünkü 0. index te kimin olduğuna dair kesin bilgi yok
        //3. Kale A dan önce eşleşen ve ilk gelen 0 index e sahip kişi ise Kalesini kurar sonra 0.index deki 1.index dekinden önce geldigini varsayarak
        //opponentKaleNailsteki nail positionları alır.

        if (myself.ParticipantId == mPManager.players[0].ParticipantId) {
            // Whoever sits at index 0 of players takes goal A and sends the localKaleNail set; the
            // other player sends the opponentKaleNail set. Update writes the received positions
            // into the set the receiver did not send. After the exchange, both devices hold the
            // first player's localKaleNail positions and the second player's opponentKaleNail
            // positions.
            mPManager.SendNailsPositions(localKaleNails);

            isYourTurn = true;
            // The camera aims at the goal this player shoots at.
            cameraScript.targetKale = goalB;

            // OnTriggerEnter reads these tags to decide who scores, so the tags must be swapped
            // together with localKale and otherKale.
            goalA.tag = "LocalKale";
            goalB.tag = "OtherKale";

            localKale = goalA;
            otherKale = goalB;

            // The local flag goes on the material of the player's own goal; the other material
            // becomes opponentFlagMaterial.
            materialA.SetTexture("_MainTex", flagTexture);

            opponentFlagMaterial = materialB;
            // crossSign is the local player's marker and Update shows or hides it by turn. The
            // other marker's material receives the opponent flag.
            crossSign = lokalCrossSign;
            opponentCrossMaterial = otherCrossSign.GetComponent<Renderer>().material;
            otherCrossSign.SetActive(false);
            switchCamBtn.SetActive(false);

            isRed = true;

        } else {
            mPManager.SendNailsPositions(opponentKaleNails);

            isYourTurn = false;
            cameraScript.targetKale = goalA;

            goalA.tag = "OtherKale";
            goalB.tag = "LocalKale";

            localKale = goalB;
            otherKale = goalA;

            materialB.SetTexture("_MainTex", flagTexture);

            opponentFlagMaterial = materialA;
            crossSign = otherCrossSign;
            opponentCrossMaterial = lokalCrossSign.GetComponent<Renderer>().material;
            lokalCrossSign.SetActive(false);
            switchCamBtn.SetActive(true);
            // For the second player, the light is turned half a turn about the vertical axis
            // through its own position.
            directionalLight.RotateAround(directionalLight.position, Vector3.up, 180);

            isRed = false;

        }
        crossSign.GetComponent<Renderer>().material.SetTexture("_MainTex", flagTexture);
        // The opponent's flag is applied only when currentFlag is set; otherwise the opponent
        // materials and images keep what they already had.
        if (!string.IsNullOrEmpty(mPManager.currentFlag)) {

            flagTexture = Resources.Load<Texture>("FlagTextures/" + mPManager.currentFlag);
            opponentFlagMaterial.SetTexture("_MainTex", flagTexture);
            opponentCrossMaterial.SetTexture("_MainTex", flagTexture);

            sprite = Resources.Load<Sprite>("FlagTextures/" + mPManager.currentFlag + "-FLAG");
            opponentFlagImage.sprite = sprite;
            opponentVsFlag.sprite = sprite;
        }

        opponentCamera.enabled = false;
        if (isYourTurn) {
            localPlayerPanel.color = localScoreBackground.color = colorTurn;
            otherPlayerPanel.color = otherScoreBackground.color = colorNotTurn;
            Invoke("ShowTimer", timeToShowTimer);
        } else {
            // Overrides the target set in the branch above, so the waiting player's camera watches
            // its own goal.
            cameraScript.targetKale = localKale;

            localPlayerPanel.color = localScoreBackground.color = colorNotTurn;
            otherPlayerPanel.color = otherScoreBackground.color = colorTurn;

            // The second player freezes time until the nails arrive; Update restores timeScale to
            // 1 when nailsPosReceived is set. Invoke timing follows scaled time, so the connection
            // countdown starts ticking only after that.
            InvokeRepeating("CheckConnectionProblem", 1f, 1f);
            Time.timeScale = 0;
            onlineMultiplayerController.GamePaused = true;
        }
    }

    /// <summary>
    /// Sorting by name makes the order independent of the order in which FindGameObjectsWithTag
    /// returns objects.
    /// </summary>
    GameObject[] FindObsWithTag(string tag) {
        GameObject[] go = GameObject.FindGameObjectsWithTag(tag);
        System.Array.Sort(go, CompareObNames);
        return go;
    }

    private int CompareObNames(GameObject x, GameObject y) {
        return x.name.CompareTo(y.name);
    }

    void Update() {
        if (MultiplayerManager.Instance != null) {
            MultiplayerManager mPManager = MultiplayerManager.Instance;
            // The flag is cleared right away, so the positions are applied once. nailsPos is a
            // flat list of x,z pairs: nail 2 reads nailsPos[4] as x and nailsPos[5] as z. The loop
            // indexes both arrays up to localKaleNails.Length, so the two sets must be the same
            // length.
            if (mPManager.nailsPosReceived) {
                Time.timeScale = 1;
                onlineMultiplayerController.GamePaused = false;
                mPManager.nailsPosReceived = false;
                for (int i = 0; i < localKaleNails.Length; i++) {
                    if (isRed) {
                        // The height comes from the matching nail of the other set; only x and z
                        // come from the peer.
                        opponentKaleNails[i].transform.position = new Vector3(mPManager.nailsPos[2 * i], localKaleNails[i].transform.position.y, mPManager.nailsPos[2 * i + 1]);
                    } else {
                        localKaleNails[i].transform.position = new Vector3(mPManager.nailsPos[2 * i], opponentKaleNails[i].transform.position.y, mPManager.nailsPos[2 * i + 1]);
                    }
                }
            }

            if (isYourTurn) {
                if (cameraScript.camState == CameraState.LookAt) {
                    crossSign.SetActive(true);
                }
                if (!isGoal) {
                    // Input is ignored while the game is paused, for example while the second
                    // player waits for the nail positions.
                    if (!onlineMultiplayerController.GamePaused)
                        Shoot();
                    // While the peer is watching through this player's camera, the camera
                    // transform is sent every frame.
                    if (mPManager.isSwitchCamReceived) {
                        mPManager.SendcamTransformPack(localCamera);
                    }
                }
                // isShootDone turns on only 0.03 s after the impulse, so coinSpeed has already
                // become non-zero by then. The final position is sent and the turn passes only
                // once coinSpeed falls back to zero.
                if (isShootDone) {
                    cameraScript.targetKale = localKale;
                    if (coinSpeed == 0) {
                        mPManager.SendFinalPosPack(transform.position);
                        isShootDone = false;
                        ChangeTurn();
                    }
                }
            } else {
                crossSign.SetActive(false);
                if (switchCam) {
                    mPManager.UpdateCam(opponentCamera);
                }
                // The received kick is applied only while the object is at rest. WaitAndSet then
                // arms the final-position check below.
                if (mPManager.isKickPosRecieved && coinSpeed == 0) {
                    mPManager.UpdateSelf(rigidBody);
                    StartCoroutine("WaitAndSet");
                    cameraScript.targetKale = otherKale;
                }
                // The local result is overwritten with the position the shooter sent, so both
                // devices agree before the turn flips.
                if (mPManager.isFinalPosReceived && isShootDone && coinSpeed == 0) {
                    transform.position = mPManager.finalPos;
                    cameraScript.camState = CameraState.LookAt;
                    isShootDone = false;
                    mPManager.isFinalPosReceived = false;
                    ChangeTurn();
                }
                //karşı oyuncu zamanı aştığı zaman aktifleşir..
                if (mPManager.timerPackReceived) {
                    // Set when the peer's countdown ran out, in which case no final position is
                    // sent.
                    mPManager.timerPackReceived = false;
                    ChangeTurn();
                }
            }
            // This is the squared speed measured at the end of the frame, so the checks in the
            // next frame use this value. It reads zero only when the body is fully still.
            coinSpeed = rigidBody.velocity.sqrMagnitude;
        }
    }

    /// <summary>
    /// The short delay keeps the rest check in Update from seeing the pre-kick zero speed and
    /// ending the turn right away.
    /// </summary>
    IEnumerator WaitAndSet() {
        yield return new WaitForSeconds(.03f);
        isShootDone = true;
    }

    /// <summary>
    /// Only reachable during the opponent's turn, because ChangeTurn and Awake hide the button
    /// otherwise. Toggling swaps the enabled camera and tells the peer to start or stop streaming
    /// its camera.
    /// </summary>
    public void SwitchCamBtnClick() {
        switchCam = !switchCam;
        if (switchCam) {
            opponentTurnImage.SetActive(true);
            MultiplayerManager.Instance.SendSwitchCamRequestPack(true);
            OpenCamera(opponentCamera);
            CloseCamera(localCamera);
            GetComponent<Reminder>().OpponentCamReminderOkBtnClick();
        } else {
            opponentTurnImage.SetActive(false);
            MultiplayerManager.Instance.SendSwitchCamRequestPack(false);
            OpenCamera(localCamera);
            CloseCamera(opponentCamera);
        }

    }
    /// <summary>
    /// Entering the LocalKale goal scores for the opponent; the goal texture is then the flag of
    /// whoever scored. isGoal stays true for the 2 s goal animation, so repeat triggers are
    /// ignored. The match ends when a score equals finishScore exactly. Coins count only on the
    /// local turn and outside the 0.2 s pickup lock.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "LocalKale" && !isGoal) {
            goalMaterial.SetTexture("_BaseColor", opponentCrossMaterial.mainTexture);

            onlineMultiplayerController.otherScore++;
            onlineMultiplayerController.otherPlayerScore.text = onlineMultiplayerController.otherScore.ToString();

            if (onlineMultiplayerController.otherScore == onlineMultiplayerController.finishScore) {
                onlineMultiplayerController.MatchFinishes(false);
            }
            StartCoroutine("GoalActionPlay");
        } else if (other.gameObject.tag == "OtherKale" && !isGoal) {
            goalMaterial.SetTexture("_BaseColor", crossSign.GetComponent<Renderer>().material.mainTexture);

            onlineMultiplayerController.localScore++;
            onlineMultiplayerController.localPlayerScore.text = onlineMultiplayerController.localScore.ToString();

            if (onlineMultiplayerController.localScore == onlineMultiplayerController.finishScore) {
                onlineMultiplayerController.MatchFinishes(true);
            }
            StartCoroutine("GoalActionPlay");
        } else if (other.gameObject.tag == "GoldCoin" && !randomCoinPicked && isYourTurn) {
            Destroy(other.gameObject);
            onlineMultiplayerController.coinCount += ProjectConsts.goldCoin;
            StartCoroutine("CoinPickPlay");
        } else if (other.gameObject.tag == "SilverCoin" && !randomCoinPicked && isYourTurn) {
            Destroy(other.gameObject);
            onlineMultiplayerController.coinCount += ProjectConsts.silverCoin;
            StartCoroutine("CoinPickPlay");
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so clip 0 or 1 is played and goalSound needs at
    /// least two entries. After the animation the object is placed back at (0, 0.4, 0).
    /// </summary>
    IEnumerator GoalActionPlay() {
        isGoal = true;
        AudioSource.PlayClipAtPoint(goalSound[Random.Range(0, 2)], Vector3.zero, UserSessionScript.Instance.soundVolume);
        goalAnimator.gameObject.SetActive(true);
        goalAnimator.SetBool("IsOpen", true);
        yield return new WaitForSeconds(2f);
        goalAnimator.SetBool("IsOpen", false);
        cameraScript.camState = CameraState.LookAt;
        transform.position = new Vector3(0, .4f, 0);
        isGoal = false;
    }

    /// <summary>
    /// The coin text is refreshed after the count was already raised in OnTriggerEnter.
    /// </summary>
    IEnumerator CoinPickPlay() {
        randomCoinPicked = true;
        onlineMultiplayerController.coinText.GetComponent<Animation>().Play();
        spawnCoinManager.DestroyCoin();
        AudioSource.PlayClipAtPoint(coinGetSound, Vector3.zero, UserSessionScript.Instance.soundVolume);
        onlineMultiplayerController.coinText.text = "" + onlineMultiplayerController.coinCount;
        yield return new WaitForSeconds(.2f);
        randomCoinPicked = false;
    }

    /// <summary>
    /// Mode one is a drag back from the coin and release. Mode two is a swipe that ends inside the
    /// coin's collider.
    /// </summary>
    void Shoot() {
        if (userSession.shoot1 == 1) {
            shoot1 = true;
            shoot2 = false;
        } else {
            shoot2 = true;
            shoot1 = false;
        }

        if (shoot1) {
            if (Input.touchCount == 1) {
                touch = Input.GetTouch(0);
                if ((touch.phase == TouchPhase.Began) && !coinPicked && coinSpeed == 0) {
                    ray = localCamera.ScreenPointToRay(touch.position);
                    // The raycast reaches 10 units on layers 8 and 9. A touch that starts on
                    // anything not tagged coin is ignored.
                    if (Physics.Raycast(ray, out rayhit, 10, (1 << 8) | (1 << 9))) {
                        if (!(rayhit.transform.tag.Equals("coin"))) {
                            return;
                        }
                        kickStartPos = transform.position;
                        coinPicked = true;
                        slider.gameObject.SetActive(true);

                        if (userSession.shootDirectionOnOff) {
                            lineRenderer.enabled = true;
                            lineRenderer.SetPosition(0, transform.position);
                            lineRenderer.SetPosition(1, transform.position);
                        }

                        PickFeedBack();
                    }
                }

                // Pull strength is the drag distance minus 0.261, scaled by 4 divided by the
                // camera-to-object distance, capped at 1.6. For example, a 1.261 drag with the
                // camera 4 away gives 1.0. The line then lerps about 71% of the way from green to
                // red and reaches 1.25 units.
                if (touch.phase == TouchPhase.Moved && coinPicked) {

                    ray = localCamera.ScreenPointToRay(touch.position);

                    if (Physics.Raycast(ray, out rayhit, 25, (1 << 8) | (1 << 9))) {
                        if ((rayhit.transform.tag.Equals("coin"))) {
                            slider.value = 0;
                            if (userSession.shootDirectionOnOff) {
                                lineRenderer.SetPosition(1, transform.position);
                            }
                            return;
                        }

                        Vector3 raycastpoint = rayhit.point;
                        raycastpoint.y = transform.position.y;
                        // diff points from the finger back toward the start, so the kick goes
                        // opposite to the drag.
                        diff = kickStartPos - raycastpoint;
                        magnitude = diff.magnitude - .261f;
                        magnitude *= 4 / (localCamera.transform.position - transform.position).magnitude;
                        if (magnitude >= 1.6f) {
                            magnitude = 1.6f;
                        }
                        slider.value = magnitude;
                        if (userSession.shootDirectionOnOff) {
                            lineColor = Color.Lerp(Color.green, Color.red, magnitude / 1.4f);
                            lineRenderer.SetColors(lineColor, lineColor);
                            lineRenderer.SetPosition(1, transform.position + (diff.normalized) * magnitude * 1.25f);
                        }
                    }
                }

                // Releasing over the coin cancels the shot. Any other release uses the diff and
                // magnitude left by the last Moved frame.
                if (touch.phase == TouchPhase.Ended && coinPicked && coinSpeed == 0) {
                    ray = localCamera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 25, (1 << 8) | (1 << 9))) {
                        if (rayhit.transform.tag.Equals("coin")) {
                            coinPicked = false;
                            slider.gameObject.SetActive(false);
                            lineRenderer.enabled = false;
                            slider.value = 0;
                            return;
                        }
                        coinPicked = false;
                        slider.gameObject.SetActive(false);
                        lineRenderer.enabled = false;
                        slider.value = 0;
                        diff = diff.normalized;
                        // The force is sent before it is applied locally, so the peer receives
                        // exactly the vector used here.
                        force = diff * magnitude * forceMultiplier;
                        MultiplayerManager.Instance.SendkickPosPack(force);
                        rigidBody.AddForce(force, ForceMode.Impulse);
                        HideTimer();
                        StartCoroutine("WaitAndSet");
                    }
                }
            }
        } else if (shoot2) {
            // Swipes are ignored while the camera is orbiting.
            if (Input.touchCount == 1 && !cameraTouch.isOrbit) {
                touch = Input.GetTouch(0);
                // A swipe must begin off the coin; the contact point, lifted to the object's
                // height, is where it starts.
                if (touch.phase == TouchPhase.Began && !coinPicked && coinSpeed == 0) {
                    ray = localCamera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out rayhit, 10, (1 << 8) | (1 << 9))) {
                        if (!(rayhit.transform.tag.Equals("coin"))) {
                            kickStartPos = rayhit.point;
                            kickStartPos.y = transform.position.y;
                            startTime = Time.time;
                            coinPicked = true;
                        }
                    }
                }

                if (touch.phase == TouchPhase.Moved && coinPicked) {
                    ray = localCamera.ScreenPointToRay(touch.position);
                    // Only layer 9 is hit here, so the path is measured on that surface alone.
                    if (Physics.Raycast(ray, out rayhit, 10, 1 << 9)) {

                        Vector3 raycastpoint = rayhit.point;
                        raycastpoint.y = transform.position.y;
                        //basya tıkladığı zaman.
                        if ((raycastpoint - kickStartPos).sqrMagnitude < .01f) {

                            //sürekli olarak konumu güncelliyoruz.
                            if (!GetComponent<Collider>().bounds.Contains(raycastpoint)) {
                                // While the finger stays within 0.1 units of the start and outside
                                // the collider, the start point and time follow it. Resting before
                                // the swipe therefore does not lower the measured speed.
                                kickStartPos = raycastpoint;
                                startTime = Time.time;
                            }
                        }
                        //eğer coin in içine basılırsa.
                        if (GetComponent<Collider>().bounds.Contains(raycastpoint)) {
                            // Reaching the collider ends the swipe, whether or not a kick fires.
                            finishTime = Time.time;

                            float timeInterval = finishTime - startTime;
                            float distance = (raycastpoint - kickStartPos).magnitude;

                            diff = (raycastpoint - kickStartPos).normalized;
                            coinPicked = false;
                            // Speed is capped at 10, so the impulse is at most 4. For example, 0.5
                            // units in 0.1 s gives speed 5 and a force of 2.
                            float speed = distance / timeInterval;
                            if (speed >= 10) {
                                speed = 10;
                            }
                            // Outside LookAt the swipe is used up without a kick, because
                            // coinPicked was already cleared.
                            if (cameraScript.camState == CameraState.LookAt) {
                                force = diff * speed * .40f;
                                MultiplayerManager.Instance.SendkickPosPack(force);
                                rigidBody.AddForce(force, ForceMode.Impulse);
                                HideTimer();
                                StartCoroutine("WaitAndSet");
                                PickFeedBack();
                            }
                        }
                    }
                }
                if (touch.phase == TouchPhase.Ended) {
                    coinPicked = false;
                }
            }
        }
    }

    /// <summary>
    /// The volume follows the user's sound setting.
    /// </summary>
    public void PickFeedBack() {
        AudioSource.PlayClipAtPoint(coinPickSound, Vector3.zero, 1.0f * userSession.soundVolume);
    }

    /// <summary>
    /// Handing over the turn starts the one-second connection watch and offers the camera switch.
    /// Taking the turn back restores the local camera, schedules the shot timer and stops the
    /// connection watch. Both paths set the camera back to LookAt.
    /// </summary>
    public void ChangeTurn() {
        if (isYourTurn) {
            isYourTurn = false;
            cameraScript.targetKale = localKale;
            slider.gameObject.SetActive(false);
            slider.value = 0;
            lineRenderer.enabled = false;
            coinPicked = false;
            localPlayerPanel.color = localScoreBackground.color = colorNotTurn;
            otherPlayerPanel.color = otherScoreBackground.color = colorTurn;
            // The watch runs only while waiting for the peer and is cancelled when the turn
            // returns.
            InvokeRepeating("CheckConnectionProblem", 1f, 1f);
            switchCamBtn.SetActive(true);
            switchCamAnimation.Play();
        } else {
            isYourTurn = true;
            cameraScript.targetKale = otherKale;
            OpenCamera(localCamera);
            CloseCamera(opponentCamera);
            switchCam = false;

            localPlayerPanel.color = localScoreBackground.color = colorTurn;
            otherPlayerPanel.color = otherScoreBackground.color = colorNotTurn;
            Invoke("ShowTimer", timeToShowTimer);
            ResetConnectionProblem();

            switchCamBtn.SetActive(false);
            opponentTurnImage.SetActive(false);
        }
        cameraScript.camState = CameraState.LookAt;
    }


    /// <summary>
    /// Called once per second. For example, with timerForConnection 30, the disconnect panel opens
    /// after 30 ticks without a turn change.
    /// </summary>
    public void CheckConnectionProblem() {
        connectionTimer--;
        if (connectionTimer == 0) {
            ResetConnectionProblem();
            onlineMultiplayerController.connectionLost = true;
            onlineMultiplayerController.disconnectText.text = LanguageManager.Instance.GetTextValue("ConnectionLost");
            onlineMultiplayerController.OpenDisconnectPanel();
        }
    }

    /// <summary>
    /// Called both on timeout and when the turn returns, so the next wait starts from the full
    /// count.
    /// </summary>
    public void ResetConnectionProblem() {
        connectionTimer = timerForConnection;
        CancelInvoke("CheckConnectionProblem");
    }

    /// <summary>
    /// Shows the remaining seconds with a sound and starts the per-second ticks.
    /// </summary>
    public void ShowTimer() {
        timerText.text = timeRemaningToShoot.ToString();
        timer.SetActive(true);
        AudioSource.PlayClipAtPoint(timerSound, Vector3.zero, .7f * UserSessionScript.Instance.soundVolume);
        InvokeRepeating("TimerCount", 1f, 1f);
    }

    public void HideTimer() {
        // Cancelling ShowTimer here means a shot fired before the delay ends stops the countdown
        // from appearing at all.
        timeRemaningToShoot = totalShootTime - timeToShowTimer;
        timer.SetActive(false);
        CancelInvoke("ShowTimer");
        CancelInvoke("TimerCount");
    }

    /// <summary>
    /// The text is updated before the check, so the turn ends on the tick that reaches -1. Starting
    /// from 10, that is 11 seconds after the timer appears. The timer pack lets the peer take the
    /// turn.
    /// </summary>
    public void TimerCount() {
        timeRemaningToShoot--;
        timerText.text = timeRemaningToShoot.ToString();
        if (timeRemaningToShoot < 0) {
            HideTimer();
            lineRenderer.enabled = false;
            ChangeTurn();
            MultiplayerManager.Instance.SendTimerPack();
        } else {
            AudioSource.PlayClipAtPoint(timerSound, Vector3.zero, .7f * UserSessionScript.Instance.soundVolume);
        }
    }
    /// <summary>
    /// Enabling and disabling is the only change made to the camera.
    /// </summary>
    public void OpenCamera(Camera camera) {
        camera.enabled = true;
    }
    public void CloseCamera(Camera camera) {
        camera.enabled = false;
    }
}
