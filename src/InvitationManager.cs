using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/*
 * Keeps the last Play Games invitation received until the player accepts it (Clear) or declines it.
 * The main menu polls Invitation and shows the invitation popup while one is waiting.
 */
public class InvitationManager
{
	private Invitation invitation;

	private static InvitationManager sInstance = new InvitationManager ();
	public static InvitationManager Instance{
		get {
			return sInstance;
		}
	}

	public Invitation Invitation{
		get {
			return invitation;
		}
	}

	// Handed to Play Games as its invitation delegate
	public void OnInvitationReceived (Invitation invitation, bool shouldAutoAccept)
	{
		this.invitation = invitation;
	}

	public void DeclineInvitation ()
	{
		PlayGamesPlatform.Instance.RealTime.DeclineInvitation (invitation.InvitationId);
		Clear ();
	}

	public void Clear ()
	{
		invitation = null;
	}
}
