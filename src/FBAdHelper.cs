/*
 * Wraps one interstitial ad from the Audience Network SDK. InitFullAd replaces any previous ad,
 * wires the load, error and close events and starts loading. The load event sets the load flag,
 * and either ShowFullAd or, when auto-show was requested, Update consumes it to show the ad once.
 * Closing the ad reports true to the stored callback a single time.
 */
using System;
using UnityEngine;
using AudienceNetwork;

public class FBAdHelper : MonoBehaviour
{
    public static FBAdHelper Instance;

    private InterstitialAd FullAd;
    private Action<bool> FullCallBack;
    private bool AutoShow;
    private bool load;

    void Awake() {
        Instance = this;

    }

    void OnDestroy() {
        if (FullAd != null) {
            FullAd.Dispose();
        }
    }

    /// <summary>
    /// 初始化全局广告
    /// </summary>
    public void InitFullAd(bool autoShow, Action<bool> callback) {
        // A previous ad is disposed before its replacement is created, and OnDestroy disposes the
        // last one.
        if (FullAd != null) {
            FullAd.Dispose();
        }
        FullAd = new InterstitialAd("YOUR_PLACEMENT_ID");

        FullAd.Register(gameObject);
        FullAd.InterstitialAdDidClose += FullAdCallback;

        FullAd.InterstitialAdDidFailWithError += InterstitialAdDidFailWithError;
        FullAd.InterstitialAdDidLoad += InterstitialAdDidLoad;

        // Initiate a request to load an ad.
        FullAd.LoadAd();

        FullCallBack = callback;
        AutoShow = autoShow;
        load = false;
    }

    private void InterstitialAdDidFailWithError(string error)
    {
    }

    private void InterstitialAdDidLoad()
    {
        load = true;

    }

    /// <summary>
    /// 显示全局广告
    /// </summary>
    /// <returns>广告显示成功与否</returns>
    public bool ShowFullAd() {
        // Returns false without showing anything when no ad has loaded.
        // Clearing load makes each loaded ad show once.
        if (load)
        {
            load = false;
            FullAd.Show();
            return true;
        }
        return load;
    }

    private void FullAdCallback() {
        if (FullCallBack != null) {
            FullCallBack(true);
            // Clearing the callback means a later close reports nothing until InitFullAd stores a
            // new one.
            FullCallBack = null;
        }
    }


    void Update() {
        if (AutoShow && load)
        {
            load = false;
            FullAd.Show();
        }
    }
}
