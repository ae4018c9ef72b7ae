/*
 * Exercises the back-key stack, the audio switches, the screen-fit helper and the network clock
 * inside a World scope. Each test builds only the GameObjects its subject needs and sets input,
 * settings or screen size. It then steps frames through Player and asserts on the Unity state that
 * results.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The back key and the sound switches, through their managers and the frame loop.</summary>
    public class JobTests
    {
        [Fact]
        public void BackKeyWalksTheStackFromTheNewestAndRestoresItsTimeScale()
        {
            using (new World())
            {
                new GameObject("ADController").AddComponent<ADController>();
                var keys = new GameObject("BackKeyManager").AddComponent<BackKeyManager>();
                var pressed = new List<string>();
                // The screen registers first with time scale 1, then the dialog with 0. The
                // dialog's handler returns true and the screen's false, yet both are expected to
                // run on one press, newest first.
                keys.ReceiveDelegateArgsFunc("screen", k => { pressed.Add(k); return false; }, false, 1f);
                keys.ReceiveDelegateArgsFunc("dialog", k => { pressed.Add(k); return true; }, true, 0f);
                // The newest registration's time scale applies as soon as it registers, before any
                // frame runs.
                Assert.Equal(0f, Time.timeScale);

                Input.SetKey(KeyCode.Escape, true);
                // The key is held for one frame and released on the next, which makes a single
                // press.
                Player.Frame();
                Input.SetKey(KeyCode.Escape, false);
                Player.Frame();
                Assert.Equal(new[] { "dialog", "screen" }, pressed);

                // Removing the newest entry brings back the time scale saved with the entry below
                // it, which here is 1.
                keys.RescindDelegate("dialog");
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void SoundAndMusicFollowTheSettingsSwitches()
        {
            using (new World())
            {
                new GameObject("TimeManager").AddComponent<TimeManager>();
                GameDataManager.GameData = new GameData { IsMusicOpen = true, IsSoundOpen = false };
                var go = new GameObject("AudioManager");
                var source = go.AddComponent<AudioSource>();
                var audio = go.AddComponent<AudioManager>();
                // The clip is loaded by resource path and handed to the manager before the first
                // frame runs.
                audio.au_Play = Resources.Load<AudioClip>("Audios/play");
                // A second of frames with music on is expected to start the source playing.
                Player.Run(1f);
                Assert.True(source.isPlaying);

                audio.PlayOneShot("coin_change");
                // With sound off, the one-shot is dropped rather than queued, so nothing reaches
                // the source.
                Assert.Empty(source.OneShots);
                // The setting is read again on each call, so turning it on lets the next one-shot
                // through.
                GameDataManager.GameData.IsSoundOpen = true;
                audio.PlayOneShot("coin_change");
                Assert.Single(source.OneShots);

                GameDataManager.GameData.IsMusicOpen = false;
                Player.Run(1f);
                // Turning music off is expected to clear the source's clip within the next second.
                Assert.Null(source.clip);
            }
        }
    
        [Fact]
        public void ATallerScreenStretchesTheFittedHeights()
        {
            using (new World())
            {
                // A 720x1280 portrait screen sets the aspect from which the helper picks its size
                // type.
                Screen.width = 720;
                Screen.height = 1280;
                // Clearing the flag lets the first frame work out the size type and factor for
                // this screen.
                Config.IsCalcSize = false;
                var go = new GameObject("panel");
                var rect = (RectTransform)go.transform;
                rect.sizeDelta = new Vector2(200, 400);
                go.AddComponent<AdaptiveHelper>().IsSetSize = true;
                Player.Frame();
                Assert.Equal(SizeType.CalcHeight, Config.SizeType);
                Assert.Equal(200, rect.sizeDelta.x);
                // The height becomes 400 / SizeFactor. Because the result exceeds 400, the factor
                // on this taller screen is below 1, while the width stays 200.
                Assert.Equal(400 / Config.SizeFactor, rect.sizeDelta.y, 3);
                Assert.True(rect.sizeDelta.y > 400);
            }
        }
    
        [Fact]
        public void NetworkTimeNowUtcAnswersWithTheServersTime()
        {
            using (new World())
            using (var servers = ServerStandIn.GameServers.StartAsProxy())
            {
                new GameObject("TimeManager").AddComponent<TimeManager>();
                bool? synced = null;
                System.DateTime answer = default(System.DateTime);
                // The callback reports success and the time. Both land in nullable locals, so the
                // wait below can tell when it has fired.
                NetworkTime.NowUtc((ok, time) => { synced = ok; answer = time; });
                // Frames run until the callback fires or ten seconds pass. The answer must then
                // lie within five seconds of the local UTC clock.
                Assert.True(Player.RunUntil(() => synced.HasValue, 10f));
                Assert.True(synced.Value);
                Assert.InRange((System.DateTime.UtcNow - answer).TotalSeconds, -5, 5);
            }
        }
    }
}
