/*
 * Drives GardenScene's scripts after a real boot through a Garden helper that creates, by path,
 * each GameObject and component the scripts look up. Prefab templates are kept under an inactive
 * "prefabs" holder. Tests act through the scripts' own OnClick handlers, the EventSystem's
 * selected object, mouse input frames and collector trigger messages. They then advance time with
 * Player.Run, Frame and Pause and check GameDataManager.GameData, VB.Init and the config read by
 * XmlConfigManager. Each test builds a fresh Garden inside its own World and proxied servers, so
 * nothing built by one test is reused by the next.
 */
using System.Collections.Generic;
using System.Linq;
using Language;
using ServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>GardenScene's play (jobs 8-11, 13, 17, 19, 20) after a real boot, through its own scripts.
    /// Physics is not simulated: a test hands a coin to the collector as its trigger would.</summary>
    public class GameplayTests
    {
        /// <summary>The GardenScene objects its scripts Find, and its prefabs as templates under an inactive holder.</summary>
        sealed class Garden
        {
            /// <summary>
            /// Path prefix of the UI canvas under which most HUD objects are made.
            /// </summary>
            const string Ui = "cvs_Main/cvs_UI/";
            /// <summary>
            /// Maps each full path to the object made for it, so repeated lookups of one path
            /// return the same object.
            /// </summary>
            readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
            public readonly GardenScene Scene;
            readonly CollectCoin collector;

            /// <summary>
            /// Builds the missing parents first. For "a/b/c", cut is 3, the object is named "c" and
            /// is parented to At("a/b"), which in turn makes "a" as a root object. A path without
            /// '/' (cut -1) or starting with '/' (cut 0) gives an unparented object.
            /// </summary>
            public GameObject At(string path)
            {
                if (made.TryGetValue(path, out GameObject go)) return go;
                int cut = path.LastIndexOf('/');
                go = new GameObject(path.Substring(cut + 1));
                if (cut > 0) go.transform.SetParent(At(path.Substring(0, cut)).transform, false);
                return made[path] = go;
            }

            public T At<T>(string path) where T : Component
            {
                // Reuses a T already on the object, so asking twice for the same path and type
                // yields one component.
                return At(path).GetComponent<T>() ?? At(path).AddComponent<T>();
            }

            /// <summary>
            /// Makes sure the object carries a Text before T is added; used for the LanguageText
            /// labels.
            /// </summary>
            public T Label<T>(string path) where T : Component
            {
                At<Text>(path);
                return At<T>(path);
            }

            public Garden(int level = 1)
            {
                // Each Garden boots for real and fails the test if GardenScene is not reached.
                Assert.True(World.BootToGarden());
                GameDataManager.GameData.GuideIndex = 10;
                GameDataManager.GameData.PlayerLevel = level;
                // As while an achievement's pop-up is open: its prefab is not written, and achievements are not these jobs.
                VB.Init.AchieveRewardShow = true;
                // Inactive, so templates created under it don't run their scripts while they wait
                // to be copied.
                At("prefabs").SetActive(false);

                // Created here so the wall test can look up the same object later.
                At("M_changjing/muqiang");
                // Paired by index with names below: go_Wall gets PropsCate.Wall, go_Slot gets
                // SlotLarger, and so on.
                var cates = new[] { PropsCate.Wall, PropsCate.Push, PropsCate.Spider, PropsCate.SlotLarger, PropsCate.GiftBox };
                var names = new[] { "go_Wall", "go_Push", "go_Spider", "go_Slot", "go_GiftBox" };
                for (int i = 0; i < names.Length; i++)
                {
                    // Each prop button gets its progress image, count badge and label, and button
                    // before its PropsBase is added.
                    string prop = Ui + "go_Props/" + names[i];
                    At<Image>(prop + "/im_Pgs");
                    At<Image>(prop + "/im_Count");
                    At<Text>(prop + "/im_Count/lb_Count");
                    At<Button>(prop + "/btn");
                    At<Image>(prop + "/btn");
                    At<PropsBase>(prop).PropsCate = cates[i];
                }
                // Children and sibling components come before the script that looks them up, since
                // adding a component to an active object runs its Awake at once.
                At<Animation>("Spider");
                At<SpiderColider>("Spider/gen/Dummy002/pengzhuangti");
                At<SpiderBase>("Spider");
                At<Text>(Ui + "im_spidermask/im_countdown/lb_title");
                At<Text>(Ui + "im_spidermask/im_countdown/lb_countdown");
                At(Ui + "go_Coin/im_coin");
                At<Text>(Ui + "go_Level/im_level/lb_level");
                At<Text>(Ui + "go_Level/lb_exp");
                At<Image>(Ui + "go_Level/im_exp");
                for (int i = 0; i < 5; i++) At(Ui + "go_Level/mask_star" + i + "/im_star");
                At<Image>(Ui + "go_Level/im_reward");
                At(Ui + "go_Level/im_rewardinfo");
                Label<LanguageText>(Ui + "go_Level/im_levelinfo/lb_levelinfo");
                At<Text>(Ui + "go_Diamond/lb_count");
                At<Image>(Ui + "btn_DailyQuest/im_pgs");
                At<Image>(Ui + "btn_DailyQuest/mask/item");
                At<Text>(Ui + "btn_DailyQuest/mask/count");
                foreach (var path in new[] { "btn_Fav/im_New", "btn_Skill/im_New", "btn_Skill/im_Tip", "go_CoinEffect", "btn_slot" })
                    At(Ui + path);
                At<Image>(Ui + "btn_festival");
                At<Text>(Ui + "btn_festival/im_count/lb_count");
                At<Animator>(Ui + "btn_scene");
                At<Animator>(Ui + "btn_goal");
                Label<LanguageText>(Ui + "btn_goal/lb_goal");
                At<Text>(Ui + "btn_goal/lb_count");
                // ADScript is disabled, so it takes no part in these tests.
                At<ADScript>("ADC").enabled = false;
                At<Camera>("Particle Camera");
                At<DebugTest>("GameStart");

                // The camera and InitCoin come before GardenScene on the same object, and
                // GardenScene comes last of all, after every object it looks up exists.
                At<Camera>("Main Camera");
                At<InitCoin>("Main Camera");
                Scene = At<GardenScene>("Main Camera");
                Scene.DescText = At<Text>(Ui + "DescText");
                // Five level-up reward sprites are loaded from Resources.
                Scene.LevelUpReward = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("Textures/PlayScene/reward" + i)).ToArray();
                // Each effect template is assigned as the parent of the child just made, so the
                // template already has the part the script fills in.
                Scene.CoinEffect = At<Text>("prefabs/CoinEffect/lb_Count").transform.parent.gameObject;
                Scene.GemEffect = At<Text>("prefabs/GemEffect/lb_Count").transform.parent.gameObject;
                Scene.ExpEffect = At<Image>("prefabs/ExpEffect/im_Coin_Effect").transform.parent.gameObject;
                Scene.FavoEffect = At<Image>("prefabs/FavoEffect/go_Favo").transform.parent.gameObject;
                Scene.SpecialEffectControl = At<Image>("prefabs/Special/im_item_Effect").transform.parent.gameObject;
                At<Text>("prefabs/GoalEffect/lb_count");
                At<Image>("prefabs/GoalEffect/im_goal");
                At("prefabs/GoalEffect/shine");
                Scene.GoalEffect = At<GoalEffectBase>("prefabs/GoalEffect");
                // The goal effect's particle target is a separate template.
                Scene.GoalEffect.trans_Particle = At("prefabs/Particle").transform;
                // Kept so that Collect can deliver coins to it.
                collector = At<CollectCoin>("M_collect");
                // One frame lets the newly added scripts run before a test acts.
                Player.Frame();
            }

            /// <summary>A coin on the table, as InitCoin spawns it.</summary>
            public GameObject Coin(string name)
            {
                // Named like an instantiated copy, since the collector reads the coin's name.
                var coin = new GameObject(name + "(Clone)");
                coin.AddComponent<Rigidbody>();
                coin.AddComponent<Collider>();
                // The list is created if the boot left none, and each coin is registered in it,
                // where the payout tests expect it to be removed.
                VB.Init.GardenCoinList = VB.Init.GardenCoinList ?? new List<GameObject>();
                VB.Init.GardenCoinList.Add(coin);
                return coin;
            }

            /// <summary>What the collector's trigger hands over when a coin falls off the front.</summary>
            public void Collect(string name)
            {
                // SendMessage calls OnTriggerEnter on every script of the collector object,
                // passing the coin's collider as a physics contact would.
                collector.SendMessage("OnTriggerEnter", Coin(name).GetComponent<Collider>());
            }
        }

        [Fact]
        public void ATapDropsACoinFromHandUntilItIsEmptyAndEachSlotRefillsAfterItsCountdown()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                var data = GameDataManager.GameData;
                data.SlotBoxInfo = null; // a save with no slot box list, which Start allows for
                int coins = data.PlayerCoins;
                // The hand starts with five coins.
                Assert.Equal(5, data.CoinInHand);
                // Six taps with five coins: the sixth finds the hand empty and drops nothing, so
                // exactly five coins leave the wallet and five are counted as put into the garden
                // machine.
                for (int i = 0; i < 6; i++)
                    garden.Scene.OnClick(0);
                Assert.Equal(coins - 5, data.PlayerCoins);
                Assert.Equal(0, data.CoinInHand);
                Assert.Equal(5, data.PutInCount[(int)MachineType.Garden]);
                // All five slots have refilled after 2.6 seconds.
                Player.Run(2.6f);
                Assert.Equal(5, data.CoinInHand);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void OnlineIncomeAddsACoinEachIntervalUpToTheCap()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                new Garden();
                var data = GameDataManager.GameData;
                int cap = VB.Init.RemainingUpperLimit;
                // Two below the cap, so one interval adds a coin and the next two can add only one
                // more. With an interval of 60 and a cap of 100: 98, then 99 after 60.5 s, then
                // 100 and no further after another 120 s.
                data.PlayerCoins = cap - 2;
                data.PlayerClock = VB.Init.OnlineIntervals;
                Player.Run(VB.Init.OnlineIntervals + 0.5f);
                Assert.Equal(cap - 1, data.PlayerCoins);
                Player.Run(VB.Init.OnlineIntervals * 2);
                Assert.Equal(cap, data.PlayerCoins);
                // After being capped, the clock reads one full interval, the value it was given at
                // the start.
                Assert.Equal(VB.Init.OnlineIntervals, data.PlayerClock);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void WhatFallsOffThePusherIsPaidWhenItsEffectLands()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                var data = GameDataManager.GameData;
                int coins = data.PlayerCoins, gems = data.PlayerDiamond, walls = data.PlayerWall, exp = data.PlayerLevelExp;
                foreach (var name in new[] { "Coin_3", "Diamond", "Coin_Exp10", "Coin_Wall" })
                    garden.Collect(name);
                // The wall is granted as soon as it is collected, while the coin payout still
                // waits for its effect.
                Assert.Equal(walls + 1, data.PlayerWall);
                Assert.Equal(coins, data.PlayerCoins);
                Player.Run(4.5f);
                // After the effects land: four coins, one gem, 13 exp and one gift from the four
                // items together, and every collected coin is gone from the list.
                Assert.Equal(coins + 3 + 1, data.PlayerCoins);
                Assert.Equal(gems + 1, data.PlayerDiamond);
                Assert.Equal(exp + 3 + 10, data.PlayerLevelExp);
                Assert.Equal(1, data.PlayerGift);
                Assert.Empty(VB.Init.GardenCoinList);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ACoinCollectedJustBeforeAPauseIsPaidOnceAndItsEffectStillLands()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                int coins = GameDataManager.GameData.PlayerCoins;
                garden.Collect("Coin_3");
                // Pausing and resuming right after the collection must neither lose the pending
                // payout nor pay it twice.
                Player.Pause(true);
                Player.Pause(false);
                Player.Run(2.5f);
                Assert.Equal(coins + 3, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void WallLongPushAndClawEachSpendOneAndRunTheirCourseAndGemsBuyMore()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                var data = GameDataManager.GameData;
                // The pusher bar's model is turned to face the player, so its forward runs toward the front.
                garden.At("tuiban/tuibanguang");
                garden.At("tuiban").transform.rotation = Quaternion.Euler(0, 180, 0);
                // SliderMove is added after the bar's rotation is set and its child exists.
                var bar = garden.At<SliderMove>("tuiban");
                Player.Frame();
                // Three taps start the wall, the long push and the claw. The zeros below show that
                // each prop was spent once.
                garden.Scene.OnClick(1);
                garden.Scene.OnClick(2);
                garden.Scene.OnClick(3);
                // Coins in hand stay at five because this tap drops nothing.
                garden.Scene.OnClick(0); // no coin drops while the claw waits for a pick
                Assert.Equal(5, data.CoinInHand);
                Assert.Equal(new[] { 0, 0, 0 }, new[] { data.PlayerWall, data.PlayerPush, data.PlayerSpider });
                var wall = garden.At("M_changjing/muqiang");
                Assert.True(wall.activeSelf && garden.At("Spider").activeSelf && data.SliderInfo.LongPush);

                // The long push must end within five seconds.
                Assert.True(Player.RunUntil(() => !data.SliderInfo.LongPush, 5f));
                // The bar must end between z 44 and the configured LongPushMax.
                Assert.InRange(bar.transform.position.z, 44f, XmlConfigManager.Init._XmlConfig.Common.LongPushMax);
                Player.Frame();
                // After a frame, the wall's count badge is hidden now that no wall is left.
                Assert.False(garden.At("cvs_Main/cvs_UI/go_Props/go_Wall/im_Count").activeSelf);
                // Run in 0.05 s steps for 31.5 s, after which the wall, the claw and the wall flag
                // have all ended.
                Player.Run(31.5f, 0.05f);
                Assert.False(wall.activeSelf || garden.At("Spider").activeSelf || data.WallUp[(int)MachineType.Garden]);

                // The props panel: one more, then buy at its unit price each.
                var panel = garden.At<PropsLayerBase>("PropLayer");
                garden.At<Image>("PropLayer/im_bg/im_props");
                garden.Label<LanguageText>("PropLayer/im_bg/lb_desc");
                garden.At<Text>("PropLayer/im_bg/im_count_bg/lb_count");
                garden.At<Text>("PropLayer/im_bg/btn_buy/lb_price");
                // Enough gems for two props at PropsPrice[0]. With a price of 10: 20 gems, two
                // walls bought, 0 left.
                data.PlayerDiamond = 2 * XmlConfigManager.Init._XmlConfig.Common.PropsPrice[0];
                panel.Init(1);
                // OnClick(1) raises the amount to two and OnClick(3) buys, leaving no gems and two
                // walls.
                panel.OnClick(1);
                panel.OnClick(3);
                Player.Frame();
                Assert.Equal(new[] { 0, 2 }, new[] { data.PlayerDiamond, data.PlayerWall });
                // Unity's equality makes a destroyed panel compare false, so this checks that the
                // panel closed itself.
                Assert.False(panel);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ATapOnTheClawMaskThatHitsNothingLeavesTheClawWaiting()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                garden.Scene.OnClick(3);
                // The claw's clip has played up to its hold pose; the stand-in does not advance clips.
                garden.At<Animation>("Spider")["Take 001"].time = 1.5f;
                Player.Run(0.5f);
                // The mask is selected and pressed and released over two frames, as a tap that
                // hits nothing.
                EventSystem.current.SetSelectedGameObject(garden.At("cvs_Main/cvs_UI/im_spidermask"));
                Input.SetMouseButton(0, true);
                Player.Frame();
                Input.SetMouseButton(0, false);
                Player.Frame();
                // The mask staying up and SpiderUp still being true mean that the claw has not
                // picked anything.
                Assert.True(garden.At("cvs_Main/cvs_UI/im_spidermask").activeSelf);
                Assert.True(GameDataManager.GameData.SpiderUp[(int)MachineType.Garden]);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void IceShakeAndBombCoinsWorkTheTable()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                var data = GameDataManager.GameData;
                // The table top, which the ice coin's message reaches, carries both ice scripts.
                PhysicMaterial normal = new PhysicMaterial(), icy = new PhysicMaterial();
                var ice = garden.At<IceScript>("M_taimian");
                var edge = garden.At<PortectScript>("M_taimian");
                garden.At<Renderer>("M_taimian");
                var top = garden.At<Collider>("M_taimian");
                var floor = garden.At<Collider>("M_taimian/M_portectbottom");
                ice.Material_Normal = edge.Material_Normal = normal;
                ice.Material_Ice = edge.Material_Ice = icy;
                Player.Frame();
                // An ice coin turns both the table top and the floor collider icy at once.
                garden.Collect("Coin_Ice");
                Assert.Same(icy, floor.material);
                Assert.Same(icy, top.material);
                // After about 15 s the table top is back to normal. The floor reverts only after
                // 15 s more, when the garden's IceTime reaches 0.
                Player.Run(15.2f, 0.1f);
                Assert.Same(normal, top.material);
                Player.Run(15f, 0.1f);
                Assert.Same(normal, floor.material);
                Assert.Equal(0, data.IceTime[(int)MachineType.Garden]);

                var shake = garden.At<ShakeScript>("cvs_Main/cvs_UI/btn_shake");
                shake.shakeRound = garden.At<Image>("cvs_Main/cvs_UI/btn_shake/round");
                // The three star lists share the same six images.
                shake.EffectStar = shake.EffectStar1 = shake.EffectStar2 = Enumerable.Range(0, 6).Select(i => garden.At<Image>("cvs_Main/cvs_UI/btn_shake/star" + i)).ToList();
                var coin = garden.Coin("Coin_Def").GetComponent<Rigidbody>();
                // Energy at ShakeEnergyLimit[1] allows a shake, which uses all of it.
                data.ShakeEnergy = XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[1];
                Player.Run(0.5f);
                shake.OnClick();
                // The coin is thrown at (0, 50, -20) scaled by 0.75, that is (0, 37.5, -15).
                Assert.Equal(new Vector3(0, 50, -20) * 0.75f, coin.velocity);
                Assert.Equal(0, data.ShakeEnergy);

                // The bomb is named as an instantiated copy, like the coins.
                var bomb = garden.At<BombBase>("Bomb(Clone)");
                // LastTime is set to 2, so the 2.5 s run below goes past it.
                bomb.LastTime = 2;
                garden.At<Text>("prefabs/BombTime/lb_BombTime");
                bomb.bombTime = garden.At<Animator>("prefabs/BombTime").transform;
                bomb.bombBg = garden.At("prefabs/BombBg").transform;
                bomb.bombEffect = garden.At("prefabs/BombEffect").transform;
                bomb.currentDetonator = garden.At<Detonator>("prefabs/Detonator").gameObject;
                // Once the bomb goes off it is destroyed, a Detonator of the configured BombSize
                // exists, and no BombTime copy is left.
                Player.Run(2.5f);
                Assert.False(bomb);
                Assert.Equal(XmlConfigManager.Init._XmlConfig.Common.BombSize, Object.FindObjectOfType<Detonator>().size);
                Assert.Null(GameObject.Find("BombTime(Clone)"));
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AGoldenEggOpensThreeSmashesTheLastTwoBoughtWithGemsWhoseCoinsArePaidOnClosing()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                var data = GameDataManager.GameData;
                garden.At<Image>("prefabs/LetterEffect/go_Letter");
                garden.At<Image>("prefabs/LetterEffect/go_Shine");
                garden.Scene.LetterEffect = garden.At("prefabs/LetterEffect");
                garden.At<Image>("prefabs/EggsItem/item");
                garden.At<Text>("prefabs/EggsItem/count");
                // EggsItem is the template for the prize items the scene shows.
                garden.Scene.EggsItem = garden.At<Animator>("prefabs/EggsItem").gameObject;
                // The egg screen and its boy start hidden; the screen's parts are found by name.
                var screen = garden.At("cvs_GoldEggs");
                screen.SetActive(false);
                garden.At("GoldEggs").SetActive(false);
                // The field on the scene and the local refer to the same GoldEggs script.
                var eggs = garden.Scene.goldEggs = garden.At<GoldEggs>("GoldEggs");
                garden.At<SkeletonAnimation>("GoldEggs");
                eggs.csv_Main = garden.At("cvs_Main/cvs_UI");
                eggs.cvs_GoldEggs = screen;
                eggs.sp_Mask = garden.At("cvs_GoldEggs/mask");
                eggs.eggs0 = garden.At<SkeletonAnimation>("cvs_GoldEggs/egg0").gameObject;
                eggs.eggs1 = garden.At<SkeletonAnimation>("cvs_GoldEggs/egg1").gameObject;
                eggs.eggs2 = garden.At<SkeletonAnimation>("cvs_GoldEggs/egg2").gameObject;
                for (int i = 0; i < 3; i++)
                {
                    garden.At<Animator>("cvs_GoldEggs/im_item" + i);
                    garden.At<Image>("cvs_GoldEggs/im_item" + i + "/item");
                    garden.At<Text>("cvs_GoldEggs/im_item" + i + "/count");
                    garden.At<Button>("cvs_GoldEggs/btn_egg" + i);
                }
                garden.At("cvs_GoldEggs/messagebox");
                garden.At<Text>("cvs_GoldEggs/btn_again/lb_cost");
                garden.At("cvs_GoldEggs/btn_stop");
                int[] cost = XmlConfigManager.Init._XmlConfig.Common.GoldEggsCost;
                // Gems for exactly the two extra smashes. With costs 5 and 10: 15 gems, spent to
                // 0.
                data.PlayerDiamond = cost[0] + cost[1];
                int coins = data.PlayerCoins;

                garden.Collect("Egg");
                Player.Run(2.2f);
                Assert.True(screen.activeSelf);
                Player.Run(2.5f); // the prizes show, the boy's act ends and the eggs can be smashed
                // Egg 0 is smashed free. Before eggs 1 and 2, OnClick(1) buys another smash. Each
                // smash selects that egg's button, then calls OnClick(0) and waits 2.6 s.
                for (int i = 0; i < 3; i++)
                {
                    if (i > 0)
                        eggs.OnClick(1);
                    EventSystem.current.SetSelectedGameObject(garden.At("cvs_GoldEggs/btn_egg" + i));
                    eggs.OnClick(0);
                    Player.Run(2.6f);
                }
                // Copied before the final 3 s, during which the screen closes and the coin prizes
                // are paid.
                List<string> prizes = data.GradenEggsReward.ToList();
                Player.Run(3f);
                Assert.Equal(3, prizes.Count);
                // Prizes that parse as integers are coin amounts. One or two of the three must be
                // coins.
                Assert.InRange(prizes.Count(p => int.TryParse(p, out int _)), 1, 2); // each prize once: one or two are coins
                Assert.Equal(0, data.PlayerDiamond);
                Assert.False(screen.activeSelf);
                // The coins rise by exactly the sum of the coin prizes, paid when the screen
                // closes.
                Assert.Equal(coins + prizes.Sum(p => int.TryParse(p, out int n) ? n : 0), data.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void The777PrizePaysItsHundredFiftyCoinsOnceThoughTheGamePausesWhileItsChipsFly()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                int coins = GameDataManager.GameData.PlayerCoins;
                // What GardenScene.SlotRewardEffect records and opens for a 777 (the effect's prefab is not written).
                VB.Init.AddSlotReward = new List<SpecialEffect> { SpecialEffect.Coin150 };
                var erupt = garden.At<ChipErupt>("cvs_Main/cvs_UI/ChipEruptEffect");
                erupt.chipPrefab = garden.At("prefabs/chip");
                erupt.Coin = garden.At("cvs_Main/cvs_UI/ChipEruptEffect/coin");
                erupt.Effect = garden.At("cvs_Main/cvs_UI/ChipEruptEffect/shine");
                // Three chips, at least 0.1 s apart, with launch speeds taken from the Speed
                // rectangle.
                erupt.Amount = 3;
                erupt.intervalMin = 0.1f;
                erupt.Speed = new Rect(-5, -60, 10, 10);
                // The pause comes while chips are still flying, so the 150 coins must still be
                // paid and paid only once.
                Player.Run(0.2f);
                Player.Pause(true);
                Player.Pause(false);
                Player.Run(3f);
                // The effect destroys itself when done and the 150 coins are paid.
                Assert.False(erupt);
                Assert.Equal(coins + 150, GameDataManager.GameData.PlayerCoins);

                // An effect whose shine is not assigned pays as well.
                VB.Init.AddSlotReward.Add(SpecialEffect.Coin150);
                var bare = garden.At<ChipErupt>("cvs_Main/cvs_UI/ChipEruptBare");
                bare.chipPrefab = garden.At("prefabs/chip");
                bare.Coin = garden.At("cvs_Main/cvs_UI/ChipEruptBare/coin");
                bare.Amount = 1;
                bare.Speed = erupt.Speed;
                Player.Run(3f);
                Assert.False(bare);
                Assert.Equal(coins + 300, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AReachedGoalPaysItsRewardsAsTheyLandAndTheButtonMovesOn()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                var garden = new Garden();
                var data = GameDataManager.GameData;
                GoalItem goal = XmlConfigManager.Init._XmlConfig.Goal.GoalItem[0];
                var count = garden.At<Text>("cvs_Main/cvs_UI/btn_goal/lb_count");
                Assert.Equal(0, data.CurrentGoalIndex);
                // The goal button shows progress as "0/" followed by the first goal's target.
                Assert.Equal("0/" + goal.Target, count.text);
                int coins = data.PlayerCoins, gems = data.PlayerDiamond;
                garden.Collect("Coin_CallBig"); // the first goal: get a big coin
                Player.Run(2.5f);
                // After 2.5 s only the big coin's own coin has been paid.
                Assert.Equal(coins + 1, data.PlayerCoins);
                Player.Run(4f);
                // After 4 more seconds the goal's rewards have landed: Reward[0] coins and
                // Reward[1] gems. The goal is also marked as paid.
                Assert.Equal(coins + 1 + goal.Reward[0], data.PlayerCoins);
                Assert.Equal(gems + goal.Reward[1], data.PlayerDiamond);
                Assert.True(data.PlayerGoal[0].IsBonus);
                // The next goal unlocks at level 2: the button hides.
                Assert.Equal(-1, data.CurrentGoalIndex);
                // The counter's parent is btn_goal, which is hidden.
                Assert.False(count.transform.parent.gameObject.activeSelf);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void FavoItemsLandingTogetherUpgradeTheirSkillOnceWhoseGainRaisesTheCoinCapAndTheRestSell()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                // Level 2, one level above the other tests.
                var garden = new Garden(level: 2);
                var data = GameDataManager.GameData;
                // The skill panel's prefab: a card per skill with three item slots, and its pop-ups.
                const string card = "prefabs/SkillCard/";
                var template = garden.At<SkillCard>("prefabs/SkillCard");
                template.SkillIcon = garden.At<Image>(card + "icon");
                template.SkillLevel = garden.At<Text>(card + "level/lb");
                // Several fields share one Text or Image; the test checks counts and balances, not
                // what they show.
                template.LevelDesc = template.SkillDesc = garden.At<Text>(card + "desc");
                template.limitMask = garden.At(card + "limit");
                template.StarList = Enumerable.Range(0, 3).Select(i => garden.At<Image>(card + "star" + i)).ToList();
                template.FavItemImageList = Enumerable.Range(0, 3).Select(i => garden.At<Image>(card + "item" + i)).ToList();
                template.FavItemCountList = Enumerable.Range(0, 3).Select(i => garden.At<Text>(card + "count" + i)).ToList();
                template.FavItemReadyList = Enumerable.Range(0, 3).Select(i => garden.At<Image>(card + "ready" + i)).ToList();
                template.FavItemObjects = template.FavItemImageList.Select(i => i.gameObject).ToList();
                var source = garden.At<FavSourcePanel>("prefabs/FavSource");
                source.NameText = source.CountText = source.SourceText = source.BuyPriceText = garden.At<Text>("prefabs/FavSource/text");
                source.Icon = garden.At<Image>("prefabs/FavSource/icon");
                source.btn_Buy = garden.At<Button>("prefabs/FavSource/buy");
                source.btn_Sell = garden.At<Button>("prefabs/FavSource/sell");
                var count = garden.At<ModifyCountPanel>("prefabs/ModifyCount");
                count.Icon = count.im_coin = count.im_diamond = garden.At<Image>("prefabs/ModifyCount/icon");
                count.CountText = count.ContentText = count.OkBtnText = count.SellBtnText = count.sellPrice = garden.At<Text>("prefabs/ModifyCount/text");
                count.btn_Ok = garden.At<Button>("prefabs/ModifyCount/ok");
                count.btn_Sell = garden.At<Button>("prefabs/ModifyCount/sell");
                var message = garden.At<MessagePanel>("prefabs/Message");
                message.Content = garden.Label<LanguageText>("prefabs/Message/content");
                message.ButtonText = garden.Label<LanguageText>("prefabs/Message/button");
                var panel = garden.At<SkillPanel>("SkillPanel");
                panel.Grid = garden.At<GridLayoutGroup>("SkillPanel/grid");
                panel.ImageListPrefab = garden.At("prefabs/ImageList");
                panel.lb_totalcoin = panel.lb_totalgem = garden.At<Text>("SkillPanel/total");
                // The panel instantiates its cards and pop-ups from these templates when Init
                // runs.
                panel.SkillItemPrefab = template.gameObject;
                panel.favSourcePanel = source.gameObject;
                panel.modifyCountPanel = count.gameObject;
                panel.messagePanel = message.gameObject;
                panel.Init();

                // Skill 1 (coin capacity) first needs two of item 1 and one of item 2.
                foreach (var name in new[] { "Favo_tuoxie", "Favo_tuoxie", "Favo_tuoxie", "Favo_maozi" })
                    garden.Collect(name);
                // Read before the upgrade, so the cap and coin checks below measure only what
                // happens in the next 6 s.
                int cap = VB.Init.RemainingUpperLimit, coins = data.PlayerCoins;
                Player.Run(6f);
                // Skill 1 reaches level 1 once, leaving one of item 1 and none of item 2.
                Assert.Equal(1, VB.Init.SkillList[1]);
                Assert.Equal(new[] { 1, 0 }, new[] { VB.Init.NewFavItemList[1], VB.Init.NewFavItemList[2] });
                // The coin cap rises by the first level's GainValue of the first skill entry.
                Assert.Equal(cap + XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[0].LevelList[0].GainValue, VB.Init.RemainingUpperLimit);

                // The left-over item 1 (the first slot) sells at its price; the count stops at what is owned.
                var skill = Object.FindObjectsOfType<SkillCard>().First(c => c.SkillId == 1);
                // Slot 0 opens the source panel for the first item. OnClick(2) there and
                // OnClick(1) then OnClick(0) on the count panel sell the one item left.
                skill.FavItemClick(0);
                FavSourcePanel.Instance.OnClick(2);
                ModifyCountPanel.Instance.OnClick(1);
                ModifyCountPanel.Instance.OnClick(0);
                Assert.Equal(0, VB.Init.NewFavItemList[1]);
                // Coins rise by exactly one SellCoin of the first item.
                Assert.Equal(coins + XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems[0].SellCoin, data.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void APackageBoxComesAtTheUnlockLevelAndItsBoughtPackageRunsItsItems()
        {
            using (var world = new World())
            using (GameServers.StartAsProxy())
            {
                Special special = XmlConfigManager.Init._XmlConfig.Special;
                List<SpecialPackage> packages = special.Package;
                // Only package 2 is left, so the box always offers that one. The config is shared,
                // so the full list is put back in finally.
                special.Package = packages.Where(p => p.ID == 2).ToList(); // wall, push and claw
                try
                {
                    // The player starts at the package's unlock level.
                    var garden = new Garden(level: special.Unlock);
                    var data = GameDataManager.GameData;
                    var page = garden.At<SpecialPackagePageScript>("prefabs/PackagePage");
                    garden.At<Image>("prefabs/PackagePage/bg/Icon");
                    garden.At<Text>("prefabs/PackagePage/bg/Text");
                    garden.At<Text>("prefabs/PackagePage/bg/btn_Buy/Price");
                    page.nativeAdScript = garden.At<NativeAdScript>("prefabs/PackagePage/ad");
                    garden.At<PackageBoxScript>("prefabs/PackageBox").Page = page.gameObject;
                    garden.Scene.PackageBox = garden.At("prefabs/PackageBox");
                    // Time1 is divided by 1000 to give seconds. With Time1 30000, no box has
                    // appeared after 29 s in 0.25 s steps, and one has after 1.5 s more.
                    Player.Run(special.Time1 / 1000f - 1f, 0.25f);
                    Assert.Null(GameObject.Find("PackageBox(Clone)"));
                    Player.Run(1.5f, 0.25f);
                    var box = GameObject.Find("PackageBox(Clone)").GetComponent<PackageBoxScript>();

                    // What the box does when tapped (its tap is a physics ray, which the stand-in does not cast).
                    var opened = Object.Instantiate(box.Page).GetComponent<SpecialPackagePageScript>();
                    opened.transform.SetParent(garden.At("cvs_Main/cvs_UI").transform, false);
                    Player.Frame();
                    // Gems for exactly the package's price, so a paid purchase leaves 0.
                    data.PlayerDiamond = special.Package[0].Price;
                    int walls = data.PlayerWall, pushes = data.PlayerPush, spiders = data.PlayerSpider;
                    // OnClick(1) buys the package, after which the page closes itself.
                    opened.OnClick(1);
                    Player.Run(2f);
                    Assert.Equal(0, data.PlayerDiamond);
                    Assert.False(opened);
                    // Each prop is granted and put to use at once.
                    Assert.True(data.WallUp[(int)MachineType.Garden] && data.SliderInfo.LongPush && data.SpiderUp[(int)MachineType.Garden]);
                    // The prop counts are unchanged, since each granted prop is spent as it
                    // starts.
                    Assert.Equal(new[] { walls, pushes, spiders }, new[] { data.PlayerWall, data.PlayerPush, data.PlayerSpider });
                    Assert.Empty(world.Errors);
                }
                finally
                {
                    special.Package = packages;
                }
            }
        }
    }
}
