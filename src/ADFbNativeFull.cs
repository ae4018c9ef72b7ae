/*
 * Shows a full-screen native ad panel. Start stretches the panel over its parent, slides the
 * background in, hooks the ad component's load-failed and cover-finished callbacks and then asks
 * it to load. Until one callback fires, both the "No ad show." text and the button stay hidden.
 * Button 0 or the back key closes the panel by destroying it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ADFbNativeFull : MonoBehaviour {
    NativeAdScript adFbNative;
    Transform btn;
    Transform btn_frash;
    Transform btn_close;
    string key;
    UnityEngine.UI.Image mask;
    Text noadshow;
   private void Start()
    {
        RectTransform transform = GetComponent<RectTransform>();
        transform.offsetMin = new Vector2(0f, 0f);
        transform.offsetMax = new Vector2(0f, 0f);
        this.transform.localScale = Vector3.one;
        Transform tsf_bg = this.transform.Find("bg");
        float starty = tsf_bg.localPosition.y;
        // The background starts 800 units down and eases back to its authored y in 0.6 s;
        // SetUpdate(true) keeps the tween running while timeScale is 0.
        tsf_bg.localPosition=new Vector3(0,-800);
        tsf_bg.DOLocalMoveY(starty, 0.6f).SetEase(Ease.OutBack).SetUpdate(true);
        noadshow = tsf_bg.Find("noadshow").GetComponent<Text>();

        btn=tsf_bg.Find("btn");

        btn_frash=tsf_bg.Find("btn_frash");
        noadshow.text = "No ad show.";
        noadshow.gameObject.SetActive(false);
        btn.gameObject.SetActive(false);
        adFbNative = GetComponent< NativeAdScript> ();
        // Both callbacks are assigned before LoadAd is called, so they are in place whenever the
        // ad reports its result.
        adFbNative.NativeAdLoadFailed = delegate ()
        {
            noadshow.gameObject.SetActive(true);
            btn.gameObject.SetActive(false);
        };

        adFbNative.NativeAdCoverFinished = delegate ()
        {
            noadshow.gameObject.SetActive(false);
            btn.gameObject.SetActive(true);
			// A pending PlayerGift is moved into PlayerRunGift and then cleared, so the same
			// amount is carried over only once.
			if(GameDataManager.GameData.PlayerGift>0){
				GameDataManager.GameData.PlayerRunGift=GameDataManager.GameData.PlayerGift;
				GameDataManager.GameData.PlayerGift=0;
			}
        };

        adFbNative.LoadAd();
        key=BackKeyManager.Init.ReceiveDelegateArgsFunc(GetType().ToString(), BackKeyPressed);

    }

    /// <summary>
    /// 系统返回键事件处理
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }
    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(key);
    }
    /// <summary>
    /// 事件
    /// </summary>
    /// <param name="i">索引号</param>
    public void OnClick(int i)
    {
        switch (i)
        {
            case 0:
                Destroy(this.gameObject);
                BackKeyManager.Init.RescindDelegate(key);
                break;
            case 1:
                break;
        }
    }
    // Update is called once per frame
    void Update () {
		
	}
}
