/*
 * Boots the game and checks the help, pay-table, rate, guide and bankruptcy panels, the delay
 * scheduler and the utilities demo. Each panel gets only the child objects and components it looks
 * up, and many are wired through ShopTests helpers. The shared helpers build a row template, drag
 * a finger down and press back, all by stepping frames through Player. Each test ends by expecting
 * that World logged no errors.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.CrashLog;
using UnityEngine.UI;
using UnityUtilities;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 28's help, pay-table, rate-us, guide and bankruptcy panels after a boot, and job 30's
    /// package info, analytics and demo. Each panel gets only the parts its prefab gives and it looks up.</summary>
    public class PanelTests
    {
        /// <summary>A row template under an inactive holder, with the parts the list looks up.</summary>
        static GameObject Row(string name)
        {
            // Keeping the holder inactive stops the template row's own scripts from running. Only
            // the copies the lists make take part in the test.
            var prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
            // The template gets the icon and Text children that the lists look up on each row.
            GameObject row = ShopTests.At(prefabs, name);
            ShopTests.At(row, "icon").AddComponent<Image>();
            ShopTests.At(row, "Text").AddComponent<Text>();
            return row;
        }

        /// <summary>A finger drag down by 200 px over two frames, then let go: the rows follow by
        /// 200 * 800 / 1280 = 125 units less the first frame, which only starts the gesture.</summary>
        static void DragDown()
        {
            // The lists ignore drags for their first second of real time.
            Thread.Sleep(1100);
            // With the button pressed at y 600, this first frame only starts the gesture.
            Input.mousePosition = new Vector3(0, 600);
            Input.SetMouseButton(0, true);
            Player.Frame();
            // Only this 100 px step, from 500 to 400, moves the rows: 100 * 800 / 1280 = 62.5
            // units, as the drag checks expect.
            Input.mousePosition = new Vector3(0, 500);
            Player.Frame();
            Input.mousePosition = new Vector3(0, 400);
            Player.Frame();
        }

        static void PressBack()
        {
            // Key down for one frame and up for the next make one back press, which the panels
            // treat as a close.
            Input.SetKey(KeyCode.Escape, true);
            Player.Frame();
            Input.SetKey(KeyCode.Escape, false);
            Player.Frame();
        }

        [Fact]
        public void HelpPagesStepWithinTheirEndsAndItsListBuildsFromTheConfigAndSnapsBackAfterADrag()
        {
            using (var world = new World())
            using (ShopTests.Boot())
            {
                // The help panel's three pages are added as children, and a list object with a
                // drag recognizer is placed beside them.
                var help = ShopTests.Wire(new GameObject("Help").AddComponent<HelpScript>());
                help.TutorialList = new List<GameObject>();
                for (int i = 0; i < 3; i++) help.TutorialList.Add(ShopTests.At(help.gameObject, "page" + i));
                var list = ShopTests.At(help.gameObject, "list");
                list.AddComponent<DragRecognizer>();
                list.AddComponent<PanelScript>().HelpDetails = Row("HelpDetails");
                // Page 0 shows after the first second, so there is no previous page.
                Player.Run(1f);
                Assert.False(help.preBtn.interactable);
                help.OnClick(1);
                // The presses go further than the last page. The test expects the page to stay on
                // the last one instead of running past it.
                help.OnClick(2);
                help.OnClick(2);
                help.OnClick(2);
                Player.Run(1f);
                Assert.False(help.proBtn.interactable);
                Assert.True(help.preBtn.interactable);
                // The current page sits at x 0, and the one before it is parked 449 to the left.
                Assert.Equal(0f, help.TutorialList[2].transform.localPosition.x);
                Assert.Equal(-449f, help.TutorialList[1].transform.localPosition.x);

                // One row per configured help item, with its text; the first six slid in 118 apart.
                Assert.Equal(7, list.transform.childCount);
                Assert.Equal("The wall coin raises the side walls for a while.", list.transform.GetChild(1).Find("Text").GetComponent<Text>().text);
                // The first row rests at y 222, and each row that slides in sits 118 below the
                // last.
                Assert.Equal(222f - 118f, list.transform.GetChild(1).localPosition.y);
                DragDown();
                // The first row has followed the finger down by the 62.5 units of the one counted
                // step.
                Assert.Equal(222f - 62.5f, list.transform.GetChild(0).localPosition.y, 3);
                Input.SetMouseButton(0, false);
                Player.Run(1f);
                // After release and a second of frames, the first row springs back to 222.
                Assert.Equal(222f, list.transform.GetChild(0).localPosition.y, 3);
                // After the snap-back the rows are spaced 116 apart, not the 118 of the slide-in.
                Assert.Equal(222f - 116f, list.transform.GetChild(1).localPosition.y, 3);

                PressBack();
                // Unity's bool conversion is false for a destroyed object, so this checks that the
                // back press destroyed the panel.
                Assert.False(help);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void PayTableRowsShowEachPrizesIconAndTextAndADragPastTheTopSnapsBack()
        {
            using (var world = new World())
            using (ShopTests.Boot())
            {
                // The template carries PayTableDetails, so every copied row exposes its icons and
                // description text.
                var template = Row("PayTableDetails");
                ShopTests.Wire(template.AddComponent<PayTableDetails>());
                var go = new GameObject("PayTable");
                ShopTests.At(go, "Panel");
                go.AddComponent<DragRecognizer>();
                go.AddComponent<PayTablePanel>().payTableDetails = template;
                Player.Run(1f);
                Transform rows = go.transform.Find("Panel");
                // Eight rows are expected under Panel, one per configured prize.
                Assert.Equal(8, rows.childCount);
                var gem = rows.GetChild(1).GetComponent<PayTableDetails>();
                Assert.Equal("Gem: adds a gem.", gem.DescText.text);
                Assert.Equal("im_jew", gem.icon1.sprite.name);
                // The first and third icons of a row show the same prize sprite.
                Assert.Same(gem.icon1.sprite, gem.icon3.sprite);
                // Each row owns its own Image components and does not share the template's.
                Assert.NotSame(gem.icon1, rows.GetChild(0).GetComponent<PayTableDetails>().icon1);

                DragDown();
                // The same 62.5-unit drag moves the pay-table rows as it did the help list.
                Assert.Equal(222f - 62.5f, rows.GetChild(0).localPosition.y, 3);
                Input.SetMouseButton(0, false);
                Player.Run(1f);
                Assert.Equal(222f - 116f, rows.GetChild(1).localPosition.y, 3);

                // Button 0 closes the panel, and the destroy takes effect by the next frame.
                go.GetComponent<PayTablePanel>().OnClick(0);
                Player.Frame();
                Assert.False(go);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void RatingGivesTwoWallsOnlyTheFirstTimeAndOpensTheStorePageWhileDecliningAnAchievementPromptResetsIt()
        {
            using (var world = new World())
            using (ShopTests.Boot())
            {
                var urls = new List<string>();
                // Opened links show up as log lines that begin with Application.OpenURL, so the
                // test collects those to count the URLs.
                Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Application.OpenURL")) urls.Add(text); };
                Application.logMessageReceived += log;
                var data = GameDataManager.GameData;
                int walls = data.PlayerWall;
                // The rate panel is opened twice to check that the wall reward comes only once.
                for (int i = 0; i < 2; i++)
                {
                    var rate = new GameObject("Rate").AddComponent<RateScript>();
                    ShopTests.At(rate.gameObject, "bg");
                    // Mid drop-in, a press only finishes the drop.
                    Player.Frame();
                    // The first press lands during the drop-in animation. It only ends the
                    // animation and leaves the panel open.
                    rate.OnClick(1);
                    Player.Frame();
                    Assert.True(rate);
                    rate.OnClick(1);
                    Player.Run(1f);
                    Assert.False(rate);
                }
                // Two walls in all after two ratings means that only the first rating paid out.
                Assert.Equal(walls + 2, data.PlayerWall);
                Assert.True(data.IsRateUs);
                Assert.Equal(ReviewType.Yes, data.ReviewType);
                // Each rating opens the store page, so both rounds add a URL.
                Assert.Equal(2, urls.Count);
                Assert.Contains("market://details?id=", urls[0]);

                // The index is set away from 0 so that its reset on decline can be seen.
                data.ReviewPopupIndex = 3;
                var prompt = new GameObject("Rate").AddComponent<RateScript>();
                prompt.ReviewType = ReviewType.Achieve;
                ShopTests.At(prompt.gameObject, "bg");
                Player.Run(1f);
                // Button 2 on the achievement prompt opens a mail link.
                prompt.OnClick(2);
                Assert.Contains("mailto:", urls[2]);
                // Backing out of the achievement prompt counts as declining it, which resets
                // ReviewType and the popup index.
                PressBack();
                Player.Run(1f);
                Assert.False(prompt);
                Assert.Equal(ReviewType.No, data.ReviewType);
                Assert.Equal(0, data.ReviewPopupIndex);
                // The handler is detached before the scope ends, so it cannot collect lines from
                // later tests.
                Application.logMessageReceived -= log;
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheGuideAndItsArrowAdvanceTheGuideStepWhenClosedOrWhenTheTargetIsTaken()
        {
            using (var world = new World())
            using (ShopTests.Boot())
            {
                var data = GameDataManager.GameData;
                // Starting at step 2 lets the close be seen as moving the guide to step 3.
                data.GuideIndex = 2;
                var guide = new GameObject("go_guide").AddComponent<GuideScript>();
                guide.start_en = Resources.Load<Sprite>("Textures/Guide/start_en");
                guide.start_cn = Resources.Load<Sprite>("Textures/Guide/start_cn");
                var button = ShopTests.At(guide.gameObject, "bg/btn").AddComponent<Image>();
                Player.Frame();
                // The button sprite follows the language index, English for 0 and the other sprite
                // for any other value.
                Assert.Same(VB.Init.LanIndex == 0 ? guide.start_en : guide.start_cn, button.sprite);
                PressBack();
                Player.Run(1f);
                Assert.False(guide);
                Assert.Equal(3, data.GuideIndex);

                // The arrow works against a camera named Main Camera, so one is made only if the
                // boot left none.
                if (!GameObject.Find("Main Camera")) new GameObject("Main Camera").AddComponent<Camera>();
                var target = new GameObject("Coin_Wall(Clone)");
                var arrow = new GameObject("arrow").AddComponent<ArrowScript>();
                arrow.SetTarget(target);
                Player.Frame();
                // Taking the target away within 0.2 s destroys the arrow and moves the guide on
                // from 3 to 4.
                Object.Destroy(target);
                Player.Run(0.2f);
                Assert.False(arrow);
                Assert.Equal(4, data.GuideIndex);

                // A target that rises away after a second takes the arrow with it, and the step stays.
                target = new GameObject("Coin_Wall(Clone)");
                arrow = new GameObject("arrow").AddComponent<ArrowScript>();
                arrow.SetTarget(target);
                // Raised to y 25, the target still has its arrow after half a second but not after
                // one and a half.
                target.transform.position = new Vector3(0, 25, 0);
                Player.Run(0.5f);
                Assert.True(arrow);
                Player.Run(1f);
                Assert.False(arrow);
                // An arrow lost this way leaves the guide step at 4.
                Assert.Equal(4, data.GuideIndex);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheBrokePanelSendsToTheCoinShopAndTheFirstTimeGiftQueuesAHundredCoins()
        {
            using (var world = new World())
            using (ShopTests.Boot())
            {
                // The first-time gift layer queues its coins, then closes on a back press.
                var gift = new GameObject("BrokenRewardLayer").AddComponent<BrokenRewardScript>();
                Player.Frame();
                PressBack();
                Assert.False(gift);
                // The coin effect is queued exactly once, with 100 coins.
                var effect = Assert.Single(VB.Init.EffectInfo);
                Assert.Equal(100, effect.Count);
                Assert.Equal(TaskRewardType.Coin, effect.Type);

                // The mall type starts at Gems so that the switch to Coins on click can be seen.
                VB.Init.MallType = MallType.Gems;
                var broke = ShopTests.Wire(new GameObject("BrokenLayer").AddComponent<BrokenScript>());
                broke.starList = new List<Image> { ShopTests.At(broke.gameObject, "star").AddComponent<Image>() };
                Player.Run(0.5f);
                // Opening the broke panel counts one bankruptcy.
                Assert.Equal(1, VB.Init.BrokenTimes);
                // After half a second the star is still scaled to zero while video1 has already
                // turned.
                Assert.Equal(Vector3.zero, broke.starList[0].transform.localScale);
                Assert.NotEqual(Quaternion.identity, broke.video1.localRotation);
                // Button 1 closes the broke panel and points the mall at coins.
                broke.OnClick(1);
                Player.Frame();
                Assert.False(broke);
                Assert.Equal(MallType.Coins, VB.Init.MallType);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AScheduleMadeBeforeTheSchedulersFirstFrameRunsAfterItsDelay()
        {
            using (var world = new World())
            {
                object got = null;
                new GameObject("DelaySchedule").AddComponent<DelaySchedule>();
                // As another script's Awake would, before the scheduler has run a frame.
                DelaySchedule.Instance.StartSchedule(0.5f, 7, arg => got = arg);
                Player.Run(0.25f);
                Assert.Null(got);
                // After 0.75 s in total, past the 0.5 s delay, the callback has received the
                // argument 7.
                Player.Run(0.5f);
                Assert.Equal(7, got);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheUtilitiesDemoStartsAnalyticsWithCrashReportingAndItsButtonsReachThePackageInfo()
        {
            using (var world = new World())
            {
                var urls = new List<string>();
                // Only plain Log-type messages are collected here, which catches both opened URLs
                // and printed package info.
                Application.LogCallback log = (text, stack, type) => { if (type == LogType.Log) urls.Add(text); };
                Application.logMessageReceived += log;
                var demo = new GameObject("Demo").AddComponent<UnityUtilitiesDemo>();
                Player.Frame();
                Assert.NotNull(AnalyticsManager.Instance);
                // The demo's start is expected to begin crash reporting with the project id it
                // carries.
                Assert.Equal("YOUR_UNITY_PROJECT_ID", CrashReporting.ProjectId);

                // The event count before the click marks where the rate event will land.
                int sent = Analytics.Sent.Count;
                demo.OnRateUsClick();
                Assert.Equal("Rate", Analytics.Sent[sent].Key);
                // The rate event carries an Impression parameter with the value Great.
                Assert.Equal("Great", Analytics.Sent[sent].Value["Impression"]);
                demo.OnContactUsClick();
                demo.OnAppInfoClick();
                // Off Android the package info gives its placeholders and the links open as URLs.
                Assert.Contains("Application.OpenURL: market://details?id=Unknown", urls);
                Assert.Contains("Application.OpenURL: mailto:support@mail.example?subject=Test&body=Just%20for%20test.", urls);
                // The package info prints its name and version, joined by a space.
                Assert.Contains("Unknown 1.0.0.0", urls);
                Application.logMessageReceived -= log;
                Assert.Empty(world.Errors);
            }
        }
    }
}
