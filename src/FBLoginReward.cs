/*
 * Shows the Facebook login reward panel. Start stretches the panel over its parent, slides bg in,
 * and fills the coin and gem labels from config. Confirming by the button or the back key grants
 * both amounts through GameDataManager, then slides the panel out and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FBLoginReward : MonoBehaviour
{
    private Transform bg;
    private bool isRewarded;

    private void Start()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        var rect = GetComponent<RectTransform>();
        // Zero offsets stretch the rect to its parent's edges.
        rect.offsetMin = new Vector2(0 , 0);
        rect.offsetMax = new Vector2(0 , 0);
        bg = transform.Find("bg");
        // bg starts 550 units above its resting place and moves to 0 in 0.6 s, ignoring the
        // timescale.
        bg.localPosition = new Vector3(0, 550, 0);
        bg.DOLocalMoveY(0f, 0.6f).SetEase(Ease.InOutBack).SetUpdate(true);
        var lb_coin = transform.Find("bg/coin").GetComponent<Text>();
        lb_coin.text = XmlConfigManager.Init._XmlConfig.Common.FBLoginRewardCoin.ToString();
        var lb_gem = transform.Find("bg/gem").GetComponent<Text>();
        lb_gem.text = XmlConfigManager.Init._XmlConfig.Common.FBLoginRewardGem.ToString();
        // The fixed key lets OnDestroy rescind this handler with the same string.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("FBLoginReward", BackKeyPressed, true);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("FBLoginReward");
    }

    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    void GetReward()
    {
        GameDataManager.Init.CoinChange(XmlConfigManager.Init._XmlConfig.Common.FBLoginRewardCoin, "FBLoginReward", true);
        GameDataManager.Init.DiamondChange(XmlConfigManager.Init._XmlConfig.Common.FBLoginRewardGem, "FBLoginReward", null, 0, null);
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                // isRewarded blocks repeated clicks while the panel slides out.
                if (isRewarded) break;
                isRewarded = true;
                GetReward();
                // The reward is granted at once, and only once, but the object is destroyed only
                // after the 0.5 s slide-out finishes.
                bg.DOLocalMoveY(550f, 0.5f).SetEase(Ease.InOutBack).SetUpdate(true).OnComplete(() => Destroy(gameObject));
                break;

            default:
                break;
        }
    }
}
