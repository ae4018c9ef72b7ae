/*
 * Singleton MonoBehaviour that registers eleven consumable store products with IAPManager, turns
 * each processed purchase into gems or coins in GameDataManager's game data, and shows a result
 * message on its own child canvas. InitStart must run first: it caches the canvas and MessagePanel
 * that SendNotice and OnClick use, then calls InitIAP. Purchases start in Buy and come back
 * through the OnProcessPurchase event. After the grant is saved, the purchase is reported to
 * ReportScript and AppsFlyerScript. AddedProduct tells a listener whether the time-limited offer
 * bonus was applied.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityUtilities;
using UnityUtilities.Models;

public class IAPInterface : MonoBehaviour
{
    /// <summary>
    /// Sized for exactly the eleven entries InitIAP fills, indices 0 to 10; a larger size would
    /// pass null slots in the list handed to IAPManager.
    /// </summary>
    public MarketProduct[] products = new MarketProduct[11];
    /// <summary>
    /// Set by the first instance to wake; later instances destroy themselves, so this points at the
    /// surviving object.
    /// </summary>
    public static IAPInterface Init;
    private MessagePanel msgPanel;
    private GameObject go_cvs;
    /// <summary>
    /// Filled only by GetProducts; stays null until that method is called.
    /// </summary>
    public static Product[] skusInfo = null;
    /// <summary>
    /// Invoked after a positive-amount purchase: the first argument is always true, the second is
    /// true only when a valid limited offer added its bonus.
    /// </summary>
    public System.Action<bool,bool> AddedProduct;

    /// <summary>
    /// Six entries, the same count as IDs below.
    /// </summary>
    public static readonly float[] USDs = new float[]
    {
        1.99f,
        4.99f,
        9.99f,
        22.99f,
        49.99f,
        1.99f
    };

    public static readonly string[] IDs = new string[]
    {
        "20gem",
        "55gem",
        "115gem",
        "275gem",
        "625gem",
        "special"
    };

    /// <summary>
    /// Guards InitStart so the canvas lookup and store registration happen at most once.
    /// </summary>
    private bool init = false;

    void Awake()
    {
        // DontDestroyOnLoad keeps the first instance across scene loads; a duplicate created by
        // loading the scene again is destroyed, so only one object handles purchases.
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    public void InitStart()
    {
        if(this.init)
        {
            return;
        }

        this.init = true;

        // Requires a child named Canvas that has a child named panel holding a MessagePanel; Find
        // returns null otherwise and the following lines throw.
        var go = this.transform.Find("Canvas").gameObject;
        this.go_cvs = go.gameObject;
        this.msgPanel = go.transform.Find("panel").GetComponent<MessagePanel>();
        this.msgPanel.Init();

        // The message canvas stays hidden until SendNotice shows it.
        go_cvs.SetActive(false);

        InitIAP();
    }

    public void InitIAP()
    {
        // Each entry maps one internal Id to its Google Play and Windows Store product ids; all
        // are consumable, so each can be bought repeatedly.
        products[0] = new MarketProduct
        {
            Id = "20gem",
            GooglePlayProductId = "com.velsanor.gardendozer.gem.20",
            WindowsStoreProductId = "garden_20_gem",
            Type = ProductType.Consumable
        };
        products[1] = new MarketProduct
        {
            Id = "55gem",
            GooglePlayProductId = "com.velsanor.gardendozer.gem.55",
            WindowsStoreProductId = "garden_55_gem",
            Type = ProductType.Consumable
        };
        products[2] = new MarketProduct
        {
            Id = "115gem",
            GooglePlayProductId = "com.velsanor.gardendozer.gem.115",
            WindowsStoreProductId = "garden_115_gem",
            Type = ProductType.Consumable
        };
        products[3] = new MarketProduct
        {
            Id = "275gem",
            GooglePlayProductId = "com.velsanor.gardendozer.gem.275",
            WindowsStoreProductId = "garden_275_gem",
            Type = ProductType.Consumable
        };
        products[4] = new MarketProduct
        {
            Id = "625gem",
            GooglePlayProductId = "com.velsanor.gardendozer.gem.625",
            WindowsStoreProductId = "garden_625_gem",
            Type = ProductType.Consumable
        };
        products[5] = new MarketProduct
        {
            Id = "200coin",
            GooglePlayProductId = "com.velsanor.gardendozer.coin.200",
            WindowsStoreProductId = "garden_200_coin",
            Type = ProductType.Consumable
        };
        products[6] = new MarketProduct
        {
            Id = "550coin",
            GooglePlayProductId = "com.velsanor.gardendozer.coin.550",
            WindowsStoreProductId = "garden_550_coin",
            Type = ProductType.Consumable
        };
        products[7] = new MarketProduct
        {
            Id = "1150coin",
            GooglePlayProductId = "com.velsanor.gardendozer.coin.1150",
            WindowsStoreProductId = "garden_1150_coin",
            Type = ProductType.Consumable
        };
        products[8] = new MarketProduct
        {
            Id = "2750coin",
            GooglePlayProductId = "com.velsanor.gardendozer.coin.2750",
            WindowsStoreProductId = "garden_2750_coin",
            Type = ProductType.Consumable
        };
        products[9] = new MarketProduct
        {
            Id = "6250coin",
            GooglePlayProductId = "com.velsanor.gardendozer.coin.6250",
            WindowsStoreProductId = "garden_6250_coin",
            Type = ProductType.Consumable
        };
        products[10] = new MarketProduct
        {
            Id = "special",
            GooglePlayProductId = "com.velsanor.gardendozer.coin.special.600",
            WindowsStoreProductId = "garden_special_600_coin",
            Type = ProductType.Consumable
        };

        // Handlers are added with += right after Initialize, so calling InitIAP twice would attach
        // each handler again; InitStart's flag prevents that.
        IAPManager.Initialize(new IAPSettings
        {            
            SandboxEnabled = true,
            GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY",
            Products = products,
        });
        IAPManager.Instance.OnPurchaseFailed += Instance_OnPurchaseFailed;
        IAPManager.Instance.OnProcessPurchase += Instance_OnProcessPurchase;
        IAPManager.Instance.OnPurchasingDisabled += Instance_OnPurchasingDisabled;        
    }

    void Instance_OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {

    }


    void Instance_OnPurchasingDisabled()
    {
        
    }

    void Instance_OnProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("#### Instance_OnProcessPurchase");
        // The amount comes from the numeric text GetNumeric extracts from the store-specific id;
        // if that text does not parse, TryParse leaves head at 0 and no currency is granted.
        var c = e.purchasedProduct.definition.storeSpecificId.GetNumeric();
        int head = 0;
        int.TryParse(c, out head);

        // Gem versus coin depends only on whether the store-specific id contains gem; every other
        // id is treated as coins.
        bool isgem = e.purchasedProduct.definition.storeSpecificId.Contains("gem");
        // The special pack also grants two each of four items, tagged FirstCharge, regardless of
        // the head check below.
        if (e.purchasedProduct.definition.storeSpecificId.Contains("special"))
        {
            GameDataManager.Init.ItemChange("Push", 2, "FirstCharge");
            GameDataManager.Init.ItemChange("Spider", 2, "FirstCharge");
            GameDataManager.Init.ItemChange("Wall", 2, "FirstCharge");
            GameDataManager.Init.ItemChange("SlotLarger", 2, "FirstCharge");
        }

        // All currency, offer, save and reporting steps run only for a positive amount.
        if (head > 0)
        {
            GameDataManager.GameData.Premium = true;

            if (isgem)
            {
                GameDataManager.GameData.PlayerDiamond += head;
                this.SendNotice(head, "GEMS", "BUY_CONTENT");
            }
            else
            {
                GameDataManager.Init.CoinChange(head);
                this.SendNotice(head, "COINS", "BUY_CONTENT");
            }
            // The first-purchase offer is switched off by any such purchase.
            if (GameDataManager.GameData.OfferFirst != null)
            {
                GameDataManager.GameData.OfferFirst.IsValid = false;
            }
            if (GameDataManager.GameData.OfferLimit != null)
            {
                if (GameDataManager.GameData.OfferLimit.IsValid)
                {
                    if (isgem)
                    {
                        // The bonus is a truncated percentage of head: with head 115 and Bonus 20,
                        // 115 * 20 / 100 gives 23 extra gems.
                        GameDataManager.GameData.PlayerDiamond += (int)(head * GameDataManager.GameData.OfferLimit.Bonus / 100f);
                    }
                    else
                    {
                        GameDataManager.Init.CoinChange((int)(head * GameDataManager.GameData.OfferLimit.Bonus / 100f));
                    }
                    GameDataManager.GameData.OfferLimit.Count++;

                    if(AddedProduct != null)
                    {
                        this.AddedProduct(true, true);
                    }
                }
                else
                {
                    if (AddedProduct != null)
                    {
                        this.AddedProduct(true, false);
                    }
                }
                // The limited offer is cleared after one purchase whether or not it was valid, so
                // its bonus applies at most once.
                GameDataManager.GameData.OfferLimit.IsValid = false;
            }
            else
            {
                if (AddedProduct != null)
                {
                    this.AddedProduct(true, false);
                }
            }
            // Saves before reporting, so the grant is already stored when the reporting calls run.
            GameDataManager.Init.SaveData(false);
            if (isgem)
            {
                // Reports the gem balance after the grant and any bonus; both branches pass the
                // Google Play store name and quantity 1.
                ReportScript.Init.Pay2(e.purchasedProduct.transactionID, "GooglePlay", e.purchasedProduct.definition.storeSpecificId, 1, "Diamond", head, GameDataManager.GameData.PlayerDiamond);
                AppsFlyerScript.Init.TrackIAP(e.purchasedProduct.definition.id, head.ToString(), 0f);
            }
            else
            {
                ReportScript.Init.Pay2(e.purchasedProduct.transactionID, "GooglePlay", e.purchasedProduct.definition.storeSpecificId, 1, "Coin", head, GameDataManager.GameData.PlayerCoins);
                AppsFlyerScript.Init.TrackIAP(e.purchasedProduct.definition.id, head.ToString(), 0f);
            }
            // Records the transaction id of each positive-amount purchase in the game data
            // history.
            GameDataManager.GameData.HistoryOrderID.Add(e.purchasedProduct.transactionID);
        }
        Debug.Log("#### Instance_OnProcessPurchase =====   OK");
    }

    /// <summary>
    /// The outcome arrives later through the events subscribed in InitIAP, not as a return value.
    /// </summary>
    public void Buy(string goodsID)
    {
        IAPManager.Instance.Purchase(goodsID, string.Empty);
    }

    /// <summary>
    /// Shows the canvas and fills the panel: with isexception, _name is shown as raw text;
    /// otherwise _title is a localized Common template formatted with the localized Common entry
    /// for _name, such as GEMS.
    /// </summary>
    public void SendNotice(int count, string _name, string _title = "BUY_CONTENT", bool isexception = false)
    {                
        go_cvs.SetActive(true);
        if (isexception)
        {
            this.msgPanel.Content.Text.text = _name;
            this.msgPanel.ButtonText.SetText("Common", "OK");
        }
        else
        {
            this.msgPanel.Content.SetText("Common", _title, (object)Language.LanguageService.Instance.GetFromFile("Common", _name));
            this.msgPanel.ButtonText.SetText("Common", "OK");
        }
    }

    /// <summary>
    /// Only index 0 is handled: it hides the canvas and forwards click 2 to the panel; other
    /// indices only play the click sound.
    /// </summary>
    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0:
                {
                    go_cvs.SetActive(false);
                    if (this.msgPanel != null)
                        this.msgPanel.OnClick(2);
                }
                break;
        }
    }

    /// <summary>
    /// Caches the store's product list in the static skusInfo so other code can read it without
    /// calling IAPManager.
    /// </summary>
    public void GetProducts()
    {        
        skusInfo = IAPManager.Instance.GetProducts();        
    }
}
