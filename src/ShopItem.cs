/*
 * One shop entry for buying props with diamonds. For the Props type, Start reads the unit price
 * from config by PropIndex, sets the description and shows the owned count. BuyClick opens the
 * quantity panel in sell mode, with the diamond icon and the largest quantity the player can
 * afford. The panel's confirm calls CompleteProp, which asks the shop scene to complete the
 * purchase for the chosen count and then refreshes the owned count.
 */
using Language;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public Image Icon;
    public ShopType type;
    public Text PriceText;
    public int PropIndex;
    public Text OwnCountText;

    public LanguageText DescText;
    
    int price;
    
    protected virtual void Start()
    {
        if (type == ShopType.Props)
        {
            price = XmlConfigManager.Init._XmlConfig.Common.PropsPrice[PropIndex];
            PriceText.text = price.ToString();

            if (PropIndex == 0)
            {
                // The wall description also gets VB.Init.WallMaxOvertime as a further argument to
                // SetText.
                DescText.SetText("UI", "Prop_Coin_Wall", VB.Init.WallMaxOvertime);
            }
            else if (PropIndex == 1)
            {
                DescText.SetText("UI", "Prop_Coin_Push");
            }
            else if (PropIndex == 2)
            {
                DescText.SetText("UI", "Prop_Coin_Spider");
            }
            else if (PropIndex == 3)
            {
                DescText.SetText("UI", "Prop_Coin_Slot");
            }

            Refresh();
        }
    }

    /// <summary>
    /// PropIndex 0 to 3 maps to the wall, push, spider and large-slot counts; any other index
    /// leaves the text unchanged.
    /// </summary>
    private void Refresh()
    {
        if (PropIndex == 0)
        {
            OwnCountText.text = GameDataManager.GameData.PlayerWall.ToString();
        }
        else if (PropIndex == 1)
        {
            OwnCountText.text = GameDataManager.GameData.PlayerPush.ToString();
        }
        else if (PropIndex == 2)
        {
            OwnCountText.text = GameDataManager.GameData.PlayerSpider.ToString();
        }
        else if (PropIndex == 3)
        {
            OwnCountText.text = GameDataManager.GameData.PlayerSlotLarge.ToString();
        }
    }

    public virtual void BuyClick()
    {
        if (ShopScene.Instance == null)
        {
            return;
        }

        if (type == ShopType.Props)
        {


            // Buying needs enough diamonds for at least one unit; otherwise the shop scene shows
            // notice 0.
            if (GameDataManager.GameData.PlayerDiamond >= price)
            {
                // A new panel from the prefab sets ModifyCountPanel.Instance in its Awake, so the
                // Init call below works on either path; both paths put the panel under the shop
                // scene with zero offsets.
                if (ModifyCountPanel.Instance == null)
                {
                    var panel = GameObject.Instantiate(ShopScene.Instance.modifyCountPanel);
                    panel.transform.SetParent(ShopScene.Instance.transform);
                    panel.transform.localPosition = Vector3.zero;
                    panel.transform.localScale = Vector3.one;
                    var panelRect = panel.GetComponent<RectTransform>();
                    panelRect.offsetMin = new Vector2(0, 0);
                    panelRect.offsetMax = new Vector2(0, 0);
                }
                else
                {
                    ModifyCountPanel.Instance.SetParent(ShopScene.Instance.transform);
                }
                // The current owned-count text becomes the panel's content text.
                var ownCount = OwnCountText.text;
                var buyLabel = Language.LanguageService.Instance.GetFromFile("Common", "BUY");
                // Integer division gives the largest affordable quantity, e.g. 250 diamonds at
                // price 60 allow 4.
                int maxcount = GameDataManager.GameData.PlayerDiamond / price;
                ModifyCountPanel.Instance.Init(ownCount, buyLabel, price, false, Icon.sprite, maxcount, 1, 1, CompleteProp);
            }
            else
            {
                ShopScene.Instance.SendNotice(0, string.Empty);
            }
        }
    }

    public void CompleteProp(int count)
    {
        if (type != ShopType.Props)
        {
            return;
        }

        if (ShopScene.Instance == null)
        {
            return;
        }

        // A zero or negative count buys nothing.
        if(count <= 0)
        {
            return;
        }

        // The field holds the unit price and this local is the total, e.g. 60 times 3 gives 180.
        var price = this.price * count;

        if (PropIndex == 0)
        {
            ShopScene.Instance.BuyCompleteProp(price, count, "Wall", "IAPWall", "shop_wall_ok");
        }
        else if (PropIndex == 1)
        {
            ShopScene.Instance.BuyCompleteProp(price, count, "Push", "IAPPush", "shop_push_ok");
        }
        else if (PropIndex == 2)
        {
            ShopScene.Instance.BuyCompleteProp(price, count, "Spider", "IAPSpider", "shop_spider_ok");
        }
        else if (PropIndex == 3)
        {
            ShopScene.Instance.BuyCompleteProp(price, count, "SlotLarger", "IAPSlotLarge", "shop_slotlarge_ok");
        }

        Refresh();
    }
}
