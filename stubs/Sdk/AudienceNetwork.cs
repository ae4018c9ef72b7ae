// Stand-in for the Audience Network SDK (namespace AudienceNetwork). Ads are not rebuilt: no ad ever
// fills, so a load ends one frame later in InterstitialAdDidFailWithError("No fill").
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void InterstitialAdCallback();

    public delegate void InterstitialAdErrorCallback(string error);

    public class InterstitialAd : IDisposable
    {
        public InterstitialAdCallback InterstitialAdDidLoad;
        public InterstitialAdCallback InterstitialAdDidClose;
        public InterstitialAdErrorCallback InterstitialAdDidFailWithError;

        private readonly string placementId;
        private bool disposed;

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            Debug.Log("AudienceNetwork: interstitial " + placementId + " requested; no ad fills.");
            StandIns.NextFrame.Run(() =>
            {
                if (!disposed && InterstitialAdDidFailWithError != null)
                {
                    InterstitialAdDidFailWithError("No fill");
                }
            });
        }

        /// <summary>Nothing is ever loaded, so nothing shows: false.</summary>
        public bool Show()
        {
            return false;
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    /// <summary>Held in a field only.</summary>
    public class AdView
    {
    }
}

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        /// <summary>Device pixels to density-independent points. There is no display here, so the density is 1.</summary>
        public static double convert(double deviceSize)
        {
            return deviceSize;
        }
    }
}
