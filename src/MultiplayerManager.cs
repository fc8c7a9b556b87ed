/*
 * Wraps Google Play Games real-time multiplayer for a two-player match. Static creation methods
 * build a fresh singleton and pass it to the platform as the room listener. Its callbacks track
 * GameState, pick the opponent and check invitations against the player's coins and the game
 * variant. Outgoing state is packed into byte arrays: the first byte is an ASCII tag, followed by
 * BitConverter values or UTF-16 text, and each packet goes to the opponent's participant id.
 * OnRealTimeMessageReceived dispatches on that tag, either storing values behind public flags for
 * polling or driving the match UI directly. Send methods read opponent or myself, so a successful
 * OnRoomConnected must come before them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.UI;
using SmartLocalization;

public class MultiplayerManager : RealTimeMultiplayerListener
{
	/// <summary>
	/// Room variants 3, 4 and 5 map to the low, medium and high entry fees in OnRoomSetupProgress;
	/// an invitation variant above 5 or below 3 is declined there.
	/// </summary>
	public const int GameTypeLessVariant = 3;
	public const int GameTypeMediumVariant = 4;
	public const int GameTypeHighVariant = 5;
	// Enum of possible game states
	public enum GameState
	{
		SettingUp,
		Playing,
		Finished,
		SetupFailed,
		Refused,
		Aborted}

	;

	/// <summary>
	/// Set by the room callbacks; Refused and Finished are protected from being overwritten by a
	/// failed connection and by leaving the room, respectively.
	/// </summary>
	private GameState mGameState;


	/// <summary>
	/// Last received kick vector, held until UpdateSelf turns it into an impulse.
	/// </summary>
	private float kickPosX;
	private float kickPosY;
	private float kickPosZ;
	private Vector3 force;
	private float magnitude;


	/// <summary>
	/// Last received camera position and Euler rotation, held until UpdateCam applies them.
	/// </summary>
	private float camPosX;
	private float camPosY;
	private float camPosZ;

	private float camRotX;
	private float camRotY;
	private float camRotZ;

	private Vector3 camPos;
	private Vector3 camRot;

	/// <summary>
	/// Fixed-size outgoing buffers reused on every send: tag byte plus payload, e.g. 13 = 1 + three
	/// 4-byte floats, 25 = 1 + six floats, 5 = 1 + one int.
	/// </summary>
	private byte[] kickPosPack = new byte[13];
	private byte[] camTransformPack = new byte[25];
	/// <summary>
	/// Shared by the S, R, T, G and B packets; T and G change only byte 0, so byte 1 keeps whatever
	/// the previous bool send left there, and the receiver ignores it for those tags.
	/// </summary>
	private byte[] boolPack = new byte[2];
	private byte[] versionPack = new byte[5];
	private byte[] emotionPack=new byte[5];
	private byte[] finalPosPack = new byte[13];

	/// <summary>
	/// Raised by OnRealTimeMessageReceived; within this class only isKickPosRecieved and
	/// isCamTransformRecieved are cleared (by UpdateSelf and UpdateCam), and
	/// playAgainRequestReceived by a B packet.
	/// </summary>
	public bool isKickPosRecieved;
	public bool isFinalPosReceived;
	public bool isCamTransformRecieved;
	public bool isSwitchCamReceived;
	public bool timerPackReceived;
	public bool emotionReceived;
	public bool playAgainRequestReceived;
	public bool nailsPosReceived;
	public Vector3 finalPos;
	/// <summary>
	/// Stays -1 until the first M packet delivers the opponent's score.
	/// </summary>
	public int playerScore=-1;
	
	public List<Participant> players;
	public Participant myself;
	public Participant opponent;

	public string opponentName;
	public string currentFlag;
	public float[] nailsPos;

	public Sprite emotionSprite;
	/// <summary>
	/// Keeps ShowWaitingRoomUI to one call per instance, since setup progress can be reported many
	/// times.
	/// </summary>
	bool showingWaitingRoom = false;

	private byte[] namePack;
	/// <summary>
	/// Private so instances come only from the static creation methods, each of which replaces
	/// sInstance.
	/// </summary>
	private MultiplayerManager ()
	{
		
	}

	/// <summary>
	/// The single live listener; CleanUp sets it to null, so Instance can be null after a match
	/// ends or an invitation is declined.
	/// </summary>
	private static MultiplayerManager sInstance = null;

	/// <summary>
	/// Creates multiplayer games with someone random
	/// </summary>
	/// <param name="variant">Variant.</param>
	public static void CreateQuickGame (uint variant)
	{
		// Asks for exactly one opponent (minimum and maximum both 1), matching the two-player
		// logic in OnRoomConnected.
		sInstance = new MultiplayerManager ();
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, variant, sInstance);
	}

	/// <summary>
	/// Creates multiplayer games with friends
	/// </summary>
	/// <param name="variant">Variant.</param>
	public static void CreateWithInvitationScreen (uint variant)
	{
		// Same one-opponent room, but lets the player pick whom to invite.
		sInstance = new MultiplayerManager ();
		PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(1, 1, variant, sInstance);
	}

	/// <summary>
	/// Accepts from inbox of invited game.
	/// </summary>
	public static void AcceptFromInbox ()
	{
		// A new listener is created before accepting, so state from any earlier match is dropped.
		sInstance = new MultiplayerManager ();
		PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(sInstance);
	}

	/// <summary>
	/// Accepts the invitation from google play services.
	/// </summary>
	/// <param name="invitationId">Invitation identifier.</param>
	public static void AcceptInvitation (string invitationId)
	{
		sInstance = new MultiplayerManager ();
		PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitationId, sInstance);
	}

	/// <summary>
	/// Gets or sets the state of the game.
	/// </summary>
	/// <value>The state.</value>
	public GameState State {
		get { 
			return mGameState;
		}
		set {
			mGameState = value;
		}
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static MultiplayerManager Instance {
		get {
			return sInstance;
		}
	}

	/// <summary>
	/// Raises the room connected event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void OnRoomConnected (bool success)
	{
		// With exactly two connected participants, the opponent is whichever entry in players is
		// not this device's participant.
		if (success) {
			myself=GetSelf();
			players=GetPlayers();
			if(myself.ParticipantId==players[0].ParticipantId)
			{
				opponent=players[1];
			}
			else
			{
				opponent=players[0];
			}
			mGameState = GameState.Playing;
		} else {
			// A participant leaving sets Refused before the failed connection is reported, and
			// that more specific state is kept.
			if(mGameState==MultiplayerManager.GameState.Refused)return;
			mGameState = GameState.SetupFailed;
		}
	}

	/// <summary>
	/// Raises the left room event.
	/// </summary>
	public void OnLeftRoom ()
	{
		// Any departure other than after a finished match counts as an abort.
		if (mGameState != GameState.Finished) {
			mGameState = GameState.Aborted;
		}
	}

	/// <summary>
	/// Raises the peers connected event.
	/// </summary>
	/// <param name="peers">Peers.</param>
	public void OnPeersConnected (string[] peers)
	{

	}

	/// <summary>
	/// Raises the participant left event.
	/// </summary>
	/// <param name="participant">Participant.</param>
	public void OnParticipantLeft (Participant participant)
	{
		// Marks the room as refused when a participant leaves, e.g. an invitee declining;
		// OnRoomConnected then keeps this state on failure.
		mGameState = GameState.Refused;
	}

	/// <summary>
	/// Raises the peers disconnected event.
	/// </summary>
	/// <param name="peers">Peers.</param>

	public void OnPeersDisconnected (string[] peers)
	{
		OnlineMultiplayerController game = OnlineMultiplayerController.Instance;
		if (game != null) {
			// When the play-again prompt is open it is closed first; if the match is also
			// unfinished, the next block shows the disconnect panel a second time.
			if(game.playAgainPanel.GetBool("IsOpen"))
			{
				game.playAgainPanel.SetBool("IsOpen", false);
				game.disconnectText.text=LanguageManager.Instance.GetTextValue("OpponentLeftGame");
				game.OpenDisconnectPanel ();
			}
			if(!game.matchFinished){
			game.disconnectText.text=LanguageManager.Instance.GetTextValue("OpponentLeftGame");
			game.OpenDisconnectPanel ();
			}
		}
	}

	/// <summary>
	/// Raises the room setup progress event.
	/// </summary>
	/// <param name="percent">Percent.</param>
	public void OnRoomSetupProgress (float percent)
	{
		UserSessionScript userSession = UserSessionScript.Instance;
		UIManager uiManager = UIManager.Instance;
		// Only set when joining through an invitation; the host's own setup skips these checks.
		Invitation invitation=PlayGamesPlatform.Instance.RealTime.GetInvitation();
		if(invitation!=null)
		{
			// Any variant other than 3 or 4 gets the high fee here, but out-of-range variants are
			// declined below before the fee matters.
			if(invitation.Variant==GameTypeLessVariant)
			{
				userSession.gameTypeCost=ProjectConsts.gameTypeLessEntryFee;
			}
			else if(invitation.Variant==GameTypeMediumVariant)
			{
				userSession.gameTypeCost=ProjectConsts.gameTypeMediumEntryFee;
			}
			else 
			{
				userSession.gameTypeCost=ProjectConsts.gameTypeHighEntryFee;
			}
			
			if(invitation.Variant==GameTypeLessVariant||invitation.Variant==GameTypeMediumVariant||invitation.Variant==GameTypeHighVariant)
			{
				// Declines when the player cannot pay, e.g. coin 40 against a fee of 50; CleanUp
				// leaves the room and clears sInstance, so the waiting room is never shown.
				if(userSession.coin<userSession.gameTypeCost)
				{
					PlayGamesPlatform.Instance.RealTime.DeclineInvitation (invitation.InvitationId);
					Instance.CleanUp ();
					uiManager.pupWaitingOpponent.SetBool("IsOpen", false);
					uiManager.panelFadeBack.SetActive(false);
					uiManager.buyCoinText.text=LanguageManager.Instance.GetTextValue("NotEnoughCoin");
					uiManager.winBuyCoinShow();
					AdManager.Instance.HideBanner();
					return;
				}
			}
			else if(invitation.Variant>GameTypeHighVariant)
			{
				// A variant above 5 is declined and the upgrade popup is shown instead.
				PlayGamesPlatform.Instance.RealTime.DeclineInvitation (invitation.InvitationId);
				Instance.CleanUp ();
				uiManager.pupWaitingOpponent.SetBool("IsOpen", false);
				uiManager.pupUpgradeShow();
				return;
			}
			else 
			{
				// A variant below 3 is declined and the version-difference popup is shown.
				PlayGamesPlatform.Instance.RealTime.DeclineInvitation (invitation.InvitationId);
				Instance.CleanUp ();
				uiManager.pupWaitingOpponent.SetBool("IsOpen", false);
				uiManager.pupVersionDiffShow();
				return;
			}
		}
		// Only reached when there is no invitation or the invitation passed every check above.
		mGameState = GameState.SettingUp;
		if (!showingWaitingRoom)
		{	
			showingWaitingRoom = true;
			PlayGamesPlatform.Instance.RealTime.ShowWaitingRoomUI();
		}
	}

	/// <summary>
	/// Raises the real time message received event.
	/// </summary>
	/// <param name="isReliable">If set to <c>true</c> is reliable.</param>
	/// <param name="senderId">Sender identifier.</param>
	/// <param name="data">Data.</param>
	public void OnRealTimeMessageReceived (bool isReliable, string senderId, byte[] data)
	{
		// Offsets follow the sender layouts: byte 0 is the tag, and each float or int occupies 4
		// bytes starting at 1, 5, 9 and so on.
		if (data [0] == 'K') {
			kickPosX = BitConverter.ToSingle (data, 1);
			kickPosY = BitConverter.ToSingle (data, 5);
			kickPosZ = BitConverter.ToSingle (data, 9);
			isKickPosRecieved=true;
		}
		else if(data[0]=='F'){
			// Stored directly as a Vector3, unlike the kick vector, which waits for UpdateSelf.
			finalPos=new Vector3 (BitConverter.ToSingle (data, 1),BitConverter.ToSingle (data, 5),BitConverter.ToSingle (data, 9));
			isFinalPosReceived=true;
		}
		else if (data [0] == 'C') {
			// Position is in bytes 1 to 12, Euler rotation in bytes 13 to 24, matching
			// SendcamTransformPack.
			camPosX = BitConverter.ToSingle (data, 1);
			camPosY = BitConverter.ToSingle (data, 5);
			camPosZ = BitConverter.ToSingle (data, 9);
			camRotX = BitConverter.ToSingle (data, 13);
			camRotY = BitConverter.ToSingle (data, 17);
			camRotZ = BitConverter.ToSingle (data, 21);
			isCamTransformRecieved = true;
		}
		else if(data[0]=='P'){
			// The sender packs only x and z for each nail, so nailsPos holds interleaved pairs; 3
			// nails make 25 bytes, giving (25-1)/4 = 6 floats: x0, z0, x1, z1, x2, z2.
			nailsPos=new float[(data.Length-1)/4];

			for(int i=0;i<nailsPos.Length;i++)
			{
				nailsPos[i]=BitConverter.ToSingle(data, (i*4)+1);
			}
			nailsPosReceived=true;
		}
		else if(data [0]=='E'){
			// The int picks a sprite at Resources path Emoticons/<number>.
			int emotionNum=BitConverter.ToInt32 (data, 1);
			emotionSprite = Resources.Load<Sprite> ("Emoticons/"+emotionNum.ToString());
			emotionReceived=true;
		}

		else if(data [0]=='M'){
			// Updates the opponent's star display immediately when the match controller exists.
			playerScore=BitConverter.ToInt32 (data, 1);
			OnlineMultiplayerController game =OnlineMultiplayerController.Instance;
			if (game) {
				game.PlayerStarCalculator(playerScore, game.otherStarContainer);
			}
		}
		else if(data [0]=='G'){
			// Opens the play-again prompt and pause overlay, and clears the finish-panel flag
			// while the prompt is up.
			playAgainRequestReceived=true;
			OnlineMultiplayerController game = OnlineMultiplayerController.Instance;
			game.playAgainPanel.gameObject.SetActive(true);
			game.playAgainPanel.SetBool("IsOpen", true);
			game.pausePanel.SetActive(true);
			game.IsFinishPanel=false;			
		}
		else if(data [0]=='B'){
			// Answer to our play-again request: true reloads the OnlineMultiplayer scene, false
			// closes the prompt and shows the decline text.
			bool response=BitConverter.ToBoolean (data, 1);
			if (response) {
				Application.LoadLevel("OnlineMultiplayer");
				AdManager.Instance.HideBanner (); 
			} else {
				OnlineMultiplayerController game = OnlineMultiplayerController.Instance;
				game.playAgainPanel.SetBool("IsOpen", false);
				game.pausePanel.SetActive(false);
				game.IsFinishPanel=true;
				game.waitingOpponentText.text=LanguageManager.Instance.GetTextValue("PlayAgainDecline");
			}
			// Cleared in both cases because the request has been answered.
			playAgainRequestReceived=false;
		}
		else if(data [0]=='S'){
			// Takes the sent bool as is, so a false packet clears the flag.
			isSwitchCamReceived=BitConverter.ToBoolean (data, 1);	
		}
		else if(data [0]=='T'){
			// Carries no payload; its arrival is the whole signal.
			timerPackReceived=true;
		}
		else if(data [0]=='R'){
			// The opponent's chat-block setting: blocking closes the chat and hides the unread
			// badge; unblocking shows the badge only if unread messages are counted.
			bool blockMessaging=BitConverter.ToBoolean (data, 1);
			OnlineMultiplayerController game = OnlineMultiplayerController.Instance;
			game.chatBtn.image.sprite= blockMessaging ? game.chatBlockSprite : game.chatAllowSprite;

			if(blockMessaging) 
			{
				game.chatAnimator.SetBool("IsOpen", false);
				game.msgCountImage.SetActive(false);
			}
			else
			{
				if(game.msgCount!=0)
					game.msgCountImage.SetActive(true);
			}
		}
		else if(data [0]=='N'){
			// The name arrives as UTF-16 text after the tag byte and is upper-cased before
			// display.
			opponentName=System.Text.Encoding.Unicode.GetString(data, 1, data.Length-1).ToUpper();
			if(OnlineMultiplayerController.Instance)
			{
				OnlineMultiplayerController.Instance.otherPlayerName.text=opponentName;
				// Announces the connection in grey in the chat log; scrollbar value 0 scrolls to
				// the newest line.
				OnlineMultiplayerController.Instance.chatContent.text+="<color=#808080ff>"+EscapeRichText(opponentName)+" "+LanguageManager.Instance.GetTextValue("ConnectedGame")+"</color>\n";
				OnlineMultiplayerController.Instance.chatScrollBar.value=0;
			}
		}
		else if(data [0]=='O'){
			string message=System.Text.Encoding.Unicode.GetString(data, 1, data.Length-1);
			OnlineMultiplayerController game = OnlineMultiplayerController.Instance;
			if(game)
			{
				// Falls back to a localized label if no N packet has arrived yet.
				string opponent=string.IsNullOrEmpty(opponentName)?LanguageManager.Instance.GetTextValue("Opponent"):opponentName;
				game.chatContent.text+=EscapeRichText("<"+opponent+">")+"  <color=#BB0000>"+EscapeRichText(message)+"</color>\n";
				game.chatScrollBar.value=0f;
				// Unread messages are counted only while the chat panel is closed.
				if(!game.chatAnimator.GetBool("IsOpen"))
				{
					game.msgCountImage.SetActive(true);
					Text msgCount=game.msgCountImage.GetComponentInChildren<Text>();
					game.msgCount++;
					msgCount.text=game.msgCount.ToString();
				}
			} 
		}
		else if(data [0]=='J'){
			// The flag name is stored even when the scene objects below are missing.
			currentFlag=System.Text.Encoding.Unicode.GetString(data, 1, data.Length-1);
			MultiplayerWoodBallManager game =MultiplayerWoodBallManager.Instance;
			// Textures come from FlagTextures/<flag> and sprites from FlagTextures/<flag>-FLAG;
			// the same texture is applied to both opponent materials.
			if (game && game.opponentFlagMaterial) {
				Texture flagTexture=Resources.Load<Texture>("FlagTextures/"+currentFlag);
				game.opponentFlagMaterial.SetTexture("_MainTex",flagTexture);
				game.opponentCrossMaterial.SetTexture("_MainTex",flagTexture);
				Sprite smallFlagTexture=Resources.Load<Sprite>("FlagTextures/"+currentFlag+"-FLAG");
				game.opponentFlagImage.sprite=smallFlagTexture;
				game.opponentVsFlag.sprite=smallFlagTexture;
			}
		}
	}

	/// <summary>
	/// Keeps rich text tags in received text from being parsed, so the text is shown as written.
	/// </summary>
	private static string EscapeRichText(string text)
	{
		// A zero-width space after each '<' stops Unity from recognizing a tag; null or empty text
		// is returned unchanged.
		return string.IsNullOrEmpty(text) ? text : text.Replace("<", "<\u200B");
	}

	/// <summary>
	/// Gets the self.
	/// </summary>
	/// <returns>The self.</returns>
	public Participant GetSelf ()
	{
		return PlayGamesPlatform.Instance.RealTime.GetSelf();
	}

	/// <summary>
	/// Gets the players.
	/// </summary>
	/// <returns>The players.</returns>
	public List<Participant> GetPlayers ()
	{
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
	}

	Participant GetParticipant (string participantId)
	{
		return PlayGamesPlatform.Instance.RealTime.GetParticipant(participantId);
	}

	/// <summary>
	/// Clean up this instance and sets state to Aborted.
	/// </summary>
	public void CleanUp ()
	{
		// Leaving the room also triggers OnLeftRoom, and clearing sInstance makes Instance null
		// for later callers.
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		mGameState = GameState.Aborted;
		sInstance = null;
	}

	public void UpdateSelf(Rigidbody obj)
	{
		// Applies the stored kick as one impulse whether or not a new K packet arrived, so callers
		// check isKickPosRecieved first.
		force=new Vector3(kickPosX,kickPosY,kickPosZ);
		obj.AddForce(force,ForceMode.Impulse);
		isKickPosRecieved=false;
	}

	public void UpdateCam(Camera cam)
	{
		// Applies only a pending transform, then clears the flag so each packet is used once.
		if(isCamTransformRecieved)
		{
			camPos=new Vector3(camPosX,camPosY,camPosZ);
			camRot=new Vector3(camRotX,camRotY,camRotZ);
			cam.transform.position =camPos ;
			cam.transform.eulerAngles =camRot ;
			isCamTransformRecieved=false;
		}
	}

	public void SendkickPosPack(Vector3 kickPos)
	{
		// Layout: 'K', then x, y, z as 4-byte floats at offsets 1, 5 and 9, read back by the K
		// branch of OnRealTimeMessageReceived.
		kickPosPack [0] = (byte)'K';
		Array.Copy (BitConverter.GetBytes (kickPos.x), 0, kickPosPack, 1, 4);
		Array.Copy (BitConverter.GetBytes (kickPos.y), 0, kickPosPack, 5, 4);
		Array.Copy (BitConverter.GetBytes (kickPos.z), 0, kickPosPack, 9, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, kickPosPack);
	}

	public void SendcamTransformPack(Camera cam)
	{
		// Layout: 'C', then position x, y, z and Euler x, y, z at offsets 1 through 21.
		camTransformPack [0] = (byte)'C';			
		Array.Copy (BitConverter.GetBytes (cam.transform.position.x), 0, camTransformPack, 1, 4);
		Array.Copy (BitConverter.GetBytes (cam.transform.position.y), 0, camTransformPack, 5, 4);
		Array.Copy (BitConverter.GetBytes (cam.transform.position.z), 0, camTransformPack, 9, 4);
		Array.Copy (BitConverter.GetBytes (cam.transform.rotation.eulerAngles.x), 0, camTransformPack, 13, 4);
		Array.Copy (BitConverter.GetBytes (cam.transform.rotation.eulerAngles.y), 0, camTransformPack, 17, 4);
		Array.Copy (BitConverter.GetBytes (cam.transform.rotation.eulerAngles.z), 0, camTransformPack, 21, 4);
		// Sent unreliably (first argument false), unlike every other packet here, so a lost camera
		// update is simply replaced by the next one.
		PlayGamesPlatform.Instance.RealTime.SendMessage (false, opponent.ParticipantId, camTransformPack);
	}	

	public void SendSwitchCamRequestPack(bool isSwitch)
	{
		// Byte 1 holds the bool as the single byte BitConverter produces.
		boolPack [0] = (byte)'S';			
		Array.Copy (BitConverter.GetBytes (isSwitch), 0, boolPack, 1, 1);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, boolPack);
	}

	public void SendBlockMessagingPack(bool blockMessaging)
	{
		boolPack [0] = (byte)'R';			
		Array.Copy (BitConverter.GetBytes (blockMessaging), 0, boolPack, 1, 1);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, boolPack);
	}

	public void SendTimerPack()
	{
		// Tag-only signal; see boolPack for byte 1.
		boolPack [0] = (byte)'T';			
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, boolPack);
	}

	public void PlayAgainAnswer(bool isAccepted)
	{
		boolPack [0] = (byte)'B';			
		Array.Copy (BitConverter.GetBytes (isAccepted), 0, boolPack, 1, 1);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, boolPack);
	}

	public void SendPlayAgainPack()
	{
		// Requests a rematch; the opponent answers through PlayAgainAnswer as a B packet.
		boolPack [0] = (byte)'G';			
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, boolPack);
	}


	private byte[] nameBytes;
	public void SendNamePack()
	{
		// UTF-16 encoding takes two bytes per character, so a two-letter name gives a 5-byte
		// packet including the tag.
		nameBytes=System.Text.Encoding.Unicode.GetBytes (myself.DisplayName);
		namePack=new byte[nameBytes.Length+1];
		namePack [0] = (byte)'N';			
		Array.Copy (nameBytes, 0, namePack, 1, nameBytes.Length);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, namePack);
	}

	public void SendChatMessage(string message)
	{
		byte[] messageBytes=System.Text.Encoding.Unicode.GetBytes (message);
		byte[] chatPack=new byte[messageBytes.Length+1];
		chatPack [0] = (byte)'O';			
		Array.Copy (messageBytes, 0, chatPack, 1, messageBytes.Length);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, chatPack);
	}

	public void SendFlag(string currentFlag)
	{
		byte[] flagBytes=System.Text.Encoding.Unicode.GetBytes (currentFlag);
		byte[] flagPack=new byte[flagBytes.Length+1];
		flagPack [0] = (byte)'J';			
		Array.Copy (flagBytes, 0, flagPack, 1, flagBytes.Length);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, flagPack);
	}
	byte[] nailsTransformPack;
	public void SendNailsPositions( GameObject[] nails)
	{
		// Eight bytes per nail because only x and z are packed; y is not sent.
		nailsTransformPack= new byte[nails.Length*8+1];
		nailsTransformPack[0] = (byte)'P';  
		for(int i=0;i<nails.Length;i++)
		{
			// Nail i's x goes at offset 8i+1 and its z at 8i+5.
			Array.Copy (BitConverter.GetBytes (nails[i].transform.position.x), 0, nailsTransformPack, (i*8)+1, 4);
			Array.Copy (BitConverter.GetBytes (nails[i].transform.position.z), 0, nailsTransformPack, (i*8)+5, 4);
		}
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, nailsTransformPack);
	}

	public void SendGameVersion(int version)
	{
		// Layout: 'V' followed by the version as a 4-byte int.
		versionPack [0] = (byte)'V';			
		Array.Copy (BitConverter.GetBytes (version), 0, versionPack, 1, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, versionPack);
	}
	
	public void SendEmotionPack(int emotionNum)
	{
		emotionPack [0] = (byte)'E';			
		Array.Copy (BitConverter.GetBytes (emotionNum), 0, emotionPack, 1, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, emotionPack);
	}

	public void SendScorePack(int score)
	{
		// Allocated per call rather than reusing a shared buffer: 'M' plus a 4-byte int.
		byte[] scorePack=new byte[5];
		scorePack [0] = (byte)'M';			
		Array.Copy (BitConverter.GetBytes (score), 0, scorePack, 1, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, scorePack);
	}

	public void SendFinalPosPack (Vector3 pos)
	{

		// Same 13-byte layout as the kick packet, under tag 'F'.
		finalPosPack[0]=(byte)'F';
		Array.Copy (BitConverter.GetBytes (pos.x), 0, finalPosPack, 1, 4);
		Array.Copy (BitConverter.GetBytes (pos.y), 0, finalPosPack, 5, 4);
		Array.Copy (BitConverter.GetBytes (pos.z), 0, finalPosPack, 9, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessage (true, opponent.ParticipantId, finalPosPack);
	}


}
