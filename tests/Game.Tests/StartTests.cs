/*
 * Checks how the boot copes with the time server: an answer that arrives only after the save is
 * loaded, and a server that fails. The route handlers decide when and what the time server
 * answers, while the other servers answer as usual.
 */
using System;
using System.Threading;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void SyncSuccRunsGameDataManagersSyncStepWhenTheTimeAnswersAfterTheSaveIsLoaded()
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            using (var answer = new ManualResetEventSlim())
            {
                // The handler blocks for up to 10 s on answer, so the time arrives only after
                // InitData below.
                servers.Route("time.example", "/time", r =>
                {
                    answer.Wait(10000);
                    return Response.Text(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
                });
                FirstScene.Build();
                Player.Frame();
                // After one frame the loading order is at step 1.
                Assert.Equal(1, LoadingOrder.Instance.LoadingStep);
                GameDataManager.Init.InitData();
                // Not inited while the time sync is still outstanding.
                Assert.False(GameDataManager.Init.IsInited);

                // Releasing the handler lets the time arrive; GameDataManager is expected to
                // finish its init once sync completes.
                answer.Set();
                Assert.True(Player.RunUntil(() => TimeManager.Init.SyncComplete, 10f));
                Assert.True(TimeManager.Init.Sync);
                Assert.True(GameDataManager.Init.IsInited);
                // SyncSucc is expected to be cleared once it has run.
                Assert.Null(TimeManager.Init.SyncSucc);
                Assert.Empty(world.Errors);
            }
        }

        // The time server alone fails (the other servers answer): an HTTP error, or a body that is
        // not Unix seconds. The boot goes on with the device clock.
        [Theory]
        [InlineData(503, "")]
        [InlineData(200, "<html>busy</html>")]
        public void WhenTheTimeServerFailsTheBootStillReachesGardenSceneOnce(int status, string body)
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                // Both a 503 and a non-numeric 200 body count as a failed sync.
                servers.Route("time.example", "/time", r => Response.Text(body, status));
                Assert.True(World.BootToGarden());
                Assert.True(TimeManager.Init.SyncComplete);
                Assert.False(TimeManager.Init.Sync);
                Assert.True(GameDataManager.Init.IsInited);
                // Without server time the time zone is not marked fixed.
                Assert.False(GameDataManager.GameData.TimeZoneFixed);
                // A second load of GardenScene would destroy this scene object.
                var marker = new GameObject("marker");
                // 5 s: if GardenScene loaded again, marker would be destroyed and compare equal to
                // null.
                Player.Run(5f);
                Assert.True(marker != null);
                Assert.Empty(world.Errors);
            }
        }
    }
}
