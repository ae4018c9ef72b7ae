using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop tile for a gem pack or a coin pack (ShopScene.DiamondShopItems / CoinShopItems; the
/// inherited type says which). Gem pack i is IAPInterface.IDs[i], bought through the store at the
/// price it reports (IAPInterface.skusInfo), else at its USD list price; IAPInterface pays it.
/// Coin pack i costs the gems of gem pack i and gives ten coins per gem, as the store's coin
/// products stand beside its gem products (200 coins / 20 gems, IAPInterface.InitIAP); it is paid
/// through ShopScene.BuyCompleteCoin once the shop's confirmation is accepted.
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
