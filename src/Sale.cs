/*
 * Runs a timed special-offer panel. Start slides the "bg" child in, and Update counts time down in
 * unscaled seconds and shows it as hh:mm:ss. The panel destroys itself when time runs out, on a
 * back press, or after the buy button. OnDestroy clears both stored offers' validity and restores
 * Time.timeScale to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Sale : MonoBehaviour
{
    public Text Lb_time;
    public double time;

    void Start()
    {
        BackKeyManager.Init.ReceiveDelegateArgsFunc("Sale", BackKeyPressed, true);

        Transform bg = transform.Find("bg");
        bg.localPosition = new Vector3(0, 800, 0);
        // SetUpdate(true) runs the tween on unscaled time, so the slide still plays while
        // Time.timeScale is 0.
        bg.DOLocalMoveY(0, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    bool BackKeyPressed(string key)
    {
        Transform bg = transform.Find("bg");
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
        // Uses the same "Sale" key that Start registered.
        BackKeyManager.Init.RescindDelegate("Sale");
        Time.timeScale = 1;
    }

    public void OnClick(string btnName)
    {
        switch (btnName)
        {
            case "buy":
                try
                {
                    IAPInterface.Init.Buy("special");
                }
                catch { }
                Transform bg = transform.Find("bg");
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
            // For example, with time 3725.4 this gives ss 5, mm 2 and hh 1, so the label reads
            // "01:02:05".
            ss = (int)time % 60;//秒
            mm = (int)(time / 60) % 60;//分
            hh = (int)(time) / 3600;//时
            Lb_time.text = hh.ToString("00") + ":" + mm.ToString("00") + ":" + ss.ToString("00");
        }
    }
}
