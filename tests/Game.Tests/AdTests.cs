using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUtilities;
using UnityUtilities.Models;
using Xunit;
using static Game.Tests.ShopTests;

namespace Game.Tests
{
    /// <summary>Issue 12: the interstitial, the rewarded video and native ads through the ad stand-ins.</summary>
    public class AdTests
    {
        /// <summary>
        /// GardenScene's rewarded-video button ("ADC") under cvs_Main/cvs_UI, which sits at x 100 so
        /// that local and world x differ, with its message-box and reward-effect prefabs.
        /// </summary>
        static ADScript BuildAdButton()
        {
            // The EventSystem made here is the one the second test later finds missing while an ad
            // plays and back again once it ends.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject ui = At(new GameObject("cvs_Main"), "cvs_UI");
            ui.transform.position = new Vector3(100f, 0f, 0f);
            At(ui, "go_Diamond");
            At(ui, "go_Coin");
            var prefabs = new GameObject("prefabs");
            // The box and effect templates sit under an inactive parent. The live copies are the
            // ones later looked up by their "(Clone)" names, such as "ADCMsgBox(Clone)" and
            // "cvs_UI/Effect(Clone)".
            prefabs.SetActive(false);
            GameObject box = At(prefabs, "ADCMsgBox");
            // These need a Text because Label reads lb_count and lb_tips_center, while
            // lb_tips_bottom is only checked for being hidden.
            foreach (string path in new[] { "msgBox/btn_playVideo/Text", "msgBox/lb_count", "msgBox/lb_tips_center", "msgBox/lb_tips_bottom" })
                At(box, path).AddComponent<Text>();
            foreach (string path in new[] { "msgBox/im_frame", "msgBox/im_light", "msgBox/im_diamond", "msgBox/im_coin" })
                At(box, path);
            // The tests reach the live box through FindObjectOfType<ADCMsgBoxScript> and press its
            // button with OnClick(1).
            box.AddComponent<ADCMsgBoxScript>();
            GameObject effect = At(prefabs, "Effect");
            At(effect, "im_item_Effect").AddComponent<Image>();
            At(effect, "lb_Count").AddComponent<Text>();

            var ad = At(ui, "ADC").AddComponent<ADScript>();
            ad.Go_MsgBox = box;
            ad.SpecialEffectControl = effect;
            ad.start = At(ui, "start").transform;
            ad.end = At(ui, "end").transform;
            // The parent ui is at world x 100, so a local x of 400 puts the end at world x 500.
            // The second test compares the button's world x against this after it slides out.
            ad.end.localPosition = new Vector3(400f, 0f, 0f);
            Wire(ad);
            Player.Frame();
            return ad;
        }

