/*
 * A quantity picker popup. A caller fills it through one of two Init overloads, the player steps
 * the count with the plus and minus buttons, and confirming hides the panel and passes the chosen
 * count to the caller's callback. The plain overload shows the OK button. The sell overload shows
 * the sell button, a coin or diamond icon and a running total of count times unit price. Show and
 * Hide add and remove the back-key handler, and that handler cancels without calling back.
 */
using Language;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModifyCountPanel : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it is valid as soon as an instance is created; ShopItem reads it right
    /// after instantiating the prefab.
    /// </summary>
    public static ModifyCountPanel Instance = null;

    public Image Icon;

    public Image im_coin;
    public Image im_diamond;

    public Text CountText;
    public Text ContentText;
    public Text OkBtnText;
    public Text SellBtnText;

    public Button btn_Ok;
    public Button btn_Sell;

    public Text sellPrice;

    int maxCount = 0;
    int minCount = 0;

    int currentCount = 0;

    Action<int> CallBack = null;

    bool IsSell = false;
    int preprice = 0;


    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The count is not clamped here: defaultcount shows as given until the first plus or minus
    /// press clamps it into [mincount, maxcount].
    /// </summary>
    public void Init(string content, string btntext, Sprite icon, int maxcount, int mincount = 1, int defaultcount = 1, Action<int> callback = null)
    {
        ContentText.text = content;
        OkBtnText.text = btntext;
        Icon.sprite = icon;
        Icon.SetNativeSize();
        currentCount = defaultcount;
        CountText.text = currentCount.ToString();
        maxCount = maxcount;
        minCount = mincount;
        CallBack = callback;
        btn_Ok.gameObject.SetActive(true);
        btn_Sell.gameObject.SetActive(false);

        Show();

        IsSell = false;
    }

    public void Init(string content, string btntext, int price, bool coin, Sprite icon, int maxcount, int mincount = 1, int defaultcount = 1, Action<int> callback = null)
    {
        ContentText.text = content;
        SellBtnText.text = btntext;
        Icon.sprite = icon;
        Icon.SetNativeSize();
        currentCount = defaultcount;
        CountText.text = currentCount.ToString();
        maxCount = maxcount;
        minCount = mincount;
        CallBack = callback;
        btn_Ok.gameObject.SetActive(false);
        btn_Sell.gameObject.SetActive(true);
        im_coin.gameObject.SetActive(coin);
        im_diamond.gameObject.SetActive(!coin);
        sellPrice.text = price.ToString();
        this.preprice = price;
        Show();

        IsSell = true;


        // This replaces the unit price written above with the total, e.g. price 30 with default
        // count 2 shows 60.
        sellPrice.text = (currentCount * preprice).ToString();
    }

    /// <summary>
    /// Zero offsets put the rect's edges on its anchors, so with stretch anchors the panel fills
    /// the new parent.
    /// </summary>
    public void SetParent(Transform parent)
    {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        var ts = GetComponent<RectTransform>();
        ts.offsetMin = new Vector2(0, 0);
        ts.offsetMax = new Vector2(0, 0);
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                Hide();
                if (CallBack != null)
                {
                    CallBack(currentCount);
                }
                // Cleared after the call so a later confirm cannot reuse a stale callback.
                CallBack = null;
                break;
            case 1:
                currentCount++;
                // With min 1 and max 3, pressing plus at 3 gives 4, which is clamped back to 3.
                currentCount = Mathf.Clamp(currentCount, minCount, maxCount);
                CountText.text = currentCount.ToString();
                if (IsSell)
                {
                    sellPrice.text = (currentCount * preprice).ToString();
                }
                break;
            case 2:
                currentCount--;
                currentCount = Mathf.Clamp(currentCount, minCount, maxCount);
                CountText.text = currentCount.ToString();
                if (IsSell)
                {
                    sellPrice.text = (currentCount * preprice).ToString();
                }
                break;
            case 3:
                // Cleared before hiding so cancelling never reports a count.
                CallBack = null;
                Hide();
                break;
        }
    }

    bool BackKeyPressed(string parm)
    {
        OnClick(3);
        return false;
    }

    void OnDestroy()
    {
        // Hide also removes the back-key registration, so destroying the panel while it is shown
        // leaves no handler behind.
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        BackKeyManager.Init.ReceiveDelegateArgsFunc("ModifyCountPanel", BackKeyPressed, true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        BackKeyManager.Init.RescindDelegate("ModifyCountPanel");
    }

}
