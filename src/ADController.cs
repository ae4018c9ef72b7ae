/*
 * Shows full-screen ads from two networks and reports whether any ad is on screen. A single
 * instance survives scene loads. InitStart sets up AdManager mediation with one Admob full-screen
 * unit and hooks its events; after that, closing an Admob ad leads straight into RequestAdmobFull.
 * RefreshFullAd is gated by the XML config and starts an Audience Network interstitial that shows
 * as soon as it loads and falls back to Admob if it fails. The Audience Network visibility flags
 * are kept here and OR-ed with AdManager's own state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtilities;
using UnityUtilities.Models;
using UnityUtilities.iOS;
using UnityEngine.UI;

public class ADController : MonoBehaviour
{
    public static ADController Init;

    private const string AdmobBannerID = "ca-app-pub-0000000000000000/0000000000";
    private const string AdmobInterID = "ca-app-pub-0000000000000000/1111111111";
    
    [HideInInspector] public bool IsFirst = true;
    /// <summary>
    /// Parsed as (Instance != null &amp;&amp; Instance.IsFullVisible) || IsFbFullVisible, since
    /// &amp;&amp; binds tighter than ||, so a visible Audience Network interstitial reports true
    /// even before AdManager exists.
    /// </summary>
    public bool IsFullVisible { get { return AdManager.Instance != null && AdManager.Instance.IsFullVisible || IsFbFullVisible; } }
    /// <summary>
    /// Same grouping as IsFullVisible, applied to banners.
    /// </summary>
    public bool IsBannerVisible { get { return AdManager.Instance != null && AdManager.Instance.IsBannerVisible || IsFbBannerVisible; } }
    public bool IsShowBanner { get { return _isShowBanner; } }
    public double FbBannerPos
    {
        get
        {
            // Screen height after AdUtility.convert, less 50; if convert returns 800 the result is
            // 750.
            return AudienceNetwork.Utility.AdUtility.convert(Screen.height) - 50;
        }
    }

    private bool _isShowBanner;
    public Action HiddenBannerAndFull;

    private AudienceNetwork.InterstitialAd fb_InterstitialAd = null;
    private AudienceNetwork.AdView fb_BannerAd = null;
    private const string FbInterID = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
    private bool IsFbFullVisible = false;
    private bool IsFbBannerVisible = false;
    private bool IsFbBannerLoaded = false;
   
    private string tempId;
 
    private CanvasHelper cvsHelper;
    private float _delayCheck;
    private float _delayShow;

    private bool _isDelay;
    private bool _initialized;
    private bool init = false;
    private void Awake()
    {
        // Keeps the first instance across scene loads and destroys any later copy, so Init refers
        // to the surviving controller.
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    public void InitStart()
    {
        // The init flag makes repeated calls no-ops, so the AdManager events are subscribed only
        // once.
        if (init) { return; }
        init = true;
        AdSettings adSettings = new AdSettings
        {
            AutoRefreshBanner = false,
            Providers = new Dictionary<AdProviderName, AdProvider>()
                {
                    {AdProviderName.Admob, new AdProvider { Name = AdProviderName.Admob, FullscreenUnitId = AdmobInterID}},
                }
        };

        AdManager.Initialize(adSettings);

        // Requests the first Admob full-screen ad right away; the event handlers are attached
        // after this call.
        AdManager.Instance.RequestFullscreen(AdProviderName.Admob, 100, false);
        AdManager.Instance.FullScreenFailed += AdManager_FullScreenFailed;
        AdManager.Instance.FullScreenLoaded += AdManager_FullScreenLoaded;
        AdManager.Instance.FullScreenClosed += AdManager_FullScreenClosed;
    }

    void OnLog(string msg)
    {
    }

    void Update()
    {
    }


    public void LoadLevelCheck (bool isshow)
    {
       
    }

    #region Refresh fullad or banner
    public void RefreshFullAd(int id)
    {
        OnLog("RefreshFullAd : " + id);
        // Nothing loads unless the XML config enables full ads; only id 1 starts the Audience
        // Network interstitial, and any other id, such as 10, falls to default and does nothing.
        if (XmlConfigManager.Init._XmlConfig.Common.FullAdEnable)
        {
            switch (id)
            {
                case 1:
                    LoadFbInterstitial();
                    break;

                default:
                    break;
            }
        }
    }
    #endregion

    #region AdManager mediate
    private void AdManager_BannerFailed(AdProviderName _name, string _msg)
    {
        AdManager.Instance.HideBanner();
    }

    private void AdManager_BannerLoaded(AdProviderName _name)
    {
        OnLog("#### AdManager_BannerLoaded : _name " + _name);
        // A banner that finishes loading while _isShowBanner is false is hidden at once.
        if (!_isShowBanner)
        {
            AdManager.Instance.HideBanner();
        }
    }

    private void AdManager_FullScreenFailed(AdProviderName _name, string _msg)
    {
        OnLog("#### AdManager_FullScreenFailed : " + _msg);
    }

    private void AdManager_FullScreenLoaded(AdProviderName _name)
    {
        OnLog("#### AdManager_FullScreenLoaded");
    }

    private void AdManager_FullScreenClosed(AdProviderName _name)
    {
        OnLog("#### AdManager_FullScreenClosed");
        // Closing an Admob ad goes to RequestAdmobFull, which shows an already loaded ad
        // immediately or requests a new one.
        RequestAdmobFull();
    }
    void RequestAdmobFull()
    {
        OnLog("#### Begin show admob full ad");
        if (AdManager.Instance.IsReady(AdProviderName.Admob, AdType.Fullscreen))
        {
            AdManager.Instance.ShowFullscreen();
        }
        else
        {
            AdManager.Instance.RequestFullscreen(AdProviderName.Admob, 100, false);
        }
    }
    #endregion

    #region FaceBook
    void interAdDidLoad()
    {
        // The flag is set before Show so IsFullVisible is already true while the interstitial is
        // on screen; the ad is shown as soon as it loads, not on a later call.
        IsFbFullVisible = true;
        fb_InterstitialAd.Show();
        OnLog("#### Interstitial ad loaded.");
    }

    void interAdDidFailWithError(string error)
    {
        IsFbFullVisible = false;
        // A failed Audience Network load falls back to Admob.
        RequestAdmobFull();
        OnLog("#### Interstitial ad failed to load with error: " + error);
    }

    void interAdDidClose()
    {
        IsFbFullVisible = false;
        OnLog("#### Interstitial ad closed.");
    }

    public void LoadFbInterstitial()
    {
        // An empty placement id skips loading entirely.
        if (string.IsNullOrEmpty(FbInterID)) { return; }
        // Each call creates a new InterstitialAd and replaces the reference held in the field.
        fb_InterstitialAd = new AudienceNetwork.InterstitialAd(FbInterID);
        fb_InterstitialAd.Register(this.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        fb_InterstitialAd.InterstitialAdDidLoad = (delegate () { interAdDidLoad(); });
        fb_InterstitialAd.InterstitialAdDidFailWithError = (delegate (string error) {
            interAdDidFailWithError(error);
        });
        fb_InterstitialAd.InterstitialAdDidClose = (delegate () { interAdDidClose(); });


        // Initiate the request to load the ad.
        fb_InterstitialAd.LoadAd();
    }
    #endregion
}
