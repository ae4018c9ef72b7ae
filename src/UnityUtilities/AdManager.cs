using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityUtilities.Models;

namespace UnityUtilities
{
    /// <summary>
    /// Single ad component. The private constructor rules out `new`, and Initialize creates the
    /// only instance with AddComponent on the Initializer object.
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        /// <summary>
        ///     Occurs when banner ad loaded.
        /// </summary>
        public Action<AdProviderName> BannerLoaded;

        /// <summary>
        ///     Occurs when banner ad failed.
        /// </summary>
        public Action<AdProviderName, string> BannerFailed;

        /// <summary>
        ///     Occurs when fullscreen ad loaded.
        /// </summary>
        public Action<AdProviderName> FullScreenLoaded;

        /// <summary>
        ///     Occurs when fullscreen ad failed.
        /// </summary>
        public Action<AdProviderName, string> FullScreenFailed;

        /// <summary>
        ///     Occurs when fullscreen ad closed.
        /// </summary>
        public Action<AdProviderName> FullScreenClosed;

        /// <summary>
        /// Static, so once Initialize succeeds, any later call is ignored for the rest of the
        /// process.
        /// </summary>
        private static bool _initialized;

        /// <summary>
        ///     Ad related settings.
        /// </summary>
        private AdSettings _adSettings;

        private AdManager()
        {
        }

        /// <summary>
        ///     Gets the instance of AdManager.
        /// </summary>
        /// <value>The instance of AdManager.</value>
        public static AdManager Instance { get; private set; }

        /// <summary>
        ///     Determines whether the ad is visible.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the ad is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsBannerVisible
        {
            // Reports whether the banner is actually shown (_bannerShown), not the requested state
            // (_bannerVisible).
            get { return _bannerShown; }
        }

        /// <summary>
        ///     Determines whether the fullscreen ad is visible.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the ad is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsFullVisible { get; private set; }

        /// <summary>
        ///     Initialize the ad.
        /// </summary>
        /// <param name="settings">Ad related settings.</param>
        public static void Initialize(AdSettings settings)
        {
            // A repeat call returns here and keeps the first settings, even if new ones are
            // passed.
            if (_initialized)
            {
                return;
            }

            Instance = Initializer.Instance.gameObject.AddComponent<AdManager>();
            Instance._adSettings = settings;
            _initialized = true;
            Debugger.Debug("AdManager initialized.");
        }

        /// <summary>
        ///     Show house ad of GDT.
        /// </summary>
        /// <param name="backgroundColor">background color, format "#FFFFFF"</param>
        /// <param name="bannerHeight">banner's height</param>
        public void ShowHomeAd(string backgroundColor = null, float bannerHeight = 0)
        {
            // Removes a leading '#', so "#FFFFFF" becomes "FFFFFF". A null color becomes "ffffff".
            var color = backgroundColor == null
                ? "ffffff"
                : backgroundColor[0] != '#' ? backgroundColor : backgroundColor.Substring(1);

            var uriBuilder = new UriBuilder(_adSettings.HomeAdUrl);
            var query = string.Format("color={0}&name={1}", color, PackageManager.GetPackageName());
            // Keeps any query already in HomeAdUrl and appends color and name after '&'.
            uriBuilder.Query = string.IsNullOrEmpty(uriBuilder.Query)
                ? query
                : string.Format("{0}&{1}", uriBuilder.Query, query);

            // Ratio of usable height to width, after taking the banner's absolute height off the
            // screen. Portrait (ratio > 1) picks a 602x957 base, landscape picks 957x602.
            var screenRatio = (Screen.height - Mathf.Abs(bannerHeight)) / Screen.width;
            var baseWidth = ExtensionMethods.GreaterThan(screenRatio, 1f) ? 602f : 957f;
            var baseHeight = ExtensionMethods.GreaterThan(screenRatio, 1f) ? 957f : 602f;
            var adRatio = baseHeight / baseWidth;

            var width = baseWidth;
            var height = baseHeight;
            var top = 0f;
            var bottom = 0f;

            // Example: a 1080x1920 screen with no banner gives ratio 1.78, above 957/602 = 1.59.
            // So width = 972, height ≈ 1545, and top = bottom ≈ 187.
            if (screenRatio > adRatio)
            {
                width = Screen.width * 0.9f;
                height = width * adRatio;
                top = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;
                bottom = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;
                // A positive bannerHeight moves margin from top to bottom, a negative one does the
                // reverse. Its size is always removed from the usable height.
                top -= bannerHeight;
                bottom += bannerHeight;
            }
            else
            {
                // Height-bound case: the ad takes 90% of the usable height, and the width follows
                // from the base aspect ratio.
                height = (Screen.height - Mathf.Abs(bannerHeight)) * 0.9f;
                width = height * (1f / adRatio);
                top = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;
                bottom = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;
                top -= bannerHeight;
                bottom += bannerHeight;
            }
        }

