// Stand-in for the Soomla plug-in: social sign-in and sharing. There is no social network: Login
// logs the provider in, and a logged-in provider's story or status update finishes at once.
using System;
using System.Collections.Generic;

namespace Soomla.Profile
{
    public enum Provider
    {
        FACEBOOK,
        TWITTER
    }

    public enum SocialActionType
    {
        UPDATE_STATUS,
        UPDATE_STORY
    }

    public class UserProfile
    {
    }

    public class SocialPageData<T>
    {
    }

    /// <summary>
    /// Only OnSoomlaProfileInitialized and OnSocialActionFinished are ever raised here; the cancel,
    /// fail, rating and contacts events are declared but never fire.
    /// </summary>
    public static class ProfileEvents
    {
        public static event Action OnSoomlaProfileInitialized;
        public static event Action<Provider, SocialActionType, string> OnSocialActionFinished;
        public static event Action<Provider, SocialActionType, string> OnSocialActionCancelled;
        public static event Action<Provider, SocialActionType, string, string> OnSocialActionFailed;
        public static event Action OnUserRatingEvent;
        public static event Action<Provider, SocialPageData<UserProfile>, string> OnGetContactsFinished;

        internal static void RaiseInitialized()
        {
            if (OnSoomlaProfileInitialized != null)
                OnSoomlaProfileInitialized();
        }

        internal static void RaiseActionFinished(Provider provider, SocialActionType action, string payload)
        {
            if (OnSocialActionFinished != null)
                OnSocialActionFinished(provider, action, payload);
        }
    }

    public static class SoomlaProfile
    {
        private static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

        public static void Initialize()
        {
            ProfileEvents.RaiseInitialized();
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return loggedIn.Contains(provider);
        }

        public static void Login(Provider provider)
        {
            loggedIn.Add(provider);
        }

        public static void Logout(Provider provider)
        {
            loggedIn.Remove(provider);
        }

        /// <summary>
        /// A provider that is not logged in gets no event at all.
        /// </summary>
        public static void UpdateStory(Provider provider, string message, string name, string caption,
            string description, string link, string pictureUrl, string payload)
        {
            if (IsLoggedIn(provider))
                ProfileEvents.RaiseActionFinished(provider, SocialActionType.UPDATE_STORY, payload);
        }

        public static void UpdateStatus(Provider provider, string status, string payload)
        {
            if (IsLoggedIn(provider))
                ProfileEvents.RaiseActionFinished(provider, SocialActionType.UPDATE_STATUS, payload);
        }
    }
}
