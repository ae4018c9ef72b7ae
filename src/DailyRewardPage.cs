/*
 * Shows the daily reward page: a progress bar toward streak milestones, one item per day with its
 * past claim state, and a single claim flow. Start builds the display from GameData and registers
 * a back-key handler. The OK button and the back key both pass through OnClick into Reward, which
 * starts RewardCoroutine at most once. The coroutine grants any milestone bonus plus today's item
 * through PlayScene.Collect, then marks the status, advances the counter, records the time, saves
 * and destroys the page.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPage : MonoBehaviour
{
    public static DailyRewardPage Instance;

    public int today;
    string key;
    public List<DailyItemScript> DailyItemScripts;
    public List<DailyDayScript> DailyDayScripts;
    public Text tipText;
    public Image barFront;

    public Sprite bg_on;
    public Sprite coin;
    public Sprite diamond;
    public Sprite wall;
    public Sprite spider;
    public Sprite push;

    bool reward;
    int currentDay;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // currentDay is copied once here, so a later change to today does not change which item is
        // claimed.
        currentDay = today;
        if (GameDataManager.GameData.DailylReward_DayCounter > 24)
        {
            barFront.fillAmount = 1;
            tipText.gameObject.SetActive(false);
        }
        else
        {
            // Picks the milestone the tip points to: a counter of 10 gives tipDay 15, and the bar
            // fills to 10 / 25 = 0.4.
            var tipDay = 0;
            if (GameDataManager.GameData.DailylReward_DayCounter < 7)
            {
                tipDay = 7;
            }
            else if (GameDataManager.GameData.DailylReward_DayCounter < 15)
            {
                tipDay = 15;
            }
            else
            {
                tipDay = 25;
            }

            tipText.text = Language.LanguageService.Instance.GetFromFile("Common", "DailyRewardTip", string.Empty, GameDataManager.GameData.DailylReward_DayCounter, tipDay);
            barFront.fillAmount = GameDataManager.GameData.DailylReward_DayCounter / 25f;
        }

        for (int i = 0; i < DailyItemScripts.Count; i++)
        {
            DailyItemScripts[i].Init(i);
            // Items before today show their stored claim state, and later items keep whatever Init
            // set.
            if (i < currentDay)
            {
                DailyItemScripts[i].SetPreStatus(GameDataManager.GameData.DailylReward_Status[i]);
            }

            if (currentDay == i)
            {
                DailyItemScripts[i].SetCurrentReward();
            }
        }
        // Registering with a null key returns a key, which OnDestroy uses to rescind this handler.
        key = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, true);
        // Moves the page to the end of its sibling list so it draws over its siblings.
        transform.SetAsLastSibling();
    }

    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(key);
    }

    public void Reward()
    {
        // The flag stops a second claim from the button or the back key while the coroutine is
        // still running.
        if (!reward)
        {
            reward = true;
            StartCoroutine(RewardCoroutine());
        }
    }

    public IEnumerator RewardCoroutine()
    {
        transform.Find("btn_ok").gameObject.SetActive(false);
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.1f));
        var mainCamera = GameObject.Find("Main Camera");
        if (mainCamera == null)
        {
            yield return null;
            yield break;
        }
        var ps = mainCamera.GetComponent<PlayScene>();
        GameDataManager.GameData.DailylReward_Status[currentDay] = true;
        // The counter is read before its increment below, so the values 6, 14 and 24 are the
        // claims that reach 7, 15 and 25 days, the milestones named in the tip.
        if (GameDataManager.GameData.DailylReward_DayCounter == 6)
        {
            ps.Collect(XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[0].Reward, DailyDayScripts[0].transform.position, XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[0].RewardType);
        }
        else if (GameDataManager.GameData.DailylReward_DayCounter == 14)
        {
            ps.Collect(XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[1].Reward, DailyDayScripts[1].transform.position, XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[1].RewardType);
        }
        else if (GameDataManager.GameData.DailylReward_DayCounter == 24)
        {
            ps.Collect(XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[2].Reward, DailyDayScripts[2].transform.position, XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[2].RewardType);
        }
        // Today's reward starts from today's item.
        ps.Collect(XmlConfigManager.Init._XmlConfig.Continuous.CItemList[currentDay].Reward, DailyItemScripts[currentDay].transform.position, XmlConfigManager.Init._XmlConfig.Continuous.CItemList[currentDay].RewardType);

        GameDataManager.GameData.DailylReward_DayCounter++;
        GameDataManager.GameData.DailylReward_TheLastTime = TimeManager.Init.Now();
        VB.Init.AchieveAddFactor(WeeklyMissionModel.FlagID.DailyReward, 1);
        // Saving comes after every change to GameData and before the page is destroyed.
        GameDataManager.Init.SaveData();
        Destroy(gameObject);
    }
    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                // Index 0, which the back key sends, takes the same claim path as index 1.
                OnClick(1);
                break;
            case 1:
                Reward();
                break;
            default:
                break;
        }
    }
}