        /// <summary>
        ///     Request banner ad from AdProvider.
        /// </summary>
        /// <param name="provider">The AdProvider.</param>
        public void RequestBanner(AdProviderName provider)
        {
            // Only one banner request runs at a time. The flag is cleared in banner_AdLoaded and
            // banner_AdFailedToLoad, or at once for a provider that loads no banner.
            if (_bannerLoading)
            {
                Debugger.Debug("AdManager request banner duplicated.");
                return;
            }

            if (!ValidateProvider(provider, AdType.Banner))
            {
                Debugger.Debug(
                    string.Format(
                        "AdManager doesn't support {0} banner or AdSettings error.",
                        provider));
                return;
            }

            Debugger.Debug("AdManager request banner.");
            _bannerLoading = true;

            switch (provider)
            {
                case AdProviderName.Admob:
                    // The BannerView is created and subscribed once, then reused. Later requests
                    // only reload it.
                    if (_currentBanner == null)
                    {
                        _currentBanner = new BannerView(
                            _adSettings[provider].BannerUnitId,
                            AdSize.Banner,
                            AdPosition.Bottom);
                        SubscribeEvents(_currentBanner);
                    }

                    var request = new AdRequest.Builder().Build();
                    _currentBanner.LoadAd(request);
                    // The auto-refresh timer in Update counts from this time, and a failed load
                    // does not reset it.
                    _bannerLastRequestTime = Time.realtimeSinceStartup;
                    break;
                default:
                    _bannerLoading = false;
                    Debugger.Debug(
                        string.Format(
                            "AdManager doesn't support {0} banner or AdSettings error.",
                            provider));
                    break;
            }
        }

        /// <summary>
        ///     Show banner ad.
        /// </summary>
        public void ShowBanner()
        {
            // Records the wish even without a banner, so banner_AdLoaded can apply it when a load
            // finishes later.
            _bannerVisible = true;

            if (_currentBanner != null)
            {
                _currentBanner.Show();
                _bannerShown = true;
                Debugger.Debug("AdManager banner shown.");
            }
        }

        /// <summary>
        ///     Hide banner ad.
        /// </summary>
        public void HideBanner()
        {
            _bannerVisible = false;

            // Hide is called only on a banner that is currently shown.
            if (_currentBanner != null && _bannerShown)
            {
                _currentBanner.Hide();
                _bannerShown = false;
                Debugger.Debug("AdManager banner hidden.");
            }
        }

        /// <summary>
        ///     Request fullscreen ad from AdProvider with 100% cached.
        /// </summary>
        /// <param name="provider">The AdProvider.</param>
        /// <param name="autoShow">Determines whether should show ad after loaded.</param>
        public void RequestFullscreen(AdProviderName provider, bool autoShow)
        {
            this.RequestFullscreen(provider, 100, autoShow);
        }

