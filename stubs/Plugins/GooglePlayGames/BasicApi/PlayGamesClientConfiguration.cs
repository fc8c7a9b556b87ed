// Stand-in for the Google Play Games plug-in: the client configuration and its builder.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public class PlayGamesClientConfiguration
    {
        /// <summary>Where received invitations go (PlayGamesPlatform.RaiseInvitation calls it).</summary>
        public InvitationReceivedDelegate InvitationDelegate { get; private set; }

        public class Builder
        {
            private InvitationReceivedDelegate invitationDelegate;

            // Saved games are always available here (files in the data folder).
            public Builder EnableSavedGames()
            {
                return this;
            }

            public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
            {
                this.invitationDelegate = invitationDelegate;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { InvitationDelegate = invitationDelegate };
            }
        }
    }
}
