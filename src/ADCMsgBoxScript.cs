/*
 * Drives the reward message box for a video ad. InitUI picks one of six layouts by number. Small
 * helpers then show or hide the centre tip, the bottom tip, the reward icon with its count and the
 * single action button, and each helper finds its child under "msgBox" by path. Button presses and
 * the system back key both go through OnClick, which passes control to ADScript.Init, so the box
 * never closes itself. Start registers the back key handler and OnDestroy withdraws it again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ADCMsgBoxScript : MonoBehaviour
{
    string key;
    /// <summary>
    /// 程序进来
    /// </summary>
    void Start()
    {
        // Registers with an empty name and keeps the key the manager returns, because OnDestroy
        // must pass that same key back to withdraw the handler.
        key=BackKeyManager.Init.ReceiveDelegateArgsFunc(string.Empty, BackKeyPressed);
    }

    /// <summary>
    /// 系统返回键事件处理
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    bool BackKeyPressed(string key)
    {
        // The back key acts like button 0, so it ends in ADScript.Init.Exit; the handler reports
        // false back to BackKeyManager.
        OnClick(0);
        return false;
    }
    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(key);
    }


    /// <summary>
    /// msg selects the layout and only case 2 reads args. A value outside 0 to 5 matches no case,
    /// so the box keeps whatever it showed before.
    /// </summary>
    public void InitUI(int msg, params object[] args)
    {
        switch (msg)
        {
            // Cases 0 and 5 show the same one-diamond reward and Play Video button and differ only
            // in the bottom tip. Case 1 uses the second tip but shows the random-reward frame
            // instead of a count.
            case 0:
                CenterMsg(false, string.Empty);
                BottomMsg(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "tips.before1"));
                DiamondReward(true, 1, AchieveRewardType.Diamond);
                PlayButton(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "btn.PlayVideo"));
                break;
            case 1:
                CenterMsg(false, string.Empty);
                BottomMsg(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "tips.before2"));
                RandomReward();
                DiamondReward(false, 0, AchieveRewardType.Diamond);
                PlayButton(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "btn.PlayVideo"));
                break;
            case 2:
                CenterMsg(false, string.Empty);
                BottomMsg(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "tips.after"));
                // args[0] must be a boxed int count and args[1] a boxed int reward type. Unboxing
                // another type, such as a long, throws InvalidCastException, and a missing
                // argument throws IndexOutOfRangeException. Example: args {5,
                // (int)AchieveRewardType.Coin} shows the coin icon with "+5".
                DiamondReward(true, (int)args[0], (AchieveRewardType)((int)args[1]));
                PlayButton(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "btn.reward"));
                break;
            // Cases 3 and 4 show a centre message and an OK button with no reward; case 4 still
            // shows the bottom label, with empty text.
            case 3:
                CenterMsg(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "tips.none"));
                BottomMsg(false, string.Empty);
                DiamondReward(false, 0, AchieveRewardType.Diamond);
                PlayButton(true, Language.LanguageService.Instance.GetFromFile("Common", "OK", "OK"));
                break;
            case 4:
                CenterMsg(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "tips.over"));
                BottomMsg(true, string.Empty);
                DiamondReward(false, 0, AchieveRewardType.Diamond);
                PlayButton(true, Language.LanguageService.Instance.GetFromFile("Common", "OK", "OK"));
                break;
            case 5:
                CenterMsg(false, string.Empty);
                BottomMsg(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "tips.before2"));
                DiamondReward(true, 1, AchieveRewardType.Diamond);
                PlayButton(true, Language.LanguageService.Instance.GetFromFile("UI", "ADC." + "btn.PlayVideo"));
                break;
        }
    }

    public void OnClick(int index)
    {
        // Index 0, also reached from the back key, calls Exit and index 1 calls PlayBtn_Released;
        // any other index does nothing.
        switch (index)
        {
            case 0:
                ADScript.Init.Exit();
                break;
            case 1:
                ADScript.Init.PlayBtn_Released();
                break;
        }
    }


    void PlayButton(bool visable, string text)
    {
        // transform.Find returns null when the path is missing, so a renamed child makes the
        // .gameObject access throw. The same holds for every helper below.
        GameObject go = transform.Find("msgBox/btn_playVideo").gameObject;
        go.SetActive(visable);
        // Text is written only while the button is shown, so hiding it keeps the old label.
        if (visable)
        {
            GameObject text_obj = go.transform.Find("Text").gameObject;
            text_obj.GetComponent<Text>().text = text;
        }
    }

    void RandomReward()
    {
        GameObject frame = transform.Find("msgBox/im_frame").gameObject;
        frame.SetActive(true);
    }

    void DiamondReward(bool visable, int count, AchieveRewardType currency)
    {
        GameObject light_obj = transform.Find("msgBox/im_light").gameObject;
        GameObject diamond_obj = transform.Find("msgBox/im_diamond").gameObject;
        GameObject coin_obj = transform.Find("msgBox/im_coin").gameObject;
        GameObject text_count = transform.Find("msgBox/lb_count").gameObject;
        light_obj.SetActive(visable);
        // Only the icon for the given currency is toggled; the diamond icon is hidden beside a coin
        // reward, and the coin icon keeps whatever state it had.
        switch (currency)
        {
            case AchieveRewardType.Coin:
                coin_obj.SetActive(visable);
                diamond_obj.SetActive(false);
                break;
            case AchieveRewardType.Diamond:
                diamond_obj.SetActive(visable);
                break;
        }
        // The count label appears only for a positive count: count 3 gives "+3", while count 0,
        // used by the layouts with no reward, keeps it hidden.
        if (visable && count > 0)
        {
            text_count.SetActive(visable);
            text_count.GetComponent<Text>().text = "+" + count.ToString();
        }
        else
        {
            text_count.SetActive(false);
        }
    }


    void CenterMsg(bool visable, string text)
    {
        GameObject center_tips = transform.Find("msgBox/lb_tips_center").gameObject;
        // The centre and bottom tips follow the same rule as the button, changing their text only
        // while visible.
        center_tips.SetActive(visable);
        if (visable)
        {
            center_tips.GetComponent<UnityEngine.UI.Text>().text = text;
        }
    }

    void BottomMsg(bool visable, string text)
    {
        GameObject bottom_tips = transform.Find("msgBox/lb_tips_bottom").gameObject;
        bottom_tips.SetActive(visable);
        if (visable)
        {
            bottom_tips.GetComponent<UnityEngine.UI.Text>().text = text;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