        /// <summary>
        ///     Request fullscreen ad from AdProvider with x% cached.
        /// </summary>
        /// <param name="provider">The AdProvider.</param>
        /// <param name="percentage">Percentage for cache.</param>
        /// <param name="autoShow">Determines whether should show ad after loaded.</param>
        public void RequestFullscreen(
            AdProviderName provider,
            int percentage = 100,
            bool autoShow = false)
        {
            if (!ValidateProvider(provider, AdType.Fullscreen))
            {
                Debugger.Debug(
                    string.Format(
                        "AdManager doesn't support {0} fullscreen or AdSettings error.",
                        provider));
                return;
            }

            Debugger.Debug("AdManager request fullscreen.");
            // Cleared first so ShowFullscreen and IsReady report false until this new load
            // completes.
            _fullScreenLoaded = false;
            _showFullscreenAfterLoaded = autoShow;

            switch (provider)
            {
                case AdProviderName.Admob:
                    // The interstitial is reused until Fullscreen_AdClosed destroys it and sets it
                    // to null. The next request then builds and subscribes a fresh one.
                    if (_currentFullscreen == null)
                    {
                        _currentFullscreen = new InterstitialAd(
                            _adSettings[provider].FullscreenUnitId);
                        SubscribeEvents(_currentFullscreen);
                    }

                    var request = new AdRequest.Builder().Build();
                    _currentFullscreen.LoadAd(request);
                    break;
                default:
                    Debugger.Debug(
                        string.Format(
                            "AdManager doesn't support {0} banner or AdSettings error.",
                            provider));
                    break;
            }
        }

        /// <summary>
        ///     Show fullscreen ad.
        /// </summary>
        public void ShowFullscreen()
        {
            // _fullScreenLoaded is true only while _currentFullscreen is non-null, because the
            // close handler resets both together.
            if (!_fullScreenLoaded)
            {
                return;
            }

            _currentFullscreen.Show();
            Debugger.Debug("AdManager fullscreen shown.");
        }

        /// <summary>
        ///     Initialize the ad.
        /// </summary>
        /// <param name="provider">The AdProvider.</param>
        public void InitVideo(AdProviderName provider)
        {
            if (!ValidateProvider(provider, AdType.Video))
            {
                Debugger.Debug(
                    string.Format("AdManager doesn't support {0} video or AdSettings error.", provider));
                return;
            }

            Debugger.Debug("AdManager request video.");

            // The provider check and log run on every call. Subscribing happens only once.
            if (_videoInitialized) return;
            SubscribeEvents();
            _videoInitialized = true;
        }

        /// <summary>
        ///     Shows the video.
        /// </summary>
        /// <param name="reward">if set to <c>true</c> [reward].</param>
        public void ShowVideo(bool reward = false)
        {
            if (reward)
            {
            }
        }

        /// <summary>
        ///     Pauses the video.
        /// </summary>
        public void PauseVideo()
        {
        }

        /// <summary>
        ///     Resumes the video.
        /// </summary>
        public void ResumeVideo()
        {
        }

        /// <summary>
        ///     Determines whether [is ready] [the specified provider].
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="type">The type.</param>
        public bool IsReady(AdProviderName provider, AdType type)
        {
            // Only Admob banner and fullscreen ads report a state. Every other provider or type
            // returns false.
            switch (provider)
            {
                case AdProviderName.Admob:
                    switch (type)
                    {
                        case AdType.Banner:
                            return _bannerLoaded;
                        case AdType.Fullscreen:
                            return _fullScreenLoaded;
                    }

                    break;
            }

            return false;
        }

        #region Events subscribtion

        /// <summary>
        ///     Subscribes the events.
        /// </summary>
        /// <param name="banner">The banner.</param>
        private void SubscribeEvents(BannerView banner)
        {
            // Called when an ad request has successfully loaded.
            banner.OnAdLoaded += banner_AdLoaded;

            // Called when an ad request failed to load.
            banner.OnAdFailedToLoad += banner_AdFailedToLoad;
        }

        /// <summary>
        ///     Uns the subscribe events.
        /// </summary>
        /// <param name="banner">The banner.</param>
        private void UnSubscribeEvents(BannerView banner)
        {
            // Called when an ad request has successfully loaded.
            banner.OnAdLoaded -= banner_AdLoaded;

            // Called when an ad request failed to load.
            banner.OnAdFailedToLoad -= banner_AdFailedToLoad;

            // Also destroys the native ad, so the view cannot be used after this call.
            banner.Destroy();
        }

        /// <summary>
        ///     Subscribes the events.
        /// </summary>
        /// <param name="fullscreen">The fullscreen.</param>
        private void SubscribeEvents(InterstitialAd fullscreen)
        {
            // Called when an ad request has successfully loaded.
            fullscreen.OnAdLoaded += Fullscreen_AdLoaded;

            // Called when an ad request failed to load.
            fullscreen.OnAdFailedToLoad += Fullscreen_AdFailedToLoad;

            fullscreen.OnAdClosed += Fullscreen_AdClosed;
            fullscreen.OnAdOpening += Fullscreen_AdOpened;
        }

