/*
 * Drives the coin-pusher play scene as a PlayScene subclass. Start caches the HUD objects under
 * cvs_Main and restores each prop's on-field state for the current machine from
 * GameDataManager.GameData. Update then runs once per frame: it advances the wall, spider, slot
 * and long-push timers and bars, pays out queued egg and task rewards, refreshes the coin stars,
 * prop counts, tooltips, experience and daily-quest bar, and finally calls base.Update. The
 * collection coroutines fly an icon toward its HUD counter and change the balance only once the
 * flight ends. OnClick maps integer button indexes to dropping a coin, using props, opening panels
 * or loading additive scenes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Language;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Members used here but not declared in this class (Quit, EggsItem, go_CoinEffect, CoinEffect,
/// GemEffect, ExpEffect, FavoEffect, LetterEffect, GoalEffect, SpecialEffectControl, LevelUpReward,
/// tr_ad, DailyQuest, PropLayer, the Broken layers, SkillShowNew, LevelUp, CheckGoal,
/// SetPackageEnable) come from PlayScene or its bases.
/// </summary>
public class GardenScene : PlayScene
{
    /// <summary>
    /// Prefab placed under cvs_Main when a Coin_Spin item finishes its pickup animation in
    /// ProductEggEffect.
    /// </summary>
    public GameObject go_spin;
    /// <summary>
    /// Its Init is called when an Egg item finishes its pickup animation in ProductEggEffect.
    /// </summary>
    public GoldEggs goldEggs;
    /// <summary>
    /// Shown only when DebugTest.Instance.ShowCollectRate is set, and rewritten every frame in
    /// Update with the coin collection statistics.
    /// </summary>
    public Text DescText;

    /// <summary>
    /// These four values clamp the drop point in OnClick case 0. x is limited to [-offset_x,
    /// offset_x], z to [offset_min_z, offset_max_z], and y is always replaced by offset_y. For
    /// example, a hit at (25, 3, 50) becomes (18, 50, 41).
    /// </summary>
    public int offset_max_z = 41;
    public int offset_min_z = 28;
    public int offset_x = 18;
    public int offset_y = 50;

    #region 变量
    /// <summary>
    /// Exactly one of these flags is set while the wall animates. RiseWall sets isRiseWall and
    /// clears isDownWall, and DownWall does the reverse. Update raises Walls while isRiseWall is
    /// set, and lowers them while isDownWall is set until they reach y -40, where it hides them and
    /// clears the flag.
    /// </summary>
    bool isRiseWall;
    bool isDownWall;

    /// <summary>
    /// Update resets this to 0 and recomputes it whenever daily-quest progress changes. It is the
    /// part of the bar already filled by the completed stages: 0, 1/3 or 2/3.
    /// </summary>
    float delta = 0.3333f;//DailyQuest进度部分
    /// <summary>
    /// Target of the stage before the first uncompleted one. Update subtracts it so the current
    /// stage's progress is measured over that stage's own span.
    /// </summary>
    int last;
    /// <summary>
    /// Update reloads this from GameDataManager.GameData.DailyQuestPro every frame while the
    /// daily-quest button is active.
    /// </summary>
    DailyQuest dq;

    #region 节目组
    /// <summary>
    /// The "muqiang" child of M_changjing. It rests at y 0 when fully raised and at y -40 when
    /// lowered, and it is inactive whenever no rise or lowering is in progress.
    /// </summary>
    GameObject Walls;
    #endregion

    #region 道具
    /// <summary>
    /// Parent for popups and the root of the HUD lookups. While it is inactive and egg rewards are
    /// waiting, Update returns early, so those rewards and everything after them in Update wait for
    /// it.
    /// </summary>
    GameObject cvs_Main;
    GameObject go_Wall;
    /// <summary>
    /// Each prop slot has a progress image (im_Pgs) showing remaining time, and a count label whose
    /// parent badge Update hides when the matching count reaches zero.
    /// </summary>
    Image im_Wall_Pgs;
    Text lb_Wall_Count;
    GameObject go_Push;
    Image im_Push_Pgs;
    Text lb_Push_Count;
    /// <summary>
    /// Init is called once in Start. It is visible while SpiderUp is set for the current machine,
    /// and while it is visible OnClick ignores indexes 0 and 3.
    /// </summary>
    SpiderBase SpiderModel;
    GameObject go_Spider;
    Image im_Spider_Pgs;
    Text lb_Spider_Count;
    GameObject go_Prop_Slot;
    Image im_Prop_Slot_Pgs;
    Text lb_Prop_Slot_Count;
    Text lb_Level;
    Text lb_Exp;
    GameObject go_Coin;
    GameObject go_Level;
    GameObject go_Coin_Icon;
    /// <summary>
    /// Five star images under go_Level. Update indexes this array from 0 up to Config.MaxCoinInHand
    /// - 1, so the array must hold at least that many entries.
    /// </summary>
    GameObject[] PrimeCoins;
    Image im_Exp_Pgs;
    /// <summary>
    /// Shows the sprite LevelUpReward[(int)LevelReward.Type]. Both Start and ProductLevelUp set it.
    /// </summary>
    Image im_LevelReward;
    /// <summary>
    /// Fraction PlayerLevelExp / NextLevelExp, written to im_Exp_Pgs each frame.
    /// </summary>
    float exp;

    /// <summary>
    /// Local positions for the reward eggs. Update rebuilds this array for one, two or three
    /// non-empty rewards.
    /// </summary>
    Vector3[] EggsPos;
    /// <summary>
    /// Counts taps that find no coins. The third such tap opens the broke panel. After the starter
    /// pack is given it is set to -1, so the next broke panel needs four taps: -1 becomes 0, 1, 2,
    /// 3. Dropping a coin resets it to 0.
    /// </summary>
    int noCoinClickCount = 0;
    #endregion  
    #region ToolTip
    /// <summary>
    /// Seconds the pointer has been held on im_reward and im_level. Both are reset to zero on
    /// release.
    /// </summary>
    float showRewardInfo;
    float showLevelInfo;
    GameObject go_rewardinfo;
    GameObject go_levelinfo;
    /// <summary>
    /// Filled with the next level and the remaining experience each time the level popup opens.
    /// </summary>
    Language.LanguageText lb_levelinfo;
    #endregion

    Button btn_slot;
    Image btn_on;
    Text btn_txt;
    float LightTimer;

    /// <summary>
    /// Countdown in seconds. Each time it passes zero, Update resets it to 3 and tries to place one
    /// queued favo.
    /// </summary>
    float waitForPutInFavo = 3;

    GameObject go_Diamond;
    /// <summary>
    /// Hidden at Start until TimeManager is synced. ProductLevelUpEffect shows it when the player
    /// reaches the daily-quest unlock level.
    /// </summary>
    GameObject btn_DailyQuest;
    GameObject btn_Fav;
    GameObject btn_Skill;
    /// <summary>
    /// Badge on the favourites button. ProductFavoCollectEffect shows it when a new favo arrives,
    /// and Start and OnClick case 7 hide it.
    /// </summary>
    GameObject im_New;
    Text lb_Diamond;
    Image im_DailyQuest_Pgs;
    /// <summary>
    /// Disabled in Start and again by OnClick case 16. Nothing here enables it.
    /// </summary>
    Animator am_scene;
    GameObject M_changjing;

    #region 字母路径
    /// <summary>
    /// Fourteen world positions, one per character of the letter string in ProductLetterEffect. The
    /// letter at index i flies to the screen projection of letterPos[i].
    /// </summary>
    Vector3[] letterPos = new Vector3[] {
        new Vector3(-24.3f, 44.91f, 61.2f),
        new Vector3(-21.3f, 47.33f, 62.72f),
        new Vector3(-17.74f, 50, 63.1f),
        new Vector3(-14.54f, 51.3f, 63.42f),
        new Vector3(-10.9f, 53.1f, 64.27f),
        new Vector3(-6.67f, 53.93f, 64.63f),
        new Vector3(-3.28f, 54.39f, 64.63f),
        new Vector3(0.43f, 54.74f, 64.63f),
        new Vector3(4.65f, 54.1f, 64.93f),
        new Vector3(10.71f, 52.97f, 64.34f),
        new Vector3(14.91f, 55.55f, 63.62f),
        new Vector3(18.66f, 49.55f, 62.88f),
        new Vector3(21.56f, 47.69f, 62.17f),
        new Vector3(24.28f, 45.42f, 61.32f)
    };
    #endregion
    #endregion

    /// <summary>
    /// Lookups must run before the state checks that use them. The per-machine arrays (WallUp,
    /// WallTime, SpiderUp, SpiderStayTime, SlotBoxInfo) are all indexed by
    /// (int)VB.Init.CurrentMachine, so each machine keeps its own prop state.
    /// </summary>
    void Start()
    {
        cvs_Main = GameObject.Find("cvs_Main/cvs_UI");

        #region 节目组
        M_changjing = GameObject.Find("M_changjing");
        // Walls are hidden first and shown again only when the saved state says the wall is up for
        // this machine.
        Walls = M_changjing.transform.Find("muqiang").gameObject;
        Walls.SetActive(false);
        #endregion

        #region 道具部分
        go_Wall = GameObject.Find("go_Wall");
        im_Wall_Pgs = go_Wall.transform.Find("im_Pgs").GetComponent<Image>();
        lb_Wall_Count = go_Wall.transform.Find("im_Count/lb_Count").GetComponent<Text>();

        if (GameDataManager.GameData.WallUp[(int)VB.Init.CurrentMachine])
        {
            isRiseWall = true;
            isDownWall = false;
            Walls.SetActive(true);
            // Placing the wall at its raised position means Update's rise step snaps immediately
            // instead of replaying the rise. The bar is 1 - WallTime / WallOvertime; for example,
            // 10 s used out of 40 gives 0.75.
            Walls.transform.position = Vector3.zero;
            im_Wall_Pgs.gameObject.SetActive(true);
            im_Wall_Pgs.fillAmount = 1 - GameDataManager.GameData.WallTime[(int)VB.Init.CurrentMachine] / VB.Init.WallOvertime;
        }
        else
        {
            im_Wall_Pgs.gameObject.SetActive(false);
        }
        #endregion

        go_Push = GameObject.Find("go_Push");
        im_Push_Pgs = go_Push.transform.Find("im_Pgs").GetComponent<Image>();
        lb_Push_Count = go_Push.transform.Find("im_Count/lb_Count").GetComponent<Text>();

        // Only visibility is restored here. Update recomputes the fill from SliderInfo.LastTime
        // while the slider is coming back.
        if (GameDataManager.GameData.SliderInfo.LongPush)
        {
            im_Push_Pgs.gameObject.SetActive(true);
        }

        go_Spider = GameObject.Find("go_Spider");
        im_Spider_Pgs = go_Spider.transform.Find("im_Pgs").GetComponent<Image>();
        lb_Spider_Count = go_Spider.transform.Find("im_Count/lb_Count").GetComponent<Text>();
        SpiderModel = GameObject.Find("Spider").GetComponent<SpiderBase>();
        // The spider model is initialised before its visibility is decided, whichever branch
        // follows.
        SpiderModel.Init();
        if (GameDataManager.GameData.SpiderUp[(int)VB.Init.CurrentMachine])
        {
            im_Spider_Pgs.gameObject.SetActive(true);
            // The spider bar counts down: SpiderStayTime / SpiderCountDown. For example, 6 s left
            // of 12 gives 0.5.
            im_Spider_Pgs.fillAmount = GameDataManager.GameData.SpiderStayTime[(int)VB.Init.CurrentMachine] / XmlConfigManager.Init._XmlConfig.Common.SpiderCountDown;
            SpiderModel.gameObject.SetActive(true);
        }
        else
        {
            im_Spider_Pgs.gameObject.SetActive(false);
            SpiderModel.gameObject.SetActive(false);
        }

        go_Prop_Slot = GameObject.Find("go_Slot");
        im_Prop_Slot_Pgs = go_Prop_Slot.transform.Find("im_Pgs").GetComponent<Image>();
        lb_Prop_Slot_Count = go_Prop_Slot.transform.Find("im_Count/lb_Count").GetComponent<Text>();
        // Both the array and the machine's entry are null-checked before bigTime is read. The same
        // test is repeated every frame in Update.
        if (GameDataManager.GameData.SlotBoxInfo != null && GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine] != null && GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine].bigTime > 0)
        {
            im_Prop_Slot_Pgs.gameObject.SetActive(true);
            // bigTime divided by 15. Image.fillAmount clamps to 0..1, so any bigTime of 15 or more
            // shows a full bar.
            im_Prop_Slot_Pgs.fillAmount = GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine].bigTime / 15;
        }
        else
        {
            im_Prop_Slot_Pgs.gameObject.SetActive(false);
        }

        go_Coin = GameObject.Find("go_Coin");
        go_Coin_Icon = go_Coin.transform.Find("im_coin").gameObject;
        go_Level = GameObject.Find("go_Level");
        lb_Level = go_Level.transform.Find("im_level/lb_level").GetComponent<Text>();
        lb_Exp = go_Level.transform.Find("lb_exp").GetComponent<Text>();
        im_Exp_Pgs = go_Level.transform.Find("im_exp").GetComponent<Image>();
        PrimeCoins = new GameObject[5]
        {
            go_Level.transform.Find("mask_star0/im_star").gameObject,
            go_Level.transform.Find("mask_star1/im_star").gameObject,
            go_Level.transform.Find("mask_star2/im_star").gameObject,
            go_Level.transform.Find("mask_star3/im_star").gameObject,
            go_Level.transform.Find("mask_star4/im_star").gameObject,
        };
        im_LevelReward = go_Level.transform.Find("im_reward").GetComponent<Image>();
        // The reward type cast to int indexes LevelUpReward, so every LevelRewardType value must
        // have a sprite at its position.
        im_LevelReward.sprite = LevelUpReward[(int)GameDataManager.GameData.LevelReward.Type];
        go_rewardinfo = go_Level.transform.Find("im_rewardinfo").gameObject;
        go_rewardinfo.SetActive(false);
        go_levelinfo = go_Level.transform.Find("im_levelinfo").gameObject;
        go_levelinfo.SetActive(false);
        lb_levelinfo = go_levelinfo.transform.Find("lb_levelinfo").GetComponent<Language.LanguageText>();
        go_Diamond = cvs_Main.transform.Find("go_Diamond").gameObject;
        lb_Diamond = go_Diamond.transform.Find("lb_count").GetComponent<Text>();

        btn_DailyQuest = cvs_Main.transform.Find("btn_DailyQuest").gameObject;
        im_DailyQuest_Pgs = btn_DailyQuest.transform.Find("im_pgs").GetComponent<Image>();
        // Update also checks Sync before refreshing this button, so an unsynced clock leaves daily
        // quests hidden for the whole scene.
        if (TimeManager.Init.Sync == false)
        {
            btn_DailyQuest.SetActive(false);
        }

        btn_Fav = cvs_Main.transform.Find("btn_Fav").gameObject;
        im_New = btn_Fav.transform.Find("im_New").gameObject;
        im_New.SetActive(false);

        btn_Skill = cvs_Main.transform.Find("btn_Skill").gameObject;
        DescText.gameObject.SetActive(DebugTest.Instance.ShowCollectRate);

        GameDataManager.GameData.SlotCountChange = true;

        if (GameDataManager.GameData.DailyQuestPro != null)
        {
            // Setting Last to -1 makes Current differ from Last on the first frame, so Update
            // draws the daily-quest bar once on entry.
            GameDataManager.GameData.DailyQuestPro.Last = -1; //重置Daily显示
        }

        // Case 15 loads FacebookScene additively. It is called before am_scene is found, which
        // case 15 does not need.
        if (GameDataManager.Init.IsCheckBind)
        {
            OnClick(15);
        }

        am_scene = cvs_Main.transform.Find("btn_scene").GetComponent<Animator>();
        am_scene.enabled = false;

        //返回键
        BackKeyManager.Init.ReceiveDelegateArgsFunc("GardenScene", BackKeyPressed, false);

        // Called only after the HUD references are cached and the back key is registered, so
        // anything base.Start triggers can already reach them.
        base.Start();

        //初始化技能界面
        SkillManager.Instance.CheckSkillFinishAndShow();

        //技能是否显示NEW
        SkillShowNew(false);

        ADController.Init.LoadLevelCheck(true);
    }

    /// <summary>
    /// Uploads the coin record and saves immediately before showing the dialog. The
    /// FindObjectOfType check prevents a second quit dialog when the key is pressed repeatedly. It
    /// always returns false.
    /// </summary>
    private bool BackKeyPressed(string key)
    {
        //回收金币
        ReportScript.Init.UploadCoinRecord();
        //保存数据
        GameDataManager.Init.UploadDataImmediately(true);
        //弹出退出对话框
        if (FindObjectOfType<QuitScript>() == null)
        {
            GameObject quitDialog = Instantiate(Quit);
            quitDialog.transform.SetParent(cvs_Main.transform, false);
        }
        return false;
    }

    private void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("GardenScene");
    }

    /// <summary>
    /// The order matters. Timers and props run first, then reward payouts (which may return early),
    /// then the HUD refresh. base.Update runs only when the method reaches its end.
    /// </summary>
    public override void Update()
    {
        if (DebugTest.Instance.ShowCollectRate)
        {
            DescText.text = string.Format("共投放 {0} ,收集到 {1} ,丢失 {2},收集率:{3}", VB.Init.PutInCoins, VB.Init.CollectCoins, VB.Init.MissingCoins, VB.Init.CollectRate.ToString("f3"));
        }

        // The flag is cleared before SendMessage so AddFestival runs once per request rather than
        // every frame. SendMessage calls AddFestival on the components of this GameObject.
        if (FestivalConfigManager.Init.IsAddFest)
        {
            FestivalConfigManager.Init.IsAddFest = false;
            SendMessage("AddFestival");
        }

        #region 节目组
        //墙
        if (GameDataManager.GameData.WallUp[(int)VB.Init.CurrentMachine])
        {
            // WallTime accumulates seconds since the rise. The bar shrinks from 1 to 0 as WallTime
            // approaches WallOvertime.
            GameDataManager.GameData.WallTime[(int)VB.Init.CurrentMachine] += Time.deltaTime;
            im_Wall_Pgs.fillAmount = 1 - GameDataManager.GameData.WallTime[(int)VB.Init.CurrentMachine] / VB.Init.WallOvertime;
        }

        if (isRiseWall)
        {
            if (Walls.activeSelf)
            {
                Vector3 pos = Walls.transform.position;
                // Rises at 30 units per second and snaps to 0 once y is no longer negative. From y
                // -40 this takes about 1.33 s.
                if (pos.y < 0)
                {
                    Walls.transform.Translate(Vector3.up * 30 * Time.deltaTime);
                }
                else
                {
                    Walls.transform.position = Vector3.zero;
                }
            }

            // DownWall clears isRiseWall, so this branch fires only once per wall use.
            if (GameDataManager.GameData.WallTime[(int)VB.Init.CurrentMachine] > VB.Init.WallOvertime)
            {
                DownWall();
            }
        }

        if (isDownWall)
        {
            if (Walls.activeSelf)
            {
                Vector3 pos = Walls.transform.position;
                // Lowers at 30 units per second. At y -40 the wall is pinned, deactivated and
                // isDownWall is cleared, which stops the lowering branch.
                if (pos.y > -40)
                {
                    Walls.transform.Translate(Vector3.down * 30 * Time.deltaTime);
                }
                else
                {
                    Walls.transform.position = new Vector3(0, -40, 0);
                    Walls.SetActive(false);
                    isDownWall = false;
                }
            }
        }

        //蜘蛛
        if (GameDataManager.GameData.SpiderUp[(int)VB.Init.CurrentMachine])
        {
            // The stay time only counts down once GuideIndex exceeds 4, so during the early guide
            // a placed spider stays until something else ends it. The expiry check below still
            // runs.
            if (GameDataManager.GameData.GuideIndex > 4)
            {
                GameDataManager.GameData.SpiderStayTime[(int)VB.Init.CurrentMachine] -= Time.deltaTime;
                im_Spider_Pgs.fillAmount = GameDataManager.GameData.SpiderStayTime[(int)VB.Init.CurrentMachine] / XmlConfigManager.Init._XmlConfig.Common.SpiderCountDown;
            }
            // On expiry SpiderUp is cleared, the bar is hidden and the model is switched to
            // SpiderState.Up.
            if (GameDataManager.GameData.SpiderStayTime[(int)VB.Init.CurrentMachine] <= 0)
            {
                GameDataManager.GameData.SpiderUp[(int)VB.Init.CurrentMachine] = false;
                im_Spider_Pgs.gameObject.SetActive(false);
                SpiderModel.ChangeState(SpiderState.Up);
            }
        }
        else
        {
            im_Spider_Pgs.gameObject.SetActive(false);
        }


        // Keeps the slot bar in step with bigTime. It is hidden once bigTime reaches zero or the
        // entry disappears.
        if (GameDataManager.GameData.SlotBoxInfo != null && GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine] != null && GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine].bigTime > 0)
        {
            im_Prop_Slot_Pgs.fillAmount = GameDataManager.GameData.SlotBoxInfo[(int)VB.Init.CurrentMachine].bigTime / 15;
        }
        else if (im_Prop_Slot_Pgs.gameObject.activeSelf)
        {
            im_Prop_Slot_Pgs.gameObject.SetActive(false);
        }
        #endregion

        // ShowBroke is cleared as soon as the player has any non-zero coin balance.
        if (VB.Init.ShowBroke)
        {
            if (GameDataManager.GameData.PlayerCoins != 0)
            {
                VB.Init.ShowBroke = false;
            }
        }

        if (GameDataManager.GameData.PlayerCoins > 0)
        {
            if (VB.Init.ShowBroke)
            {
                VB.Init.ShowBroke = false;
            }
        }

        //------------------------------
        //节目组兑奖
        //------------------------------
        if (GameDataManager.GameData.GradenEggsReward != null)
        {
            if (!cvs_Main.activeSelf)
            {
                return;
            }

            // Counts the non-empty entries to choose the layout: one egg at the centre, two at
            // ±100, or three at -100, 0 and 100.
            int rewardCount = 0;
            for (int j = 0; j < GameDataManager.GameData.GradenEggsReward.Count; j++)
            {
                if (!string.IsNullOrEmpty(GameDataManager.GameData.GradenEggsReward[j]))
                {
                    rewardCount++;
                }
            }

            if (rewardCount == 1)
            {
                EggsPos = new Vector3[]
                {
                    new Vector3(0,0,0)
                };
            }
            else if (rewardCount == 2)
            {
                EggsPos = new Vector3[]
                {
                    new Vector3(-100,0,0),
                    new Vector3(100,0,0)
                };
            }
            else if (rewardCount == 3)
            {
                EggsPos = new Vector3[]
                {
                    new Vector3(-100,0,0),
                    new Vector3(0,0,0),
                    new Vector3(100,0,0)
                };
            }

            // Each egg is looked up in EggsPos by its index j in the list, so the list must not
            // have more entries than the chosen layout.
            for (int j = 0; j < GameDataManager.GameData.GradenEggsReward.Count; j++)
            {
                float delay = 0.5f;
                if (!string.IsNullOrEmpty(GameDataManager.GameData.GradenEggsReward[j]))
                {
                    var reward = GameDataManager.GameData.GradenEggsReward[j];
                    GameDataManager.GameData.GradenEggsReward[j] = null;

                    var go = Instantiate(EggsItem);
                    go.transform.SetParent(go_CoinEffect);
                    go.transform.localPosition = EggsPos[j];
                    go.transform.localRotation = Quaternion.identity;

                    Image item = go.transform.Find("item").GetComponent<Image>();
                    Text count = go.transform.Find("count").GetComponent<Text>();
                    Animator an = go.GetComponent<Animator>();
                    an.SetTrigger("IsShowNoShine");

                    if (reward.IsNumeric())
                    {
                        item.sprite = Resources.Load<Sprite>($"Textures/PlayScene/im_coin");
                        item.SetNativeSize();
                        count.text = reward;
                        int coincount = int.Parse(reward);

                        // The amount is recorded with PlayerAssetChange under "Egg" while the coin
                        // flies, taken back on arrival, and only then added to the balance through
                        // CoinChange.
                        VB.Init.PlayerAssetChange("Egg", coincount);
                        // Flies to the coin icon over 0.8 s after a 0.5 s delay, with an OutExpo
                        // ease.
                        go.transform.DOMove(go_Coin_Icon.transform.position, 0.8f).SetDelay(delay).SetEase(Ease.OutExpo).OnComplete(() =>
                        {
                            VB.Init.PlayerAssetChange("Egg", -coincount);
                            GameDataManager.Init.CoinChange(coincount, "Egg");
                            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/coin_into_pot"));
                            Destroy(go);
                        });
                    }
                    else
                    {
                        // A non-numeric reward is looked up as an item by name and added to the
                        // field through AddFavo. Its egg object is destroyed at once, with no
                        // flight.
                        count.gameObject.SetActive(false);
                        ItemProperty prop = SpecialManager.GetInstance().GetItemProperty(reward);
                        InitCoin.Instance.AddFavo(prop, InitCoin.Instance.DefaultPutPos, 0, false, true);
                        Destroy(go);
                    }
                }
            }

            GameDataManager.GameData.GradenEggsReward = null;
        }

        // The bar is hidden when the slider is out and the long push has ended. While it is coming
        // back, fill is (3 - LastTime) / 3 and LastTime grows after the fill is set; for example,
        // a LastTime of 1.5 gives 0.5.
        if (im_Push_Pgs.gameObject.activeSelf)
        {
            if (!GameDataManager.GameData.SliderInfo.LongPush && GameDataManager.GameData.SliderInfo.Out)
            {
                im_Push_Pgs.gameObject.SetActive(false);
            }

            if (!GameDataManager.GameData.SliderInfo.LongPush && GameDataManager.GameData.SliderInfo.Back)
            {
                im_Push_Pgs.fillAmount = (3 - GameDataManager.GameData.SliderInfo.LastTime) / 3; ;
                GameDataManager.GameData.SliderInfo.LastTime += Time.deltaTime;
            }
        }

        //---------------------------
        //效果播放
        if (ExtensionHelper.Init.IsNotEmpty(VB.Init.EffectInfo))
        {
            foreach (EffectInfo effect in VB.Init.EffectInfo)
            {
                if (effect != null)
                {
                    switch (effect.Type)
                    {
                        case TaskRewardType.Coin:
                            var go_coin = Instantiate(EggsItem);
                            go_coin.transform.SetParent(go_CoinEffect);
                            go_coin.transform.localPosition = Vector3.zero;
                            go_coin.transform.localRotation = Quaternion.identity;

                            Image item_coin = go_coin.transform.Find("item").GetComponent<Image>();
                            Text count_coin = go_coin.transform.Find("count").GetComponent<Text>();
                            Animator an_coin = go_coin.GetComponent<Animator>();
                            an_coin.SetTrigger("IsShowNoShine");

                            item_coin.sprite = Resources.Load<Sprite>($"Textures/PlayScene/im_coin");
                            item_coin.SetNativeSize();
                            count_coin.text = effect.Count.ToString();
                            count_coin.alignment = TextAnchor.MiddleLeft;
                            // The coin flies to the coin icon's world position over 0.8 s after a
                            // 0.5 s delay. CoinChange then adds effect.Count.
                            go_coin.transform.DOMove(go_Coin_Icon.transform.position, 0.8f).SetDelay(0.5f).OnComplete(() =>
                            {
                                GameDataManager.Init.CoinChange(effect.Count, "Task");
                                Destroy(go_coin);
                            });
                            break;
                        case TaskRewardType.Diamond:
                            var go_gem = Instantiate(EggsItem);
                            go_gem.transform.SetParent(go_CoinEffect);
                            go_gem.transform.localPosition = Vector3.zero;
                            go_gem.transform.localRotation = Quaternion.identity;

                            Image item_gem = go_gem.transform.Find("item").GetComponent<Image>();
                            Text count_gem = go_gem.transform.Find("count").GetComponent<Text>();
                            Animator an_gem = go_gem.GetComponent<Animator>();
                            an_gem.SetTrigger("IsShowNoShine");

                            item_gem.sprite = Resources.Load<Sprite>($"Textures/PlayScene/im_jew");
                            item_gem.SetNativeSize();
                            count_gem.text = effect.Count.ToString();
                            count_gem.alignment = TextAnchor.MiddleLeft;
                            // Three local points: the start, a point 50 right of and 40 above the
                            // diamond counter, and one 50 left of it. The gem follows them as a
                            // curved path.
                            Vector3[] path = new Vector3[]
                            {
                                go_gem.transform.localPosition,
                                new Vector3(go_Diamond.transform.localPosition.x + 50,go_Diamond.transform.localPosition.y + 40,0),
                                go_Diamond.transform.localPosition - new Vector3(50,0,0),
                             };
                            go_gem.transform.DOLocalPath(path, 0.8f).SetDelay(0.5f).OnComplete(() =>
                            {
                                GameDataManager.Init.DiamondChange(effect.Count, "Task");
                                Destroy(go_gem);
                            });
                            break;
                        default:
                            break;
                    }
                }
            }

            VB.Init.EffectInfo.Clear();
        }

        //--------
        //左上角显示
        //--------
        for (int j = 0; j < GameDataManager.GameData.CoinInHand; j++)
        {
            PrimeCoins[j].SetActive(true);
        }

        for (int j = GameDataManager.GameData.CoinInHand; j < Config.MaxCoinInHand; j++)
        {
            PrimeCoins[j].SetActive(false);
        }

        if (GameDataManager.GameData.PlayerCoins < Config.MaxCoinInHand)
        {
            for (int j = 0; j < Config.MaxCoinInHand; j++)
            {
                if (GameDataManager.GameData.PlayerCoins > j)
                {
                    PrimeCoins[j].SetActive(true);
                }
                else
                {
                    PrimeCoins[j].SetActive(false);
                }
            }
        }

        //道具数量
        if (lb_Wall_Count.text != GameDataManager.GameData.PlayerWall.ToString())
        {
            lb_Wall_Count.text = GameDataManager.GameData.PlayerWall.ToString();
            if (GameDataManager.GameData.PlayerWall == 0)
            {
                if (lb_Wall_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Wall_Count.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!lb_Wall_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Wall_Count.transform.parent.gameObject.SetActive(true);
                }
            }
        }
        if (lb_Push_Count.text != GameDataManager.GameData.PlayerPush.ToString())
        {
            lb_Push_Count.text = GameDataManager.GameData.PlayerPush.ToString();
            if (GameDataManager.GameData.PlayerPush == 0)
            {
                if (lb_Push_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Push_Count.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!lb_Push_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Push_Count.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        if (lb_Spider_Count.text != GameDataManager.GameData.PlayerSpider.ToString())
        {
            lb_Spider_Count.text = GameDataManager.GameData.PlayerSpider.ToString();
            if (GameDataManager.GameData.PlayerSpider == 0)
            {
                if (lb_Spider_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Spider_Count.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!lb_Spider_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Spider_Count.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        if (lb_Prop_Slot_Count.text != GameDataManager.GameData.PlayerSlotLarge.ToString())
        {
            lb_Prop_Slot_Count.text = GameDataManager.GameData.PlayerSlotLarge.ToString();
            if (GameDataManager.GameData.PlayerSlotLarge == 0)
            {
                if (lb_Prop_Slot_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Prop_Slot_Count.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!lb_Prop_Slot_Count.transform.parent.gameObject.activeSelf)
                {
                    lb_Prop_Slot_Count.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        //----------
        //ToolTip
        if (Input.GetMouseButton(0))
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                if (EventSystem.current.currentSelectedGameObject.name == "im_reward")
                {
                    showRewardInfo += Time.deltaTime;
                    if (showRewardInfo > 0.01f)
                    {
                        if (!go_rewardinfo.activeSelf)
                        {
                            go_rewardinfo.SetActive(true);
                            go_rewardinfo.transform.localScale = Vector3.zero;
                            go_rewardinfo.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBounce);
                        }
                    }
                }
                else if (EventSystem.current.currentSelectedGameObject.name == "im_level")
                {
                    showLevelInfo += Time.deltaTime;
                    if (showLevelInfo > 0.01f)
                    {
                        if (!go_levelinfo.activeSelf)
                        {
                            // Arguments are the next level and the experience still needed. For
                            // example, level 4 with 70 of 100 gives 5 and 30. The text is built
                            // only when the popup opens, so it does not change while the popup is
                            // held open.
                            lb_levelinfo.SetText("UI", "LevelInfo", GameDataManager.GameData.PlayerLevel + 1, VB.Init.NextLevelExp - GameDataManager.GameData.PlayerLevelExp);
                            go_levelinfo.SetActive(true);
                            go_levelinfo.transform.localScale = Vector3.zero;
                            go_levelinfo.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBounce);
                        }
                    }
                }
            }
        }
        else
        {
            // On release each hold timer is reset, and its popup is hidden, but only if it had
            // started counting.
            if (showRewardInfo > 0)
            {
                showRewardInfo = 0;
                if (go_rewardinfo.activeSelf)
                {
                    go_rewardinfo.SetActive(false);
                }
            }
            if (showLevelInfo > 0)
            {
                showLevelInfo = 0;
                if (go_levelinfo.activeSelf)
                {
                    go_levelinfo.SetActive(false);
                }
            }
        }

        //----------
        //购物猫
        waitForPutInFavo -= Time.deltaTime;
        if (waitForPutInFavo < 0)
        {
            waitForPutInFavo = 3;

            if (GameDataManager.GameData.WaitPutInFavo.Count > 0)
            {
                ItemProperty prop = SpecialManager.GetInstance().GetFavoProperty(GameDataManager.GameData.WaitPutInFavo[0]);
                bool added = InitCoin.Instance.AddFavo(prop, InitCoin.Instance.DefaultPutPos, 0, false, false);
                if (added)
                {
                    GameDataManager.GameData.WaitPutInFavo.RemoveAt(0);
                }
            }
        }

        //----------
        //经验显示
        exp = GameDataManager.GameData.PlayerLevelExp / VB.Init.NextLevelExp;
        lb_Level.text = GameDataManager.GameData.PlayerLevel.ToString();
        lb_Exp.text = $"{GameDataManager.GameData.PlayerLevelExp}/{VB.Init.NextLevelExp}";
        im_Exp_Pgs.fillAmount = exp;


        //-----------
        //Diamond
        lb_Diamond.text = GameDataManager.GameData.PlayerDiamond.ToString();

        //-----------
        //DailyQuest
        if (TimeManager.Init.Sync && btn_DailyQuest.activeSelf)
        {
            dq = GameDataManager.GameData.DailyQuestPro;
            if (dq != null && dq.Current != dq.Last)
            {
                if (btn_DailyQuest.transform.DOComplete() == 0)
                {
                    btn_DailyQuest.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).OnComplete(delegate ()
                    {
                        btn_DailyQuest.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
                    });
                }

                // The first uncompleted stage decides the fill: delta + Current / (Target - last)
                // / 3. For example, at stage 1 with previous Target 10, Target 30 and Current 5,
                // the fill is 1/3 + 5/20/3 ≈ 0.417.
                delta = 0;
                last = 0;
                for (int i = 0; i < dq.DailyReward.Count; i++)
                {
                    if (!dq.DailyReward[i].IsCompeted)
                    {
                        if (i == 1)
                        {
                            delta = 1.0f / 3;
                        }
                        else if (i == 2)
                        {
                            delta = 1.0f / 3 * 2;
                        }

                        if (i > 0)
                        {
                            last = dq.DailyReward[i - 1].Target;
                        }

                        im_DailyQuest_Pgs.fillAmount = delta + (float)dq.DailyReward[i].Current / (dq.DailyReward[i].Target - last) * 1.0f / 3;
                        break;
                    }
                }

                // When the last stage is complete the bar is full. This reads the final entry, so
                // DailyReward must not be empty.
                if (dq.DailyReward[dq.DailyReward.Count - 1].IsCompeted)
                {
                    im_DailyQuest_Pgs.fillAmount = 1;
                }

                // Recording Current stops this block from running again until progress changes.
                dq.Last = dq.Current;
            }
        }

        base.Update();
    }

    /// <summary>
    /// 收集动画
    /// </summary>
    /// <param name="count">投币数</param>
    /// <param name="screenPos">收集处</param>
    /// <param name="item">货币属性</param>
    /// <returns></returns>
    public override IEnumerator ProductCoinCollectEffect(int count, Vector3 screenPos, ItemProperty item)
    {
        GameObject go = null;

        if (item.Cate == CoinCategory.Diamond)
        {
            go = Instantiate(GemEffect);
        }
        else if (item.Cate == CoinCategory.Exp)
        {
            go = Instantiate(ExpEffect);
        }
        else
        {
            go = Instantiate(CoinEffect);
        }

        go.transform.SetParent(go_CoinEffect);
        go.transform.position = screenPos;
        go.transform.localScale = Vector3.one;

        if (item.Cate == CoinCategory.Exp)
        {
            VB.Init.IsShowGoalEffect = true;
            VB.Init.CheckGoal(GoalTargetType.GetExp);

            Image im_Coin_Effect = go.transform.Find("im_Coin_Effect").GetComponent<Image>();
            // The image comes from a texture named after the count, for example "5xp" for 5.
            // Resources.Load returns null for a count with no such texture.
            im_Coin_Effect.sprite = Resources.Load<Sprite>($"Textures/PlayScene/{count}xp");
            im_Coin_Effect.SetNativeSize();
            im_Coin_Effect.transform.DOScale(1.3f, 0.3f).OnComplete(delegate ()
            {
                im_Coin_Effect.transform.DOScale(1f, 0.3f);
                im_Coin_Effect.transform.DOScale(0.6f, 1f).SetDelay(1.2f);
            });
        }
        else
        {
            Text lb_Coin_Collect_Count = go.transform.Find("lb_Count").GetComponent<Text>();
            lb_Coin_Collect_Count.text = "+" + count.ToString();
            // The "+count" label takes a colour from Config.CoinColor only when the item name has
            // an entry there. Otherwise the prefab's colour stays.
            if (Config.CoinColor.ContainsKey(item.Name))
            {
                lb_Coin_Collect_Count.color = Config.CoinColor[item.Name];
            }
        }

        // UnityEngine.Random.Range with int arguments excludes the upper bound, so y lands in
        // -320..-201.
        go.transform.DOLocalMove(new Vector3(go.transform.localPosition.x, UnityEngine.Random.Range(-320, -200), 0), 1);

        yield return new WaitForSeconds(1);

        //加入礼物盒
        if (GameDataManager.GameData.PlayerGift < XmlConfigManager.Init._XmlConfig.Common.GiftBoxMax && Config.ValueCoin.Contains(item.Name))
        {
            GoalEffectBase giftEffect = Instantiate(GoalEffect);
            giftEffect.transform.SetParent(go_CoinEffect);
            giftEffect.transform.localPosition = go.transform.localPosition;
            giftEffect.transform.localScale = Vector3.one;
            giftEffect.RewardType = LevelRewardType.Gift;
            giftEffect.Count = 1;
            giftEffect.PathTime = 1.2f;
            giftEffect.Key = "Gift";
            VB.Init.PlayerAssetChange(giftEffect.Key, giftEffect.Count, (int)CoinInType.Gift);
        }

        Animator am = go.GetComponent<Animator>();
        if (am != null)
        {
            am.SetTrigger("IsMiss");
        }

        Vector3 pos = Vector3.zero;

        if (item.Cate == CoinCategory.Diamond)
        {
            pos = go_Diamond.transform.position;
        }
        else if (item.Cate == CoinCategory.Exp)
        {
            pos = go_Level.transform.position;
        }
        else
        {
            pos = go_Coin_Icon.transform.position;
        }

        // SetUpdate(true) runs this tween on unscaled time, so it still completes when
        // Time.timeScale is changed.
        go.transform.DOMove(pos, 0.9f).SetEase(Ease.OutExpo).SetUpdate(true);

        // The level badge pulses only when no tween was running on it. The 0.8 s delay roughly
        // matches the 0.9 s flight.
        if (item.Cate == CoinCategory.Exp && lb_Level.transform.parent.DOComplete() == 0)
        {
            lb_Level.transform.parent.DOScale(1.3f, 0.1f).SetDelay(0.8f).OnComplete(delegate ()
            {
                lb_Level.transform.parent.DOScale(1f, 0.4f).SetEase(Ease.OutBounce);
            });
        }

        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/coin_into_pot"));

        yield return new WaitForSeconds(1.1f);

        if (item.Cate == CoinCategory.Diamond)
        {
            // The whole pending "Collect" total is applied and then zeroed, not this call's count.
            // When several of these coroutines overlap, the first to finish applies everything
            // collected so far and the later ones apply whatever has accumulated since.
            GameDataManager.Init.DiamondChange(VB.Init.AddDiamonds["Collect"], "Collect");
            VB.Init.AddDiamonds["Collect"] = 0;
        }
        else if (item.Cate == CoinCategory.Exp)
        {
            // Experience is added to both the lifetime and the per-level totals.
            // ProductLevelUpEffect then checks the per-level total against NextLevelExp.
            GameDataManager.GameData.PlayerExp += VB.Init.AddExp["Collect"];
            GameDataManager.GameData.PlayerLevelExp += VB.Init.AddExp["Collect"];
            VB.Init.AddExp["Collect"] = 0;
            ProductLevelUpEffect();
        }
        else
        {
            GameDataManager.Init.CoinChange(VB.Init.AddCoins["Collect"], "Collect", true);
            VB.Init.AddCoins["Collect"] = 0;
        }

        Destroy(go);
    }

    /// <summary>
    /// 收集动画
    /// </summary>
    /// <param name="screenPos">收集处</param>
    /// <returns></returns>
    public override IEnumerator ProductFavoCollectEffect(ItemProperty item, Vector3 screenPos, bool isnew)
    {
        VB.Init.IsShowGoalEffect = true;
        VB.Init.CheckGoal(GoalTargetType.GetFavo);
        VB.Init.IsQuestCompleted(TaskType.Favo, 1);

        GameObject go = Instantiate(FavoEffect);
        go.transform.SetParent(go_CoinEffect);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        go.transform.DOLocalMoveY(10, 0.25f).SetLoops(8, LoopType.Yoyo).OnComplete(() =>
        {
            //进背包
            go.transform.DOLocalMove(btn_Skill.transform.localPosition, 0.5f).OnComplete(SkillManager.Instance.CheckSkillFinishAndShow);
        });

        Image go_favo = go.transform.Find("go_Favo").GetComponent<Image>();
        // The sprite is loaded from Textures/FavScene by item name, so every favo name needs a
        // matching texture.
        go_favo.sprite = Resources.Load<Sprite>($"Textures/FavScene/{item.Name}");
        go_favo.SetNativeSize();

        yield return new WaitForSeconds(3);

        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/collection_fly"));

        // The "new" badge pops to 1.2x and back only if it is not already showing, so repeated new
        // favos do not restart the animation.
        if (isnew)
        {
            if (!im_New.activeSelf)
            {
                im_New.SetActive(true);
                im_New.transform.localScale = Vector3.one;
                im_New.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).OnComplete(delegate ()
                {
                    im_New.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
                });
            }
        }

        Destroy(go);
    }

    /// <summary>
    /// Raises at most one level per call. NextLevelExp, truncated to int, is subtracted from the
    /// per-level experience. For example, 130 of 100 becomes level + 1 with 30.
    /// </summary>
    public override void ProductLevelUpEffect()
    {
        if (GameDataManager.GameData.PlayerLevelExp >= VB.Init.NextLevelExp)
        {
            //发特效
            int levelExp = (int)VB.Init.NextLevelExp;
            GameDataManager.GameData.PlayerLevel += 1;
            GameDataManager.GameData.PlayerLevelExp -= levelExp;

            //达成功能
            VB.Init.AchieveAddFactor(CommonFactorType.LevelUpLvl, 1);

            //上报等级
            ReportScript.Init.UserInfo2();

            //播放升级效果
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/LevelUpPrefab"));
            go.transform.SetParent(cvs_Main.transform);
            go.transform.localPosition = Vector3.zero;

            //升级奖励
            GameDataManager.GameData.LevelReward.IsLevelUp = true;

            VB.Init.IsLevelUp = false;

            //解锁视频广告
            if (GameDataManager.GameData.PlayerLevel == XmlConfigManager.Init._XmlConfig.Common.UnlockAdVideo)
            {
                tr_ad.gameObject.SetActive(true);
            }

            //解锁任务
            if (GameDataManager.GameData.PlayerLevel == XmlConfigManager.Init._XmlConfig.Common.UnlockDailyQuest && TimeManager.Init.Sync)
            {
                VB.Init.GetDailyQuest(false);
                btn_DailyQuest.SetActive(true);
            }

            //解锁能力和礼包
            if (GameDataManager.GameData.PlayerLevel == XmlConfigManager.Init._XmlConfig.Special.Unlock)
            {
                SetPackageEnable(true);
            }

            CheckSkillUnlockStatus();

            CheckGoal();

            LevelUp();
        }
    }

    /// <summary>
    /// 引导智能硬币机
    /// </summary>
    public override void GuideSlotCube()
    {
        GameObject slot = M_changjing.transform.Find("slot").gameObject;
        slot.SetActive(true);
        slot.GetComponent<SlotMove>().ShowTips = true;
    }

    /// <summary>
    /// 收集动画
    /// </summary>
    /// <param name="screenPos">收集处</param>
    /// <returns></returns>
    public override IEnumerator CollectCoinEffect(int addCount, int showCount, Vector3 screenPos, TaskRewardType type)
    {
        GameObject go = null;
        if (type == TaskRewardType.Diamond)
        {
            VB.Init.PlayerAssetChange("Collect", addCount, (int)CoinInType.Diamond);
            go = Instantiate(GemEffect);
        }
        else
        {
            VB.Init.PlayerAssetChange("Collect", addCount, (int)CoinInType.Coin);
            go = Instantiate(CoinEffect);
        }

        go.transform.SetParent(go_CoinEffect);
        go.transform.position = screenPos;
        go.transform.localScale = Vector3.one;

        Text lb_Coin_Collect_Count = go.transform.Find("lb_Count").GetComponent<Text>();
        lb_Coin_Collect_Count.text = "+" + showCount.ToString();

        yield return new WaitForSeconds(1);

        Animator am = go.GetComponent<Animator>();
        if (am != null)
        {
            am.SetTrigger("IsMiss");
        }

        Vector3 pos = Vector3.zero;

        if (type == TaskRewardType.Diamond)
        {
            pos = go_Diamond.transform.position;
        }
        else
        {
            pos = go_Coin_Icon.transform.position;
        }

        go.transform.DOMove(pos, 0.9f).SetEase(Ease.OutExpo).SetUpdate(true);

        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/coin_into_pot"));

        yield return new WaitForSeconds(1.1f);

        if (type == TaskRewardType.Diamond)
        {
            GameDataManager.Init.DiamondChange(VB.Init.AddDiamonds["Collect"], "Collect");
            VB.Init.AddDiamonds["Collect"] = 0;
        }
        else
        {
            GameDataManager.Init.CoinChange(VB.Init.AddCoins["Collect"], "Collect");
            VB.Init.AddCoins["Collect"] = 0;
        }

        Destroy(go);
    }

    /// <summary>
    /// 收集动画
    /// </summary>
    /// <param name="count">投币数</param>
    /// <param name="screenPos">收集处</param>
    /// <returns></returns>
    public override IEnumerator CollectItemEffect(int count, Vector3 screenPos, TaskRewardType type)
    {
        Vector3 targetPos = Vector3.one;
        string file = string.Empty;
        switch (type)
        {
            case TaskRewardType.Wall:
                VB.Init.PlayerAssetChange("Collect", count, (int)CoinInType.Wall);
                file = "Coin_Wall";
                targetPos = go_Wall.transform.localPosition + go_Wall.transform.parent.transform.localPosition;
                break;
            case TaskRewardType.Plate:
                VB.Init.PlayerAssetChange("Collect", count, (int)CoinInType.Plate);
                file = "Coin_Push";
                targetPos = go_Push.transform.localPosition + go_Push.transform.parent.transform.localPosition;
                break;
            case TaskRewardType.Spider:
                VB.Init.PlayerAssetChange("Collect", count, (int)CoinInType.Spider);
                file = "Coin_Spider";
                targetPos = go_Spider.transform.localPosition + go_Spider.transform.parent.transform.localPosition;
                break;
            case TaskRewardType.SlotCoin:
                VB.Init.PlayerAssetChange("Collect", count, (int)CoinInType.Slots);
                file = "Coin_Slots";
                targetPos = go_Prop_Slot.transform.localPosition + go_Prop_Slot.transform.parent.transform.localPosition + new Vector3(0, 10, 0);
                break;

        }

        GameObject go = Instantiate(SpecialEffectControl);
        go.transform.SetParent(go_CoinEffect);
        go.transform.position = screenPos;
        go.transform.localScale = Vector3.one;

        //显示图片
        Image im_Collect = go.transform.Find("im_item_Effect").GetComponent<Image>();
        Sprite sp = Resources.Load<Sprite>("Textures/PlayScene/" + file);
        im_Collect.sprite = sp;
        im_Collect.SetNativeSize();
        // Four yoyo half-cycles of 0.3 s bob the icon for 1.2 s on unscaled time. This overlaps
        // the 1 s wait below.
        go.transform.DOLocalMoveY(6, 0.3f).SetLoops(4, LoopType.Yoyo).SetUpdate(true);

        yield return new WaitForSeconds(1);

        // The path goes from the start to a point one fifth of the way back from the target toward
        // the start horizontally, 20 below the target, and ends 15 right of the target. For
        // example, start x 200 with target (0, 100) gives a middle point of (40, 80) and an end of
        // (15, 100).
        Vector3[] path = new Vector3[]
        {
                        go.transform.localPosition,
                        new Vector3((go.transform.localPosition.x - targetPos.x)/5 + targetPos.x,targetPos.y-20,0),
                        targetPos + new Vector3(15,0,0)
        };
        go.transform.DOLocalPath(path, 1f).SetEase(Ease.OutQuart);

        yield return new WaitForSeconds(1);

        // The prop counts rise only after the icon has landed, from the pending "Collect" totals,
        // which are then zeroed.
        switch (type)
        {
            case TaskRewardType.Wall:
                GameDataManager.GameData.PlayerWall += VB.Init.AddWall["Collect"];
                VB.Init.AddWall["Collect"] = 0;
                break;
            case TaskRewardType.Plate:
                GameDataManager.GameData.PlayerPush += VB.Init.AddPush["Collect"];
                VB.Init.AddPush["Collect"] = 0;
                break;
            case TaskRewardType.Spider:
                GameDataManager.GameData.PlayerSpider += VB.Init.AddSpider["Collect"];
                VB.Init.AddSpider["Collect"] = 0;
                break;

            case TaskRewardType.SlotCoin:
                GameDataManager.GameData.PlayerSlotLarge += VB.Init.AddSlotLarger["Collect"];
                VB.Init.AddSlotLarger["Collect"] = 0;
                break;
        }

        Destroy(go);
    }

    /// <summary>
    /// 检查技能解锁
    /// </summary>
    public void CheckSkillUnlockStatus()
    {
        //上一等级
        int preLevel = GameDataManager.GameData.PlayerLevel - 1;
        //当前等级
        int currentLevel = GameDataManager.GameData.PlayerLevel;
        //解锁新增技能
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.Count; i++)
        {
            int unlockLevel = XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[i].LevelList[0].LimitLevel;
            if (unlockLevel > preLevel && unlockLevel <= currentLevel)
            {
                GameDataManager.GameData.NewSkillShow = true;
                SkillShowNew(true);
                break;
            }
        }
    }

    /// <summary>
    /// 技能数据效果
    /// </summary>
    /// <param name="file"></param>
    /// <param name="screenPos"></param>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public IEnumerator ProductSpecialCollectEffect(string file, SpecialEffect effect, Vector3 screenPos, Vector3 targetPos)
    {
        GameObject go = Instantiate(SpecialEffectControl);
        go.transform.SetParent(go_CoinEffect);
        go.transform.position = screenPos;
        go.transform.localScale = Vector3.one;

        //显示图片
        Image im_Collect = go.transform.Find("im_item_Effect").GetComponent<Image>();
        Sprite sp = Resources.Load<Sprite>("Textures/PlayScene/" + file);
        im_Collect.sprite = sp;
        im_Collect.SetNativeSize();
        go.transform.DOLocalMove(new Vector3(go.transform.localPosition.x, UnityEngine.Random.Range(-300, -150), 0), 0.5f);

        // At guide step 2 with a spider, a random favo is added through InitCoin.AddFavoNoBoy
        // after 0.5 s. The icon then hops in place for 4 s, which lengthens the wait to 4.5 s.
        if (GameDataManager.GameData.GuideIndex == 2 && effect == SpecialEffect.Spider)
        {
            yield return new WaitForSeconds(0.5f);

            ItemProperty prop = SpecialManager.GetInstance().RamdomFavo();
            StartCoroutine(transform.GetComponent<InitCoin>().AddFavoNoBoy(prop, 1f, new Vector3(0, 20, -10)));

            go.transform.DOLocalJump(go.transform.localPosition, 15, 6, 4).SetEase(Ease.Linear);

            yield return new WaitForSeconds(4.5f);
        }
        else
        {
            yield return new WaitForSeconds(1.2f);
        }

        Vector3[] path = new Vector3[]
        {
                    go.transform.localPosition,
                    new Vector3((go.transform.localPosition.x - targetPos.x)/5 + targetPos.x,targetPos.y-20,0),
                    targetPos + new Vector3(15,0,0)
        };
        go.transform.DOLocalPath(path, 1f).SetEase(Ease.OutQuart);

        yield return new WaitForSeconds(1);

        // GuideIndex is read again here. If it is still 2 for a spider, the guide moves on to step
        // 3 once the flight ends.
        if (GameDataManager.GameData.GuideIndex == 2 && effect == SpecialEffect.Spider)
        {
            GameDataManager.GameData.GuideIndex = 3;
        }

        Destroy(go);
    }

    /// <summary>
    /// Sends "Restart" to the zimu object under M_changjing.
    /// </summary>
    public void RestartLetter()
    {
        GameObject zimu = GameObject.Find("M_changjing/zimu").gameObject;
        if (zimu != null)
        {
            zimu.SendMessage("Restart");
        }
    }

    /// <summary>
    /// The icon is created as the first child of cvs_Main, so the other UI children draw over it.
    /// Only Egg and Coin_Spin names change the sprite. After a 1.5 s hop and a 0.5 s shrink, the
    /// matching feature starts.
    /// </summary>
    IEnumerator ProductEggEffect(ItemProperty item, Vector3 screenPos)
    {
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/collection_get"));
        GameObject go = Instantiate(LetterEffect);
        go.transform.SetParent(cvs_Main.transform, false);
        go.transform.localScale = Vector3.one;
        go.transform.SetAsFirstSibling();
        Image go_Letter = go.transform.Find("go_Letter").GetComponent<Image>();
        switch (item.Name)
        {
            case "Egg":
                go_Letter.sprite = Resources.Load<Sprite>("Textures/Help/egg");
                break;
            case "Coin_Spin":
                go_Letter.sprite = Resources.Load<Sprite>("Textures/Help/spin");
                break;
        }
        go_Letter.SetNativeSize();

        GameObject go_Shine = go.transform.Find("go_Shine").gameObject;

        go.transform.DOLocalJump(new Vector3(0, 20, 0), 10, 3, 1.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(1.5f);

        go_Shine.GetComponent<Image>().DOFade(0, 0.35f);
        go.transform.DOScale(0.3f, 0.5f);

        yield return new WaitForSeconds(0.5f);
        switch (item.Name)
        {
            case "Egg":
                goldEggs.Init();
                break;
            case "Coin_Spin":
                GameObject spin = Instantiate(go_spin);
                spin.transform.SetParent(cvs_Main.transform, false);
                break;
        }
        Destroy(go);
    }

    /// <summary>
    /// The index of the item name in the 14-letter string picks the letterPos target. The first
    /// match wins, and a name that is not found keeps index 0.
    /// </summary>
    IEnumerator ProductLetterEffect(ItemProperty item, Vector3 screenPos)
    {
        string letter = "LUCKYFARMDOZER";
        int no = 0;
        for (int i = 0; i < letter.Length; i++)
        {
            if (letter[i].ToString() == item.Name)
            {
                no = i;
                break;
            }
        }

        GameObject go = Instantiate(LetterEffect);
        go.transform.SetParent(cvs_Main.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.SetAsFirstSibling();

        Image go_Letter = go.transform.Find("go_Letter").GetComponent<Image>();

        go_Letter.sprite = Resources.Load<Sprite>("Textures/Letter/" + item.Name);
        go_Letter.SetNativeSize();

        GameObject go_Shine = go.transform.Find("go_Shine").gameObject;

        go.transform.DOLocalJump(new Vector3(0, 20, 0), 10, 3, 1.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(1.5f);

        go_Shine.GetComponent<Image>().DOFade(0, 0.35f);
        go.transform.DOScale(0.3f, 0.8f);
        // Needs a Camera on this GameObject. The letter moves to the screen projection of its
        // world slot over 0.8 s.
        go.transform.DOMove(GetComponent<Camera>().WorldToScreenPoint(letterPos[no]), 0.8f);
        // The tilt is 45 - 360 / 56 * no degrees. For example, no 0 gives 45°, and no 13 gives
        // about -38.6°.
        go.transform.DORotate(new Vector3(0, 0, 45 - 360f / 56 * no), 0.8f, RotateMode.Fast);

        yield return new WaitForSeconds(0.8f);

        go_Letter.DOFade(0, 0.35f);

        GameObject M_beijing = GameObject.Find("M_changjing").gameObject;
        GameObject zimu = M_beijing.transform.Find("zimu").gameObject;

        // After the letter fades, LightenLetter receives the letter's name.
        if (zimu != null)
        {
            zimu.SendMessage(value: item.Name, methodName: "LightenLetter");
        }

        yield return new WaitForSeconds(0.4f);

        Destroy(go);
    }

    /// <summary>
    /// 技能数据
    /// </summary>
    public override void CollectSpecial(ItemProperty item, Vector3 screenPos)
    {
        if (item.Group == ItemGroup.Letter)
        {
            VB.Init.IsShowGoalEffect = true;
            VB.Init.CheckGoal(GoalTargetType.GetWords);
            StartCoroutine(ProductLetterEffect(item, screenPos));
        }

        switch (item.Effect)
        {
            case SpecialEffect.Wall:
                StartCoroutine(ProductSpecialCollectEffect(item.Name, item.Effect, screenPos, go_Wall.transform.localPosition + go_Wall.transform.parent.transform.localPosition));
                break;
            case SpecialEffect.Push:
                StartCoroutine(ProductSpecialCollectEffect(item.Name, item.Effect, screenPos, go_Push.transform.localPosition + go_Push.transform.parent.transform.localPosition));
                break;
            case SpecialEffect.Spider:
                StartCoroutine(ProductSpecialCollectEffect(item.Name, item.Effect, screenPos, go_Spider.transform.localPosition + go_Spider.transform.parent.transform.localPosition));
                break;
            case SpecialEffect.Ice:
                //收集结算
                VB.Init.IsQuestCompleted(TaskType.Ice, 1);

                // Ice does no flight. It counts the quest and sends "Ice" to M_taimian.
                GameObject M_taimian = GameObject.Find("M_taimian").gameObject;
                M_taimian.SendMessage("Ice");
                break;
            case SpecialEffect.BigSlotBox:
                StartCoroutine(ProductSpecialCollectEffect(item.Name, item.Effect, screenPos, go_Prop_Slot.transform.localPosition + go_Prop_Slot.transform.parent.transform.localPosition + new Vector3(0, 10, 0)));
                break;
            case SpecialEffect.Egg:
                VB.Init.IsShowGoalEffect = false;
                VB.Init.CheckGoal(GoalTargetType.GetEgg);
                StartCoroutine(ProductEggEffect(item, screenPos));
                break;
            case SpecialEffect.Spin:
                VB.Init.IsShowGoalEffect = false;
                VB.Init.CheckGoal(GoalTargetType.GetSpin);
                StartCoroutine(ProductEggEffect(item, screenPos));
                break;
            case SpecialEffect.CallBig:
                ItemProperty propCallBig = SpecialManager.GetInstance().GetCoinProperty("Coin_Big");
                SendMessage("AddCoins", propCallBig);
                break;
            case SpecialEffect.Shake:
                VB.Init.IsShowGoalEffect = true;
                VB.Init.CheckGoal(GoalTargetType.Shake);
                ShakePlatform();
                break;
            case SpecialEffect.CoinBox:
                VB.Init.IsShowGoalEffect = true;
                VB.Init.CheckGoal(GoalTargetType.GetCoinBox);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Waits 1.5 s, then runs OnClick with the same index.
    /// </summary>
    public IEnumerator MessageOnClick(int index)
    {
        yield return new WaitForSeconds(1.5f);
        OnClick(index);
    }

    //引导小手的操作逻辑
    public void OnClick(int index)
    {
        if (index == 0 || index == 3)
        {
            if (SpiderModel != null && SpiderModel.gameObject.activeSelf)
            {
                return;
            }
        }

        if (EventSystem.current.currentSelectedGameObject != null)
        {
            //播放按钮音效
            AudioManager.Init.PlayBtnClick();
        }

        switch (index)
        {
            case 0:
                //当游戏币数量大于0的时候才允许送下原始币
                if (GameDataManager.GameData.PlayerCoins > 0)
                {
                    if (GameDataManager.GameData.CoinInHand > 0)
                    {
                        //从要投币的投币口
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;
                        // If the ray hits nothing, hit keeps its default value with point (0, 0,
                        // 0). The clamps below turn that into (0, offset_y, offset_min_z).
                        Physics.Raycast(ray, out hit);
                        Vector3 pos = hit.point;
                        pos = new Vector3(pos.x, offset_y, pos.z);
                        if (pos.z > offset_max_z)
                        {
                            pos = new Vector3(pos.x, offset_y, offset_max_z);
                        }
                        if (pos.z < offset_min_z)
                        {
                            pos = new Vector3(pos.x, offset_y, offset_min_z);
                        }
                        if (pos.x > offset_x)
                        {
                            pos = new Vector3(offset_x, offset_y, pos.z);
                        }
                        if (pos.x < -offset_x)
                        {
                            pos = new Vector3(-offset_x, offset_y, pos.z);
                        }

                        //重设当前硬币
                        VB.Init.ResetCoin();
                        GameDataManager.Init.CoinChange(-1, "Play", true); ;
                        GameDataManager.GameData.CoinInHand--;
                        noCoinClickCount = 0;
                        VB.Init.IsQuestCompleted(TaskType.UseCoin, 1);
                        SendMessage("AddCoins", pos);
                    }
                }
                else
                {
                    AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/coin_run_out"));
                    //第一次没有币弹出初始大礼包
                    if (!GameDataManager.GameData.IsGivenBrokenCoin)
                    {
                        GameDataManager.GameData.IsGivenBrokenCoin = true;
                        GameObject BrokenRewardLayer = Instantiate(this.BrokenRewardLayer);
                        BrokenRewardLayer.transform.SetParent(cvs_Main.transform);
                        BrokenRewardLayer.transform.localPosition = Vector3.zero;
                        noCoinClickCount = -1;
                    }
                    else
                    {
                        noCoinClickCount++;
                        if (noCoinClickCount >= 3)        //币连续点击无效3次后，弹出破产状态面板
                        {
                            noCoinClickCount = 0;
                            if (GameDataManager.GameData.PlayerCoins <= 0)
                            {
                                GameObject BrokenLayer = Instantiate(this.BrokenLayer);
                                BrokenLayer.transform.SetParent(cvs_Main.transform);
                                BrokenLayer.transform.localPosition = Vector3.zero;
                            }
                        }

                        // The offer panel opens only once per raised IsBorkenShow, because the
                        // flag is cleared before the panel is shown.
                        if (OfferConfigManager.Init.IsGetOffer && OfferConfigManager.Init.IsBorkenShow)
                        {
                            OfferConfigManager.Init.IsBorkenShow = false;
                            OfferConfigManager.Init.ShowOfferPanel();
                        }
                    }
                }
                break;
            case 1:
                // Ignored while the wall is rising. With no walls left, the props shop opens
                // instead.
                if (!isRiseWall)
                {
                    if (GameDataManager.GameData.PlayerWall > 0)
                    {
                        VB.Init.IsShowGoalEffect = true;
                        VB.Init.CheckGoal(GoalTargetType.UseProps);
                        RiseWall();
                        GameDataManager.Init.ItemChange("Wall", -1, "USE");
                        VB.Init.AchieveAddFactor(CommonFactorType.UseWall, 1);
                    }
                    else
                    {
                        InitShopLayer(MallType.Props);
                    }
                }
                break;
            case 2:
                // Ignored while a long push is active. The sound is skipped when the slider is
                // already coming back, so a second tap does not replay it.
                if (!GameDataManager.GameData.SliderInfo.LongPush)
                {
                    if (GameDataManager.GameData.PlayerPush > 0)
                    {
                        VB.Init.IsShowGoalEffect = true;
                        VB.Init.CheckGoal(GoalTargetType.UseProps);
                        GameDataManager.GameData.SliderInfo.LastTime = 0;
                        GameDataManager.GameData.SliderInfo.LongPush = true;
                        GameDataManager.GameData.SliderInfo.OutLength = XmlConfigManager.Init._XmlConfig.Common.LongPushMax;
                        if (!GameDataManager.GameData.SliderInfo.Back) //照顾到两次点击的情况
                        {
                            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/long_push"));
                        }
                        GameDataManager.Init.ItemChange("Push", -1, "USE");
                        VB.Init.AchieveAddFactor(CommonFactorType.UsePush, 1);

                        im_Push_Pgs.gameObject.SetActive(true);
                        im_Push_Pgs.fillAmount = 1;
                    }
                    else
                    {
                        InitShopLayer(MallType.Props);
                    }
                }
                break;
            case 3:
                // The stay time is set to the full countdown. The bar is shown only after the
                // guide (GuideIndex > 4), the same condition Update uses to run the countdown.
                if (GameDataManager.GameData.PlayerSpider > 0)
                {
                    VB.Init.IsShowGoalEffect = true;
                    VB.Init.CheckGoal(GoalTargetType.UseProps);
                    SpiderModel.gameObject.SetActive(true);
                    SpiderModel.ChangeState(SpiderState.Stand);
                    GameDataManager.GameData.SpiderUp[(int)VB.Init.CurrentMachine] = true;
                    GameDataManager.GameData.SpiderStayTime[(int)VB.Init.CurrentMachine] = XmlConfigManager.Init._XmlConfig.Common.SpiderCountDown;
                    GameDataManager.Init.ItemChange("Spider", -1, "USE");
                    VB.Init.AchieveAddFactor(CommonFactorType.UseSpider, 1);

                    if (GameDataManager.GameData.GuideIndex > 4)
                    {
                        im_Spider_Pgs.gameObject.SetActive(true);
                        im_Spider_Pgs.fillAmount = 1;
                    }
                }
                else
                {
                    InitShopLayer(MallType.Props);
                }
                break;
            case 4:
                // The skill panel is created on first use and shown again later. Opening it clears
                // the "new" badge.
                if (SkillPanel.Instance == null)
                {
                    Instantiate(Resources.Load("Prefabs/UI/SkillPanel"));
                    SkillPanel.Instance.Init();
                    SkillPanel.Instance.SetIndex(0);
                }
                else
                {
                    SkillPanel.Instance.Show();
                }

                SkillShowNew(false);
                break;
            case 5:
                GameObject dailyQuestPanel = Instantiate(DailyQuest);
                dailyQuestPanel.transform.SetParent(cvs_Main.transform);
                dailyQuestPanel.transform.localPosition = Vector3.zero;
                break;
            case 6:
                // Returns without effect when there is no festival data.
                if (GameDataManager.GameData.Festival == null)
                {
                    return;
                }
                FestivalConfigManager.Init.ShowFestivalPanel(false);
                break;
            case 7:
                im_New.SetActive(false);
                SceneManager.LoadScene("FavoScene", LoadSceneMode.Additive);
                break;
            case 8:
                // When SlotCount is not negative, runs the ActiveSlot goal check and saves.
                if (GameDataManager.GameData.SlotCount >= 0)
                {
                    VB.Init.IsShowGoalEffect = false;
                    VB.Init.CheckGoal(GoalTargetType.ActiveSlot);
                    GameDataManager.Init.SaveData(false);
                }
                break;
            case 11:
                break;
            case 12:
                InitShopLayer(MallType.Coins);
                break;
            case 13:
                InitShopLayer(MallType.Gems);
                break;
            case 14:
                InitShopLayer(MallType.Props);
                break;
            case 15:
                SceneManager.LoadScene("FacebookScene", LoadSceneMode.Additive);
                break;
            case 16:
                am_scene.enabled = false;
                break;
            case 17:
                // The "slot" object is found by name and enlarged when it exists, but the item is
                // spent and the bar refilled either way.
                if (GameDataManager.GameData.PlayerSlotLarge > 0)
                {
                    VB.Init.IsShowGoalEffect = true;
                    VB.Init.CheckGoal(GoalTargetType.UseProps);

                    GameObject slot = GameObject.Find("slot");
                    if (slot != null)
                    {
                        slot.GetComponent<SlotMove>().largen(true);
                    }

                    VB.Init.AchieveAddFactor(CommonFactorType.UseSlotLarger, 1);
                    GameDataManager.Init.ItemChange("SlotLarger", -1, "USE");

                    im_Prop_Slot_Pgs.gameObject.SetActive(true);
                    im_Prop_Slot_Pgs.fillAmount = 1;
                }
                else
                {
                    InitShopLayer(MallType.Props);
                }
                break;
            case 18:
                if (AchievePanel.Instance == null)
                {
                    Instantiate(Resources.Load("Prefabs/UI/AchievePanel"));
                    AchievePanel.Instance.Init();
                    AchievePanel.Instance.SetIndex(0);
                }
                else
                {
                    AchievePanel.Instance.Show();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 兑换点阵
    /// </summary>
    public override void CollectWords(LetterRewardType e, float wait)
    {
    }

    /// <summary>
    /// 墙
    /// </summary>
    public void RiseWall()
    {
        isRiseWall = true;
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/wall_up"));
        isDownWall = false;
        GameDataManager.GameData.WallUp[(int)VB.Init.CurrentMachine] = true;
        GameDataManager.GameData.WallTime[(int)VB.Init.CurrentMachine] = 0;
        GameDataManager.GameData.WallStayTime[(int)VB.Init.CurrentMachine] = XmlConfigManager.Init._XmlConfig.Common.WallStayTime;
        Walls.SetActive(true);
        if (!im_Wall_Pgs.gameObject.activeSelf)
        {
            im_Wall_Pgs.gameObject.SetActive(true);
        }
        im_Wall_Pgs.fillAmount = 1;
    }

    /// <summary>
    /// Clearing WallUp stops Update's wall timer. Walls stay active until the lowering branch
    /// reaches y -40.
    /// </summary>
    private void DownWall()
    {
        GameDataManager.GameData.WallUp[(int)VB.Init.CurrentMachine] = false;
        isRiseWall = false;
        isDownWall = true;
        if (im_Wall_Pgs.gameObject.activeSelf)
        {
            im_Wall_Pgs.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 增加长推次数
    /// </summary>
    /// <param name="count"></param>
    public void AddSliderPush(int count)
    {
        if (!GameDataManager.GameData.SliderInfo.LongPush)
        {
            GameDataManager.GameData.SliderInfo.LongPush = true;
            GameDataManager.GameData.SliderInfo.OutLength = XmlConfigManager.Init._XmlConfig.Common.LongPushMax;
            count--;
            if (count > 0)
            {
                GameDataManager.GameData.SliderInfo.Count = count;
            }
            im_Push_Pgs.gameObject.SetActive(true);
            im_Push_Pgs.fillAmount = 1;
        }
        else
        {
            GameDataManager.GameData.SliderInfo.Count += count;
        }
    }

    /// <summary>
    /// 铲平台 震动
    /// </summary>
    public override void ShakePlatform()
    {
        foreach (GameObject go in VB.Init.GardenCoinList)
        {
            if (go == null)
            {
                continue;
            }

            Rigidbody rigidbody = go.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                continue;
            }

            rigidbody.AddForce(new Vector3(0, 50, -20), ForceMode.Impulse);
        }
    }


    /// <summary>
    /// Same as ShakePlatform with the impulse scaled by level; for example, 0.5 gives (0, 25, -10).
    /// Afterwards ShakeEnergy is reset to zero.
    /// </summary>
    public void ShakePlatformByLevel(float level)
    {
        foreach (GameObject go in VB.Init.GardenCoinList)
        {
            if (go == null)
            {
                continue;
            }

            Rigidbody rigidbody = go.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                continue;
            }

            rigidbody.AddForce(new Vector3(0, 50, -20) * level, ForceMode.Impulse);
        }

        GameDataManager.GameData.ShakeEnergy = 0;
    }

    /// <summary>
    /// 获得随机类型的奖励
    /// </summary>
    public void ProductLevelUp()
    {
        GameDataManager.GameData.LevelReward = new LevelReward();
        GameDataManager.GameData.LevelReward.Type = (LevelRewardType)UnityEngine.Random.Range(0, 5);

        GameDataManager.GameData.LevelReward.Reward = XmlConfigManager.Init._XmlConfig.Common.LevelUpBonus[(int)GameDataManager.GameData.LevelReward.Type];

        im_LevelReward.sprite = LevelUpReward[(int)GameDataManager.GameData.LevelReward.Type];
    }

    #region 界面加载

    /// <summary>
    /// 创建道具面板
    /// </summary>
    /// <param name="index"></param>
    void InitPropsLayer(int index)
    {
        GameObject PropLayer = Instantiate(this.PropLayer);
        PropLayer.transform.SetParent(cvs_Main.transform);
        PropLayer.transform.localPosition = Vector3.zero;

        PropsLayerBase pb = PropLayer.GetComponent<PropsLayerBase>();
        pb.Init(index);
    }

    /// <summary>
    /// 加载商城场景
    /// </summary>
    /// <param name="malltype"></param>
    void InitShopLayer(MallType malltype)
    {
        VB.Init.MallType = malltype;
        ShopScene ss = FindObjectOfType<ShopScene>();
        if (ss == null)
        {
            SceneManager.LoadScene("ShopScene", LoadSceneMode.Additive);
        }
        else
        {
            ss.ChangeTab();
        }
    }
    #endregion

    /// <summary>
    /// Receives one SendMessage argument: [0] is the item name string and [1] is a boxed int.
    /// Unboxing with (int) needs exactly a boxed int there. FavBox is queued in AddSlotReward and
    /// animated, and every other effect resolves at once.
    /// </summary>
    public void SlotReward(object[] item)
    {
        SpecialEffect effect = (SpecialEffect)(int)item[1];
        if (effect != SpecialEffect.FavBox)
        {
            SlotRewardEffect((string)item[0], effect);
        }
        else
        {
            if (VB.Init.AddSlotReward == null)
            {
                VB.Init.AddSlotReward = new List<SpecialEffect>();
            }
            VB.Init.AddSlotReward.Add(effect);
            StartCoroutine(SlotRewardFavoEffect());
        }
    }

    /// <summary>
    /// Every effect except Coin150 resolves immediately. Coin150 plays the chip eruption effect and
    /// is queued in AddSlotReward, and SlotCheckResult does nothing for it.
    /// </summary>
    public void SlotRewardEffect(string item, SpecialEffect effect)
    {
        VB.Init.IsShowGoalEffect = true;
        if (effect != SpecialEffect.Coin150)
        {
            SlotCheckResult(effect);
        }
        else if (effect == SpecialEffect.Coin150)
        {
            AudioManager.Init.PlayOneShot("777_cashout");
            GameObject go = Instantiate(Resources.Load("Prefabs/UI/ChipEruptEffect")) as GameObject;
            go.transform.SetParent(cvs_Main.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            if (VB.Init.AddSlotReward == null)
            {
                VB.Init.AddSlotReward = new List<SpecialEffect>();
            }
            VB.Init.AddSlotReward.Add(effect);
        }
    }

    /// <summary>
    /// 祈福
    /// </summary>
    public IEnumerator SlotRewardFavoEffect()
    {
        VB.Init.IsShowGoalEffect = true;
        SpecialEffect effect = SpecialEffect.FavBox;
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/FavoGetEffect"));
        go.transform.SetParent(go_CoinEffect);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        Image go_favo = go.transform.Find("go_Favo").GetComponent<Image>();
        go.transform.DOLocalMoveY(10, 0.25f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
        {
            Vector3 pos = gameObject.GetComponent<Camera>().WorldToScreenPoint(InitCoin.Instance.DefaultPutPos);

            //进背包
            go.transform.DOMove(pos, 0.5f);
            go_favo.transform.DORotate(new Vector3(0, 0, -90), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                AudioManager.Init.PlayOneShot("egg_open");
                go_favo.sprite = Resources.Load<Sprite>("Textures/PlayScene/ball_open");
                go_favo.transform.localPosition += new Vector3(0, 36, 0);
                go_favo.SetNativeSize();
                go_favo.transform.localRotation = Quaternion.identity;
            });
        });
        // The prefab's Animator is disabled so the sprite and transform set here are not
        // overridden.
        go.GetComponent<Animator>().enabled = false;
        go_favo.sprite = Resources.Load<Sprite>($"Textures/PlayScene/ball");

        go_favo.transform.localScale = Vector3.one;
        go_favo.SetNativeSize();
        go_favo.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(2);

        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/collection_fly"));
        SlotCheckResult(effect);

        yield return new WaitForSeconds(1);

        Destroy(go);
    }

    /// <summary>
    /// Most effects spawn a random special coin of that kind through AddCoins. CallCoinBox requests
    /// a CoinBox coin, LargeCoin enlarges three coins, and CoinRain sends 8. FavBox removes only
    /// the first matching queued entry, so each call consumes one.
    /// </summary>
    public void SlotCheckResult(SpecialEffect effect)
    {
        switch (effect)
        {
            case SpecialEffect.CallBig:
                ItemProperty prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.LargeCoin:
                ChangeLargerCoin(3);
                break;
            case SpecialEffect.FavBox:
                if (VB.Init.AddSlotReward != null)
                {
                    for (int i = 0; i < VB.Init.AddSlotReward.Count; i++)
                    {
                        if (VB.Init.AddSlotReward[i] == effect)
                        {
                            VB.Init.AddSlotReward.RemoveAt(i);
                            break;
                        }
                    }
                }
                ItemProperty propFavo = SpecialManager.GetInstance().RandomSkillFavo();
                InitCoin.Instance.AddFavo(propFavo, InitCoin.Instance.DefaultPutPos, 0, false, true);
                break;
            case SpecialEffect.Egg:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.Shake:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.CoinRain:
                SendMessage("CoinRain", 8);
                break;
            case SpecialEffect.CallCoinBox:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(SpecialEffect.CoinBox);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.Bomb:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.Spin:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.Ice:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.Exp:
                prop = SpecialManager.GetInstance().RandomSpecialCoin(effect);
                SendMessage("AddCoins", prop);
                break;
            case SpecialEffect.Coin150:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 放大币
    /// </summary>
    /// <param name="largeCount"></param>
    public void ChangeLargerCoin(int largeCount)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < VB.Init.GardenCoinList.Count; i++)
        {
            GameObject go = VB.Init.GardenCoinList[i];
            if (go != null && go.activeSelf && go.name.Contains("Coin_Def"))
            {
                list.Add(go);
            }
        }

        AudioManager.Init.PlayOneShot("coin_change");

        while (list.Count > 0 && largeCount > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            GameObject go = list[index];
            if (go == null)
            {
                list.RemoveAt(index);
                continue;
            }

            go.name = "Coin_Larger(Clone)";
            // Stretches the coin to 5 on the y axis over 1 s and sets its mass to 5 when it has a
            // Rigidbody.
            go.transform.DOScaleY(5, 1f);
            if (go.GetComponent<Rigidbody>() != null)
            {
                go.GetComponent<Rigidbody>().mass = 5;
            }

            list.Remove(go);
            largeCount--;
        }
    }
}
