/*
 * Base class for the main play screen's HUD controller. Derived scenes supply the reward
 * animations: coins, items, favo items, specials, level-up and platform shake. This class wires
 * the shared buttons under cvs_Main/cvs_UI. Start caches those transforms, claims any stored word
 * reward, sets up the goal, ad and festival buttons, arms the package timer and stacks the side
 * buttons with SortBtn. Every Update frame then polls shared game state: pending achievement
 * popups, festival end, goal payouts, run gifts, the daily-quest toast timeout, the package
 * countdown and an idle timer that asks for a full-screen ad. Update and most public methods read
 * the transforms Start caches, so they depend on it having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Language;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public abstract class PlayScene : MonoBehaviour
{
    public abstract void ShakePlatform();
    /// <summary>
    /// Start calls this with a 0.5 second wait when a stored word reward has not been claimed.
    /// </summary>
    public abstract void CollectWords(LetterRewardType e, float wait);
    public abstract IEnumerator ProductCoinCollectEffect(int count, Vector3 screenPos, ItemProperty item);
    public abstract IEnumerator ProductFavoCollectEffect(ItemProperty item, Vector3 screenPos, bool isnew);
    /// <summary>
    /// 获取金币的效果显示
    /// </summary>
    public abstract IEnumerator CollectCoinEffect(int addCount, int showCount, Vector3 screenPos, TaskRewardType type);
    /// <summary>
    /// Started as a coroutine by CollectItem for every reward type except Coin and Diamond.
    /// </summary>
    public abstract IEnumerator CollectItemEffect(int count, Vector3 screenPos, TaskRewardType type);
    /// <summary>
    /// 获取单个动物
    /// </summary>
    public abstract void CollectSpecial(ItemProperty item, Vector3 screenPos);
    /// <summary>
    /// 拉杆升级奖励效果
    /// </summary>
    public abstract void ProductLevelUpEffect();
    /// <summary>
    /// Fills the list of child names, relative to cvs_UI, that HideUI hides and ShowUI restores.
    /// Names with no matching child are skipped when hiding. The list has no duplicates, which the
    /// Dictionary.Add in HideUI relies on.
    /// </summary>
    protected PlayScene()
    {
        UI = new List<string>() {
                "btn_Fav",
                "btn_DailyQuest",
                "go_Props",
                "go_Level",
                "btn_Achieve",
                "btn_slot",
                "go_setting",
                "ADC",
                "btn_lock",
                "btn_goal",
                "btn_festival",
                "btn_facebook",
                "btn_scene",
                "btn_shake",
                "btn_Skill"
            };
    }
    /// <summary>
    /// Start assigns this from cvs_UI/go_CoinEffect, so it is hidden in the inspector. Every
    /// spawned reward, festival and achievement effect is parented here.
    /// </summary>
    [HideInInspector]
    public Transform go_CoinEffect;
    public GameObject CoinEffect;
    public GameObject GemEffect;
    public GameObject ExpEffect;
    public GameObject LetterEffect;
    public GameObject FavoEffect;
    public GameObject AchieveEffect;
    public GameObject LevelUpEffect;
    public GameObject SpecialEffectControl;
    public GameObject DailyQuest;
    public GameObject PropLayer;
    public Sprite[] LevelUpReward;
    public GameObject EggsItem;
    public Material GrayMtrl;
    public GameObject BrokenLayer;
    public GameObject BrokenRewardLayer;
    /// <summary>
    /// Prefab cloned once per goal reward and once per daily-quest coin or diamond reward.
    /// </summary>
    public GoalEffectBase GoalEffect;
    /// <summary>
    /// Cloned by UnlockGarden and UnlockCourtyard, which set machineType before parenting the clone
    /// to the HUD.
    /// </summary>
    public UnlockScript UnlockPopup;
    public RateScript RateScript;
    /// <summary>
    /// Instantiated each time the package countdown in Update reaches zero.
    /// </summary>
    public GameObject PackageBox;
    public GameObject Welcome;
    public GameObject Quit;
    /// <summary>
    /// Icons for the daily-quest reward toast. BaseClick(2) picks one per TaskRewardType.
    /// </summary>
    public Sprite sp_dq_coin;
    public Sprite sp_dq_gem;
    public Sprite sp_dq_wallcoin;
    public Sprite sp_dq_spidercoin;
    public Sprite sp_dq_platecoin;
    public Sprite sp_dq_slotlarger;

    private GameObject btn_Festival;
    private Text lb_Festival;
    private Transform cvs_BaseMain;
    private Transform tr_daily;
    private Transform tr_slot;
    /// <summary>
    /// Found through the object named ADC. Start hides it once HistoryOrderID holds two or more
    /// entries.
    /// </summary>
    protected ADScript tr_ad;
    private Transform btn_goal;
    private LanguageText lb_goal;
    private Text lb_goalcount;
    private Animator am_goal;
    /// <summary>
    /// Full animator state paths. Index 0 is normal, 1 is shown, 2 is hidden and 3 is completed,
    /// matching the IsNor, IsShow, IsHide and IsCom triggers fired below. The state is checked
    /// before a trigger is set, so a trigger is not queued for the state the animator is already
    /// in.
    /// </summary>
    private string[] am_goal_state = new string[] { "Base Layer.btn_goal", "Base Layer.btn_goal_show", "Base Layer.btn_goal_hide", "Base Layer.btn_goal_com" };
    /// <summary>
    /// 按钮是否需要排列的Y
    /// </summary>
    private float[] btn_posy;
    /// <summary>
    /// Despite the name, this is btn_Skill/im_New. SkillShowNew toggles it.
    /// </summary>
    private Transform im_Achieve_Count;
    private Transform im_Achieve_Tip;

    private List<string> UI = new List<string>();
    /// <summary>
    /// Reward toast inside btn_DailyQuest, so its parent is the daily-quest button itself.
    /// BaseClick(2) shows it and BaseClick(1) claims the reward and hides it. Update claims
    /// automatically after 10 seconds.
    /// </summary>
    private Transform dq_mask;
    private Image im_dqitem;
    private Text lb_dqcount;
    /// <summary>
    /// Seconds the toast has been visible. BaseClick cases 1 and 2 reset it to zero.
    /// </summary>
    private float dalay;

    // Use this for initialization
    public void Start()
    {
        // The scene must contain an object at cvs_Main/cvs_UI. Every later HUD lookup in this
        // class is relative to it.
        cvs_BaseMain = GameObject.Find("cvs_Main/cvs_UI").transform;
        im_Achieve_Count = cvs_BaseMain.Find("btn_Skill/im_New");
        im_Achieve_Tip = cvs_BaseMain.Find("btn_Skill/im_Tip");
        go_CoinEffect = cvs_BaseMain.Find("go_CoinEffect");
        if (GameDataManager.GameData.UnclaimedWordsReward != LetterRewardType.NULL)
        {
            this.CollectWords(GameDataManager.GameData.UnclaimedWordsReward, 0.5f);
        }
        tr_daily = cvs_BaseMain.Find("btn_DailyQuest");
        tr_slot = cvs_BaseMain.Find("btn_slot");
        btn_Festival = cvs_BaseMain.Find("btn_festival").gameObject;
        // The festival button only shows when the festival assets are loaded. Its icon comes from
        // the btn_festival_icon asset and is drawn at 80% of native size. lb_Festival is only set
        // in this branch, and CheckFestival does nothing while it is null.
        if (FestivalConfigManager.Init.IsGetAsset)
        {
            Image festivalIcon = btn_Festival.GetComponent<Image>();
            festivalIcon.sprite = GameHelper.Init.CreateSprite(FestivalConfigManager.Init.Assets["btn_festival_icon"]);
            btn_Festival.SetActive(true);
            festivalIcon.SetNativeSize();
            festivalIcon.transform.localScale = Vector3.one * 0.8f;
            lb_Festival = btn_Festival.transform.Find("im_count/lb_count").GetComponent<Text>();
        }
        else
        {
            btn_Festival.SetActive(false);
        }

        dq_mask = cvs_BaseMain.Find("btn_DailyQuest/mask");
        im_dqitem = dq_mask.Find("item").GetComponent<Image>();
        lb_dqcount = dq_mask.Find("count").GetComponent<Text>();

        // A zero StartGoalLevel is replaced by the current PlayerLevel. The value is therefore
        // written once and kept on later starts.
        if (GameDataManager.GameData.StartGoalLevel == 0)
        {
            GameDataManager.GameData.StartGoalLevel = GameDataManager.GameData.PlayerLevel;
        }
        // CheckGoal must run before btn_posy is built because it is what finds btn_goal. Its own
        // SortBtn call returns early here, since btn_posy is still null.
        CheckGoal();

        tr_ad = GameObject.Find("ADC").gameObject.GetComponent<ADScript>();
        if (GameDataManager.GameData.HistoryOrderID.Count >= 2)
        {
            tr_ad.gameObject.SetActive(false);
        }

        // Records the three slots before the first sort. Slot 0 is the daily-quest button's Y,
        // slot 1 the festival button's and slot 2 the goal button's.
        btn_posy = new float[] { tr_daily.localPosition.y, btn_Festival.transform.localPosition.y, btn_goal.localPosition.y };
        SortBtn();

        // The package timer starts only once PlayerLevel reaches Special.Unlock. Below that level
        // no package boxes appear until SetPackageEnable(true) is called elsewhere.
        if (GameDataManager.GameData.PlayerLevel >= XmlConfigManager.Init._XmlConfig.Special.Unlock)
        {
            SetPackageEnable(true);
        }

        // A nonzero GetOffCoin schedules the welcome popup for two seconds later.
        if (VB.Init.GetOffCoin != 0)
        {
            StartCoroutine(ShowWelcome());
        }

        // GuideIndex 0 spawns the guide prefab on the HUD. ShowWelldone increments GuideIndex.
        if (GameDataManager.GameData.GuideIndex == 0)
        {
            GameObject go_Guide = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/go_guide"));
            go_Guide.transform.SetParent(cvs_BaseMain, false);
        }

        if (GameDataManager.GameData.NewSkillShow)
        {
            SkillShowNew(false);
        }

        SpecialManager.GetInstance().LoadConfig();
        ReportScript.Init.Working();
        ProductLevelUpEffect();
        VB.Init.CheckAchieveFinish();
    }
    /// <summary>
    /// Lets CheckGift pay the run gift only once until BaseClick(5) sets it again.
    /// </summary>
    private bool isCheckGift = true;
    /// <summary>
    /// Tracks the HideUI/ShowUI state, so a second HideUI does not overwrite the saved states with
    /// the already-hidden ones.
    /// </summary>
    private bool uiVisable = true;

    /// <summary>
    /// 如果第一次开启计时器也Open
    /// </summary>
    protected void SetPackageEnable(bool enable)
    {
        // The countdown is only reset on the change from disabled to enabled. Calling this with
        // true again keeps the running countdown. Time1 is in milliseconds, so 30000 gives a first
        // box after 30 seconds.
        if (!packageEnable && enable)
        {
            packageTime = XmlConfigManager.Init._XmlConfig.Special.Time1 / 1000f;
        }
        packageEnable = enable;
    }

    /// <summary>
    /// 开启特殊包裹
    /// </summary>
    public IEnumerator OpenSpecialPackage(SpecialPackage sp)
    {
        // Each item waits its own Delayed milliseconds after the previous item has run, so the
        // delays add up. For example, delays of 500 and 1000 fire the second item 1.5 seconds
        // after the start.
        for (int i = 0; i < sp.Item.Count; i++)
        {
            yield return new WaitForSeconds(sp.Item[i].Delayed / 1000f);
            switch (sp.Item[i].Type)
            {
                case PackageType.CoinRain:
                    // The InitCoin component must be on this same GameObject.
                    transform.GetComponent<InitCoin>().CoinRain(sp.Item[i].Amount);
                    break;
                case PackageType.Favo:
                    {
                        float time = 0;
                        // Spawns Amount random favo items staggered by 0.15 seconds. An Amount of
                        // 3 starts them at 0, 0.15 and 0.30 seconds.
                        for (int k = 0; k < sp.Item[i].Amount; k++)
                        {
                            ItemProperty prop = SpecialManager.GetInstance().RamdomFavo();
                            StartCoroutine(transform.GetComponent<InitCoin>().AddFavoNoBoy(prop, time));
                            time += 0.15f;
                        }
                        break;
                    }
                case PackageType.Shake:
                    ShakePlatform();
                    break;
                case PackageType.Wall:
                    // Wall, Push and Spider each add one to the stored count, then send OnClick
                    // with 1, 2 or 3 to this GameObject. With the default SendMessage options,
                    // Unity logs an error if no component here has OnClick.
                    GameDataManager.GameData.PlayerWall += 1;
                    SendMessage("OnClick", 1);
                    break;
                case PackageType.Push:
                    GameDataManager.GameData.PlayerPush += 1;
                    SendMessage("OnClick", 2);
                    break;
                case PackageType.Spider:
                    GameDataManager.GameData.PlayerSpider += 1;
                    SendMessage("OnClick", 3);
                    break;
                case PackageType.SlotMax:
                    // Sets SlotCount straight to 10, the same upper bound that CollectSlotCount
                    // clamps to.
                    GameDataManager.GameData.SlotCount = 10;
                    VB.Init.IsShowGoalEffect = true;
                    VB.Init.CheckGoal(GoalTargetType.ActiveSlot);
                    VB.Init.IsQuestCompleted(TaskType.Slot, 10);
                    if (NewModelSlot.Instance != null)
                        NewModelSlot.Instance.ShowLight();
                    break;
            }
        }
    }

    private void AddPackageBox()
    {
        Instantiate(PackageBox);
    }
    // Update is called once per frame
    public virtual void Update()
    {
        // Update is virtual. An override that does not call base.Update drops all of the polling
        // below.
        VB.Init.AchieveAddFactor(5, Time.unscaledDeltaTime);
        // An AchieveIndex of -1 means no achievement is pending. AchieveShow reads the index, so
        // it must run before the reset to -1, which makes each index show once.
        if (VB.Init.AchieveIndex != -1)
        {
            AchieveShow();
            ProductAchieveScript(VB.Init.AchieveIndex);
            VB.Init.AchieveIndex = -1;
        }
        CheckFestival();

        CollectGoal();
        CheckGift();

        // The toast is claimed automatically after 10 seconds on screen. BaseClick(1) hides the
        // mask and zeroes dalay, so this fires once per showing.
        if (dq_mask.gameObject.activeSelf)
        {
            dalay += Time.deltaTime;
            if (dalay >= 10)
            {
                BaseClick(1);
            }
        }

        if (packageEnable)
        {
            // When the countdown runs out, a box is spawned and the countdown restarts with Time2.
            // For example, Time1 = 60000 and Time2 = 120000 give boxes at 60, 180 and 300 seconds.
            packageTime -= Time.deltaTime;
            if (packageTime <= 0)
            {
                AddPackageBox();
                packageTime = XmlConfigManager.Init._XmlConfig.Special.Time2 / 1000f;
            }
        }

        // Idle timer in seconds, compared directly with NoMouseMoveTimeRequestFullAd. A left mouse
        // press resets it after the check, so the press only affects the next frames.
        unmoveTime += Time.deltaTime;
        if (unmoveTime > XmlConfigManager.Init._XmlConfig.Common.NoMouseMoveTimeRequestFullAd)
        {
            ADController.Init.RefreshFullAd(1);
            unmoveTime = 0;
        }

        if (Input.GetMouseButtonDown(0))
            unmoveTime = 0;
    }

    /// <summary>
    /// 获取特效
    /// </summary>
    public void Collect(int count, Vector3 transformPos, TaskRewardType type)
    {
        // Coin and Diamond go through CollectCoin, with the same value as both the added and the
        // shown count. Every other type goes through CollectItem.
        if (type == TaskRewardType.Coin || type == TaskRewardType.Diamond)
        {
            CollectCoin(count, count, transformPos, type);
        }
        else
        {
            CollectItem(count, transformPos, type);
        }
    }

    public void CollectCoin(int addCount, int showCount, Vector3 transformPos, TaskRewardType type)
    {
        StartCoroutine(CollectCoinEffect(addCount, showCount, transformPos, type));
    }

    public void CollectItem(int count, Vector3 transformPos, TaskRewardType type)
    {
        StartCoroutine(CollectItemEffect(count, transformPos, type));
    }


    public void CheckOffer()
    {

    }

    public void CheckGoal()
    {
        // btn_goal and am_goal are found on first use, so this only needs cvs_BaseMain to be set.
        if (btn_goal == null)
            btn_goal = cvs_BaseMain.Find("btn_goal");
        if (am_goal == null)
            am_goal = btn_goal.GetComponent<Animator>();
        VB.Init.IsShowGoalEffect = true;
        GoalItem goalItem = null;
        int getCount = 0, currentIndex = -1;
        bool showdis = false;
        // When the call returns false, goalItem, getCount and currentIndex are used for the
        // button. When it returns true, the button is hidden and CurrentGoalIndex becomes -1.
        bool isEnd = VB.Init.CheckGoal(ref currentIndex, ref getCount, ref showdis, ref goalItem);
        if (isEnd == false)
        {
            btn_goal.gameObject.SetActive(true);
            // With showdis set, the animator is sent back to normal if needed and the panel opens
            // after 0.5 seconds. Otherwise coroutine path 2 first leaves the completed state, then
            // opens the panel two seconds later.
            if (showdis)
            {
                if (!GameHelper.Init.IsAnimatorClip(am_goal_state[0], am_goal))
                {
                    am_goal.SetTrigger("IsNor");
                }
                StartCoroutine(ProductBtnGoalEffect(1));
            }
            else
            {
                StartCoroutine(ProductBtnGoalEffect(2));
            }
            if (lb_goal == null)
                lb_goal = btn_goal.Find("lb_goal").GetComponent<LanguageText>();
            if (lb_goalcount == null)
                lb_goalcount = btn_goal.Find("lb_count").GetComponent<Text>();
            lb_goal.SetText("UI", goalItem.Name, string.Empty, goalItem.Target);
            // Progress text such as 3/10, built from getCount and the goal's Target.
            lb_goalcount.text = string.Format("{0}/{1}", getCount, goalItem.Target);
            GameDataManager.GameData.CurrentGoalIndex = currentIndex;
        }
        else
        {
            btn_goal.gameObject.SetActive(false);
            GameDataManager.GameData.CurrentGoalIndex = -1;
        }
        // The goal button may have been shown or hidden just above, so the stack is re-sorted.
        SortBtn();
    }

    public void LevelUp()
    {
    }

    public void CollectGoal()
    {
        // Runs only while IsShowGoalEffect is set and the goal label exists; the label is only
        // created by CheckGoal's not-finished branch. The flag is cleared at the end, so each
        // raise of the flag is handled once.
        if (VB.Init.IsShowGoalEffect && lb_goalcount != null)
        {
            bool next = false;
            // PlayerGoal[i] is paired with config GoalItem[i], so the config must have at least as
            // many entries as PlayerGoal.
            for (int i = 0; i < GameDataManager.GameData.PlayerGoal.Length; i++)
            {
                // The label shows the first goal not yet reached. next keeps later unreached goals
                // from overwriting it.
                if (!next && !GameDataManager.GameData.PlayerGoal[i].IsGet)
                {
                    lb_goalcount.text = string.Format("{0}/{1}", GameDataManager.GameData.PlayerGoal[i].GetCount, XmlConfigManager.Init._XmlConfig.Goal.GoalItem[i].Target);
                    next = true;
                }

                // A goal that is reached but not yet bonused is paid once. Setting IsBonus
                // afterwards stops it being paid again on the next flag raise.
                if (GameDataManager.GameData.PlayerGoal[i].IsGet && !GameDataManager.GameData.PlayerGoal[i].IsBonus)
                {
                    GoalItem goalitem = XmlConfigManager.Init._XmlConfig.Goal.GoalItem[i];
                    if (!GameHelper.Init.IsAnimatorClip(am_goal_state[3], am_goal))
                    {
                        am_goal.SetTrigger("IsCom");
                    }
                    int index = 0;
                    // index counts up exactly as j does, so the effects are staggered by 0.5
                    // seconds each. Three rewards appear at 1, 1.5 and 2 seconds. A reward type
                    // not listed in the switch still gets an effect, but no asset change.
                    for (int j = 0; j < goalitem.RewardType.Length; j++)
                    {
                        switch (goalitem.RewardType[j])
                        {
                            case LevelRewardType.Coin:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Coin);
                                break;
                            case LevelRewardType.Diamond:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Diamond);
                                break;
                            case LevelRewardType.Xp:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Exp);
                                break;
                            case LevelRewardType.Wall:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Wall);
                                break;
                            case LevelRewardType.Push:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Push);
                                break;
                            case LevelRewardType.Spider:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Spider);
                                break;
                            case LevelRewardType.SlotLarger:
                                VB.Init.PlayerAssetChange("Goal", goalitem.Reward[j], AssetType.Slot);
                                break;
                        }

                        StartCoroutine(ProductGoalEffect(goalitem, index, j));
                        index++;
                    }
                    GameDataManager.GameData.PlayerGoal[i].IsBonus = true;
                }
            }
            VB.Init.IsShowGoalEffect = false;
        }
    }

    public void BaseClick(int index)
    {
        // The click sound always plays. Every case then depends on CheckGoal having found am_goal,
        // including the daily-quest cases.
        AudioManager.Init.PlayBtnClick();
        if (am_goal == null) return;
        switch (index)
        {
            // Toggles the goal panel. Normal goes to shown and shown goes to hidden. Completed
            // returns to normal only once IsLastFrame reports the last frame of that clip.
            case 0:
                if (GameHelper.Init.IsAnimatorClip(am_goal_state[0], am_goal))
                {
                    am_goal.SetTrigger("IsShow");
                }
                else if (GameHelper.Init.IsAnimatorClip(am_goal_state[1], am_goal))
                {
                    am_goal.SetTrigger("IsHide");
                }
                else if (GameHelper.Init.IsAnimatorClip(am_goal_state[3], am_goal))
                {
                    if (GameHelper.Init.IsLastFrame(am_goal_state[3], am_goal, 1))
                    {
                        am_goal.SetTrigger("IsNor");
                    }
                }
                break;
            // Pays every reward that is completed but not yet given. IsGiven is set first, so a
            // repeated call cannot pay the same reward twice.
            case 1://领取任务奖励
                dalay = 0;
                dq_mask.gameObject.SetActive(false);
                DailyQuest dq = GameDataManager.GameData.DailyQuestPro;
                for (int i = 0; dq != null && i < dq.DailyReward.Count; i++)
                {
                    if (dq.DailyReward[i].IsCompeted && !dq.DailyReward[i].IsGiven)
                    {
                        dq.DailyReward[i].IsGiven = true;
                        Item item = null;
                        switch (dq.DailyReward[i].RewardType)
                        {
                            case TaskRewardType.WallCoin:
                                item = XmlConfigManager.Init.GetItem<Item>("Coin_Wall");
                                break;
                            case TaskRewardType.SpiderCoin:
                                item = XmlConfigManager.Init.GetItem<Item>("Coin_Spider");
                                break;
                            case TaskRewardType.PlateCoin:
                                item = XmlConfigManager.Init.GetItem<Item>("Coin_Push");
                                break;
                            case TaskRewardType.SlotLarger:
                                item = XmlConfigManager.Init.GetItem<Item>("Coin_Slots");
                                break;
                        }
                        // Coin and diamond rewards are credited at once, and a GoalEffect is
                        // spawned 70 units right of the daily-quest button. Other types are sent
                        // as individual coin messages below.
                        if (dq.DailyReward[i].RewardType == TaskRewardType.Coin || dq.DailyReward[i].RewardType == TaskRewardType.Diamond)
                        {
                            switch (dq.DailyReward[i].RewardType)
                            {
                                case TaskRewardType.Coin:
                                    VB.Init.PlayerAssetChange("Task", dq.DailyReward[i].Reward, AssetType.Coin);
                                    break;
                                case TaskRewardType.Diamond:
                                    VB.Init.PlayerAssetChange("Task", dq.DailyReward[i].Reward, AssetType.Diamond);
                                    break;
                            }
                            GoalEffectBase effect = Instantiate<GoalEffectBase>(GoalEffect);
                            effect.transform.SetParent(go_CoinEffect);
                            effect.transform.localPosition = dq_mask.parent.localPosition + new Vector3(70, 0, 0);
                            effect.transform.localScale = Vector3.one;
                            effect.RewardType = dq.DailyReward[i].RewardType == TaskRewardType.Coin ? LevelRewardType.Coin : LevelRewardType.Diamond;
                            effect.Count = dq.DailyReward[i].Reward;
                            effect.Key = "Task";
                        }
                        else
                        {
                            // One AddRewardCoins message per unit of Reward. The receiver must be
                            // on this GameObject.
                            for (int j = dq.DailyReward[i].Reward, k = 0; k < j; k++)
                            {
                                this.SendMessage("AddRewardCoins", new ItemProperty()
                                {
                                    Name = item.Name,
                                    Effect = item.effect,
                                    exp = item.exp,
                                    Group = ItemGroup.Coin,
                                    value = item.value
                                });
                            }
                        }
                    }
                }
                // The daily-quest button is hidden when there is no quest, the quest is completed
                // or TimeManager is not synced. Otherwise it stays visible without the toast.
                if (dq == null || dq.IsCompeted || !TimeManager.Init.Sync)
                {
                    dq_mask.parent.gameObject.SetActive(false);
                    this.SortBtn();
                }
                break;
            // Shows the toast for the first completed but unclaimed reward only; the inner break
            // stops the search there. The SlotLarger icon is forced to 60x60, and the other icons
            // use native size.
            case 2:
                dalay = 0;
                dq_mask.parent.gameObject.SetActive(true);
                dq_mask.gameObject.SetActive(true);
                this.SortBtn();
                DailyQuest dqs = GameDataManager.GameData.DailyQuestPro;
                for (int i = 0; i < dqs.DailyReward.Count; i++)
                {
                    if (dqs.DailyReward[i].IsCompeted && !dqs.DailyReward[i].IsGiven)
                    {
                        switch (dqs.DailyReward[i].RewardType)
                        {
                            case TaskRewardType.WallCoin:
                                im_dqitem.sprite = sp_dq_wallcoin;
                                break;
                            case TaskRewardType.Coin:
                                im_dqitem.sprite = sp_dq_coin;
                                break;
                            case TaskRewardType.SpiderCoin:
                                im_dqitem.sprite = sp_dq_spidercoin;
                                break;
                            case TaskRewardType.PlateCoin:
                                im_dqitem.sprite = sp_dq_platecoin;
                                break;
                            case TaskRewardType.Diamond:
                                im_dqitem.sprite = sp_dq_gem;
                                break;
                            case TaskRewardType.SlotLarger:
                                im_dqitem.sprite = sp_dq_slotlarger;
                                break;
                        }
                        if (dqs.DailyReward[i].RewardType == TaskRewardType.SlotLarger)
                        {
                            im_dqitem.rectTransform.sizeDelta = new Vector2(60, 60);
                        }
                        else
                        {
                            im_dqitem.SetNativeSize();
                        }
                        lb_dqcount.text = dqs.DailyReward[i].Reward.ToString();
                        break;
                    }
                }
                break;
            // Case 3 shows the daily-quest button without the toast. Case 4 hides both, and each
            // case re-sorts the stack.
            case 3:
                dq_mask.parent.gameObject.SetActive(true);
                dq_mask.gameObject.SetActive(false);
                this.SortBtn();
                break;
            case 4:
                dq_mask.parent.gameObject.SetActive(false);
                dq_mask.gameObject.SetActive(false);
                this.SortBtn();
                break;
            // Opens the full native-ad panel on the HUD and sets isCheckGift again, so the next
            // CheckGift call can pay a pending run gift.
            case 5:
                GameObject native = GameObject.Instantiate(Resources.Load("Prefabs/UI/Fb_NativeFull")) as GameObject;
                NativeAdScript nad = native.GetComponent<NativeAdScript>();
                nad.transform.SetParent(cvs_BaseMain, false);
                isCheckGift = true;
                break;
        }
    }

    public void CheckGift()
    {
        // A positive PlayerRunGift is credited once as Collect and then zeroed. isCheckGift then
        // blocks further payouts until BaseClick(5) sets it again.
        if (GameDataManager.GameData.PlayerRunGift > 0 && isCheckGift)
        {
            GameDataManager.Init.CoinChange(GameDataManager.GameData.PlayerRunGift, "Collect");
            GameDataManager.GameData.PlayerRunGift = 0;
            isCheckGift = false;
        }
    }
    /// <summary>
    /// Waits 1.2 seconds and plays IsMiss if the gift has an Animator. It then sends the gift along
    /// a one-second Catmull-Rom path to the go_Coin sibling of its parent and credits PlayerRunGift
    /// 1.1 seconds later.
    /// </summary>
    IEnumerator GiftEffect(GameObject gift)
    {
        yield return new WaitForSeconds(1.2f);
        Animator am = gift.GetComponent<Animator>();
        if (am != null)
        {
            am.SetTrigger("IsMiss");
        }
        Transform go_Coin = gift.transform.parent.parent.Find("go_Coin");
        // The middle point lies one fifth of the way from go_Coin toward the gift in x, and 80
        // units above go_Coin. A gift at x=500 with go_Coin at x=0 bends through x=100.
        Vector3[] path = new Vector3[] {
            gift.transform.localPosition,
            new Vector3((gift.transform.localPosition.x - go_Coin.localPosition.x)/5 + go_Coin.localPosition.x, go_Coin.localPosition.y + 80, 0),
            go_Coin.localPosition
        };
        gift.transform.DOLocalPath(path, 1, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutQuart);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/coin_into_pot"));
        yield return new WaitForSeconds(1.1f);
        int count = GameDataManager.GameData.PlayerRunGift;
        GameDataManager.Init.CoinChange(count, "Collect");
        GameDataManager.GameData.PlayerRunGift = 0;
    }

    /// <summary>
    /// The trail flies to a fixed world point in one second. Only on arrival does SlotCount rise by
    /// one, clamped to 0..10, so extra trails at 10 leave it at 10.
    /// </summary>
    public void CollectSlotCount(int count, GameObject trailPrefab)
    {
        GameObject trail = Instantiate(trailPrefab);
        trail.transform.DOMove(new Vector3(1.5f, 15.7f, 52.9f), 1f).OnComplete(() =>
        {
            GameDataManager.GameData.SlotCount += 1;
            GameDataManager.GameData.SlotCount = Mathf.Clamp(GameDataManager.GameData.SlotCount, 0, 10);
            if (NewModelSlot.Instance != null)
                NewModelSlot.Instance.ShowLight();
            Destroy(trail);
        });
    }

    /// <summary>
    /// Each effect appears 1 + 0.5×index seconds in, 70 units below the goal button. After the last
    /// reward, the coroutine waits another 2 + 0.5×index seconds and calls CheckGoal to move on.
    /// With three rewards, the last appears at 2 seconds and CheckGoal runs at 5 seconds.
    /// </summary>
    public IEnumerator ProductGoalEffect(GoalItem goalitem, int index, int counter)
    {
        yield return new WaitForSeconds(1 + index * 0.5f);
        GoalEffectBase effect = Instantiate<GoalEffectBase>(GoalEffect);
        effect.transform.SetParent(go_CoinEffect);
        effect.transform.localPosition = btn_goal.localPosition - new Vector3(0, 70, 0);
        effect.transform.localScale = Vector3.one;
        effect.RewardType = goalitem.RewardType[counter];
        effect.Count = goalitem.Reward[counter];
        effect.Key = "Goal";
        if (counter == goalitem.RewardType.Length - 1)
        {
            yield return new WaitForSeconds(2 + index * 0.5f);
            CheckGoal();
        }
    }

    /// <summary>
    /// Path 1 opens the panel after 0.5 seconds unless it is already shown. Path 2 waits 1.5
    /// seconds, leaves the completed state for normal, and opens the panel at 2 seconds.
    /// </summary>
    public IEnumerator ProductBtnGoalEffect(int index)
    {
        yield return new WaitForSeconds(0.5f);
        switch (index)
        {
            case 1:
                if (!GameHelper.Init.IsAnimatorClip(am_goal_state[1], am_goal))
                {
                    am_goal.SetTrigger("IsShow");
                }
                break;

            case 2:
                yield return new WaitForSeconds(1);
                if (GameHelper.Init.IsAnimatorClip(am_goal_state[3], am_goal))
                {
                    am_goal.SetTrigger("IsNor");
                }
                yield return new WaitForSeconds(0.5f);
                if (!GameHelper.Init.IsAnimatorClip(am_goal_state[1], am_goal))
                {
                    am_goal.SetTrigger("IsShow");
                }
                break;
        }
    }

    bool packageEnable = false;
    float packageTime = 0;
    float unmoveTime = 0;
    private Transform go_gift;
    /// <summary>
    /// The daily-quest button always takes slot 0. The festival button takes the next slot after it
    /// if the daily-quest button is active, otherwise slot 0. The goal button takes the slot after
    /// the festival button. With the daily-quest button hidden and the festival button shown, the
    /// festival button goes to slot 0 and the goal button to slot 1. SetUpdate(true) makes these
    /// tweens ignore Time.timeScale.
    /// </summary>
    public void SortBtn()
    {
        if (btn_posy == null)
        {
            return;
        }
        tr_daily.DOLocalMoveY(btn_posy[0], 0.3f).SetUpdate(true);
        if (tr_daily.gameObject.activeSelf)
        {
            btn_Festival.transform.DOLocalMoveY(btn_posy[1], 0.3f).SetUpdate(true);
            if (btn_Festival.activeSelf)
            {
                btn_goal.DOLocalMoveY(btn_posy[2], 0.3f).SetUpdate(true);
            }
            else
            {
                btn_goal.DOLocalMoveY(btn_posy[1], 0.3f).SetUpdate(true);
            }
        }
        else
        {
            btn_Festival.transform.DOLocalMoveY(btn_posy[0], 0.3f).SetUpdate(true);
            if (btn_Festival.activeSelf)
            {
                btn_goal.DOLocalMoveY(btn_posy[1], 0.3f).SetUpdate(true);
            }
            else
            {
                btn_goal.DOLocalMoveY(btn_posy[0], 0.3f).SetUpdate(true);
            }
        }
    }

    public void CheckFestival()
    {
        // Once the festival ends, coins from the current machine's list whose names contain
        // FestName are removed and destroyed. The button is then hidden and lb_Festival cleared,
        // so this runs once before the stack is re-sorted. Until then, the counter shows
        // Festival.ItemCount every frame.
        if (FestivalConfigManager.Init.IsGetAsset)
        {
            if (lb_Festival != null)
            {
                if (FestivalConfigManager.Init.IsEndFest)
                {
                    if (!string.IsNullOrEmpty(FestivalConfigManager.Init.FestName))
                    {
                        List<GameObject> coins = null;
                        switch (VB.Init.CurrentMachine)
                        {
                            case MachineType.House:
                                coins = VB.Init.HouseCoinList;
                                break;
                            case MachineType.Courtyard:
                                coins = VB.Init.CourtyardCoinList;
                                break;
                            case MachineType.Garden:
                                coins = VB.Init.GardenCoinList;
                                break;
                        }

                        // Iterates backwards so List.Remove does not shift the entries still to be
                        // visited. Null entries are left in the list.
                        for (int i = coins.Count - 1; i >= 0; i--)
                        {
                            GameObject coin = coins[i];
                            if (coin == null)
                            {
                                continue;
                            }
                            if (coin.name.Contains(FestivalConfigManager.Init.FestName))
                            {
                                coins.Remove(coin);
                                Destroy(coin);
                            }
                        }
                    }
                    btn_Festival.SetActive(false);
                    lb_Festival = null;
                    this.SortBtn();
                }
                else
                {
                    lb_Festival.text = GameDataManager.GameData.Festival.ItemCount.ToString();
                }
            }
        }
    }
    /// <summary>
    /// screenPos is applied as a world position under go_CoinEffect. The effect drops to a random
    /// local y in [-300, -150), since the int Random.Range excludes its maximum. It then hops three
    /// times over one second, flies to the festival button while shrinking to 0.6, and fades its
    /// icon before being destroyed, about 2.5 seconds in all.
    /// </summary>
    public void ProductFestivalEffect(Vector3 screenPos)
    {
        GameObject effect = Instantiate<GameObject>(FestivalConfigManager.Init.Effect);
        Image shine = effect.transform.Find("shine").GetComponent<Image>();
        Image icon = effect.transform.Find("item").GetComponent<Image>();
        effect.transform.SetParent(go_CoinEffect);
        effect.transform.position = screenPos;
        effect.transform.localScale = Vector3.one;
        shine.gameObject.SetActive(false);
        icon.sprite = GameHelper.Init.CreateSprite(FestivalConfigManager.Init.Assets["collect_effect"]);
        shine.SetNativeSize();
        icon.SetNativeSize();
        effect.transform.DOLocalMove(new Vector3(effect.transform.localPosition.x, UnityEngine.Random.Range(-300, -150), 0), 0.5f).OnComplete(() =>
        {
            effect.transform.DOLocalJump(effect.transform.localPosition, 10, 3, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                effect.transform.DOLocalMove(btn_Festival.transform.localPosition, 0.5f);
                effect.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.5f).OnComplete(() =>
                {
                    icon.DOFade(0, 0.5f).OnComplete(() =>
                    {
                        Destroy(effect);
                    });
                });
            });
        });
    }

    /// <summary>
    /// The trophy sprite is loaded from Textures/AchieveScene/On/ plus the index. It is shown
    /// centred under go_CoinEffect for 2.5 seconds, then CheckAchieveCount runs and the effect is
    /// destroyed.
    /// </summary>
    public IEnumerator ProdectAchieveEffect(int index)
    {
        GameObject go_achieveeffect = Instantiate<GameObject>(AchieveEffect);
        go_achieveeffect.transform.SetParent(go_CoinEffect);
        go_achieveeffect.transform.localPosition = Vector3.zero;
        go_achieveeffect.transform.localScale = Vector3.one;
        Image go_achieve = go_achieveeffect.transform.Find("go_Achieve").GetComponent<Image>();
        go_achieve.sprite = Resources.Load<Sprite>("Textures/AchieveScene/On/" + index);
        go_achieve.SetNativeSize();
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/trophy_appear"));
        yield return new WaitForSeconds(2.5f);
        CheckAchieveCount();
        Destroy(go_achieveeffect);
    }

    public void ProductAchieveScript(int index)
    {

    }

    public void ShowUnlockGarden()
    {
    }

    /// <summary>
    /// Waits two seconds, then opens the unlock popup for the Garden machine on the HUD.
    /// UnlockCourtyard below does the same for Courtyard.
    /// </summary>
    private IEnumerator UnlockGarden()
    {
        yield return new WaitForSeconds(2);
        UnlockScript go_UnlockPupop = Instantiate<UnlockScript>(UnlockPopup);
        go_UnlockPupop.machineType = MachineType.Garden;
        go_UnlockPupop.transform.SetParent(cvs_BaseMain, false);
    }

    public void ShowUnlockCourtyard()
    {
    }

    private IEnumerator UnlockCourtyard()
    {
        yield return new WaitForSeconds(2);
        UnlockScript go_UnlockPupop = Instantiate<UnlockScript>(UnlockPopup);
        go_UnlockPupop.machineType = MachineType.Courtyard;
        go_UnlockPupop.transform.SetParent(cvs_BaseMain, false);
    }

    public void ShowReview(ReviewType type)
    {
        StartCoroutine(Review(type));
    }

    /// <summary>
    /// Waits two seconds, then opens the rating popup with the given ReviewType.
    /// </summary>
    private IEnumerator Review(ReviewType type)
    {
        yield return new WaitForSeconds(2);
        RateScript rateScript = Instantiate<RateScript>(RateScript);
        rateScript.ReviewType = type;
        rateScript.transform.SetParent(cvs_BaseMain, false);
    }

    private IEnumerator ShowWelcome()
    {
        yield return new WaitForSeconds(2);
        GameObject welcome = Instantiate<GameObject>(Welcome);
        welcome.transform.SetParent(cvs_BaseMain, false);
    }

    /// <summary>
    /// Advances GuideIndex by one, then calls the GuideSlotCube hook, which derived scenes can
    /// override.
    /// </summary>
    public void ShowWelldone()
    {
        GameObject go_Welldone = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/go_WellDone"));
        go_Welldone.transform.SetParent(cvs_BaseMain, false);
        GameDataManager.GameData.GuideIndex++;
        GuideSlotCube();
    }

    public virtual void GuideSlotCube()
    {

    }
    
    /// <summary>
    /// activeSelf of each HUD child saved by HideUI. It stays null until the first hide, and ShowUI
    /// does nothing while it is null.
    /// </summary>
    private Dictionary<string, bool> UIState = null;

    public void HideUI()
    {
        // States are saved only while the HUD is visible, so nested HideUI calls keep the states
        // from before the first hide.
        if (uiVisable)
        {
            UIState = new Dictionary<string, bool>();

            for (int i = 0; i < UI.Count; i++)
            {
                Transform ui = cvs_BaseMain.transform.Find(UI[i]);
                if (ui != null)
                {
                    GameObject go = ui.gameObject;
                    UIState.Add(UI[i], go.activeSelf);
                    go.SetActive(false);
                }
            }
        }
        uiVisable = false;
    }

    public void ShowUI()
    {
        // The root is looked up again by path rather than through cvs_BaseMain. Only the names
        // found at hide time are in UIState, so each one is expected to still exist.
        GameObject uiRoot = GameObject.Find("cvs_Main/cvs_UI");
        if (!uiVisable)
        {
            if (UIState != null)
            {
                foreach (var state in UIState)
                {
                    GameObject ui = uiRoot.transform.Find(state.Key).gameObject;
                    ui.SetActive(UIState[state.Key]);
                }
                // Restoring may show or hide the daily-quest, festival or goal buttons, so the
                // stack is re-sorted.
                SortBtn();
            }
        }
        uiVisable = true;
    }


    public void CollectSuit(bool newSuit, int set, int star)
    {
    }

    void CheckAchieveCount()
    {
    }

    public void SkillShowNew(bool showTip)
    {
        // The badge mirrors NewSkillShow whether or not the tip is shown.
        im_Achieve_Count.gameObject.SetActive(GameDataManager.GameData.NewSkillShow);
        if (showTip)
        {
            // The tip scales in over 0.8 seconds. After an 8-second delay it scales out over 0.2
            // seconds and is deactivated, all in unscaled time.
            im_Achieve_Tip.gameObject.SetActive(true);
            im_Achieve_Tip.localScale = Vector3.zero;
            im_Achieve_Tip.DOScale(1f, 0.8f).SetUpdate(true);
            im_Achieve_Tip.DOScale(0, 0.2f).SetDelay(8f).SetUpdate(true).OnComplete(() =>
            {
                im_Achieve_Tip.gameObject.SetActive(false);
            });
        }
    }

    public void AchieveShow()
    {
        // Reads AchieveIndex, which is why Update calls this before resetting it to -1.
        // AchieveRewardShow stays true until the panel calls AchieveShowCallback.
        VB.Init.AchieveRewardShow = true;
        GameObject go_achieve = GameObject.Instantiate(Resources.Load("Prefabs/UI/AchieveAlterPanel")) as GameObject;
        go_achieve.transform.SetParent(this.cvs_BaseMain, false);
        AchieveAlterPanel aap = go_achieve.GetComponent<AchieveAlterPanel>();
        aap.Init(VB.Init.AchieveIndex, AchieveShowCallback);
    }

    public void AchieveShowCallback()
    {
        // Clears the AchieveRewardShow flag set in AchieveShow, then calls CheckAchieveFinish
        // again as Start does.
        VB.Init.AchieveRewardShow = false;
        VB.Init.CheckAchieveFinish();
    }
}