        /// <summary>
        ///     Uns the subscribe events.
        /// </summary>
        /// <param name="fullscreen">The fullscreen.</param>
        private void UnSubscribeEvents(InterstitialAd fullscreen)
        {
            // Called when an ad request has successfully loaded.
            fullscreen.OnAdLoaded -= Fullscreen_AdLoaded;

            // Called when an ad request failed to load.
            fullscreen.OnAdFailedToLoad -= Fullscreen_AdFailedToLoad;

            fullscreen.OnAdClosed -= Fullscreen_AdClosed;
            fullscreen.OnAdOpening -= Fullscreen_AdOpened;

            fullscreen.Destroy();
        }

        /// <summary>
        ///     Subscribes the events.
        /// </summary>
        private void SubscribeEvents()
        {
        }

        /// <summary>
        ///     Just trigger setup.
        /// </summary>
        private bool _bannerVisible;

        /// <summary>
        ///     Current showing banner.
        /// </summary>
        private BannerView _currentBanner;

        /// <summary>
        ///     Current showing fullscreen.
        /// </summary>
        private InterstitialAd _currentFullscreen;

        /// <summary>
        ///     Banner setup.
        /// </summary>
        private bool _bannerShown;

        /// <summary>
        ///     Banner setup.
        /// </summary>
        private bool _bannerLoading;

        /// <summary>
        ///     Banner setup.
        /// </summary>
        private bool _bannerLoaded;

        /// <summary>
        ///     Banner setup.
        /// </summary>
        private float _bannerLastRequestTime;

        /// <summary>
        ///     Fullscreen setup.
        /// </summary>
        private bool _fullScreenLoaded;

        /// <summary>
        ///     Fullscreen setup.
        /// </summary>
        private bool _showFullscreenAfterLoaded;

        /// <summary>
        ///     Video setup.
        /// </summary>
        private bool _videoInitialized;

        /// <summary>
        ///     Banner failed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AdFailedToLoadEventArgs"/> instance containing the event data.</param>
        private void banner_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            // Only the loading flag is cleared. Update then retries once AutoRefreshBannerInterval
            // has passed since the failed request.
            _bannerLoading = false;

            if (BannerFailed != null)
            {
                BannerFailed(AdProviderName.Admob, e.Message);
            }

