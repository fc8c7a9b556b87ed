// Stand-in for the Google Play Games plug-in: the platform. There is no server: a fixed local
// player signs in unless the host sets SignInRefused; scores are kept here, best per leaderboard.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>Host switch: while true, every sign-in is refused.</summary>
        public static bool SignInRefused;

        public static bool DebugLogEnabled { get; set; }

        private static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        private bool authenticated;

        public PlayGamesClientConfiguration Configuration { get; private set; }
        public RealTimeMultiplayerClient RealTime { get; private set; }
        public SavedGameClient SavedGame { get; private set; }
        public ILocalUser localUser { get; private set; }
        /// <summary>Host-readable: the best score reported to each leaderboard id.</summary>
        public Dictionary<string, long> BestScores { get; } = new Dictionary<string, long>();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
            RealTime = new RealTimeMultiplayerClient();
            SavedGame = new SavedGameClient();
            localUser = new PlayGamesLocalUser(this);
        }

        /// <summary>
        /// The silent flag is ignored; while SignInRefused is false this signs in at once, and once
        /// signed in, a later refusal does not sign the player out.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            if (!SignInRefused)
                authenticated = true;
            callback(authenticated);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void SignOut()
        {
            authenticated = false;
        }

        /// <summary>
        /// Always reports success to the callback; nothing is sent anywhere.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!BestScores.TryGetValue(board, out best) || score > best)
                BestScores[board] = score;
            callback(true);
        }

        /// <summary>
        /// Empty: shows nothing, where the plug-in opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
        }

        /// <summary>Host-facing: an invitation arrives; it waits in RealTime's inbox and is handed
        /// to the delegate given to PlayGamesClientConfiguration.Builder.WithInvitationDelegate.</summary>
        public void RaiseInvitation(Invitation invitation, bool shouldAutoAccept)
        {
            RealTime.Inbox.Add(invitation);
            if (Configuration.InvitationDelegate != null)
                Configuration.InvitationDelegate(invitation, shouldAutoAccept);
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback, false);
        }
    }
}
