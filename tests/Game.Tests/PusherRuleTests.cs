/*
 * Boots the game to the garden through the servers started as a proxy and drives the pusher's
 * rules through the game's own scripts. BootToGarden fixes the guide step and player level, and
 * BuildPlayScene makes the HUD objects GardenScene's Start looks up before calling that Start by
 * hand. Each test then sets GameData, clicks or runs frames, and checks the rewards, quest
 * progress, purchases or daily-login ticks that follow. Every test ends by expecting that World
 * logged no errors.
 */
using System;
using System.Collections.Generic;
using Language;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 9: the pusher's rules, each driven through the game's own scripts after a real boot.</summary>
    public class PusherRuleTests
    {
        static GameData BootToGarden()
        {
            // The boot must reach the garden. Guide step and level 10 then put each test past the
            // guide at one known level.
            Assert.True(World.BootToGarden());
            GameDataManager.GameData.GuideIndex = 10;
            GameDataManager.GameData.PlayerLevel = 10;
            return GameDataManager.GameData;
        }

        static T Ui<T>(GameObject parent, string name) where T : Component
        {
            // A null parent makes a new root object, and any other parent gets a named child
            // through FirstScene.Child; either way the component is added to it.
            return (parent == null ? new GameObject(name) : FirstScene.Child(parent, name)).AddComponent<T>();
        }

        // GardenScene's own Start needs the whole scene, so its component stays disabled and only
        // PlayScene's Start runs, over the HUD objects it looks up; InitCoin shares the camera.
        static GardenScene BuildPlayScene()
        {
            // The HUD lives under cvs_Main/cvs_UI, with the skill, festival, daily-quest and goal
            // buttons and their named children.
            var ui = FirstScene.Child(new GameObject("cvs_Main"), "cvs_UI");
            var skill = FirstScene.Child(ui, "btn_Skill");
            FirstScene.Child(skill, "im_New");
            FirstScene.Child(skill, "im_Tip");
            FirstScene.Child(ui, "go_CoinEffect");
            FirstScene.Child(ui, "btn_slot");
            var festival = Ui<Image>(ui, "btn_festival").gameObject;
            Ui<Text>(FirstScene.Child(festival, "im_count"), "lb_count");
            var mask = FirstScene.Child(FirstScene.Child(ui, "btn_DailyQuest"), "mask");
            Ui<Image>(mask, "item");
            Ui<Text>(mask, "count");
            var goal = FirstScene.Child(ui, "btn_goal");
            goal.AddComponent<Animator>();
            Ui<Text>(goal, "lb_goal").gameObject.AddComponent<LanguageText>();
            Ui<Text>(goal, "lb_count");
            // The ADScript object is present but disabled, so its own start-up does not run.
            Ui<ADScript>(null, "ADC").enabled = false;
            var camera = new GameObject("Main Camera");
            camera.AddComponent<InitCoin>();
            var scene = camera.AddComponent<GardenScene>();
            // Disabling the component stops Unity from calling Start, which is then called
            // directly once the effects are set.
            scene.enabled = false;
            var effect = new GameObject("CollectEffect");
            Ui<Text>(effect, "lb_Count");
            // The coin and gem effects share one object whose lb_Count child is the text they
            // update.
            scene.CoinEffect = scene.GemEffect = effect;
            scene.Start();
            return scene;
        }

        [Fact]
        public void LevelUpRewardSavedByTheLevelUpIsPaidOnce()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var data = BootToGarden();
                // What GardenScene.ProductLevelUpEffect saves on a level-up (its prefab is not written).
                data.LevelReward = new LevelReward { IsLevelUp = true, Type = LevelRewardType.Diamond, Reward = 2 };
                int gems = data.PlayerDiamond;
                // InitCoin on the Main Camera pays the saved level-up reward on its frames.
                new GameObject("Main Camera").AddComponent<InitCoin>();
                Player.Run(1f);
                Assert.True(data.LevelReward.IsGiven);
                // The gem gain equals the config's LevelUpDiamondBonus, not the Reward of 2 saved
                // in the record.
                Assert.Equal(gems + XmlConfigManager.Init._XmlConfig.Common.LevelUpDiamondBonus, data.PlayerDiamond);
                Player.Run(1f);
                // Another second adds nothing, because the record is marked as given.
                Assert.Equal(gems + XmlConfigManager.Init._XmlConfig.Common.LevelUpDiamondBonus, data.PlayerDiamond);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void DailyQuestItemRewardDropsItsRewardCountOfCoins()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var data = BootToGarden();
                var scene = BuildPlayScene();
                // The first reward, three wall coins, is already completed but not yet given.
                data.DailyQuestPro = new DailyQuest
                {
                    TaskType = TaskType.Ice,
                    DailyReward = new List<DailyQuestReward>
                    {
                        new DailyQuestReward { RewardType = TaskRewardType.WallCoin, Reward = 3, Target = 1, IsCompeted = true },
                        new DailyQuestReward { RewardType = TaskRewardType.Coin, Reward = 50, Target = 5 },
                    }
                };
                // Each wall coin dropped through InitCoin counts toward "put in N coins" (achievement 8).
                float dropped = data.PlayerAchieve.AchieveCurrentCount[8];
                // Base button 1 pays the completed wall-coin reward, and the three coins add 3 to
                // achievement 8.
                scene.BaseClick(1);
                Assert.Equal(dropped + 3, data.PlayerAchieve.AchieveCurrentCount[8]);
                Assert.True(data.DailyQuestPro.DailyReward[0].IsGiven);
                // A second click adds nothing, because the reward is now marked as given.
                scene.BaseClick(1);
                Assert.Equal(dropped + 3, data.PlayerAchieve.AchieveCurrentCount[8]);
                Assert.Empty(world.Errors);
            }
        }

        static int Pending(Dictionary<string, int> queue)
        {
            // Reads the pending Collect count, and gives 0 when the queue is null or has no
            // Collect entry.
            return queue != null && queue.TryGetValue("Collect", out int value) ? value : 0;
        }

        [Fact]
        public void SpinWheelGrantsTheSectorItStopsOnAndCountsForATurntableQuest()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var data = BootToGarden();
                // The daily draw can hand out a Turntable quest (10 in 120 at this level).
                for (int i = 0; i < 1000 && data.DailyQuestPro?.TaskType != TaskType.Turntable; i++)
                    VB.Init.GetDailyQuest(false);
                // A thousand draws are expected to be enough to land on a Turntable quest.
                Assert.Equal(TaskType.Turntable, data.DailyQuestPro.TaskType);
                BuildPlayScene();
                var wheel = Ui<NewSpinScript>(null, "go_spin");
                wheel.reward = Ui<Image>(null, "reward").gameObject;
                wheel.reward_text = Ui<Text>(null, "reward_text");
                wheel.Coin = Resources.Load<Sprite>("Textures/PlayScene/im_coin");
                wheel.Diamond = Resources.Load<Sprite>("Textures/PlayScene/im_jew");
                Player.Frame();
                // Pending coin and gem counts taken before the spin are the baseline for the
                // prize.
                int coins = Pending(VB.Init.AddCoins), gems = Pending(VB.Init.AddDiamonds);

                wheel.OnClick(0);
                // The wheel gets up to eight seconds to stop and count toward the quest.
                Assert.True(Player.RunUntil(() => data.DailyQuestPro.Current > 0, 8f));

                // The sector at the top (90 degrees) is the one drawn; its label and icon tell the prize.
                int top = wheel.TextList.FindIndex(t => Math.Abs(t.transform.eulerAngles.z - 90f) < 1f);
                Assert.True(top >= 0);
                int prize = int.Parse(wheel.TextList[top].text);
                // A diamond sprite marks a gem prize and any other sprite a coin prize. With a
                // coin prize of 50, say, coins rise by 50 and gems stay put.
                bool gem = wheel.ImageList[top].sprite == wheel.Diamond;
                Assert.Equal(gem ? gems + prize : gems, Pending(VB.Init.AddDiamonds));
                Assert.Equal(gem ? coins : coins + prize, Pending(VB.Init.AddCoins));
                // One spin moves the quest to 1, which is expected to complete its first reward.
                Assert.Equal(1, data.DailyQuestPro.Current);
                Assert.True(data.DailyQuestPro.DailyReward[0].IsCompeted);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void SkillItemBoughtWithExactlyEnoughGemsIsTheClickedSlotsItem()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var data = BootToGarden();
                var panel = Ui<SkillPanel>(null, "SkillPanel");
                panel.ImageListPrefab = new GameObject("ImageList");
                var message = Ui<MessagePanel>(null, "MessagePanel");
                message.Content = Ui<Text>(message.gameObject, "content").gameObject.AddComponent<LanguageText>();
                message.ButtonText = Ui<Text>(message.gameObject, "button").gameObject.AddComponent<LanguageText>();
                panel.messagePanel = message.gameObject;
                var source = Ui<FavSourcePanel>(null, "FavSourcePanel");
                // A single Text serves as the name, count, source and price fields, since the test
                // only checks the purchase.
                source.NameText = source.CountText = source.SourceText = source.BuyPriceText = Ui<Text>(source.gameObject, "text");
                source.Icon = Ui<Image>(source.gameObject, "icon");
                source.btn_Buy = Ui<Button>(source.gameObject, "btn_Buy");
                source.btn_Sell = Ui<Button>(source.gameObject, "btn_Sell");

                var card = Ui<SkillCard>(null, "SkillCard");
                card.SkillIcon = Ui<Image>(card.gameObject, "icon");
                card.SkillLevel = Ui<Text>(FirstScene.Child(card.gameObject, "level"), "lb");
                card.LevelDesc = card.SkillDesc = Ui<Text>(card.gameObject, "desc");
                card.limitMask = FirstScene.Child(card.gameObject, "limit");
                card.StarList = new List<Image>();
                card.FavItemImageList = new List<Image>();
                card.FavItemCountList = new List<Text>();
                card.FavItemReadyList = new List<Image>();
                card.FavItemObjects = new List<GameObject>();
                for (int i = 0; i < 3; i++)
                {
                    card.FavItemImageList.Add(Ui<Image>(card.gameObject, "item" + i));
                    card.FavItemCountList.Add(Ui<Text>(card.gameObject, "count" + i));
                    card.FavItemReadyList.Add(Ui<Image>(card.gameObject, "ready" + i));
                    card.FavItemObjects.Add(card.FavItemImageList[i].gameObject);
                }
                // The first level lists its items in another order than the last one, which lays out the slots.
                card.Init(new SkillDetail
                {
                    Id = 1,
                    IconPath = "skill_1",
                    LevelList = new List<SkillLevel>
                    {
                        new SkillLevel { LimitLevel = 1, ShowValue = "1", RequireFavItems = "2:1,1:2" },
                        new SkillLevel { LimitLevel = 1, ShowValue = "2", RequireFavItems = "1:4,2:3,3:1" },
                    }
                });
                // Owning none of items 1 and 2 means the first level's needs are all unmet.
                VB.Init.NewFavItemList[1] = 0;
                VB.Init.NewFavItemList[2] = 0;
                data.PlayerDiamond = 4; // two of item 1 at 2 gems each

                // Slot 0 shows item 1, because the last level lists item 1 first. The first level
                // needs two of it.
                card.FavItemClick(0);
                // Buy on the source panel, then confirm in the message panel that appears as the
                // skill panel's first child.
                FavSourcePanel.Instance.OnClick(1);
                panel.transform.GetChild(0).GetComponent<MessagePanel>().OnClick(1);

                // Exactly four gems are spent, which leaves none, and two of item 1 are added.
                Assert.Equal(0, data.PlayerDiamond);
                Assert.Equal(2, VB.Init.NewFavItemList[1]);
                // Item 2, which the first level also needs, is not bought by this click.
                Assert.Equal(0, VB.Init.NewFavItemList[2]);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void DailyLoginTicksResetOnceAWeekHasBegunEvenWithoutAMondayVisit()
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                // The server's clock says Wednesday 9 December 2026, noon.
                long wednesday = new DateTimeOffset(2026, 12, 9, 12, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
                // The time route answers with the fixed Unix seconds as plain text, so TimeManager
                // reads the server's clock.
                servers.Route("time.example", "/time", r => Response.Text(wednesday.ToString()));
                var data = BootToGarden();
                data.LaunchCount = 2;
                // An open page: Popup then adds none (its prefab is not written).
                Ui<DailyRewardPage>(null, "DailyReward").enabled = false;
                var manager = Ui<DailylRewardManager>(null, "DailylRewardManager");
                DateTime now = TimeManager.Init.Now();
                // (DayOfWeek + 6) % 7 counts the days since Monday: for Wednesday, (3 + 6) % 7 =
                // 2, so Monday is two days back at midnight.
                DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
                Assert.Equal(DayOfWeek.Wednesday, now.DayOfWeek);

                data.DailylReward_Status = new bool[7];
                data.DailylReward_Status[0] = true;
                data.DailylReward_TheLastTime = monday;
                // A last visit on this week's Monday keeps the day-one tick.
                manager.TimeSynComplete();
                Assert.True(data.DailylReward_Status[0]);

                data.DailylReward_TheLastTime = monday.AddDays(-1); // last week's Sunday
                // A last visit before this week's Monday clears the ticks, even with no visit on
                // Monday itself.
                manager.TimeSynComplete();
                Assert.False(data.DailylReward_Status[0]);
                Assert.Empty(world.Errors);
            }
        }
    }
}
