/*
 * Fades a splash image in, holds it, fades it out and then loads the MainMenu scene. Awake also
 * starts Vungle and activates Play Games with saved games and an invitation handler. Update drives
 * the two flags in turn: fade-in runs until alpha reaches 1, a coroutine then waits 1.3 seconds
 * before enabling fade-out, and fade-out loads the scene at alpha 0.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SplashScreen : MonoBehaviour {
	
	public Image image;

	private Color colorClone;
	private bool isFadeIn = true;
	private bool isFadeOut = false;

	public ObscuredFloat fadeSpeed = 1.0f;
	public ObscuredFloat fadeOutSpeed = 1.0f;

	private void Awake () {
		
		Vungle.init ("com.RalveFen.Woodball", "YOUR_VUNGLE_IOS_APP_ID");

		// Color is a struct, so a copy is edited and written back to the image each frame.
		colorClone = image.color;

		var config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.WithInvitationDelegate(InvitationManager.Instance.OnInvitationReceived)
				.Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();
			
	}
	
	void Update () {

		if (isFadeIn) {

			FadeIn (); 

		}

		if (isFadeOut) {

			FadeOut ();

		}

	}

	public void FadeIn () {

		// The step is not scaled by deltaTime, so fadeSpeed is alpha per frame; 0.05 reaches full
		// opacity in 20 frames.
		colorClone.a = Mathf.MoveTowards (colorClone.a, 1, fadeSpeed);

		image.color = colorClone;

		if (colorClone.a >= 1) {

			StartCoroutine ("WaitForAWhile");

		}

	}

	IEnumerator WaitForAWhile () {

		// Clearing the flag first stops Update from calling FadeIn again and restarting this
		// coroutine every frame.
		isFadeIn = false;

		yield return new WaitForSeconds (1.3f);

		isFadeOut = true;

	}

	public void FadeOut () {

		colorClone.a = Mathf.MoveTowards (colorClone.a, 0, fadeOutSpeed);
		
		image.color = colorClone;
		
		if (colorClone.a <= 0) {

			// Cleared so LoadLevel is requested once.
			isFadeOut = false;

			Application.LoadLevel ("MainMenu");

		}

	}

}
