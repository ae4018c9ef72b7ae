/*
 * Boots the game through proxied game servers and checks how the festival and the offer are loaded
 * before GardenScene opens, and what happens when those loads fail or fall outside the servers'
 * time window. Boot builds the first scene, resets the static load count, plants a fresh
 * LoadProbe, optionally runs a callback once the loading order reaches step 6, and then runs until
 * GardenScene is active. Each test then reads FestivalConfigManager.Init, OfferConfigManager.Init
 * and GameDataManager.GameData. It checks LoadProbe.Loads to make sure GardenScene was opened
 * exactly once. The puzzle test also spends festival tokens through the festival panel's own click
 * handler.
 */
using System;
using System.Linq;
using System.Threading;
using ServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class FestivalOfferTests
    {
        // Counts the scenes loaded: each load destroys the probe, which leaves a new one behind.
        class LoadProbe : MonoBehaviour
        {
            /// <summary>
            /// Static, so it carries over between tests; Boot zeroes it before planting the first
            /// probe.
            /// </summary>
            public static int Loads;

            /// <summary>
            /// Any destruction of a probe counts, not only a scene load. The replacement is made
            /// before the next load, so a second load would destroy it and count again.
            /// </summary>
            void OnDestroy()
            {
                Loads++;
                new GameObject("probe").AddComponent<LoadProbe>();
            }
        }

        /// <summary>
        /// Returns whether GardenScene was reached. atStep6 runs only if the loading order reaches
        /// step 6 within 30 seconds; otherwise it is skipped and the boot still continues.
        /// </summary>
        static bool Boot(Action atStep6 = null)
        {
            FirstScene.Build();
            // Reset after FirstScene.Build, so the count starts at zero for this boot no matter
            // what earlier tests left behind.
            LoadProbe.Loads = 0;
            // Planted after the first scene is built, so the load into GardenScene destroys it and
            // counts as the one expected load.
            new GameObject("probe").AddComponent<LoadProbe>();
            if (atStep6 != null && Player.RunUntil(() => LoadingOrder.Instance.LoadingStep >= 6, 30f))
                atStep6();
            return World.RunUntilScene("GardenScene");
        }

        [Fact]
        public void FestivalAndOfferAreReadFromTheServersBeforeGardenScene()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                Assert.True(Boot());
                var festival = FestivalConfigManager.Init;
                Assert.True(festival.IsGetAsset);
                // Eleven assets in all: the one keyed by FestName is a GameObject (next line) and
                // each of the other ten is a Texture2D.
                Assert.Equal(11, festival.Assets.Count);
                Assert.IsType<GameObject>(festival.Assets[festival.FestName]);
                Assert.All(festival.Assets.Where(a => a.Key != festival.FestName), a => Assert.IsType<Texture2D>(a.Value));
                var rewards = GameDataManager.GameData.Festival.Items;
                Assert.Equal(6, rewards.Count);
                // Each of the six rewards must match a gift box item by type, with the item's
                // value equal to the reward's count, and no reward may be claimed yet.
                Assert.All(rewards, r => Assert.Contains(festival.Festival.GiftBox.GbItem, g => g.Type == r.Type && g.Value == r.Count && !r.IsGet));

                var offer = OfferConfigManager.Init;
                Assert.Equal(OfferState.Completed, offer.State);
                Assert.Equal("first-1", offer.FirstItem.Key);
                Assert.Equal("first-1", GameDataManager.GameData.OfferFirst.Key);
                Assert.True(offer.IsGetOffer && offer.btn_bonus.activeSelf);
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<Sale>());

                // Five seconds after loading, the festival shows its report once.
                Player.Run(5f);
                Assert.True(GameDataManager.GameData.Festival.IsShow);
                Assert.True(festival.transform.Find("cvs_Festival/report").gameObject.activeSelf);
                // One load means the switch into GardenScene happened and was not repeated, even
                // after the five seconds above.
                Assert.Equal(1, LoadProbe.Loads);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void PuzzleTilesAreBoughtWithTokensAndRedrawnWhenAllAreOpen()
        {
            using (new World())
            using (GameServers.StartAsProxy())
            {
                Assert.True(Boot());
                var festival = FestivalConfigManager.Init;
                var data = GameDataManager.GameData;
                festival.ShowFestivalPanel(false);
                Player.Run(3.5f);
                var panel = festival.transform.Find("cvs_Festival").GetComponent<FestivalScript>();
                // UnlockPuzzleCount is the token price of opening one tile.
                int price = festival.Festival.UnlockPuzzleCount;
                // Item 2 is made a reward of two walls, so opening its tile shows up as a change
                // in PlayerWall.
                data.Festival.Items[2] = new FestivalRewadItem { Type = TaskRewardType.Wall, Count = 2 };
                int walls = data.PlayerWall;

                // Too few tokens: nothing is spent.
                data.Festival.ItemCount = price - 1;
                // OnClick(1) takes its tile from the EventSystem's selected object, so "puzzle2"
                // picks Items[2].
                EventSystem.current.SetSelectedGameObject(panel.transform.Find("bg/border/puzzle2").gameObject);
                panel.OnClick(1);
                Assert.Equal(price - 1, data.Festival.ItemCount);
                Assert.False(data.Festival.Items[2].IsGet);

                // Enough tokens for all six tiles plus one. With a price of 10: 61 tokens, 51
                // after this tile, and 1 after the other five.
                data.Festival.ItemCount = price * 6 + 1;
                panel.OnClick(1);
                Assert.Equal(price * 5 + 1, data.Festival.ItemCount);
                Assert.True(data.Festival.Items[2].IsGet);
                Assert.Equal(walls + 2, data.PlayerWall);
                // A tile that is already open costs nothing when clicked again.
                panel.OnClick(1);
                Assert.Equal(price * 5 + 1, data.Festival.ItemCount);

                // Opening the sixth tile draws six new rewards.
                var opened = data.Festival.Items;
                foreach (int i in new[] { 0, 1, 3, 4, 5 })
                {
                    EventSystem.current.SetSelectedGameObject(panel.transform.Find("bg/border/puzzle" + i).gameObject);
                    panel.OnClick(1);
                }
                Assert.Equal(1, data.Festival.ItemCount);
                // Once the last tile opens, Items is replaced by a new list rather than reset in
                // place, and its six rewards all start unclaimed.
                Assert.NotSame(opened, data.Festival.Items);
                Assert.Equal(6, data.Festival.Items.Count(r => !r.IsGet));
            }
        }

        [Fact]
        public void OfferAndFestivalOutOfDateAreDropped()
        {
            using (new World())
            using (var servers = GameServers.StartAsProxy())
            {
                // The game's clock a month past the window the servers give.
                servers.Route("time.example", "/time", r => Response.Text(DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds().ToString()));
                // The boot still reaches GardenScene even though both the offer and the festival
                // are out of date.
                Assert.True(Boot());
                var offer = OfferConfigManager.Init;
                Assert.Equal(OfferState.Completed, offer.State);
                // The offer finishes loading but keeps no first item, and neither the flag nor the
                // bonus button is set.
                Assert.Null(offer.FirstItem);
                Assert.False(offer.IsGetOffer || offer.btn_bonus.activeSelf);
                Assert.Null(FestivalConfigManager.Init.Festival);
                Assert.False(FestivalConfigManager.Init.IsGetAsset);
                // No "Festival" entry is left in CryptoPrefs for an expired festival.
                Assert.False(CryptoPrefs.HasKey("Festival"));
                Assert.Equal(1, LoadProbe.Loads);
            }
        }

        [Theory]
        [InlineData("stopped")]
        [InlineData("undecryptable")]
        [InlineData("hung")]
        public void AFailedFestivalLoadOpensGardenSceneOnce(string failure)
        {
            using (var release = new ManualResetEventSlim())
            using (new World())
            using (var servers = GameServers.StartAsProxy())
            {
                // Read before the "stopped" case disposes the servers, after which the proxy
                // address is still needed.
                string proxy = servers.ProxyUrl;
                string festival = "/GardenDozerSettings/festival.bytes";
                Action atStep6 = null;
                if (failure == "stopped")
                {
                    // With the servers gone and http_proxy pointing at their old address, every
                    // request goes to a proxy that no longer answers.
                    servers.Dispose();
                    Environment.SetEnvironmentVariable("http_proxy", proxy);
                }
                else if (failure == "undecryptable")
                {
                    // The festival file comes back as a short body that cannot be decrypted.
                    servers.Route("www.festival-host.example", festival, r => Response.Bytes(new byte[] { 1, 2, 3 }));
                }
                else
                {
                    // The handler blocks on release, so the festival request never gets an answer
                    // until the finally block sets it.
                    servers.Route("www.festival-host.example", festival, r => { release.Wait(); return Response.Text(""); });
                    // Lowers the common config's HttpRequestTime to 2 once loading reaches step 6,
                    // so the blocked request is given up within the test's run.
                    atStep6 = () => XmlConfigManager.Init._XmlConfig.Common.HttpRequestTime = 2;
                }
                try
                {
                    Assert.True(Boot(atStep6));
                    // Two more seconds confirm that the failed load does not open GardenScene a
                    // second time.
                    Player.Run(2f);
                    Assert.Null(FestivalConfigManager.Init.Festival);
                    Assert.Equal(1, LoadProbe.Loads);
                }
                finally
                {
                    // Set inside the usings, so a handler still blocked in Wait returns before the
                    // servers are disposed. Clearing http_proxy keeps later tests from being sent
                    // to a dead proxy.
                    release.Set();
                    Environment.SetEnvironmentVariable("http_proxy", null);
                }
            }
        }
    }
}
