using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop tile for a gem pack or a coin pack (ShopScene.DiamondShopItems / CoinShopItems; the
/// inherited type says which). Gem pack index is IAPInterface.IDs[index], sold through the store
/// at the price the store reports (IAPInterface.skusInfo), or its USD list price when the store
/// gives none; IAPInterface pays the purchase. Coin packs cost gems: pack index gives ten coins per
/// gem of gem pack index, as the store's coin products do (200 coins beside 20 gems, IAPInterface.InitIAP),
/// and are paid through ShopScene.BuyCompleteCoin after the shop's confirmation.
/// </summary>
public class DiamondShopItem : ShopItem
{
    private const int CoinsPerGem = 10;

    public Text AmountText;

    private int index;
    private string productId;
    private int amount;
    private int gemPrice;

    public void Init(int index)
    {
        this.index = index;
        productId = IAPInterface.IDs[index];
        int gems;
        int.TryParse(productId.GetNumeric(), out gems);
        if (type == ShopType.Coins)
        {
            gemPrice = gems;
            amount = gems * CoinsPerGem;
        }
        else
        {
            amount = gems;
        }
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        if (productId == null)
        {
            return;
        }
        if (type == ShopType.Coins)
        {
            AmountText.text = amount.ToString();
            PriceText.text = gemPrice.ToString();
            return;
        }

        string price = string.Empty;
        if (IAPInterface.skusInfo != null)
        {
            foreach (var product in IAPInterface.skusInfo)
            {
                if (product.definition.id == productId)
                {
                    // The store id holds the amount: "special" gives its coins ("….coin.special.600").
                    int.TryParse(product.definition.storeSpecificId.GetNumeric(), out amount);
                    price = product.metadata.localizedPriceString.Replace("US", string.Empty);
                    break;
                }
            }
        }
        if (string.IsNullOrEmpty(price))
        {
            price = "$" + IAPInterface.USDs[index].ToString("0.00", CultureInfo.InvariantCulture);
        }
        AmountText.text = amount.ToString();
        PriceText.text = price;
    }

    public override void BuyClick()
    {
        if (ShopScene.Instance == null || productId == null)
        {
            return;
        }
        AudioManager.Init.PlayBtnClick();
        if (type != ShopType.Coins)
        {
            IAPInterface.Init.Buy(productId);
            return;
        }

        if (GameDataManager.GameData.PlayerDiamond >= gemPrice)
        {
            int price = gemPrice, count = amount;
            ShopScene.Instance.Confirm("COINS", price, count, () =>
            {
                ShopScene.Instance.BuyCompleteCoin(price, count, "Coin", "IAPCoin" + count, "shop_coin" + count + "_ok");
            });
        }
        else
        {
            ShopScene.Instance.SendNotice(gemPrice - GameDataManager.GameData.PlayerDiamond, string.Empty);
        }
    }
}
