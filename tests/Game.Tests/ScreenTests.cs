/*
 * Drives single screens and components on hand-built GameObjects instead of loaded scenes: the
 * achievement popup and list, shop tiles paid in gems or sent to the store, the quit dialog, the
 * slot box and its lamps, the unlock popup, and the claw with a magnet. Managers creates the
 * shared managers in a set order, TimeManager before GameData and VB reloaded before
 * GameDataManager, then plays one frame. Idle adds a scene script disabled so that its Start never
 * runs while its methods stay callable. Child and Label build the named children that the
 * components look for. Each test ends by asserting that the World logged no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Language;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityUtilities;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The screens and components of issue 5, driven through the managers that use them.</summary>
    public class ScreenTests
    {
        static void Managers()
        {
            // GameData's constructor needs the time manager, so it comes first.
            new GameObject("TimeManager").AddComponent<TimeManager>();
            GameDataManager.GameData = new GameData();
            VB.ReloadData();
            new GameObject("GameDataManager").AddComponent<GameDataManager>();
            new GameObject("BackKeyManager").AddComponent<BackKeyManager>();
            new GameObject("ADController").AddComponent<ADController>();
            new GameObject("ReportScript").AddComponent<ReportScript>();
            var audio = new GameObject("AudioManager");
            audio.AddComponent<AudioSource>();
            audio.AddComponent<AudioManager>();
            // One frame is played before any test touches the managers.
            Player.Frame();
        }

        /// <summary>A scene script whose Start (which Finds the whole scene) never runs; its methods still answer.</summary>
        static T Idle<T>(string name) where T : MonoBehaviour
        {
            T script = new GameObject(name).AddComponent<T>();
            // Disabling before the first frame keeps Start from running.
            script.enabled = false;
            return script;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Passing false keeps the child's local transform as created instead of keeping its
            // world position.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        static T Label<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = Child(parent, name);
            // Every label child carries a Text, whatever T is.
            child.AddComponent<Text>();
            return child.AddComponent<T>();
        }

        /// <summary>
        /// A shop tile of the given type with price and amount labels attached.
        /// </summary>
        static DiamondShopItem Tile(ShopType type)
        {
            var tile = new GameObject("tile").AddComponent<DiamondShopItem>();
            tile.type = type;
            tile.PriceText = Label<Text>(tile.gameObject, "price");
            tile.AmountText = Label<Text>(tile.gameObject, "amount");
            return tile;
        }

        [Fact]
        public void ClaimingInTheAchievementPopupPaysTheTierAndLetsTheNextOneBeReached()
        {
            using (var world = new World())
            {
                Managers();
                var garden = Idle<GardenScene>("Garden");
                PlayerAchieve achieve = GameDataManager.GameData.PlayerAchieve;
                VB.Init.AchieveAddFactor(11, 10);
                VB.Init.AchieveAddFactor(11, 0);
                Assert.Equal(1, achieve.AchieveLevels[11]);

                var panel = new GameObject("AchieveAlterPanel").AddComponent<AchieveAlterPanel>();
                panel.CoinText = Label<Text>(panel.gameObject, "coin");
                panel.GemText = Label<Text>(panel.gameObject, "gem");
                // The reward flag is set before Init, and the panel gets VB's current AchieveIndex
                // and the garden's callback.
                VB.Init.AchieveRewardShow = true;
                panel.Init(VB.Init.AchieveIndex, garden.AchieveShowCallback);
                Assert.Equal("50", panel.CoinText.text);

                int coins = GameDataManager.GameData.PlayerCoins;
                // Claiming raises the entry to its next tier; the coins are checked only after
                // ClearCache(false) has run.
                panel.OnClick(0);
                Assert.Equal(2, achieve.AchieveLevels[11]);
                VB.Init.ClearCache(false);
                Assert.Equal(coins + 50, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheAchievementListShowsEachTierAndTheProgressTowardTheNext()
        {
            using (var world = new World())
            {
                Managers();
                // An empty object named "Main Camera" exists before the panel is built.
                new GameObject("Main Camera");
                VB.Init.AchieveAddFactor(11, 4);
                var panel = new GameObject("AchievePanel").AddComponent<AchievePanel>();
                panel.Grid = Child(panel.gameObject, "Grid").AddComponent<GridLayoutGroup>();
                panel.AchieveItemPrefab = new GameObject("row");
                // The row prefab gets the child names that the panel's rows are read by below.
                foreach (string name in new[] { "lb_name", "lb_level", "lb_progress" })
                    Label<Text>(panel.AchieveItemPrefab, name);
                Child(panel.AchieveItemPrefab, "im_pgs").AddComponent<Image>();

                AchievePanel.Instance.Init();
                // Rows are named by achievement index; after 4 uses, slot 11 shows tier 1 of 3 and
                // progress 4 of 10.
                Transform row = panel.Grid.transform.Find("11");
                Assert.Equal("1/3", row.Find("lb_level").GetComponent<Text>().text);
                Assert.Equal("4/10", row.Find("lb_progress").GetComponent<Text>().text);
                Assert.Equal("Use the wall 10 times", row.Find("lb_name").GetComponent<Text>().text);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ACoinPackIsPaidInGemsOnlyWhenTheConfirmationsButtonIsPressed()
        {
            using (var world = new World())
            {
                Managers();
                var shop = Idle<ShopScene>("ShopScene");
                var template = new GameObject("panel");
                // The template is left inactive; Unity's FindObjectOfType skips inactive objects,
                // so the panel found below is the one being shown.
                shop.msgPanel = template.AddComponent<MessagePanel>();
                shop.msgPanel.Content = Label<LanguageText>(template, "content");
                shop.msgPanel.ButtonText = Label<LanguageText>(template, "button");
                template.SetActive(false);
                var tile = Tile(ShopType.Coins);
                // Tile 0 costs 20 gems for 200 coins.
                tile.Init(0);
                Assert.Equal("20", tile.PriceText.text);
                GameDataManager.GameData.PlayerDiamond = 50;
                int coins = GameDataManager.GameData.PlayerCoins;

                tile.BuyClick();
                Assert.Equal("Spend 20 gems on 200 x coins?", Object.FindObjectOfType<MessagePanel>().Content.Text.text);
                // Escape is held for one frame and released on the next; that dismisses the
                // dialog, and no gems leave.
                Input.SetKey(KeyCode.Escape, true);
                Player.Frame();
                Input.SetKey(KeyCode.Escape, false);
                Player.Frame();
                Assert.Null(Object.FindObjectOfType<MessagePanel>());
                Assert.Equal(50, GameDataManager.GameData.PlayerDiamond);

                tile.BuyClick();
                // Confirming pays: 50 − 20 leaves 30 gems, and 200 coins are added.
                Object.FindObjectOfType<MessagePanel>().OnClick(0);
                Assert.Equal(30, GameDataManager.GameData.PlayerDiamond);
                Assert.Equal(coins + 200, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AGemPackGoesToTheStoreWhoseUnpaidAnswerCreditsNothing()
        {
            using (var world = new World())
            {
                Managers();
                var iap = new GameObject("IAPInterface");
                // The message panel sits under IAPInterface/Canvas/panel before InitStart runs.
                Child(Child(iap, "Canvas"), "panel").AddComponent<MessagePanel>();
                iap.AddComponent<IAPInterface>().InitStart();
                Idle<ShopScene>("ShopScene");
                var tile = Tile(ShopType.Gems);
                // Tile 1 shows 55 gems at $4.99.
                tile.Init(1);
                Assert.Equal("55", tile.AmountText.text);
                Assert.Equal("$4.99", tile.PriceText.text);

                var failed = new List<string>();
                // The handler records the product id and the reason; it is removed in finally so
                // it does not outlive the test.
                Action<Product, PurchaseFailureReason> onFailed = (p, r) => failed.Add(p.definition.id + " " + r);
                IAPManager.Instance.OnPurchaseFailed += onFailed;
                try
                {
                    int gems = GameDataManager.GameData.PlayerDiamond;
                    tile.BuyClick();
                    // A fifth of a second is enough for the store's declined answer to arrive.
                    Player.Run(0.2f);
                    Assert.Equal(new[] { "55gem PaymentDeclined" }, failed);
                    Assert.Equal(gems, GameDataManager.GameData.PlayerDiamond);
                }
                finally
                {
                    IAPManager.Instance.OnPurchaseFailed -= onFailed;
                }
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheQuitDialogShowsItsPrizeWhenTheNativeAdFailsToLoad()
        {
            using (var world = new World())
            {
                new GameObject("BackKeyManager").AddComponent<BackKeyManager>();
                var dialog = new GameObject("QuitPanel");
                GameObject loading = Child(dialog, "loading");
                // The ad and prize children start inactive; two frames after the scripts are
                // added, loading must be hidden and prize shown.
                Child(dialog, "ad").SetActive(false);
                GameObject prize = Child(dialog, "prize");
                prize.SetActive(false);
                dialog.AddComponent<NativeAdScript>();
                dialog.AddComponent<QuitScript>();

                Player.Frame();
                Player.Frame();
                Assert.False(loading.activeSelf);
                Assert.True(prize.activeSelf);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void ACoinInTheSlotBoxPlaysARoundWhosePrizeGardenSceneHandsOut()
        {
            using (var world = new World())
            {
                Managers();
                // The scene script sits on an object named "Main Camera".
                Idle<GardenScene>("Main Camera");
                var coin = new GameObject("Coin_Def(Clone)");
                coin.AddComponent<Rigidbody>();
                VB.Init.GardenCoinList = new List<GameObject> { coin };
                XmlConfig config = XmlConfigManager.Init._XmlConfig;
                SlotBonus slot = config.Slot;
                // The slot config is replaced so every round lands three of a kind on a single
                // LargeCoin item, and it is restored in finally because the config is shared.
                config.Slot = new SlotBonus
                {
                    Same1Prob = 0, Same2Prob = 0, Same3Prob = 1, Same3BaseConfig = 1,
                    SlotItem = new List<SlotItem> { new SlotItem { Level = 1, Prop = 1, Effect = SpecialEffect.LargeCoin } }
                };
                try
                {
                    // The box is a child named "slot" under "M_changjing".
                    var box = Child(new GameObject("M_changjing"), "slot").AddComponent<SlotMove>();
                    Player.Frame();
                    // The trigger is sent by message with a collider freshly added to the coin.
                    box.SendMessage("OnTriggerEnter", coin.AddComponent<Collider>());
                    Player.Run(2f);
                    // The rename shows the LargeCoin effect applied; SlotCount is back to 0,
                    // EnterSlotCount is 4, and the current machine has a saved box entry.
                    Assert.Equal("Coin_Larger(Clone)", coin.name);
                    Assert.Equal(0, GameDataManager.GameData.SlotCount);
                    Assert.Equal(4, GameDataManager.GameData.EnterSlotCount);
                    Assert.NotNull(GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine]);
                }
                finally
                {
                    config.Slot = slot;
                }
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheSlotLampsShowTheCountARewardTrailRaises()
        {
            using (var world = new World())
            {
                Managers();
                GameDataManager.GameData.SlotCount = 2;
                var lamps = new GameObject("lamps").AddComponent<NewModelSlot>();
                // Ten lamp children; after one frame, the number lit equals SlotCount, here 2.
                lamps.Lights = Enumerable.Range(0, 10).Select(i => Child(lamps.gameObject, "light" + i)).ToArray();
                Player.Frame();
                Assert.Equal(2, lamps.Lights.Count(l => l.activeSelf));

                // Collecting 1 through a trail, then running 1.2 s, lights one more lamp: 2
                // becomes 3.
                Idle<GardenScene>("Main Camera").CollectSlotCount(1, new GameObject("Trail"));
                Player.Run(1.2f);
                Assert.Equal(3, lamps.Lights.Count(l => l.activeSelf));
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheUnlockPopupsGoButtonSwitchesToTheUnlockedMachine()
        {
            using (var world = new World())
            {
                Managers();
                var unlock = Idle<UnlockScript>("Unlock");
                unlock.machineType = MachineType.Courtyard;
                // Onclick(1) on the popup must make Courtyard the current machine.
                unlock.Onclick(1);
                Assert.Equal(MachineType.Courtyard, VB.Init.CurrentMachine);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheClawLiftsAMagnetTogetherWithTheCoinsItHolds()
        {
            using (var world = new World())
            {
                Managers();
                var magnet = new GameObject("Magnet(Clone)");
                magnet.AddComponent<Rigidbody>();
                magnet.AddComponent<MangetBase>();
                var coin = new GameObject("Coin_2(Clone)").AddComponent<Rigidbody>();
                var pusher = new GameObject("tuiban").AddComponent<Rigidbody>();
                // The magnet is touched by a coin and by the pusher; once the claw catches it, the
                // coin loses gravity and the pusher keeps it.
                magnet.SendMessage("OnCollisionEnter", new Collision(coin.gameObject));
                magnet.SendMessage("OnCollisionEnter", new Collision(pusher.gameObject));

                var claw = new GameObject("claw").AddComponent<SpiderColider>();
                claw.go_Catch = magnet;
                claw.SendMessage("OnCollisionEnter", new Collision(magnet));
                Assert.False(coin.useGravity);
                Assert.True(pusher.useGravity);
                Assert.Empty(world.Errors);
            }
        }
    }
}
