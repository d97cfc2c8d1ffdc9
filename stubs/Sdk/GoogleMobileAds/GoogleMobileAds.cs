// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): interstitials and banners of a plain
// ad network. A requested ad loads the next frame (OnAdLoaded), or fails (OnAdFailedToLoad) when the
// device has no internet. A shown interstitial raises OnAdOpening, logs "ad: admob interstitial shown",
// and closes by itself after a second of unscaled time (OnAdClosed, "ad: admob interstitial closed");
// it is then used up. A banner is on screen once loaded unless hidden, with a log line each time it
// shows or hides.
using System;
using StandIn;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize() { }
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    /// <summary>What the interstitial and the banner share: loading and the load events.</summary>
    public abstract class AdBase
    {
        protected bool m_loaded, m_destroyed;
        int m_request;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            int id = ++m_request;
            m_loaded = false;
            SdkRunner.After(0f, () =>
            {
                if (m_destroyed || id != m_request) return;
                if (!SdkRunner.Online)
                {
                    if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                    return;
                }
                m_loaded = true;
                Loaded();
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        protected virtual void Loaded() { }

        protected void RaiseOpening() { if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty); }
        protected void RaiseClosed() { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); }

        public virtual void Destroy() { m_destroyed = true; m_loaded = false; }
    }

    public class InterstitialAd : AdBase
    {
        bool m_showing;

        public InterstitialAd(string adUnitId) { }

        public bool IsLoaded() { return m_loaded && !m_showing; }

        public void Show()
        {
            if (!IsLoaded() || m_destroyed) return;
            m_showing = true;
            m_loaded = false;
            Log.Write("ad", "admob interstitial shown");
            RaiseOpening();
            SdkRunner.After(SdkRunner.AdSeconds, () =>
            {
                m_showing = false;
                Log.Write("ad", "admob interstitial closed");
                RaiseClosed();
            });
        }
    }

    public class BannerView : AdBase
    {
        readonly AdPosition m_position;
        bool m_hidden, m_onScreen;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_position = position; }

        public void Show() { m_hidden = false; Refresh(); }
        public void Hide() { m_hidden = true; Refresh(); }
        public override void Destroy() { base.Destroy(); Refresh(); }
        protected override void Loaded() { Refresh(); }

        void Refresh()
        {
            bool onScreen = m_loaded && !m_hidden && !m_destroyed;
            if (onScreen == m_onScreen) return;
            m_onScreen = onScreen;
            Log.Write("ad", onScreen ? "admob banner shown at " + m_position.ToString().ToLowerInvariant() : "admob banner hidden");
        }
    }
}