        /// <summary>Raises one of VungleScript's own events, as its SDK handlers do.</summary>
        static void Raise(string vungleEvent, bool result)
        {
            // GetField looks up a private instance field by the event's name and reads it from the
            // VungleScript.Init instance. A wrong name makes GetField return null, so GetValue
            // throws. A field with no subscribers holds null, so invoking it throws
            // NullReferenceException.
            var handler = (EventHandler<ADEventArgs>)typeof(VungleScript).GetField(vungleEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(VungleScript.Init);
            handler(VungleScript.Init, new ADEventArgs(result));
        }

        static string Label(string path)
        {
            // GameObject.Find takes a slash path and finds only active objects. A label that is
            // missing or hidden ends the test with a NullReferenceException rather than a failed
            // assert.
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// A completed view: the box offers the reward, and its button grants it. PlayAD is the play
        /// button's own call; the view's end is raised before the Vungle stand-in's next-frame answer
        /// (an unfinished view), which ADScript then ignores.
        /// </summary>
        static string CompletedView(ADScript ad)
        {
            // A playable video is announced first. Without it, as the second test shows,
            // VungleEnable stays false and the box offers no video.
            Raise("adPlayableEvent", true);
            ad.PlayAD(null, true);
            Raise("onAdFinishedEvent", true);
            // The offer is read from the live box before its button is pressed, so it can be
            // compared with the amount the effect shows.
            string offered = Label("ADCMsgBox(Clone)/msgBox/lb_count");
            UnityEngine.Object.FindObjectOfType<ADCMsgBoxScript>().OnClick(1);
            // The reward effect copied under cvs_UI must show exactly the amount the box offered.
            Assert.Equal(offered, Label("cvs_UI/Effect(Clone)/lb_Count"));
            Player.Run(1.5f);
            return offered;
        }

        [Fact]
        public void ACompletedRewardedVideoGrantsTheDaysDiamondThenCoinsAndCountsTheViews()
        {
            using (var world = new World())
            using (Boot())
            {
                var data = GameDataManager.GameData;
                int gems = data.PlayerDiamond, coins = data.PlayerCoins;
                ADScript ad = BuildAdButton();

                // The day's first view gives 1 diamond (the configuration's AD_Diamond is 2).
                Assert.Equal("+1", CompletedView(ad));
                // After one completed view, the diamond count rises by one, and both ADCPlayCount
                // and ADCDiamond read 1.
                Assert.Equal(gems + 1, data.PlayerDiamond);
                Assert.Equal(1, data.ADCPlayCount);
                Assert.Equal(1, data.ADCDiamond);

                // With the day's diamonds used up, a later view gives AD_Coin.
                data.ADCDiamond = 5;
                // Setting ADCDiamond to 5 counts the day's diamonds as spent. The offer then turns
                // to coins, and PlayerCoins rises by the same 50 the label showed.
                Assert.Equal("+50", CompletedView(ad));
                Assert.Equal(coins + 50, data.PlayerCoins);
                Assert.Equal(2, data.ADCPlayCount);
                // Once the view and its reward are over, game time runs at normal speed again.
                Assert.Equal(1f, Time.timeScale);

                // At the daily limit the box says so.
                data.ADCPlayCount = ADScript.UpperLimit;
                // Pupup opens the box without a view. With ADCPlayCount at UpperLimit, the centre
                // tip shows the limit message.
                ad.Pupup();
                Assert.Equal("That's all the videos for today. Come back tomorrow!", Label("ADCMsgBox(Clone)/msgBox/lb_tips_center"));
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void WithNoPlayableAdTheButtonSlidesOutAndTheBoxSaysNone()
        {
            using (var world = new World())
            using (Boot())
            {
                ADScript ad = BuildAdButton();
                // With no adPlayableEvent raised, one second is enough for the button to slide
                // out. Its world x then matches end's world x (500) to 3 decimal places.
                Player.Run(1f);
                Assert.False(ad.VungleEnable);
                Assert.Equal(ad.end.position.x, ad.transform.position.x, 3);

                ad.Pupup();
                Assert.Equal("No video is available now. Try again later.", Label("ADCMsgBox(Clone)/msgBox/lb_tips_center"));
                // Assert.False on a GameObject uses Unity's null test. Since Find returns null for
                // inactive objects, this passes when the bottom tip is hidden.
                Assert.False(GameObject.Find("ADCMsgBox(Clone)/msgBox/lb_tips_bottom"));
                UnityEngine.Object.FindObjectOfType<ADCMsgBoxScript>().OnClick(1);
                Player.Frame();
                // Closing the box without a video removes it. After one frame, no ADCMsgBoxScript
                // can be found.
                Assert.Null(UnityEngine.Object.FindObjectOfType<ADCMsgBoxScript>());

                // The slot-bonus panel closes instead of waiting for an ad.
                var mouse = Wire(new GameObject("MousePanel").AddComponent<MousePanel>());
                Player.Frame();
                mouse.OnClick(1);
                Player.Frame();
                // The component tests as false once it is destroyed. With no playable ad, one
                // click closes the slot-bonus panel within a frame and leaves timeScale at 1.
                Assert.False(mouse);
                Assert.Equal(1f, Time.timeScale);

                // A panel gone with its scene hears no later ad's end.
                int shown = GameDataManager.GameData.MouseShowCount;
                mouse = Wire(new GameObject("MousePanel").AddComponent<MousePanel>());
                Player.Frame();
                UnityEngine.Object.Destroy(mouse.gameObject);
                Player.Frame();
                Raise("onAdFinishedEvent", true);
                // The panel is destroyed before the ad's end is raised. An unchanged
                // MouseShowCount shows that the destroyed panel's handler did nothing.
                Assert.Equal(shown, GameDataManager.GameData.MouseShowCount);

                // A second start while an ad shows (a double tap) still plays, and the end gives the input back.
                VungleScript.Init.PlayAd(new Dictionary<string, object>());
                VungleScript.Init.PlayAd(new Dictionary<string, object>());
                // Find skips inactive objects, so a missing EventSystem means input is off while
                // the ad shows. A single Frame lets the ad's end turn it back on.
                Assert.False(GameObject.Find("EventSystem"));
                Player.Frame();
                Assert.True(GameObject.Find("EventSystem"));
                Assert.Equal(1f, Time.timeScale);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ARefusedInterstitialFallsBackToAdmobWithoutAnException()
        {
            using (var world = new World())
            using (Boot())
            {
                var log = new List<string>();
                Application.LogCallback onLog = (text, stack, type) => log.Add(text);
                // The log handler is removed in finally so that a failing run does not leave it
                // attached to the static event for later tests.
                Application.logMessageReceived += onLog;
                try
                {
                    ADController.Init.RefreshFullAd(1);
                    // 0.2 s of play is enough for the refused interstitial and the Admob request
                    // to be logged.
                    Player.Run(0.2f);
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                }
                int refused = log.FindIndex(l => l.Contains("AudienceNetwork: interstitial"));
                Assert.True(refused >= 0);
                // The range starts at the first refusal line, so the Admob request must be logged
                // at or after the refusal.
                Assert.Contains("AdManager request fullscreen.", log.GetRange(refused, log.Count - refused));
                // After the fallback, no fullscreen ad counts as visible.
                Assert.False(ADController.Init.IsFullVisible);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ABannerRequestToAProviderThatLoadsNoBannerLeavesTheNextRequestFree()
        {
            using (var world = new World())
            {
                var ads = new GameObject("UnityUtilities").AddComponent<AdManager>();
                // The private _adSettings field is set through reflection with only banner unit
                // ids, so this test needs no Boot.
                typeof(AdManager).GetField("_adSettings", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, new AdSettings
                {
                    Providers = new Dictionary<AdProviderName, AdProvider>
                    {
                        { AdProviderName.Admob, new AdProvider { Name = AdProviderName.Admob, BannerUnitId = "admob-banner" } },
                        { AdProviderName.Unity, new AdProvider { Name = AdProviderName.Unity, BannerUnitId = "unity-banner" } },
                    }
                });
                var log = new List<string>();
                Application.LogCallback onLog = (text, stack, type) => log.Add(text);
                Application.logMessageReceived += onLog;
                ads.RequestBanner(AdProviderName.Unity);
                ads.RequestBanner(AdProviderName.Admob);
                Application.logMessageReceived -= onLog;
                // The Unity request comes first and loads no banner. The Admob request must still
                // reach GoogleMobileAds afterwards.
                Assert.Contains("GoogleMobileAds: banner admob-banner requested; no ad fills.", log);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AFailedNativeAdLoadTakesEachCallersFailurePath()
        {
            using (var world = new World())
            using (Boot())
            {
                var quit = new GameObject("QuitPanel");
                // At the start only "loading" is active; "ad" and "prize" are hidden.
                foreach (string child in new[] { "loading", "ad", "prize" })
                    At(quit, child).SetActive(child == "loading");
                quit.AddComponent<NativeAdScript>();
                quit.AddComponent<QuitScript>();

                var full = new GameObject("Fb_NativeFull");
                At(full, "bg/noadshow").AddComponent<Text>();
                At(full, "bg/btn");
                At(full, "bg/btn_frash");
                full.AddComponent<NativeAdScript>();
                full.AddComponent<ADFbNativeFull>();

                var special = new GameObject("SpecialPackagePage");
                At(special, "bg/Icon").AddComponent<Image>();
                At(special, "bg/Text").AddComponent<Text>();
                At(special, "bg/btn_Buy/Price").AddComponent<Text>();
                var page = Wire(special.AddComponent<SpecialPackagePageScript>());

                DiamondShopItem gemPack;
                ShopItem pushProp;
                ShopScene shop = BuildShop(out gemPack, out pushProp);
                // The gem pack's height is kept so the test can show that the failed load does not
                // move it.
                float gemPackY = gemPack.transform.localPosition.y;
                // One second of play gives every caller's native-ad load time to fail.
                Player.Run(1f);

                // The quit panel drops its loading view and shows the prize instead of an ad.
                Assert.True(quit.transform.Find("prize").gameObject.activeSelf);
                Assert.False(quit.transform.Find("loading").gameObject.activeSelf);
                Assert.False(quit.transform.Find("ad").gameObject.activeSelf);
                // The full-screen native page shows its no-ad text and hides its button.
                Assert.True(GameObject.Find("bg/noadshow").activeSelf);
                Assert.False(full.transform.Find("bg/btn").gameObject.activeSelf);
                Assert.Equal(0f, page.nativeAdScript.transform.localPosition.y);
                // In the shop, the native-ad slot collapses to a y scale of 0, and the diamond
                // section is moved to y -89.
                Assert.Equal(0f, shop.diamondPageNativeAdScript.mRectTransform.localScale.y);
                Assert.Equal(-89f, shop.DiamondTransform.localPosition.y);
                Assert.Equal(gemPackY, gemPack.transform.localPosition.y);
                Assert.Empty(world.Errors);
            }
        }
    }
}
