using System;
using System.Collections.Generic;
using Language;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Where a favo item comes from, shown over the skill panel (SkillCard.FavItemClick). Buy hands
/// back 1 and sell 2 to the callback; the panel is hidden and reused while its parent lives.
/// </summary>
public class FavSourcePanel : MonoBehaviour
{
    public static FavSourcePanel Instance = null;

    public Text NameText;
    public Image Icon;
    public Text CountText;
    /// <summary>One line per source; a source is a key of the Favo table (e.g. Source_Slot).</summary>
    public Text SourceText;
    public Button btn_Buy;
    public Text BuyPriceText;
    public Button btn_Sell;

    private Action<int> callback;

    void Awake()
    {
        Instance = this;
    }

    public void Init(string name, Sprite icon, string countText, List<string> sources, bool canSell, int diamondCost, Action<int> callback)
    {
        this.callback = callback;
        NameText.text = name;
        Icon.sprite = icon;
        Icon.SetNativeSize();
        CountText.text = countText;

        List<string> lines = new List<string>();
        if (sources != null)
        {
            foreach (string source in sources)
            {
                lines.Add(LanguageService.Instance.GetFromFile("Favo", source, source));
            }
        }
        SourceText.text = string.Join("\n", lines.ToArray());

        // A zero cost means nothing is missing (or the skill is at max level): nothing to buy.
        btn_Buy.gameObject.SetActive(diamondCost > 0);
        BuyPriceText.text = diamondCost.ToString();
        btn_Sell.gameObject.SetActive(canSell);

        gameObject.SetActive(true);
        BackKeyManager.Init.ReceiveDelegateArgsFunc("FavSourcePanel", BackKeyPressed, true);
    }

    /// <summary>0 closes, 1 buys, 2 sells.</summary>
    public void OnClick(int index)
    {
        Action<int> cb = callback;
        callback = null;
        Hide();
        if (index != 0 && cb != null)
        {
            cb(index);
        }
    }

    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        BackKeyManager.Init.RescindDelegate("FavSourcePanel");
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("FavSourcePanel");
    }
}