            Debugger.Debug("AdManager banner load failed.");
        }

        /// <summary>
        ///     Bannner loaded event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void banner_AdLoaded(object sender, EventArgs e)
        {
            _bannerLoading = false;
            _bannerLoaded = true;

            // Applies the most recent ShowBanner or HideBanner call, including one made while the
            // load was in flight.
            if (_bannerVisible)
            {
                _currentBanner.Show();
                _bannerShown = true;
            }
            else
            {
                _currentBanner.Hide();
                _bannerShown = false;
            }

            if (BannerLoaded != null)
            {
                BannerLoaded(AdProviderName.Admob);
            }

            Debugger.Debug("AdManager banner loaded.");
        }

        /// <summary>
        ///     Fullscreen failed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AdFailedToLoadEventArgs"/> instance containing the event data.</param>
        private void Fullscreen_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            if (FullScreenFailed != null)
            {
                FullScreenFailed(AdProviderName.Admob, e.Message);
            }

            Debugger.Debug("AdManager fullscreen load failed.");
        }

        /// <summary>
        ///     Fullscreen loaded event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Fullscreen_AdLoaded(object sender, EventArgs e)
        {
            // Set before auto-show and listeners run, so handlers already see IsReady as true.
            _fullScreenLoaded = true;

            if (_showFullscreenAfterLoaded)
            {
                _currentFullscreen.Show();
            }

            if (FullScreenLoaded != null)
            {
                FullScreenLoaded(AdProviderName.Admob);
            }

            Debugger.Debug("AdManager fullscreen loaded.");
        }

        /// <summary>
        ///     Fullscreen open event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Fullscreen_AdOpened(object sender, EventArgs e)
        {
            IsFullVisible = true;

            Debugger.Debug("AdManager fullscreen opened.");
        }

        /// <summary>
        ///     Fullscreen closed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Fullscreen_AdClosed(object sender, EventArgs e)
        {
            IsFullVisible = false;

            // An interstitial shows only once, so it is destroyed and dropped. ShowFullscreen then
            // stays a no-op until a new request loads.
            _fullScreenLoaded = false;
            _currentFullscreen.Destroy();
            _currentFullscreen = null;

            if (FullScreenClosed != null)
            {
                FullScreenClosed(AdProviderName.Admob);
            }

            Debugger.Debug("AdManager fullscreen closed.");
        }

        /// <summary>
        ///     Video on ad playable event.
        /// </summary>
        /// <param name="ready">if set to <c>true</c> [ready].</param>
        private void Video_AdPlayable(bool ready)
        {
            Debugger.Debug("AdManager video loaded.");
        }

        /// <summary>
        ///     Video on ad start event.
        /// </summary>
        private void Video_AdStarted()
        {
            Debugger.Debug("AdManager video started.");
        }

        /// <summary>
        ///     Video on log event.
        /// </summary>
        /// <param name="message">The message.</param>
        private void Video_AdLog(string message)
        {
            Debugger.Debug(message);
        }

        #endregion

        #region Private methods and variables

        #region House Ad

        /// <summary>
        ///     Houses the ad_ action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="paramaters">The paramaters.</param>
        private void HomeAd_Action(string action, Dictionary<string, object> paramaters)
        {
            // The action name is matched case-insensitively. A missing parameter key throws
            // KeyNotFoundException.
            switch (action.ToLowerInvariant())
            {
                case "click":
                    var packageId = paramaters["packageId"].ToString();
                    var utmSource = paramaters["utmSource"].ToString();
                    var utmMedium = paramaters["utmMedium"].ToString();
                    var utmTerm = paramaters["utmTerm"].ToString();
                    var utmContent = paramaters["utmContent"].ToString();
                    var utmCampaign = paramaters["utmCampaign"].ToString();
                    var anid = paramaters["anid"].ToString();


                    // %3D and %26 encode '=' and '&', so all the utm values stay inside the single
                    // referrer parameter.
                    var storeUrl = "https://play.google.com/store/apps/details?id=" + packageId +
                                   "&referrer=utm_source%3D" + utmSource +
                                   "%26utm_medium%3D" + utmMedium +
                                   "%26utm_term%3D" + utmTerm +
                                   "%26utm_content%3D" + utmContent +
                                   "%26utm_campaign%3D" + utmCampaign +
                                   "%26anid%3D" + anid;

                    if (!string.IsNullOrEmpty(storeUrl))
                    {
                        Application.OpenURL(storeUrl);
                    }

                    break;
            }
        }

        /// <summary>
        ///     Houses the ad_ closed.
        /// </summary>
        private void HomeAd_Closed()
        {
        }

        #endregion

        /// <summary>
        ///     Validates the provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private bool ValidateProvider(AdProviderName provider, AdType type)
        {
            // Missing settings, a missing provider map or an unlisted provider all count as
            // unsupported.
            if (_adSettings == null ||
                _adSettings.Providers == null ||
                !_adSettings.Providers.ContainsKey(provider))
            {
                return false;
            }

            return _adSettings.Providers[provider].SupportAdType(type);
        }

        /// <summary>
        ///     Update each frame.
        /// </summary>
        private void Update()
        {
            // Skipped before Initialize and while a banner request is in flight.
            if (!_initialized || _bannerLoading)
            {
                return;
            }

            // Example: with an interval of 30 and the last request at t = 100 s, the earliest
            // refresh is at t = 130 s. After that it repeats every frame the flag is on and
            // nothing is loading.
            if (!ExtensionMethods.GreaterThanOrEquals(
                    Time.realtimeSinceStartup - _bannerLastRequestTime,
                    _adSettings.AutoRefreshBannerInterval))
            {
                return;
            }

            if (_adSettings.AutoRefreshBanner)
            {
                RequestBanner(AdProviderName.Admob);
            }
        }

        #endregion
    }
}
