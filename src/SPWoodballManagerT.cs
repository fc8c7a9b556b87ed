using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;

/// <summary>
/// Manages most of the gameplay.
/// </summary>
public class SPWoodballManagerT : MonoBehaviour
{
            // Spawn random coins manager
    public RandomSpawnCoin spawnCoinManager;
            // Opponent is able to change flag
    public OwnedItemsInit ownedItems;
            // For shooting control
    public Slider slider;
            // The camera 
    public Camera cam;
            // The power to shoot 
    public ObscuredFloat forceMultiplier;
            // To create the play-back if needed
    public Animator goalAnimator;
            // Changin flag on the goal animation
    public Material goalMaterial;
            // To control coin speed
    public float coinSpeed;
            // Feed back for coin pick down
    public AudioClip coinPickSound;
            // Goal feed back
    public AudioClip[] goalSound;
            // Coin Pick feed back
    public AudioClip coinGetSound;
            // Red cross image which shows if it is your turn
    public GameObject localCrossSign;
            // For the player panel and outline of scoreBackgrounds if it is the person turn or not
    public Color colorTurn;
    public Color colorNotTurn;
    public Image localPlayerPanel;
    public Image localScoreBackground;
    public Image otherPlayerPanel;
    public Image otherScoreBackground;
            // To lock camera touch if it is orbiting
    public CameraTouch cameraTouch;
            // It is a decider which way to shoot is used
    private bool shoot1 = true;
            // To check if it is the other person AI turn
    private bool AIturn;
            // User session info management
    private UserSessionScript userSession;
            // Force Direction
    private Vector3 force;
            // Random position detection
    private Vector3 pos;
            // Position Difference
    private Vector3 diff;
            // To hold turnChanged bool to wait a bit fo r the corotuine
    private bool turnChanged;
            // Kick start position
    private Vector3 kickStartPos;
            // KiccEndPosition
    private Vector3 kickEndPos;
            // Is coin picked
    private bool coinPicked;
            // second shooing model with touch
    private bool shoot2;
            // We are going to use a ray from camera
    private Ray ray;
            // One touch
    private Touch touch;
            // Layers to discriminate
    private LayerMask lmc = 1 << 8;
    private LayerMask lmb = 1 << 9;   
            // For ray hitting result
    private RaycastHit rayhit;
            // This is to throw coin random
    private float magnitude;
            // For second way of shooting type
    private float startTime; private float finishTime;
            // SinglePlayerController with all the main UI management
    private SinglePlayerController singlePlayerController;
            // Cameramanager
    private SPCameraT cameraScript;
            // Given images to player and opponent
    private Transform localKale;
    private Transform otherKale;
            // If it is goal prevents other cup collisions
    private bool isGoal;
            // If random coin is picked to prevent mulitple picks
    private bool randomCoinPicked;
            // For the AI to control
    private WBAI aiScript;
            // Physics
    private Rigidbody rigidBody;

            // Rendering the line that is drag to shoot
    private LineRenderer lineRenderer;
            // Line renderer local color to change it easily
    private Color lineColor;

