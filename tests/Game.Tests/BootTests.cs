using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootGoesFromTheSplashThroughTheLoaderToGardenScene()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                FirstScene.Build();
                var tips = GameObject.Find("tips").GetComponent<Text>();
                Player.Frame();
                Assert.False(string.IsNullOrEmpty(tips.text));
                // GardenScene must be reached. The checks after this hold only when the loader has
                // run to the end: the clock synced, progress at 1, and the launch counted once.
                Assert.True(World.RunUntilScene("GardenScene"));
                Assert.True(TimeManager.Init.Sync);
                Assert.Equal(1, LoadingOrder.Instance.Progress);
                Assert.Equal(1, GameDataManager.GameData.LaunchCount);
                Assert.Empty(world.Errors);
            }
        }
    }
}
