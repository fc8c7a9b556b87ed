// Stand-in for the Google Mobile Ads plug-in: banner and interstitial ads. There is no ad server:
// every ad loads. A banner is shown from LoadAd until hidden or destroyed (Visible tells);
// an interstitial's LoadAd raises AdLoaded and its Show raises AdClosed.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();

        private AdSize()
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private bool loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        /// <summary>Host-readable: whether the banner is on screen.</summary>
        public bool Visible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            loaded = Visible = true;
        }

        public void Show()
        {
            Visible = loaded;
        }

        public void Hide()
        {
            Visible = false;
        }

        public void Destroy()
        {
            loaded = Visible = false;
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        /// <summary>Host-readable: how many interstitials have been shown.</summary>
        public static int ShownCount { get; private set; }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (AdLoaded != null)
                AdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            ShownCount++;
            if (AdClosed != null)
                AdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
