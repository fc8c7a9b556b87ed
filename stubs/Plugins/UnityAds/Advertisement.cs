// Stand-in for the Unity Ads plug-in: video ads. There is no ad server: an ad is ready once the
// service is initialized (unless the host sets AdsUnavailable), and a shown ad is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public enum DebugLevel
        {
            None
        }

        /// <summary>Host switch: while true, no ad is ready.</summary>
        public static bool AdsUnavailable;

        public static DebugLevel debugLevel { get; set; }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string zoneId)
        {
            return isInitialized && !AdsUnavailable;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = IsReady(zoneId) ? ShowResult.Finished : ShowResult.Failed;
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
