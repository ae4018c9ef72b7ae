// Stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api). Ads are not rebuilt: no ad
// ever fills, so a load ends one frame later in OnAdFailedToLoad ("No fill").
using System;
using UnityEngine;

// The events of a filled or played ad are never raised: no ad fills.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        /// <summary>The standard 320x50 banner; the stand-in shows no banner, so it holds no size.</summary>
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        private readonly string adUnitId;
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("GoogleMobileAds: banner " + adUnitId + " requested; no ad fills.");
            StandIns.NextFrame.Run(() =>
            {
                if (!destroyed && OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        private readonly string adUnitId;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("GoogleMobileAds: interstitial " + adUnitId + " requested; no ad fills.");
            StandIns.NextFrame.Run(() =>
            {
                if (!destroyed && OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }

        /// <summary>Nothing is ever loaded, so nothing opens.</summary>
        public void Show()
        {
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }
}
