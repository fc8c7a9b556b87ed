/*
 * Shows one-time tips for orbit, zoom, the opponent camera and chat, each opened through an
 * animator's "IsOpen" bool and tracked by a used-flag in UserSessionScript. Start launches a
 * delayed coroutine for each unused feature, with the opponent-camera and chat tips only in scene
 * index 3. On waking, each coroutine re-checks its flag and then opens its tip, or restarts itself
 * with a fixed delay while a conflicting tip is open. The OK and close handlers set the flag and
 * close the tip.
 */
using UnityEngine;
using System.Collections;

public class Reminder : MonoBehaviour {

	public Animator opponentCamAnimator;
	public float opponentCamWaitTime;
	public Animator orbitCamAnimator;
	public float orbitCamWaitTime;
	public Animator zoomCamAnimator;
	public float zoomCamWaitTime;
    public Animator chatAnimator;
    public float chatWaitTime;

    void Start()
    {
        UserSessionScript userSession = UserSessionScript.Instance;
        if (!userSession.isOrbitUsed)
        {
            StartCoroutine(OrbitReminder(orbitCamWaitTime));
        }
        if (!userSession.isZoomUsed)
        {
            StartCoroutine(ZoomReminder(zoomCamWaitTime));
        }
        if (!userSession.isOpponentCamUsed && Application.loadedLevel == 3)
        {
            StartCoroutine(OpponentCamReminder(opponentCamWaitTime));
        }
        if (!userSession.isChatUsed && Application.loadedLevel == 3)
        {
            StartCoroutine(ChatReminder(chatWaitTime));
        }
    }

	IEnumerator OrbitReminder(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
        if (!UserSessionScript.Instance.isOrbitUsed)
        {
            // A null opponentCamAnimator means only the zoom tip can block orbit; otherwise either
            // open tip delays it, retrying every 30 seconds.
            if (opponentCamAnimator != null)
            {
                if (!zoomCamAnimator.GetBool("IsOpen") && !opponentCamAnimator.GetBool("IsOpen"))
                {
                    orbitCamAnimator.gameObject.SetActive(true);
                    orbitCamAnimator.SetBool("IsOpen", true);
                }
                else {
                    StartCoroutine(OrbitReminder(30f));
                }
            }
            else
            {
                if (!zoomCamAnimator.GetBool("IsOpen"))
                {
                    orbitCamAnimator.gameObject.SetActive(true);
                    orbitCamAnimator.SetBool("IsOpen", true);
                }
                else
                {
                    StartCoroutine(OrbitReminder(30f));
                }
            }
		}
	}

	IEnumerator ZoomReminder(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
        if (!UserSessionScript.Instance.isZoomUsed)
        {
            // Mirrors OrbitReminder with the orbit and zoom tips swapped and a 20-second retry.
            if (opponentCamAnimator != null)
            {
                if (!orbitCamAnimator.GetBool("IsOpen") && !opponentCamAnimator.GetBool("IsOpen"))
                {
                    zoomCamAnimator.gameObject.SetActive(true);
                    zoomCamAnimator.SetBool("IsOpen", true);
                }
                else
                {
                    StartCoroutine(ZoomReminder(20f));
                }
            }
            else
            {
                if (!orbitCamAnimator.GetBool("IsOpen"))
                {
                    zoomCamAnimator.gameObject.SetActive(true);
                    zoomCamAnimator.SetBool("IsOpen", true);
                }
                else
                {
                    StartCoroutine(ZoomReminder(20f));
                }
            }
		}
	}

	IEnumerator OpponentCamReminder(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
        if (!UserSessionScript.Instance.isOpponentCamUsed)
        {
            // Reads the turn from a MultiplayerWoodBallManager on the same GameObject; the tip
            // opens only while it is not the player's turn, polling every 2 seconds until then.
            MultiplayerWoodBallManager wbManager = GetComponent<MultiplayerWoodBallManager>();
            if (!wbManager.isYourTurn)
            {
                opponentCamAnimator.gameObject.SetActive(true);
                opponentCamAnimator.SetBool("IsOpen", true);
            }
            else {
                StartCoroutine(OpponentCamReminder(2f));
            }
        }
	}

    IEnumerator ChatReminder(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (!UserSessionScript.Instance.isChatUsed)
        {
            // Waits only on the opponent-camera tip, retrying every 3 seconds; opponentCamAnimator
            // is used without a null check, and this coroutine is started only in scene index 3.
            if (!opponentCamAnimator.GetBool("IsOpen"))
            {
                chatAnimator.gameObject.SetActive(true);
                chatAnimator.SetBool("IsOpen", true);
            }
            else
            {
                StartCoroutine(ChatReminder(3f));
            }
        }
    }

    public void OpponentCamReminderOkBtnClick()
	{
		// Once the flag is set, a pending retry of this tip finds it and stops.
		UserSessionScript.Instance.isOpponentCamUsed = true;
		opponentCamAnimator.SetBool ("IsOpen", false);
	}

    public void ChatReminderOkBtnClick()
    {
        UserSessionScript.Instance.isChatUsed = true;
        chatAnimator.SetBool("IsOpen", false);
    }

    public void OrbitCamReminderCloseBtnClick()
	{
		UserSessionScript.Instance.isOrbitUsed = true;
		orbitCamAnimator.SetBool ("IsOpen", false);
	}

	public void ZoomCamReminderCloseBtnClick()
	{
		UserSessionScript.Instance.isZoomUsed = true;
		zoomCamAnimator.SetBool ("IsOpen", false);
	}
}
