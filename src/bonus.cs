/*
 * Shows a timed bonus offer for the store product whose store id equals storeSpecificId. Start
 * fills the labels and icon from the matching IAPInterface.skusInfo entry and slides the "bg"
 * child in. Update counts down in unscaled time and closes the panel at zero. Buying looks up the
 * product whose GooglePlayProductId matches, marks the limited offer valid and starts the
 * purchase. OnDestroy clears both offers' validity, unregisters the back key and restores
 * Time.timeScale to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Bonus : MonoBehaviour
{
    public string storeSpecificId;
    public Text Lb_time;
    public double time;
    public Text bonus;
    public Text Amount1;
    public Text Amount2;
    public Text price;
    public Image Icon;
    public Sprite[] ItemSprite;
    public int BonusPercent;
    void Start()
    {
        if (IAPInterface.skusInfo == null)
        {
            IAPInterface.Init.GetProducts();
        }
        if (IAPInterface.skusInfo == null)
        {
            // Destroy takes effect at the end of the frame, so the rest of Start still runs.
            // OnDestroy then rescinds the back-key handler registered below.
            Destroy(this.gameObject);
        }
        else
        {
            for (int i = 0; i < IAPInterface.skusInfo.Length; i++)
            {
                if (IAPInterface.skusInfo[i].definition.storeSpecificId == storeSpecificId)
                {
                    // The base amount is int.Parse applied to what GetNumeric returns for the
                    // matched store id.
                    int amount1 = int.Parse(IAPInterface.skusInfo[i].definition.storeSpecificId.GetNumeric());
                    Amount1.text = amount1.ToString();
                    // The product is computed in int before the float division, and the cast
                    // truncates. For example, amount1 100 with BonusPercent 15 gives 15, and
                    // amount1 50 with BonusPercent 15 gives 7.
                    Amount2.text = ((int)(amount1 * BonusPercent / 100f)).ToString();
                    price.text = IAPInterface.skusInfo[i].metadata.localizedPriceString.Replace("US", string.Empty);

                    bonus.text = BonusPercent.ToString() + "%" + "\n" + "BONUS";

                    // Ids containing "gem" use ItemSprite[0] to [4] with thresholds 50, 100, 150
                    // and 500. All other ids use ItemSprite[5] to [9] with thresholds 500, 1000,
                    // 1500 and 5000. For example, a gem amount of 120 gets ItemSprite[2], so
                    // ItemSprite needs at least 10 entries.
                    if (storeSpecificId.Contains("gem"))
                    {
                        if (amount1 <= 50)
                        {
                            Icon.sprite = ItemSprite[0];
                        }
                        else if (amount1 <= 100)
                        {
                            Icon.sprite = ItemSprite[1];
                        }
                        else if (amount1 <= 150)
                        {
                            Icon.sprite = ItemSprite[2];
                        }
                        else if (amount1 <= 500)
                        {
                            Icon.sprite = ItemSprite[3];
                        }
                        else
                        {
                            Icon.sprite = ItemSprite[4];
                        }
                        Icon.SetNativeSize();
                    }
                    else
                    {
                        if (amount1 <= 500)
                        {
                            Icon.sprite = ItemSprite[5];
                        }
                        else if (amount1 <= 1000)
                        {
                            Icon.sprite = ItemSprite[6];
                        }
                        else if (amount1 <= 1500)
                        {
                            Icon.sprite = ItemSprite[7];
                        }
                        else if (amount1 <= 5000)
                        {
                            Icon.sprite = ItemSprite[8];
                        }
                        else
                        {
                            Icon.sprite = ItemSprite[9];
                        }
                        Icon.SetNativeSize();
                    }
                }
            }
        }

        BackKeyManager.Init.ReceiveDelegateArgsFunc("Bonus", BackKeyPressed, true);

        Transform bg = base.transform.Find("bg");
        bg.localPosition = new Vector3(0, 800, 0);
        bg.DOLocalMoveY(0, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);

    }

    bool BackKeyPressed(string key)
    {
        Transform bg = base.transform.Find("bg");
        bg.DOLocalMoveY(-800, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() => { Destroy(this.gameObject); });
        return false;
    }

    private void OnDestroy()
    {
        if (GameDataManager.GameData.OfferFirst != null)
        {
            GameDataManager.GameData.OfferFirst.IsValid = false;
        }
        if (GameDataManager.GameData.OfferLimit != null)
        {
            GameDataManager.GameData.OfferLimit.IsValid = false;
        }
        BackKeyManager.Init.RescindDelegate("Bonus");
        Time.timeScale = 1;
    }

    public void OnClick(string btnName)
    {
        switch (btnName)
        {
            case "buy":
                // With no LimitItem, nothing is bought, but the panel still slides out and closes.
                if (OfferConfigManager.Init.LimitItem != null)
                {
                    if (GameDataManager.GameData.OfferLimit != null)
                    {
                        GameDataManager.GameData.OfferLimit.IsValid = true;
                    }
                    for (int i = 0; i < IAPInterface.Init.products.Length; i++)
                    {
                        // The loop stops at the first product whose GooglePlayProductId matches
                        // and buys it by its Id. Any exception from Buy is discarded.
                        if (IAPInterface.Init.products[i].GooglePlayProductId == storeSpecificId)
                        {
                            try
                            {
                                IAPInterface.Init.Buy(IAPInterface.Init.products[i].Id);
                            }
                            catch { }
                            break;
                        }
                    }
                }


                Transform bg = base.transform.Find("bg");
                bg.DOLocalMoveY(-800, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() => { Destroy(this.gameObject); });
                break;
        }
    }

    int hh, mm, ss;
    // Update is called once per frame
    void Update()
    {
        time -= Time.unscaledDeltaTime;
        if (time <= 0)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // For example, with time 59.9 this shows "00:00:59", because the casts truncate
            // instead of rounding.
            ss = (int)time % 60;//秒
            mm = (int)(time / 60) % 60;//分
            hh = (int)(time) / 3600;//时
            Lb_time.text = hh.ToString("00") + ":" + mm.ToString("00") + ":" + ss.ToString("00");
        }
    }
}
