using System;
using AudienceNetwork;
using UnityEngine;

/// <summary>
/// Native-ad view (Audience Network). The ad request goes through the SDK's InterstitialAd load
/// callbacks: a filled ad raises NativeAdCoverFinished once it can be shown in this view, a failed
/// one NativeAdLoadFailed. Callers set the delegates with = or +=.
/// </summary>
public class NativeAdScript : MonoBehaviour
{
    public string PlacementId = "YOUR_FB_NATIVE_PLACEMENT_ID";

    public Action NativeAdLoadFailed;
    public Action NativeAdCoverFinished;
    public RectTransform mRectTransform;

    private InterstitialAd nativeAd;

    void Awake()
    {
        if (mRectTransform == null)
        {
            mRectTransform = transform as RectTransform;
        }
    }

    public void LoadAd()
    {
        if (nativeAd != null)
        {
            nativeAd.Dispose();
        }
        nativeAd = new InterstitialAd(PlacementId);
        nativeAd.Register(gameObject);
        nativeAd.InterstitialAdDidLoad = delegate ()
        {
            if (NativeAdCoverFinished != null)
            {
                NativeAdCoverFinished();
            }
        };
        nativeAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            Debug.Log("NativeAdScript: load failed: " + error);
            if (NativeAdLoadFailed != null)
            {
                NativeAdLoadFailed();
            }
        };
        nativeAd.LoadAd();
    }

    void OnDestroy()
    {
        if (nativeAd != null)
        {
            nativeAd.Dispose();
            nativeAd = null;
        }
    }
}
