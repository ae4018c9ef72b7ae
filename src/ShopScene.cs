/*
 * Runs the shop screen, whose three tabs (coins, gems, props) are chosen by VB.Init.MallType.
 * Start caches UI elements by hierarchy path, reads the three prop prices from config, initializes
 * the item lists and records each item's resting Y before ChangeTab lays out the current tab. When
 * a tab's native ad finishes loading, its handler enlarges the container and slides the items down
 * to make room. OnClick dispatches buttons by index. Prop purchases go through a Confirm dialog
 * whose callback deducts diamonds and shows a notice, while Update mirrors the coin and diamond
 * totals every frame.
 */
using DG.Tweening;
using Language;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ShopScene : MonoBehaviour
{
    private const int CoinCount = 4;
    private const int GemCount = 6;

    /// <summary>
    /// Set in Awake to the most recently awoken shop, so other code can reach the live shop without
    /// holding a reference.
    /// </summary>
    public static ShopScene Instance;

    public MessagePanel msgPanel;
    public GameObject modifyCountPanel;

    public Sprite CoinBtnSprite;
    public Sprite CoinBtnOnSprite;
    public Sprite DiamondBtnSprite;
    public Sprite DiamondBtnOnSprite;
    public Sprite PropBtnSprite;
    public Sprite PropBtnOnSprite;
    public System.Collections.Generic.List<DiamondShopItem> CoinShopItems;
    public System.Collections.Generic.List<ShopItem> PropItems;

    public System.Collections.Generic.List<DiamondShopItem> DiamondShopItems;

    public RectTransform CoinTransform;
    public NativeAdScript coinPageNativeAdScript;
    public NativeAdScript propPageNativeAdScript;
    public NativeAdScript diamondPageNativeAdScript;

    /// <summary>
    /// 金币Tog标签
    /// </summary>
    private Image im_coins;
    /// <summary>
    /// 钻石Tog标签
    /// </summary>
    private Image im_gems;
    /// <summary>
    /// 道具Tog标签
    /// </summary>
    private Image im_props;

    /// <summary>
    /// 金币标签文本
    /// </summary>
    private Text lb_coins;
    /// <summary>
    /// 钻石标签文本
    /// </summary>
    private Text lb_gems;
    /// <summary>
    /// 道具标签文本
    /// </summary>
    private Text lb_props;

    /// <summary>
    /// 钻石tog遮罩
    /// </summary>
    private GameObject go_gems_mask;
    /// <summary>
    /// 金币togd遮罩
    /// </summary>
    private GameObject go_coins_mask;
    /// <summary>
    /// 道具tog遮罩
    /// </summary>
    private GameObject go_props_mask;


    /// <summary>
    /// 石头道具数量显示UI
    /// </summary>
    private Text lb_wall_count;
    /// <summary>
    /// 推动道具数量显示UI
    /// </summary>
    private Text lb_push_count;
    /// <summary>
    /// 蜘网道具数量显示UI
    /// </summary>
    private Text lb_spider_count;

    /// <summary>
    /// 持有石头道具
    /// </summary>
    private Text lb_wall_own;
    /// <summary>
    /// 持有推动道具
    /// </summary>
    private Text lb_push_own;
    /// <summary>
    /// 持有蜘网道具
    /// </summary>
    private Text lb_spider_own;

    /// <summary>
    /// 石头道具价格
    /// </summary>
    private Text lb_wall_price;
    /// <summary>
    /// 推动道具价格
    /// </summary>
    private Text lb_push_price;
    /// <summary>
    /// 蜘网道具价格
    /// </summary>
    private Text lb_spider_price;

    /// <summary>
    /// These counts are only changed by OnClick cases 4 to 6, and each total below is recomputed
    /// from the count and unit price on every read.
    /// </summary>
    private int wall_count;
    private int push_count;
    private int spider_count;
    /// <summary>
    /// For example, 3 walls at a price of 10 give a wall_total of 30.
    /// </summary>
    private int wall_total { get { return wall_count * wall_price; } }
    private int push_total { get { return push_count * push_price; } }
    private int spider_total { get { return spider_count * spider_price; } }
    private int wall_price;
    private int push_price;
    private int spider_price;

    LanguageText wall_info;
    LanguageText push_info;
    LanguageText spider_info;
    float delayChange;
    float delayDelta;

    public RectTransform DiamondTransform;
    public RectTransform PropTransform;
    private void Awake()
    {
        Instance = this;
    }


    Transform specialitem;
    Text lb_totalcoin;
    Text lb_totalgem;
    bool isOffer;
    /// <summary>
    /// Records the mall type of each of the first two tab changes, comma-separated. ChangeTab only
    /// appends while tabChangeCount is at most 2.
    /// </summary>
    string userAction;
    int tabChangeCount;
    void Start()
    {
        // OnDestroy unregisters the handler under the same "ShopScene" key.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("ShopScene", BackKeyPressed, true);
        lb_totalcoin = transform.Find("go_coin/lb_coin").GetComponent<Text>();
        lb_totalgem = transform.Find("go_gem/lb_gem").GetComponent<Text>();

        im_coins = transform.Find("banner/btn_coins").GetComponent<Image>();
        im_gems = transform.Find("banner/btn_gems").GetComponent<Image>();
        im_props = transform.Find("banner/btn_props").GetComponent<Image>();


        lb_coins = im_coins.transform.Find("Text").GetComponent<Text>();
        lb_gems = im_gems.transform.Find("Text").GetComponent<Text>();
        lb_props = im_props.transform.Find("Text").GetComponent<Text>();

        go_gems_mask = transform.Find("banner/Mask/go_gems_mask").gameObject;
        go_coins_mask = transform.Find("banner/Mask/go_coins_mask").gameObject;
        go_props_mask = transform.Find("banner/Mask/go_props_mask").gameObject;


        // PropsPrice is read by position: index 0 is the wall price, 1 the push price and 2 the
        // spider price.
        wall_price = XmlConfigManager.Init._XmlConfig.Common.PropsPrice[0];
        push_price = XmlConfigManager.Init._XmlConfig.Common.PropsPrice[1];
        spider_price = XmlConfigManager.Init._XmlConfig.Common.PropsPrice[2];


        for (int i = 0; i < CoinShopItems.Count; i++)
        {
            CoinShopItems[i].Init(i);
        }
        for (int i = 0; i < DiamondShopItems.Count; i++)
        {
            DiamondShopItems[i].Init(i);
        }
        // Runs after both Init loops, so every item has its index before RefreshInfo reads it.
        ShowGems();

        // The resting Y of each item is captured here, before ChangeTab and the ad handlers need
        // it. Both index these arrays by list position, so each array must stay the same length
        // and order as its item list.
        propItemsY = new float[PropItems.Count];
        for (int i = 0; i < PropItems.Count; i++)
        {
            propItemsY[i] = PropItems[i].transform.localPosition.y;
        }

        coinItemsY = new float[CoinShopItems.Count];
        for (int i = 0; i < CoinShopItems.Count; i++)
        {
            coinItemsY[i] = CoinShopItems[i].transform.localPosition.y;
        }
        diamondItemsY = new float[DiamondShopItems.Count];
        for (int i = 0; i < DiamondShopItems.Count; i++)
        {
            diamondItemsY[i] = DiamondShopItems[i].transform.localPosition.y;
        }

        // Each page's ad gets its own handler, and each handler shifts only its own page's items.
        diamondPageNativeAdScript.NativeAdCoverFinished += DiamondPage_NativeAdCoverFinished;
        coinPageNativeAdScript.NativeAdCoverFinished += CoinPage_NativeAdCoverFinished;
        propPageNativeAdScript.NativeAdCoverFinished += PropPage_NativeAdCoverFinished;
        // Called last because it resets items to the Y values recorded above and loads the current
        // tab's ad.
        ChangeTab();
    }

    float[] propItemsY;
    float[] coinItemsY;
    float[] diamondItemsY;
    bool coinnativeshow;
    bool diamondnativeshow;
    /// <summary>
    /// Runs when the gems page ad finishes. The container grows to height 260 at y -130, the ad
    /// rect scales from the Y scale of 0 set by ChangeTab up to 1, and every diamond item slides 65
    /// units below its resting Y over 0.5 s of unscaled time.
    /// </summary>
    private void DiamondPage_NativeAdCoverFinished()
    {
        DiamondTransform.sizeDelta = new Vector2(0, 260);
        DiamondTransform.transform.localPosition = new Vector3(DiamondTransform.transform.localPosition.x, -130, 0f);
        diamondPageNativeAdScript.mRectTransform.DOScaleY(1, 0.5f).SetUpdate(true);
        diamondnativeshow = true;
        for (int i = 0; i < DiamondShopItems.Count; i++)
        {
            DiamondShopItems[i].transform.DOLocalMoveY(diamondItemsY[i] - 65, 0.5f).SetUpdate(true);
        }
    }
    /// <summary>
    /// The props version uses a container of height 100 at y -50 and moves items 80 units down. It
    /// sets no shown flag.
    /// </summary>
    private void PropPage_NativeAdCoverFinished()
    {
        PropTransform.sizeDelta = new Vector2(0, 100);
        PropTransform.transform.localPosition = new Vector3(PropTransform.transform.localPosition.x, -50, 0f);
        propPageNativeAdScript.mRectTransform.DOScaleY(1, 0.5f).SetUpdate(true);
        for (int i = 0; i < PropItems.Count; i++)
        {
            PropItems[i].transform.DOLocalMoveY(propItemsY[i] - 80, 0.5f).SetUpdate(true);
        }
    }

    /// <summary>
    /// The coins version matches the gems one except that items move 86 units down instead of 65.
    /// </summary>
    private void CoinPage_NativeAdCoverFinished()
    {
        CoinTransform.sizeDelta = new Vector2(0, 260);
        CoinTransform.transform.localPosition = new Vector3(CoinTransform.transform.localPosition.x, -130, 0f);
        coinPageNativeAdScript.mRectTransform.DOScaleY(1, 0.5f).SetUpdate(true);
        coinnativeshow = true;
        for (int i = 0; i < CoinShopItems.Count; i++)
        {
            CoinShopItems[i].transform.DOLocalMoveY(coinItemsY[i] - 86, 0.5f).SetUpdate(true);
        }
    }

    bool BackKeyPressed(string key)
    {
        // Destroys at once, with no slide-out animation, unlike the offer panels.
        Destroy(this.gameObject);
        return false;
    }

    void Update()
    {
        // Refreshed every frame, so balance changes from purchases or other code appear without an
        // explicit call.
        lb_totalcoin.text = GameDataManager.GameData.PlayerCoins.ToString();
        lb_totalgem.text = GameDataManager.GameData.PlayerDiamond.ToString();
    }

    /// <summary>
    /// Coin items are refreshed first and need no store data. Diamond items are refreshed only once
    /// IAPInterface.skusInfo is available.
    /// </summary>
    public void ShowGems()
    {
        for (int i = 0; i < CoinShopItems.Count; i++)
        {
            CoinShopItems[i].RefreshInfo();
        }

        if (IAPInterface.skusInfo == null)
        {
            IAPInterface.Init.GetProducts();
        }
        // Checked a second time because GetProducts can leave skusInfo null. In that case the
        // diamond items keep whatever they last showed.
        if (IAPInterface.skusInfo == null)
        {
            return;
        }

        for (int i = 0; i < DiamondShopItems.Count; i++)
        {
            DiamondShopItems[i].RefreshInfo();
        }
    }

    /// <summary>
    /// 页签切换
    /// 金币 钻石 道具
    /// </summary>
    public void ChangeTab()
    {
        // The counter keeps growing, so only the first two calls, including the one from Start,
        // add to userAction.
        tabChangeCount++;
        if (tabChangeCount <= 2)
        {
            userAction += VB.Init.MallType + ",";
        }
        switch (VB.Init.MallType)
        {
            case MallType.Coins:
                // The flag is cleared just before the ternary, so the container always goes to y
                // -89 here. This undoes the -130 position an earlier ad reveal may have set.
                coinnativeshow = false;
                CoinTransform.transform.localPosition = new Vector3(CoinTransform.transform.localPosition.x, coinnativeshow ? -130 : -89, 0f);
                for (int i = 0; i < CoinShopItems.Count; i++)
                {
                    // Putting items back at their recorded Y cancels any earlier ad shift, because
                    // the ad is reloaded below and will shift them again when it finishes.
                    CoinShopItems[i].transform.localPosition = new Vector3(CoinShopItems[i].transform.localPosition.x, coinItemsY[i]);
                }

                im_coins.sprite = CoinBtnOnSprite;
                im_gems.sprite = DiamondBtnSprite;
                im_props.sprite = PropBtnSprite;

                // Only the gems tab image moves here: y -138 when gems is selected, -138.7
                // otherwise.
                im_gems.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -138.7f, 0f);

                lb_coins.color = Color.white;
                // Dividing by 255 turns the 0 to 255 channel values into the 0 to 1 range that
                // Color uses. The selected tab's label is white and the others get this colour.
                lb_gems.color = new Color(157, 111, 64, 255) / 255f;
                lb_props.color = new Color(157, 111, 64, 255) / 255f;

                go_coins_mask.SetActive(true);
                go_gems_mask.SetActive(false);
                go_props_mask.SetActive(false);

                // The ad rect is collapsed to Y scale 0 right after LoadAd.
                // CoinPage_NativeAdCoverFinished later scales it back to 1.
                coinPageNativeAdScript.LoadAd();

                coinPageNativeAdScript.mRectTransform.localScale = new Vector3(1,0,0);

                break;
            case MallType.Gems:
                diamondnativeshow = false;
                DiamondTransform.transform.localPosition = new Vector3(DiamondTransform.transform.localPosition.x, diamondnativeshow ? -130 : -89, 0f);
                for (int i = 0; i < DiamondShopItems.Count; i++)
                {
                    DiamondShopItems[i].transform.localPosition = new Vector3(DiamondShopItems[i].transform.localPosition.x, diamondItemsY[i]);
                }

                im_coins.sprite = CoinBtnSprite;
                im_gems.sprite = DiamondBtnOnSprite;
                im_props.sprite = PropBtnSprite;

                im_gems.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -138, 0f);

                lb_coins.color = new Color(157, 111, 64, 255) / 255f;
                lb_gems.color = Color.white;
                lb_props.color = new Color(157, 111, 64, 255) / 255f;

                go_coins_mask.SetActive(false);
                go_gems_mask.SetActive(true);
                go_props_mask.SetActive(false);

                diamondPageNativeAdScript.LoadAd();
                diamondPageNativeAdScript.mRectTransform.localScale = new Vector3(1, 0, 0);

                break;
            case MallType.Props:
                // The props container is always placed at -50, the same y its ad handler uses.
                PropTransform.transform.localPosition = new Vector3(PropTransform.transform.localPosition.x, -50, 0f);
                for (int i = 0; i < PropItems.Count; i++)
                {
                    PropItems[i].transform.localPosition = new Vector3(PropItems[i].transform.localPosition.x, propItemsY[i]);
                }

                im_coins.sprite = CoinBtnSprite;
                im_gems.sprite = DiamondBtnSprite;
                im_props.sprite = PropBtnOnSprite;

                im_gems.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -138.7f, 0f);

                lb_coins.color = new Color(157, 111, 64, 255) / 255f;
                lb_gems.color = new Color(157, 111, 64, 255) / 255f;
                lb_props.color = Color.white;

                go_coins_mask.SetActive(false);
                go_gems_mask.SetActive(false);
                go_props_mask.SetActive(true);

                propPageNativeAdScript.LoadAd();
                propPageNativeAdScript.mRectTransform.localScale = new Vector3(1, 0, 0);
                break;
        }

        // Resizes each tab image to the pixel size of the sprite just assigned.
        im_coins.SetNativeSize();
        im_gems.SetNativeSize();
        im_props.SetNativeSize();
    }

    /// <summary>
    /// An empty _name means the player lacks gems. That case shows NOGEM_CONTENT with a GO button
    /// whose completion switches to the gems tab. Otherwise _name is a localization key, and its
    /// text fills the BUY_CONTENT template under an OK button with no completion action.
    /// </summary>
    public void SendNotice(int count, string _name)
    {
        MessagePanel panel = Instantiate(msgPanel);
        panel.transform.SetParent(transform);
        // complete stays null when _name is not empty, and panel.Init receives it that way.
        string content = string.Empty, action = string.Empty;
        Action complete = null;
        if (string.IsNullOrEmpty(_name))
        {
            content = Language.LanguageService.Instance.GetFromFile("Common", "NOGEM_CONTENT");
            action = Language.LanguageService.Instance.GetFromFile("Common", "GO");
            complete = new Action(() =>
            {
                VB.Init.MallType = MallType.Gems;
                ChangeTab();
            });
        }
        else
        {
            string name = Language.LanguageService.Instance.GetFromFile("Common", _name);
            content = Language.LanguageService.Instance.GetFromFile("Common", "BUY_CONTENT", string.Empty, name);
            action = Language.LanguageService.Instance.GetFromFile("Common", "OK");
        }

        panel.Init(content, action, complete);

    }
    /// <summary>
    /// 二次购买确认界面
    /// </summary>
    public void Confirm(string item, int diamond, int itemCount, Action callback)
    {
        MessagePanel panel = Instantiate(msgPanel);
        panel.transform.SetParent(transform);
        // The Shop.Confirm template is filled by string.Format: {0} is the diamond cost, {1} the
        // item count and {2} the localized item name. For example, Confirm("WALL", 30, 3, cb)
        // passes 30 and 3 along with the text for WALL.
        string content = Language.LanguageService.Instance.GetFromFile("Common", "Shop.Confirm");
        string action = Language.LanguageService.Instance.GetFromFile("Common", "OK");
        string name = Language.LanguageService.Instance.GetFromFile("Common", item);
        content = string.Format(content, diamond, itemCount, name);
        // callback is handed to the panel unchanged. The purchase itself happens only in that
        // callback.
        panel.Init(content, action, callback);
    }


    /// <summary>
    /// 按钮事件
    /// 0.金币按钮
    /// 1.钻石按钮
    /// 2.道具按钮
    /// 3.返回按钮
    /// 4.石头道具数量增加减少
    /// 5.推动道具数量增加减少
    /// 6.蜘网道具数量增加减少
    /// 7.道具购买
    /// </summary>
    /// <param name="index"></param>
    public void OnClick(int index)
    {
        // The click sound plays before dispatch, so it is heard even on an early return.
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0:
                // Choosing the tab already shown returns early, which skips ChangeTab and its ad
                // reload.
                if (VB.Init.MallType == MallType.Coins)
                {
                    return;
                }
                VB.Init.MallType = MallType.Coins;
                ChangeTab();
                break;
            case 1:
                if (VB.Init.MallType == MallType.Gems)
                {
                    return;
                }
                VB.Init.MallType = MallType.Gems;
                ChangeTab();
                break;
            case 2:
                if (VB.Init.MallType == MallType.Props)
                {
                    return;
                }
                VB.Init.MallType = MallType.Props;
                ChangeTab();
                break;
            case 3:
                Destroy(this.gameObject);
                break;
            case 4:
                // The add and reduce buttons share this index and are told apart by the name of
                // the GameObject the EventSystem has selected.
                string wallButton = EventSystem.current.currentSelectedGameObject.name;
                if (wallButton == "btn_add")//加一个石头道具
                {
                    // The count is raised first and lowered again if the new total is more than
                    // the player's diamonds, so the count never exceeds what they can afford. For
                    // example, with a price of 10 and 25 diamonds, going from 2 to 3 gives a total
                    // of 30, so the count returns to 2.
                    wall_count++;
                    if (GameDataManager.GameData.PlayerDiamond < wall_total)
                    {
                        wall_count--;
                    }
                }
                else if (wallButton == "btn_reduce")//减一个石头道具
                {
                    // Reducing stops at 1, so once a count is at least 1 it never drops to zero
                    // through this button.
                    if (wall_count > 1)
                    {
                        wall_count--;
                    }
                }
                // Both labels are written after either branch, so the displayed count and total
                // always match the fields.
                lb_wall_count.text = wall_count.ToString();
                lb_wall_price.text = wall_total.ToString();
                break;
            case 5:
                string pushButton = EventSystem.current.currentSelectedGameObject.name;
                if (pushButton == "btn_add")//加一个推动道具
                {
                    push_count++;
                    if (GameDataManager.GameData.PlayerDiamond < push_total)
                    {
                        push_count--;
                    }
                }
                else if (pushButton == "btn_reduce")//减一个推动道具
                {
                    if (push_count > 1)
                    {
                        push_count--;
                    }
                }
                lb_push_count.text = push_count.ToString();
                lb_push_price.text = push_total.ToString();
                break;
            case 6:
                string spiderButton = EventSystem.current.currentSelectedGameObject.name;
                if (spiderButton == "btn_add")//加一个蜘网道具
                {
                    spider_count++;
                    if (GameDataManager.GameData.PlayerDiamond < spider_total)
                    {
                        spider_count--;
                    }
                }
                else if (spiderButton == "btn_reduce")//减一个蜘蛛道具
                {
                    if (spider_count > 1)
                    {
                        spider_count--;
                    }
                }
                lb_spider_count.text = spider_count.ToString();
                lb_spider_price.text = spider_total.ToString();
                break;
            // btn_buy0, btn_buy1 and btn_buy2 select the wall, push and spider items. Any other
            // name does nothing.
            case 7:
                string buyButton = EventSystem.current.currentSelectedGameObject.name;
                if (buyButton == "btn_buy0")
                {
                    // This check compares diamonds with the unit price, while the dialog and the
                    // deduction use wall_total.
                    if (GameDataManager.GameData.PlayerDiamond >= wall_price)
                    {
                        Action callback = new Action(() =>
                        {
                            // The callback runs only when the Confirm dialog completes. It reads
                            // PlayerWall before calling DiamondChange with the negative total and
                            // the "Wall" tags, then shows the PROPS notice.
                            lb_wall_own.text = GameDataManager.GameData.PlayerWall.ToString();
                            GameDataManager.Init.DiamondChange(-wall_total, "BuyItem", "Wall", wall_count, "BuyItem");
                            SendNotice(wall_count, "PROPS");
                        });

                        Confirm("WALL", wall_total, wall_count, callback);
                    }
                    else
                    {
                        // The first argument is the shortfall (total minus diamonds), and the
                        // empty name selects the no-gems message.
                        SendNotice(wall_total - GameDataManager.GameData.PlayerDiamond, string.Empty);
                    }
                }
                else if (buyButton == "btn_buy1")
                {
                    if (GameDataManager.GameData.PlayerDiamond >= push_price)
                    {
                        Action callback = new Action(() =>
                        {
                            lb_push_own.text = GameDataManager.GameData.PlayerPush.ToString();
                            GameDataManager.Init.DiamondChange(-push_total, "BuyItem", "Push", push_count, "BuyItem");
                            SendNotice(push_count, "PROPS");
                        });

                        Confirm("PUSH", push_total, push_count, callback);
                    }
                    else
                    {
                        SendNotice(push_total - GameDataManager.GameData.PlayerDiamond, string.Empty);
                    }
                }
                else if (buyButton == "btn_buy2")
                {
                    if (GameDataManager.GameData.PlayerDiamond >= spider_price)
                    {
                        Action callback = new Action(() =>
                        {
                            lb_spider_own.text = GameDataManager.GameData.PlayerSpider.ToString();
                            GameDataManager.Init.DiamondChange(-spider_total, "BuyItem", "Spider", spider_count, "BuyItem");
                            SendNotice(spider_count, "PROPS");

                        });

                        Confirm("SPIDER", spider_total, spider_count, callback);

                    }
                    else
                    {
                        SendNotice(spider_total - GameDataManager.GameData.PlayerDiamond, string.Empty);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Deducts totaldiamond with the "BuyItem" tags and shows the PROPS notice.
    /// </summary>
    public void BuyCompleteProp(int totaldiamond, int count,string buyitem,string iap,string action)
    {
        GameDataManager.Init.DiamondChange(-totaldiamond, "BuyItem", buyitem, count, "BuyItem");
        SendNotice(count, "PROPS");

    }
    /// <summary>
    /// Same as BuyCompleteProp except that the notice uses the COINS key.
    /// </summary>
    public void BuyCompleteCoin(int totaldiamond, int count, string buyitem, string iap, string action)
    {
        GameDataManager.Init.DiamondChange(-totaldiamond, "BuyItem", buyitem, count, "BuyItem");
        SendNotice(count, "COINS");
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("ShopScene");
    }
}