            // Unity methods started
    private void Awake ()
        {
            // Sliders are turned off
            slider.gameObject.SetActive (false);

            // There is aa AI to control
            aiScript = GetComponent<WBAI> ();

            // We are getting flags and setting camera to see the opponent first
            localKale = GameObject.FindGameObjectWithTag ("LocalKale").transform;
            otherKale = GameObject.FindGameObjectWithTag ("OtherKale").transform;
            cameraScript = cam.GetComponent<SPCameraT> ();
            cameraScript.targetKale = otherKale;

            singlePlayerController = SinglePlayerController.Instance;

            userSession = UserSessionScript.Instance;

            // First time local player will be shooting
            userSession.whoseTurn = WhoseTurn.localPlayer;
            
            rigidBody = GetComponent<Rigidbody>();

            lineRenderer = GetComponentInChildren <LineRenderer> ();
            // Player panel colors set
            localScoreBackground.color = localPlayerPanel.color = colorTurn;
            otherScoreBackground.color = otherPlayerPanel.color = colorNotTurn;
        }
    private void Update ()
        {
            // If game is not paused
            if (singlePlayerController.GamePaused == false)
            {
                // Shoot only local player turn
                if (userSession.whoseTurn == WhoseTurn.localPlayer && isGoal == false)
                        Shoot ();

                // Coin speed is also velocity of the coin I use two vairable for control panels
                coinSpeed = rigidBody.velocity.sqrMagnitude;

                // Method to change the turn if speed of the coin is close to zero
                ChangeTurn ();

                // If it is AI turn and camera is in idle then AI will shoot
                if (cameraScript.camState == CameraState.Steady)
                    if (AIturn == true)
                        {
                            StartCoroutine ("AIShoot");
                            AIturn = false;
                        }

                // And if the camera is in idle red cross sign wil also ınform about it
                if (userSession.whoseTurn == WhoseTurn.localPlayer && cameraScript.camState == CameraState.Steady)
                    localCrossSign.SetActive(true);
            }
        }
    // AI shoot coroutine
    private IEnumerator AIShoot ()
        {
            yield return new WaitForSeconds (1.5f);

            aiScript.Shoot ();
            StartCoroutine ("WaitAndSet");

        }
    // If there is coin withing collison
    private void OnTriggerEnter (Collider other) 
        {
            // If it is goal for local player 
            if (other.gameObject.tag == "LocalKale" && isGoal == false)
                {
                    // Oponent flag set for animation
                    goalMaterial.SetTexture ("_BaseColor", ownedItems.opponentFlagMaterial.mainTexture);
                    // Aded one more point
                    singlePlayerController.otherScore++;
                    // Set UI
                    singlePlayerController.otherPlayerScore.text = singlePlayerController.otherScore.ToString ();

                    // Check the finish by  score
                    if (singlePlayerController.otherScore == singlePlayerController.finishScore)
                        singlePlayerController.SendMessage("MatchFinishes", false);
                    // Play goal
                    StartCoroutine ("GoalActionPlay");
                }
            // If it is goal for opponent player
            else if (other.gameObject.tag == "OtherKale" && isGoal == false)
                {
                    // Local player flag set for animation
                    goalMaterial.SetTexture ("_BaseColor", ownedItems.localFlagMaterial.mainTexture);
                    // Aded one more point
                    singlePlayerController.localScore++;
                    // Set UI
                    singlePlayerController.localPlayerScore.text = singlePlayerController.localScore.ToString ();

                    // Check the finish by  score
                    if (singlePlayerController.localScore == singlePlayerController.finishScore)
                        singlePlayerController.SendMessage ("MatchFinishes", true);

                    // Play goal
                    StartCoroutine ("GoalActionPlay");
                }
                // If player catch gold coin show feedback and adde point
            else if (other.gameObject.tag == "GoldCoin" && randomCoinPicked == false && userSession.whoseTurn == WhoseTurn.localPlayer)
                {
                    Destroy (other.gameObject);
                    singlePlayerController.coinCount += ProjectConsts.goldCoin;
                    StartCoroutine("CoinPickPlay");
                }
                // If player catch silver coin show feedback and adde point
            else if (other.gameObject.tag == "SilverCoin" && randomCoinPicked == false  && userSession.whoseTurn == WhoseTurn.localPlayer)
                {
                    Destroy(other.gameObject);
                    singlePlayerController.coinCount += ProjectConsts.silverCoin;
                    StartCoroutine("CoinPickPlay");
                }

        }
    // Play a simple goal feedback which is some sounds, animation and text
    private IEnumerator GoalActionPlay ()
    {
        // Boolean to prevent other collisions
        isGoal = true;
        // Sound feedback
        AudioSource.PlayClipAtPoint (goalSound [ Random.Range (0,2)], Vector3.zero, UserSessionScript.Instance.soundVolume);
        // Align gameoobject active param
        goalAnimator.gameObject.SetActive (true);
        // Play animation GoalText
        goalAnimator.SetBool ("IsOpen", true);
        // Wait a bit
        yield return new WaitForSeconds (1.5f);
        // Close animation
        goalAnimator.SetBool ("IsOpen", false);
        // Active cup items
        isGoal = false;
        // State of camera
        cameraScript.camState = CameraState.LookAt;
        // Reposition the coin
        transform.position = new Vector3 (0f, 0.4f, 0f);

    }
    // Simple coin pick feedback whici would be an animation of plus score and some sounds
    private IEnumerator CoinPickPlay ()
        {
            randomCoinPicked = true;
            singlePlayerController.coinText.GetComponent<Animation> ().Play ();

            spawnCoinManager.DestroyCoin ();
            AudioSource.PlayClipAtPoint (coinGetSound, Vector3.zero, UserSessionScript.Instance.soundVolume);
            singlePlayerController.coinText.text = singlePlayerController.coinCount.ToString();
            yield return new WaitForSeconds (0.2f);
            randomCoinPicked = false;
        }
    // Method that controls shoot if it is turn of the local player
    private void Shoot ()
    {
        // If user pick a shooting way in options it will respond
        if (userSession.shoot1 == 1)
        {
            shoot1 = true;
            shoot2 = false;
        }
        else
        {
            shoot2 = true;
            shoot1 = false;
        }
        // if shoot 1
        if (shoot1)
            {
                // if touch count is only 1
                if (Input.touchCount == 1)
                    {
                        // take the touch
                        touch = Input.GetTouch (0);
                        // Check if it is touch
                        if (touch.phase == TouchPhase.Began)
                            // And if the coin is not idle and is not picked
                            if (coinPicked == false && coinSpeed == 0)
                            {
                                // Form a ray where user touches because it is touch based now
                                ray = cam.ScreenPointToRay(touch.position);
                                // Check if raycast hits
                                if (Physics.Raycast(ray, out rayhit, 10f, lmc | lmb))
                                    {
                                            // if that way is not tag coin return
                                            if (!rayhit.transform.tag.Equals("coin")) return;
                                            // if it is 
                                            // Find kick start position
                                            kickStartPos = transform.position;
                                            // Coin is opicked
                                            coinPicked = true;
                                            // Active slider 
                                            slider.gameObject.SetActive (true);
                                            // if shootline is on enable it
                                            if (userSession.shootDirectionOnOff)
                                                {
                                                    lineRenderer.enabled = true;
                                                    lineRenderer.SetPosition (0, transform.position);
                                                    lineRenderer.SetPosition(1, transform.position);
                                                }
                                            // feddback for pick
                                            PickFeedBack();
                                    }
                            }
                        // if touch is moved
                        if (touch.phase == TouchPhase.Moved)
                            // If coin is picked
                            if (coinPicked == true)
                                {
                                    // Cast form camera ı can raw a triangle
                                    ray = cam.ScreenPointToRay(touch.position);

                                    // If ray try to hit
                                    if (Physics.Raycast(ray, out rayhit, 25, lmb | lmc))
                                    {
                                        // If it is hitted to coin again
                                        if (rayhit.transform.tag.Equals("coin"))
                                            {
                                                // set slider value 0
                                                slider.value = 0;

                                                // if shoot direction initated move the shoot line to starting point
                                                if (userSession.shootDirectionOnOff)
                                                    lineRenderer.SetPosition(1, transform.position);
                                                // and return
                                                return;
                                            } 
                                        // if it is another point
                                        kickEndPos = rayhit.point;

                                        // form a vertical direction to do not have troubles
                                        kickEndPos.y = transform.position.y;

                                        // find the difference between to points
                                        diff = kickStartPos - kickEndPos;

                                        // calculate magnitude
                                        magnitude = diff.magnitude - 0.261f;

                                        // Ratio of the two triangles that we main triangle and trianle that is sizer to calculate magnitude
                                        magnitude *= (4/((cam.transform.position - transform.position).magnitude));

                                            // set a max value so it will not stay on the road
                                            if (magnitude >= 1.6f)
                                                magnitude = 1.6f;

                                        // set the slider value as a max of 1.6 that is in the game
                                        slider.value = magnitude;
                                            // if shoot direction it initated color the direction line
                                           if (userSession.shootDirectionOnOff)
                                            {
                                                lineColor = Color.Lerp(Color.yellow, Color.red, magnitude / 1.4f);
                                                lineRenderer.SetColors (lineColor, lineColor);
                                                lineRenderer.SetPosition(1, transform.position + diff.normalized* magnitude * 1.25f);
                                            }
                                    }
                                } 
                        // if touch is ended
                        if (touch.phase == TouchPhase.Ended)
                            // if coin is picked
                            if (coinPicked == true)
                            {
                                // create a ray to check if it is hitted into a cup
                                ray = cam.ScreenPointToRay (touch.position);

                                // if raycast starts
                                if (Physics.Raycast(ray, out rayhit, 25, lmb | lmc))
                                {
                                    // if it is picked again or it is hi ted aroung camre do not shoot
                                    if (rayhit.transform.tag.Equals("coin"))
                                    {
                                        coinPicked = false;
                                        slider.gameObject.SetActive (false);
                                        lineRenderer.enabled = false;
                                        return;
                                    }
                                    // if it is goo
                                    coinPicked = false;
                                    // disactie slider and shoot line
                                    slider.gameObject.SetActive (false);
                                    lineRenderer.enabled = false;
                                    // slider value 0 
                                    slider.value = 0;

                                    // normalize the difference vector
                                    diff = diff.normalized;
                                    // add a force multipleed by forceMultiplier that is changable by player in options
                                    rigidBody.AddForce(diff* magnitude * forceMultiplier, ForceMode.Impulse);

                                    // wait a bit due to turn change
                                    StartCoroutine ("WaitAndSet");
                                }
                            }
                    }
            }
        // if it is 2 the different shooting method
        else if (shoot2 && Input.touchCount == 1 && cameraTouch.isOrbit == false)
            {
                // another touch is created
                touch = Input.GetTouch (0);

                // if touch is began
                if (touch.phase == TouchPhase.Began)
                    // and coint is not picked and it is idle
                    if (coinPicked == false && coinSpeed == 0)
                    {
                        // Create a triangle and hitt the floor 
                        ray = cam.ScreenPointToRay (touch.position);
                        // if trrianle is hitted and it is not hitted to coin
                        if (Physics.Raycast(ray, out rayhit, 10f, lmb | lmc))
                            if (!rayhit.transform.tag.Equals("coin"))
                            {
                                    // Calculate kick start position
                                    kickStartPos = rayhit.point;
                                    kickStartPos.y = transform.position.y;
                                    // Get start time to evaluate later
                                    startTime = Time.time;
                                    // Coin is picked to moving paddle is active
                                    coinPicked = true;
                            }
                    }

                // if touch is moved
                if (touch.phase == TouchPhase.Moved)
                    // and coin is picked
                    if (coinPicked == true)
                        {
                            // Craete a triangle because touch is moved
                            ray = cam.ScreenPointToRay (touch.position);
                            // if triangle is hitted
                            if (Physics.Raycast(ray, out rayhit, 10f, lmb))
                                {
                                    // Calculate time 
                                    pos = rayhit.point;
                                    pos.y = transform.position.y;

                                    // I created a new start point if touch is somewhat close to original position it makes new start point and new time not the same
                                    if ((pos - kickStartPos).sqrMagnitude < 0.01f)
                                        if (!GetComponent<Collider> ().bounds.Contains (pos))
                                            {
                                                kickStartPos = pos;
                                                startTime = Time.time;
                                            }

                                    // if the touch point is hitted the game we can decide  to shoot
                                    if (GetComponent<Collider> ().bounds.Contains(pos))
                                        {
                                            // get finish time
                                            finishTime = Time.time;

                                            // evaluate time
                                            float timeInterval = finishTime - startTime;

                                            // get the magnitude
                                            float distance = (pos - kickStartPos).magnitude;

                                            // get the ratio
                                            float speed = distance / timeInterval;

                                            // get a vector
                                            diff = (pos - kickStartPos).normalized;
                                            // free pick state
                                            coinPicked = false;

                                            
                                            // if speed is more than 10 just let it be a maximum speed 10
                                            if (speed >= 10f)
                                                speed = 10f;

                                            // if camera is not idle you can not shoot it is opponent turn
                                            if (cameraScript.camState == CameraState.Steady)
                                                {
                                                    // force applied by vecting direction ratio and multiply by fixed force
                                                    force = diff * speed * 0.4f;

                                                    // Add a force to coin
                                                    rigidBody.AddForce (force, ForceMode.Impulse);
                                                    // Feedback for touch
                                                    PickFeedBack();
                                                    // Turn change with a wait
                                                    StartCoroutine ("WaitAndSet");
                                                }
                                        }
                                }
                        }

                // if touch has ended so we do not can shoot
                if (touch.phase == TouchPhase.Ended)
                    coinPicked = false;
            }
    }
    // play basic feedback for pick that is coin feedback sound plays
    public void PickFeedBack ()
    {
        AudioSource.PlayClipAtPoint (coinPickSound, Vector3.zero, 1*UserSessionScript.Instance.soundVolume);
    }
    // Method to end turn
    public void ChangeTurn ()
        {
            // Tun change can be true from the collision several colliders collides with coin at the same time sometimes. Do not want to sıfırlamak
            // if coin speed is ıdle enough.        
            if (turnChanged == true && coinSpeed < 0.1f)
                {
                    // If local player shot
                    if (userSession.whoseTurn == WhoseTurn.localPlayer)
                        {
                        // Change the turn
                        userSession.whoseTurn = WhoseTurn.otherPlayer;
                        // Camera common target of the two players
                        cameraScript.targetKale = localKale;
                        // Opponent AI
                        AIturn = true;
                        // Colors of panels depending on whose turn is set
                        localScoreBackground.color = localPlayerPanel.color = colorNotTurn;
                        otherScoreBackground.color = otherPlayerPanel.color = colorTurn;
                        // Turn off the red cross sign
                        localCrossSign.SetActive(false);
                        }
                    else
                        {
                        // Conversely on the shot of the opponent
                        userSession.whoseTurn = WhoseTurn.localPlayer;
                        cameraScript.targetKale = otherKale;
                        localScoreBackground.color = localPlayerPanel.color = colorTurn;
                        otherScoreBackground.color = otherPlayerPanel.color = colorNotTurn;
                        }
                    // Camera orbit aings near to tyhe camere target
                    cameraScript.camState = CameraState.LookAt;
                    turnChanged = false;
                }
        }
    private IEnumerator WaitAndSet ()
        {
            // wait a bit an change turn change
            yield return new WaitForSeconds (0.03f);
            turnChanged = true;
        }
}
