/*
 * Checks social sign-in, save binding and the friends' leaderboard in a booted garden scene.
 * InGarden boots with the servers, runs one test and signs out again even when the test fails.
 * Ann, whose friends are Bob and Cy, is the sign-in user wherever a test sets her.
 * OpenFacebookScene builds the leaderboard screen with its friend row and login-reward prefabs by
 * hand, Row gives each row its parts, and Score writes entries for the server's rank store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Authentication;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Issue 13: Facebook login, binding, friends' leaderboard.
    public class SocialTests
    {
        /// <summary>
        /// Ids key both the server rank store and FriendsProfile, as with Cy's 1003 below.
        /// </summary>
        static readonly FacebookSignIn.User Bob = new FacebookSignIn.User { Id = "1002", Name = "Bob" };
        static readonly FacebookSignIn.User Cy = new FacebookSignIn.User { Id = "1003", Name = "Cy" };
        /// <summary>
        /// Declared after Bob and Cy because her Friends list takes them, and static fields are set
        /// in text order.
        /// </summary>
        static readonly FacebookSignIn.User Ann = new FacebookSignIn.User { Id = "1001", Name = "Ann", Friends = { Bob, Cy } };

        // Boots to GardenScene with the servers stand-in, runs the test, then signs the stand-in out.
        static void InGarden(Action<World, GameServers> test)
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                Assert.True(World.BootToGarden());
                // Clearing TestUser and logging out in finally leaves the next test signed out
                // even if this one fails.
                try { test(world, servers); }
                finally { FacebookSignIn.TestUser = null; FacebookSignIn.LogOut(); }
            }
        }

        static string Score(int score, double hoursAgo)
        {
            // The stored form is the score, an at sign, then a UTC time in invariant digits;
            // Score(500, 2) gives 500 followed by the time two hours before now.
            return score + "@" + TimeManager.Init.UtcNow().AddHours(-hoursAgo).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        // The FacebookScene screen with the children and prefabs its Start looks up.
        static FacebookScene OpenFacebookScene()
        {
            var root = new GameObject("FacebookScene");
            // Children are made by name in the layout the screen's Start looks up: tab, tab_mask,
            // then container.
            var tab = FirstScene.Child(root, "tab");
            var container = FirstScene.Child(FirstScene.Child(tab, "tab_mask"), "container");
            Row(FirstScene.Child(container, "item_me"));
            FirstScene.Child(container, "item_login");
            FirstScene.Child(FirstScene.Child(tab, "footer"), "btn_like").AddComponent<Image>();
            var friend = new GameObject("FriendItem");
            // The row template is inactive, so only its copies, named FriendItem(Clone), appear in
            // the list.
            Row(friend);
            friend.SetActive(false);
            var prefabs = new GameObject("prefabs");
            // Inactive holder, so the reward prefab runs only as its copy, found later as
            // FbLoginReward(Clone) under the screen.
            prefabs.SetActive(false);
            var reward = FirstScene.Child(prefabs, "FbLoginReward");
            var bg = FirstScene.Child(reward, "bg");
            FirstScene.Child(bg, "coin").AddComponent<Text>();
            FirstScene.Child(bg, "gem").AddComponent<Text>();
            reward.AddComponent<FBLoginReward>();
            var scene = root.AddComponent<FacebookScene>();
            scene.FirendItem = friend.transform;
            scene.FbLoginReward = reward.transform;
            // Four medal sprites; the test expects the first for rank one and the second for rank
            // two.
            scene.sp_medals = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            return scene;
        }

        static void Row(GameObject row)
        {
            FirstScene.Child(row, "head").AddComponent<Image>();
            FirstScene.Child(row, "name").AddComponent<Text>();
            FirstScene.Child(row, "achieve").AddComponent<Text>();
            // The medal image carries a child named no holding a Text.
            FirstScene.Child(FirstScene.Child(row, "medal").AddComponent<Image>().gameObject, "no").AddComponent<Text>();
        }

        static T Part<T>(FacebookScene scene, string path)
        {
            // Paths are relative to the list container, such as item_me/name.
            return scene.transform.Find("tab/tab_mask/container/" + path).GetComponent<T>();
        }

        [Fact]
        public void LoginBindsTheSaveRanksFriendsUploadsTheScoreAndLogsOut()
        {
            InGarden((world, servers) =>
            {
                servers.RankStore["1002"] = Score(500, 2);
                servers.RankStore["1003"] = Score(900, 30); // older than a day: counts as 0
                var player = GameDataManager.GameData.PlayerData;
                // 300 is the count the test expects as the player's own uploaded score.
                player.DailyCoins = 300;
                FacebookSignIn.TestUser = Ann;
                var scene = OpenFacebookScene();
                // A tenth of a second lets Start run; while signed out the login row is shown.
                Player.Run(0.1f);
                Assert.True(Part<Transform>(scene, "item_login").gameObject.activeSelf);

                scene.OnClick(1);
                var container = scene.transform.Find("tab/tab_mask/container");
                // Counts only cloned friend rows, so item_me and item_login are left out.
                Func<List<Transform>> rows = () => Enumerable.Range(0, container.childCount).Select(container.GetChild).Where(c => c.name == "FriendItem(Clone)").ToList();
                // Two rows, one per friend, once sign-in, binding and score download are done.
                Assert.True(Player.RunUntil(() => rows().Count == 2, 10f));
                var social = SocialManager.Init;
                Assert.True(social.IsSocialLogon && social.Synchronized && player.SocialBound);
                // The binding records this save's DataID on the player.
                Assert.Equal(GameDataManager.GameData.DataID.ToString(), player.AeCenterDataId);
                Assert.Equal("Ann", Part<Text>(scene, "item_me/name").text);
                Assert.True(player.IsLogon); // GameDataBound reached the screen, which queues the login gift
                // 1.5 s for the queued login gift to appear.
                Player.Run(1.5f);
                var gift = scene.transform.Find("FbLoginReward(Clone)").GetComponent<FBLoginReward>();
                int gems = GameDataManager.GameData.PlayerDiamond;
                gift.OnClick(0);
                Player.Frame(0.2f);
                gift.OnClick(0); // pressed again during the slide-out: granted once
                // The expected gain is the configured login reward, read from XmlConfigManager
                // rather than fixed here.
                Assert.Equal(gems + XmlConfigManager.Init._XmlConfig.Common.FBLoginRewardGem, GameDataManager.GameData.PlayerDiamond);

                // Bob 500, the player 300, Cy 0: medals by rank, friends' rows top down.
                Assert.Equal(new[] { "Bob", "Cy" }, rows().OrderByDescending(r => ((RectTransform)r).anchoredPosition.y).Select(r => r.Find("name").GetComponent<Text>().text));
                // Bob's 500 ranks first and gets medal 0; the row order above is by anchored y,
                // highest first.
                Assert.Same(scene.sp_medals[0], rows().First(r => r.Find("name").GetComponent<Text>().text == "Bob").Find("medal").GetComponent<Image>().sprite);
                // The player's 300 ranks second.
                Assert.Same(scene.sp_medals[1], Part<Image>(scene, "item_me/medal").sprite);
                // The profile score itself is zero, not just its place in the ranking.
                Assert.Equal(0, social.FriendsProfile["1003"].Score);

                // The player's score is in the store, and read back when the local count is lower.
                Assert.StartsWith("300@", servers.RankStore["1001"]);
                // The local count drops to 100, below the 300 already uploaded.
                player.DailyCoins = 100;
                // InitCpld is cleared on each profile before the friends' scores are downloaded
                // again.
                foreach (var profile in social.FriendsProfile.Values) profile.InitCpld = false;
                servers.Route("blobstore.example", "/gardendozer/rank/1003", r => Response.Text("down", 500)); // Cy's download fails: the rest still rank
                social.DownloadFriendsScore();
                // Four cloned rows after the second download, so both friends get a row again
                // though Cy's request fails.
                Assert.True(Player.RunUntil(() => rows().Count == 4, 10f));
                // The screen shows 300 from the store rather than the local 100.
                Assert.Equal("300", Part<Text>(scene, "item_me/achieve").text);

                // Signing out clears both flags and brings back the login row and the player's own
                // TName.
                social.LoginOut(Provider.Facebook);
                Assert.False(social.IsSocialLogon || social.Synchronized);
                Assert.True(Part<Transform>(scene, "item_login").gameObject.activeSelf);
                Assert.Equal(player.TName, Part<Text>(scene, "item_me/name").text);
                Assert.Empty(world.Errors);
            });
        }

        [Fact]
        public void ASaveBoundToAnotherAccountIsShownInTheWarningAndNotBound()
        {
            InGarden((world, servers) =>
            {
                var social = SocialManager.Init;
                FacebookSignIn.TestUser = Ann;
                // Ann signs in first and binds this save; then she signs out.
                social.Login(Provider.Facebook);
                Assert.True(Player.RunUntil(() => social.Synchronized, 10f));
                social.LoginOut(Provider.Facebook);

                FacebookSignIn.TestUser = Bob;
                bool? bound = null;
                // BindChanged reports the bind result; null means no answer yet.
                social.BindChanged += b => bound = b;
                social.Login(Provider.Facebook);
                Assert.True(Player.RunUntil(() => bound != null, 10f));
                Player.Frame();
                // Bob's sign-in is refused: the save is not bound and nothing is synchronized.
                Assert.False(bound.Value || social.Synchronized || GameDataManager.GameData.PlayerData.SocialBound);
                // The warning names the account that owns the save.
                var content = social.transform.Find("Canvas/panel/bg/content").GetComponent<Text>();
                Assert.Contains("Ann", content.text);

                // Closed, then shown again by a second try: its text and back key are set again.
                social.transform.Find("Canvas").GetComponent<SocialPanel>().OnClick(0);
                // Cleared so the next assert shows the text is written again on the second try.
                content.text = string.Empty;
                social.LoginOut(Provider.Facebook);
                bound = null;
                social.Login(Provider.Facebook);
                Assert.True(Player.RunUntil(() => bound == false, 10f));
                Assert.Contains("Ann", content.text);
                // The warning registers its back-key handler under SocialPanel each time it is
                // shown.
                Assert.NotNull(BackKeyManager.Init.GetDelegateFromKey("SocialPanel"));
                Assert.Empty(world.Errors);
            });
        }

        [Fact]
        public void AFailedLoginAndABindingWithoutUserReachSocialException()
        {
            InGarden((world, servers) =>
            {
                var social = SocialManager.Init;
                var errors = new List<Exception>();
                // Every SocialException is collected in the order raised.
                social.SocialException += errors.Add;
                social.Login(Provider.Facebook); // no account: the sign-in fails
                Player.Run(0.2f);
                Assert.False(social.IsSocialLogon);
                Assert.IsType<AuthenticationException>(Assert.Single(errors));

                // The binding request is answered with this body, and the login's second exception
                // is expected to be a FormatException.
                servers.Route("scorecenter.example", "/binding/v1.0/", r => Response.Text("[{\"userId\":\"facebook:9\"}]"));
                FacebookSignIn.TestUser = Ann;
                social.Login(Provider.Facebook);
                Assert.True(Player.RunUntil(() => errors.Count > 1, 10f));
                // The extra 0.2 s lets any further exception arrive, so Single checks there is
                // exactly one after the first.
                Player.Run(0.2f);
                Assert.IsType<FormatException>(Assert.Single(errors.Skip(1)));
                Assert.Empty(world.Errors);
            });
        }
    }
}
