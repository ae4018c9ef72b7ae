/*
 * Exercises ReportScript's report queue against a GameServers proxy. The tests check that a queued
 * report is posted, accepted and removed from the saved queue, that a refused one backs off and is
 * retried until its retry count runs out, and that reissued payments are credited once. Each test
 * opens a World and the proxy in using blocks, so both are disposed even when an assertion throws,
 * and ends by checking that the world logged no errors. Saved state is read through CryptoPrefs
 * under the "PostData" key, and server traffic is measured by counting the proxy's log lines.
 */
using System;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ReportTests
    {
        // Boots to GardenScene and sets the reports working, as PlayScene.Start does there.
        static void BootAndWork()
        {
            Assert.True(World.BootToGarden());
            ReportScript.Init.Working();
        }

        /// <summary>
        /// Counts log lines that contain the tracking host followed by path, holding the lock on
        /// servers.Log while LINQ walks it.
        /// </summary>
        static int Served(GameServers servers, string path)
        {
            lock (servers.Log)
                return servers.Log.Count(l => l.Contains("tracking.example" + path));
        }

        /// <summary>
        /// True when the guid appears anywhere in the decrypted PostData string; a missing key
        /// reads back as an empty string, so the answer is then false.
        /// </summary>
        static bool Saved(string guid)
        {
            return CryptoPrefs.GetString("PostData", string.Empty).Contains(guid);
        }

        [Fact]
        public void AQueuedReportIsPostedAcceptedAndRemovedFromTheSavedQueue()
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                BootAndWork();
                // Single throws on zero or several entries, so this also proves that booting left
                // nothing else in the queue.
                ReportScript.Init.FinishSkill("3", 2);
                var queued = ReportScript.Init.PostData.List.Single();
                Assert.True(Saved(queued.guid));

                // RunUntil must return true, so the queue has to empty within the 20 it is given.
                Assert.True(Player.RunUntil(() => ReportScript.Init.PostData.List.Count == 0, 20f));
                // The accepted report is matched by its "skill: " prefix and by both of its
                // fields, so a report for another skill or star count would not pass.
                Assert.Contains(servers.Reports, r => r.StartsWith("skill: ") && r.Contains("Skill=3") && r.Contains("star=2"));
                // Removal has to reach the saved copy as well, not only the in-memory list.
                Assert.False(Saved(queued.guid));
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ARefusedReportIsRetriedAfterItsBackOffAndDroppedAfterItsRetryCount()
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                BootAndWork();
                // Refusal starts after boot, so only the BuyProp report below meets it.
                servers.RefuseReports = true;
                ReportScript.Init.BuyProp("Wall", 1);
                var queued = ReportScript.Init.PostData.List.Single();
                // Each pass waits for one more served /v1/prop request, then runs one more second
                // so the game has handled the refusal before anything is checked.
                for (int attempt = 1; attempt <= 3; attempt++)
                {
                    Assert.True(Player.RunUntil(() => Served(servers, "/v1/prop") == attempt, 20f));
                    Player.Run(1f);
                    if (attempt < 3)
                    {
                        // Refused: still queued, not due again for 30 s, then 60 s.
                        Assert.Same(queued, ReportScript.Init.PostData.List.Single());
                        Assert.Equal(attempt, queued.retryCount);
                        var wait = queued.PostTime - TimeManager.Init.Now();
                        // Worked: attempt 1 expects a wait between 25 and 30 seconds, attempt 2
                        // between 55 and 60; the 5-second slack covers the time already run since
                        // the refusal.
                        Assert.InRange(wait.TotalSeconds, 30 * Math.Pow(2, attempt - 1) - 5, 30 * Math.Pow(2, attempt - 1));
                        // Twelve seconds is well inside the back-off, so the served count must not
                        // move.
                        Player.Run(12f);
                        Assert.Equal(attempt, Served(servers, "/v1/prop"));
                        // The back-off is spent.
                        queued.PostTime = TimeManager.Init.Now().AddSeconds(-1);
                    }
                }
                // BuyProp allows 3 tries: after the third, it is gone from the queue and the save.
                Assert.Empty(ReportScript.Init.PostData.List);
                // After the third refusal the report is gone from the save too, not only from the
                // list.
                Assert.False(Saved(queued.guid));
                // The proxy recorded no accepted prop report in any of the three tries.
                Assert.DoesNotContain(servers.Reports, r => r.StartsWith("prop"));
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AReissuedGemAndCoinPaymentIsCreditedOnce()
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                // Both reissues are registered before boot, so they are already pending when
                // Working first asks.
                servers.PendingReissues.Add("gem.50");
                servers.PendingReissues.Add("coin.2000");
                Assert.True(World.BootToGarden());
                // Baselines are taken after boot but before Working, so the later difference is
                // the reissue alone.
                int gems = GameDataManager.GameData.PlayerDiamond, coins = GameDataManager.GameData.PlayerCoins;

                ReportScript.Init.Working();
                // The wait ends on the coin change, and both balances are then checked against
                // their exact credits.
                Assert.True(Player.RunUntil(() => GameDataManager.GameData.PlayerCoins != coins, 20f));
                Assert.Equal(gems + 50, GameDataManager.GameData.PlayerDiamond);
                Assert.Equal(coins + 2000, GameDataManager.GameData.PlayerCoins);

                // Asked again, nothing more is credited.
                ReportScript.Init.PayReissue();
                // A count of 2 means the first /PayReissue request came from Working and the
                // second from this call.
                Assert.True(Player.RunUntil(() => Served(servers, "/PayReissue") == 2, 20f));
                Player.Run(1f);
                Assert.Equal(gems + 50, GameDataManager.GameData.PlayerDiamond);
                Assert.Equal(coins + 2000, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }
    }
}
