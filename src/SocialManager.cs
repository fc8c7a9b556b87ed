/*
 * Wraps Soomla Profile login and sharing for Facebook and Twitter in a singleton that persists
 * across scene loads. Start subscribes to the profile events and then initializes the profile
 * module, and login is blocked until the initialized event sets a flag. Each share method posts
 * only if the provider is already logged in, and otherwise starts a login, so the first request
 * only logs in. Every finished, cancelled or failed action sets a shared flag. Only a finished
 * action while logged in also pays and saves coins.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Soomla.Profile;
using Soomla;

public class SocialManager : MonoBehaviour {

	#region Private Values

	private bool isInit = false;

	private static SocialManager instance;

	#endregion

	#region Unity functions

	private void Awake() {
		// Each Awake replaces the static reference, so Instance returns whichever copy woke most
		// recently.
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	private void Start () {

		ProfileEvents.OnSocialActionFinished += this.onSocialActionFinished;
		ProfileEvents.OnSocialActionCancelled += this.onSocialActionCancelled;
		ProfileEvents.OnSocialActionFailed += this.onSocialActionFailed;
		// isInit stays false until this event fires, and until then SocialLogIn does nothing.
		ProfileEvents.OnSoomlaProfileInitialized += () => {
			
			isInit = true;
			
		};
		ProfileEvents.OnUserRatingEvent += () => {};
		ProfileEvents.OnGetContactsFinished += delegate(Provider provider, SocialPageData<UserProfile> contactsData, string payload){};

		// Handlers are attached before Initialize, so an event raised during initialization still
		// reaches them.
		SoomlaProfile.Initialize ();

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);

	}

	#endregion

	#region Public Values

	[HideInInspector]
	public bool faceShared = false;

	[HideInInspector]
	public bool twitterShared = false;

	#endregion

	#region Getters-Setters

	public static SocialManager Instance {
		get {
			return instance;
		}
	}

	#endregion

	#region Social Functions

	/// <summary>
	/// The reward depends on the provider still reporting logged in when the action finishes.
	/// </summary>
	public void onSocialActionFinished (Provider provider, SocialActionType Action, string payLoad){ 

		if (SoomlaProfile.IsLoggedIn (provider)) {
			
			// Post Action Execute !!
			// Coin Bonus v.s
			
			if (provider == Provider.FACEBOOK) {
				// The Facebook flag is set only for Facebook, and any other provider sets the
				// Twitter flag; the other two handlers follow the same rule.
				faceShared = true;
			} else {
				twitterShared = true;
			}
			
			EarnedCoin.Instance.OpenPanel ();
			
			UserSessionScript.Instance.coin += ProjectConsts.videoWatchCoin;

			// The new total is stored under the "Coin" key so the reward outlasts the session.
			ObscuredPrefs.SetInt("Coin", UserSessionScript.Instance.coin);

		}

	}

	public void onSocialActionCancelled (Provider provider,SocialActionType action, string payload){
		
		if (provider == Provider.FACEBOOK) {

			faceShared = true;

		} else {
			
			twitterShared = true;
			
		}

	}

	public void onSocialActionFailed (Provider provider, SocialActionType action, string message, string payload){

		if (provider == Provider.FACEBOOK) {
			
			faceShared = true;
			
		} else {
			
			twitterShared = true;
			
		}

	}

	public void SocialLogIn (Provider provider) {

		if (isInit) {

			SoomlaProfile.Login (provider);

		}
		
	}

	public void SocialLogOut (Provider provider) {

		if (SoomlaProfile.IsLoggedIn (provider)) {

			SoomlaProfile.Logout (provider);

		}

	}

	public void FacebookUpdateStory () {

		if (SoomlaProfile.IsLoggedIn (Provider.FACEBOOK)) {

			SoomlaProfile.UpdateStory (Provider.FACEBOOK, "1", "2", "3", "4", 
			                           "http://play.google.com/store/apps/details?id=com.RalveFen.Woodball", 
			                           "http://i.hizliresim.com/PqM4mO.jpg", null);

		} else {

			// When not logged in, this call only logs in, and the story is posted only on a later
			// call.
			SocialLogIn(Provider.FACEBOOK);

		}

	}

	public void TwitterUpdateStatus () {

		if (SoomlaProfile.IsLoggedIn (Provider.TWITTER)) {

			SoomlaProfile.UpdateStatus (Provider.TWITTER,
			                            "I Love @WoodBallGame! #WoodBallGame #WoodBallOyun #WoodBall\nhttp://play.google.com/store/apps/details?id=com.RalveFen.Woodball",
			                            null);
			
		} else {
			
			SocialLogIn(Provider.TWITTER);
			
		}

	}

	#endregion

}
