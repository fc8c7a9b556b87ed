// Stand-in for the Vungle plug-in: rewarded video. There is no ad server: an ad is available once
// initialized (unless the host sets AdsUnavailable), and playing it runs to its end.
using System;

public static class Vungle
{
    /// <summary>Host switch: while true, no ad is available.</summary>
    public static bool AdsUnavailable;

    private static bool initialized;

    public static event Action onAdEndedEvent;

    public static void init(string androidAppId, string iosAppId)
    {
        initialized = true;
    }

    public static bool isAdvertAvailable()
    {
        return initialized && !AdsUnavailable;
    }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        if (isAdvertAvailable() && onAdEndedEvent != null)
            onAdEndedEvent();
    }
}
