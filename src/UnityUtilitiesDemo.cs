/*
 * Unity component that starts analytics, in-app purchases and ads in Start and gives public
 * handlers for UI buttons. Awake subscribes to Unity's log event and OnDestroy unsubscribes, so a
 * destroyed component is not left on that static event. Each manager is set up through Initialize
 * before its Instance is used, and the button handlers rely on that setup having run.
 */
using System;
using System.Collections.Generic;
using Ionic.BZip2;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityUtilities;
using UnityUtilities.Compress;
using UnityUtilities.Models;

/// <summary>
/// This is only a demo for how to call the API. Do not open this file unless you know what you are doing
/// </summary>
public class UnityUtilitiesDemo : MonoBehaviour 
{
	void Awake()
	{
		Application.logMessageReceived += HandleException;
	}

	void OnDestroy()
	{
		Application.logMessageReceived -= HandleException;
	}

	void Start () 
	{
		this.InitAnalytics();
		this.InitIAPManager();
		this.InitAdManager();
	}

	void InitAnalytics()
	{
		var settings = new AnalyticsSettings();
		settings.PerformanceReportingEnabled = true;
		settings.UPID = "YOUR_UNITY_PROJECT_ID";
		AnalyticsManager.Initialize(settings);
		// Instance is read only after Initialize has been given its settings.
		AnalyticsManager.Instance.StartSession();
	}

	void InitAdManager()
	{
		var settings = new AdSettings();
		// Banners are not refreshed automatically, so each new banner needs its own RequestBanner
		// call.
		settings.AutoRefreshBanner = false;
		// Only the Admob entry has unit ids. Banner and fullscreen are requested from Admob, and
		// video is set up from the Unity entry.
		settings.Providers = new Dictionary<AdProviderName, AdProvider>()
		{
			{ AdProviderName.Admob, new AdProvider(){
					Name = AdProviderName.Admob,
					BannerUnitId = "YOUR_ADMOB_BANNER_UNIT_ID",
					FullscreenUnitId = "YOUR_ADMOB_FULLSCREEN_UNIT_ID",					
				}
			},
			{ 
				AdProviderName.Unity, new AdProvider(){
					Name = AdProviderName.Unity,
				}
			}
		};
		AdManager.Initialize(settings);
		AdManager.Instance.RequestBanner(AdProviderName.Admob);
		AdManager.Instance.RequestFullscreen(AdProviderName.Admob);
		AdManager.Instance.InitVideo(AdProviderName.Unity);
	}

	void InitIAPManager()
	{
		MarketProduct[] products = new MarketProduct[2]{
			new MarketProduct(){Id = "220Coins", GooglePlayProductId = "com.melrarel.bubbleshooter.220coins", Type = ProductType.Consumable},
			new MarketProduct(){Id = "lion", GooglePlayProductId = "com.melrarel.bubbleshooter.lion", Type = ProductType.Consumable},
		};
		// Purchase handlers are attached only after Initialize, because Instance is read
		// afterward.
		IAPManager.Initialize(new IAPSettings(){
			SandboxEnabled = true,
			GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY",
			Products = products});
		IAPManager.Instance.OnPurchaseFailed += Instance_OnPurchaseFailed;
		IAPManager.Instance.OnProcessPurchase += Instance_OnProcessPurchase;
		IAPManager.Instance.OnPurchasingDisabled += Instance_OnPurchasingDisabled;
	}

	void Instance_OnPurchasingDisabled()
	{
	}

	void Instance_OnProcessPurchase(PurchaseEventArgs e)
	{
		// Only the "220Coins" id logs a message. A "lion" purchase reaches this switch and nothing
		// happens.
		switch (e.purchasedProduct.definition.id)
		{
			case "220Coins":
				Debugger.Debug("Congratulations! you got 220 coins.");
				break;
		}
	}

	void Instance_OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
	}


	void Update () 
	{
		// On Android the back button arrives as KeyCode.Escape.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	void HandleException(string condition, string stackTrace, LogType type)
	{
		// Only LogType.Error and LogType.Exception are forwarded. Assert is a separate LogType
		// value and is ignored here.
		if(type == LogType.Error || type == LogType.Exception)
		{
			Debugger.Error("{0}: {1}\n{2}", type, condition, stackTrace);
		}
	}

	public void OnRateUsClick()
	{
		AnalyticsManager.Instance.CustomEvent("Rate", new Dictionary<string, object>{{"Impression", "Great"}});
		PackageManager.RateUs();
	}

	public void OnContactUsClick()
	{
		PackageManager.ContactUs("support@mail.example", "Test", "Just for test.");
	}

	public void OnFullscreenClick()
	{
		// When no fullscreen ad is ready, this click requests one, so a later click can show it.
		if(AdManager.Instance.IsReady(AdProviderName.Admob, AdType.Fullscreen))
		{
			AdManager.Instance.ShowFullscreen();
		}
		else
		{
			AdManager.Instance.RequestFullscreen(AdProviderName.Admob);
		}
	}

	public void OnVideoClick()
	{
		AdManager.Instance.ShowVideo();
	}


	public void OnPurchaseClick()
	{
		// The id must match a MarketProduct Id set up in InitIAPManager.
		IAPManager.Instance.Purchase("220Coins");
	}

	public void OnAppInfoClick()
	{
		Debugger.Debug("{0} {1}", PackageManager.GetPackageName(), PackageManager.GetAppVersion());
	}

	public void OnHomeAdClick()
	{
		AdManager.Instance.ShowHomeAd();
	}
}
