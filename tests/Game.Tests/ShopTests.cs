/*
 * Drives the shop, the offer popups and store purchases end to end in a booted garden scene. Each
 * test boots through Boot and builds the shop screen by hand with BuildShop. Wire fills the shop's
 * parts the way a prefab would. Purchases run through Approved, which turns store approval on for
 * one call and two frames only. Credits are checked on the shared GameData object, and each test
 * fails if any exception was logged meanwhile.
 */
using System;
using System.Reflection;
using Language;
using ServerStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUtilities;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 11: the shop, the offers' popups and the store through IAPInterface.</summary>
    public class ShopTests
    {
        /// <summary>Boots to GardenScene (IAPInterface and ADController started by LoadingOrder).</summary>
        internal static GameServers Boot()
        {
            // Started before the boot so the game's requests during loading reach these servers;
            // the caller disposes the returned value to stop them.
            var servers = GameServers.StartAsProxy();
            Assert.True(World.BootToGarden());
            return servers;
        }

        /// <summary>The object at path under root, made where missing.</summary>
        internal static GameObject At(GameObject root, string path)
        {
            // Shorthand so the tests and Wire can name parts by slash paths, with FirstScene.Part
            // making any missing piece along the path.
            return FirstScene.Part(root, path);
        }

        /// <summary>
        /// What a prefab wires: each unset public field of c that holds an object gets a child named
        /// after the field, with a component of the field's type (a LanguageText over a Text).
        /// </summary>
        internal static T Wire<T>(T c) where T : Component
        {
            // Only public instance fields are wired, so any private field stays as it was.
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = f.FieldType;
                // Skips fields that are not Unity objects, sprites (tests set those themselves, as
                // with bonus.ItemSprite) and fields already set, so a field a caller sets before
                // Wire is kept.
                if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type)
                    || (UnityEngine.Object)f.GetValue(c) != null)
                    continue;
                // The child takes the field's name: a field AmountText gets a child AmountText
                // under the component's object.
                GameObject go = At(c.gameObject, f.Name);
                if (type == typeof(GameObject))
                    f.SetValue(c, go);
                else if (typeof(Transform).IsAssignableFrom(type))
                    f.SetValue(c, go.transform);
                else
                {
                    // A Text is added first so the LanguageText added next finds a Text on the
                    // same object.
                    if (type == typeof(LanguageText))
                        go.AddComponent<Text>();
                    // AddComponent is called through reflection because the field type is only
                    // known at run time, and its result is stored in the field.
                    f.SetValue(c, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null));
                }
            }
            return c;
        }

        /// <summary>
        /// The shop prefab's parts that ShopScene, a gem-pack tile, the push-prop tile and the count
        /// picker reach. Prefabs sit under an inactive holder, so only their copies wake.
        /// </summary>
        internal static ShopScene BuildShop(out DiamondShopItem gemPack, out ShopItem pushProp)
        {
            // The holder is inactive, so prefabs placed under it never wake; only copies the game
            // makes elsewhere do.
            var prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
            var go = new GameObject("ShopScene");
            // The shop stays inactive until every field is set, so its start-up code sees a
            // complete screen when activated below.
            go.SetActive(false);
            var shop = go.AddComponent<ShopScene>();
            // The counters and tab labels are reached by path rather than through fields, so they
            // are made here and not by Wire.
            foreach (string path in new[] { "go_coin/lb_coin", "go_gem/lb_gem", "banner/btn_coins/Text", "banner/btn_gems/Text", "banner/btn_props/Text" })
                At(go, path).AddComponent<Text>();
            foreach (string tab in new[] { "coins", "gems", "props" })
            {
                At(go, "banner/btn_" + tab).AddComponent<Image>();
                At(go, "banner/Mask/go_" + tab + "_mask");
            }
            // Set before Wire(shop) below, which then leaves these two fields untouched.
            shop.msgPanel = FirstScene.Panel(At(prefabs, "MessagePanel"));
            shop.modifyCountPanel = Wire(At(prefabs, "ModifyCountPanel").AddComponent<ModifyCountPanel>()).gameObject;
            gemPack = Wire(At(go, "DiamondItem").AddComponent<DiamondShopItem>());
            gemPack.type = ShopType.Gems;
            pushProp = Wire(At(go, "PropItem").AddComponent<ShopItem>());
            pushProp.type = ShopType.Props;
            // PropIndex 1 is the tile whose purchase the props test checks against PlayerPush.
            pushProp.PropIndex = 1;
            shop.DiamondShopItems = new System.Collections.Generic.List<DiamondShopItem> { gemPack };
            shop.CoinShopItems = new System.Collections.Generic.List<DiamondShopItem>();
            shop.PropItems = new System.Collections.Generic.List<ShopItem> { pushProp };
            Wire(shop);
            // Chooses the gems tab before the shop starts.
            VB.Init.MallType = MallType.Gems;
            go.SetActive(true);
            // One frame lets the shop start and fill the tiles' labels, which the tests read
            // straight after.
            Player.Frame();
            return shop;
        }

        /// <summary>The popup's parts that Bonus reaches ("bg" and the labels).</summary>
        static T Popup<T>() where T : Component
        {
            // Inactive until the caller has set its fields, as with the shop.
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            At(go, "bg");
            return Wire(go.AddComponent<T>());
        }

        /// <summary>Runs buy with the store approving for this test alone, until the store has answered.</summary>
        static void Approved(Action buy)
        {
            // Reset in finally so a buy that throws cannot leave later purchases approved.
            StoreStandIn.ApproveForTest = true;
            try
            {
                buy();
                // Two frames give the store time to answer and the game time to credit; the
                // asserts after each Approved rely on this.
                Player.Frame();
                Player.Frame();
            }
            finally
            {
                StoreStandIn.ApproveForTest = false;
            }
        }

        [Fact]
        public void TheShopsGemPackAndACoinPackAreCreditedWithTheirStoreIdsAmountsAndTheLimitedOfferAddsItsBonus()
        {
            using (var world = new World())
            using (Boot())
            {
                var data = GameDataManager.GameData;
                var offers = OfferConfigManager.Init;
                // Offers load after the boot; the test goes on only once they have completed.
                Assert.True(Player.RunUntil(() => offers.State == OfferState.Completed, 10f));
                int gems = data.PlayerDiamond, coins = data.PlayerCoins;
                DiamondShopItem gemPack;
                ShopItem pushProp;
                BuildShop(out gemPack, out pushProp);
                // The store knows no prices, so the tile shows its list price.
                Assert.Equal("20", gemPack.AmountText.text);
                Assert.Equal("$1.99", gemPack.PriceText.text);

                // Two purchases, one through the tile and one by store id: expected are 20 gems,
                // 550 coins, two orders in the history and Premium set.
                Approved(gemPack.BuyClick);
                Approved(() => IAPInterface.Init.Buy("550coin"));
                Assert.Equal(gems + 20, data.PlayerDiamond);
                Assert.Equal(coins + 550, data.PlayerCoins);
                Assert.True(data.Premium);
                Assert.Equal(2, data.HistoryOrderID.Count);
                // The confirmation from the last purchase, the coin pack, stays shown on
                // IAPInterface's own canvas.
                Assert.True(IAPInterface.Init.transform.Find("Canvas").gameObject.activeSelf);
                Assert.Equal("You got coins!", IAPInterface.Init.transform.Find("Canvas/panel").GetComponent<MessagePanel>().Content.Text.text);

                // A payer is offered the limited bonus; its popup is made as OfferScript.popup makes it.
                offers.CheckOffer();
                // CheckOffer restarts the load, so the test waits for completion again before
                // reading LimitItem.
                Assert.True(Player.RunUntil(() => offers.State == OfferState.Completed, 10f));
                var bonus = Popup<Bonus>();
                bonus.storeSpecificId = offers.LimitItem.ProductID;
                bonus.BonusPercent = offers.LimitItem.BonusPercent;
                // The popup reads ItemSprite; ten null entries give it an array to index.
                bonus.ItemSprite = new Sprite[10];
                // Set before activation so the popup starts with the timer in place.
                bonus.time = 60;
                bonus.gameObject.SetActive(true);
                Player.Frame();
                // With this offer the popup shows 115 gems and a bonus of 34, and the buy below
                // must credit both.
                Assert.Equal("115", bonus.Amount1.text);
                Assert.Equal("34", bonus.Amount2.text);

                Approved(() => bonus.OnClick("buy"));
                // 20 from the tile plus 115 and 34 from the offer; the coin pack left gems
                // unchanged.
                Assert.Equal(gems + 20 + 115 + 34, data.PlayerDiamond);
                Assert.Equal(1, data.OfferLimit.Count);
                // The offer is spent: counted once, no longer valid and cleared from the offer
                // manager.
                Assert.False(data.OfferLimit.IsValid);
                Assert.Null(offers.LimitItem);

                // Once used, a later purchase gets no bonus.
                Approved(() => IAPInterface.Init.Buy("115gem"));
                // Only 115 is added this time, without the 34.
                Assert.Equal(gems + 20 + 115 + 34 + 115, data.PlayerDiamond);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void TheSalesSpecialPackGivesItsPropsAndCoins()
        {
            using (var world = new World())
            using (Boot())
            {
                var data = GameDataManager.GameData;
                // Counts of the four props and of coins are taken before the sale pack is bought.
                int push = data.PlayerPush, spider = data.PlayerSpider, wall = data.PlayerWall, slot = data.PlayerSlotLarge, coins = data.PlayerCoins;
                // A player who never paid is offered the first-purchase sale when the offers load.
                Assert.True(Player.RunUntil(() => OfferConfigManager.Init.State == OfferState.Completed, 10f));
                // The sale popup is found in the scene rather than built, since loading the offers
                // shows it.
                var sale = UnityEngine.Object.FindObjectOfType<Sale>();

                Approved(() => sale.OnClick("buy"));
                // Each of the four props rises by 2.
                Assert.Equal(new[] { push + 2, spider + 2, wall + 2, slot + 2 }, new[] { data.PlayerPush, data.PlayerSpider, data.PlayerWall, data.PlayerSlotLarge });
                Assert.Equal(coins + 600, data.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void AnUnpaidPurchaseCreditsNothingAndEndsInPurchaseFailed()
        {
            using (var world = new World())
            using (Boot())
            {
                var data = GameDataManager.GameData;
                int gems = data.PlayerDiamond;
                DiamondShopItem gemPack;
                ShopItem pushProp;
                BuildShop(out gemPack, out pushProp);
                // Stays null unless the manager reports a failure.
                PurchaseFailureReason? failed = null;
                Action<Product, PurchaseFailureReason> onFailed = (p, r) => failed = r;
                // Removed in finally because IAPManager.Instance outlives this test and would keep
                // the handler.
                IAPManager.Instance.OnPurchaseFailed += onFailed;
                try
                {
                    // Bought without Approved, so the store declines; the same two frames as in
                    // Approved give it time to answer.
                    gemPack.BuyClick();
                    Player.Frame();
                    Player.Frame();
                }
                finally
                {
                    IAPManager.Instance.OnPurchaseFailed -= onFailed;
                }
                Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
                Assert.Equal(gems, data.PlayerDiamond);
                Assert.False(data.Premium);
                Assert.Empty(data.HistoryOrderID);
                // No confirmation canvas is shown after a failed payment.
                Assert.False(IAPInterface.Init.transform.Find("Canvas").gameObject.activeSelf);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void PropsAreBoughtWithGemsWithoutTheStore()
        {
            using (var world = new World())
            using (Boot())
            {
                var data = GameDataManager.GameData;
                // 25 gems: enough for 2 push props at 10 each but not for 3.
                data.PlayerDiamond = 25;
                int push = data.PlayerPush;
                DiamondShopItem gemPack;
                ShopItem pushProp;
                BuildShop(out gemPack, out pushProp);
                Assert.Equal("10", pushProp.PriceText.text);

                // The shop tile: the picker caps the count at what the gems cover (2 at 10).
                pushProp.BuyClick();
                // Button 1 is pressed twice before button 0 confirms; a count of 2 costs 20 of the
                // 25 gems, leaving 5.
                ModifyCountPanel.Instance.OnClick(1);
                ModifyCountPanel.Instance.OnClick(1);
                Assert.Equal("2", ModifyCountPanel.Instance.CountText.text);
                Assert.Equal("20", ModifyCountPanel.Instance.sellPrice.text);
                ModifyCountPanel.Instance.OnClick(0);
                Assert.Equal(5, data.PlayerDiamond);
                Assert.Equal(push + 2, data.PlayerPush);
                // The tile's own count label is refreshed after the purchase.
                Assert.Equal((push + 2).ToString(), pushProp.OwnCountText.text);

                // The play screen's prop panel buys only what the gems cover.
                var layer = new GameObject("PropsLayer").AddComponent<PropsLayerBase>();
                // The panel reads its count, price, image and description by these paths, so each
                // is made before Init.
                foreach (string path in new[] { "im_bg/im_count_bg/lb_count", "im_bg/btn_buy/lb_price" })
                    At(layer.gameObject, path).AddComponent<Text>();
                At(layer.gameObject, "im_bg/im_props").AddComponent<Image>();
                // LanguageText goes on top of a Text, as Wire does for such fields.
                At(layer.gameObject, "im_bg/lb_desc").AddComponent<Text>().gameObject.AddComponent<LanguageText>();
                // Init(3) opens the panel on prop 3; with only 5 gems the OnClick(3) below buys
                // nothing.
                layer.Init(3);
                layer.OnClick(3);
                Assert.Equal(5, data.PlayerDiamond);
                // With 40 gems, pressing 1 then 3 is expected to spend 30 and add 2 spiders,
                // leaving 10.
                data.PlayerDiamond = 40;
                int spider = data.PlayerSpider;
                layer.OnClick(1);
                layer.OnClick(3);
                Assert.Equal(10, data.PlayerDiamond);
                Assert.Equal(spider + 2, data.PlayerSpider);
                Assert.Empty(world.Errors);
            }
        }
    }
}
