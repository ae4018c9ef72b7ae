using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serialized save record for one player. The constructor sets new-player defaults and reads
/// XmlConfigManager and TimeManager, so both must be ready before a GameData is created.
/// </summary>
[Serializable]
public class GameData {
    /// <summary>
    /// A fresh object always has Guid.Empty here, so every constructed record gets a new id.
    /// </summary>
    public Guid DataID;
    public string FbAccount;

    /// <summary>
    /// 音乐开关
    /// </summary>
    public bool IsMusicOpen;

    /// <summary>
    /// 音效开关
    /// </summary>
    public bool IsSoundOpen;

    /// <summary>
    /// 震动开关
    /// </summary>
    public bool IsVibrateOpen;

    /// <summary>
    /// 特效开关
    /// </summary>
    public bool IsParticleOpen;

    /// <summary>
    /// 消息通知开关
    /// </summary>
    public bool IsNoticeOpen;

    /// <summary>
    /// 游戏次数
    /// </summary>
    public int LaunchCount;

    /// <summary>
    /// 已显示过评价
    /// </summary>
    public bool RateScreenShown;

    /// <summary>
    /// 是否已经评
    /// </summary>
    public bool IsRateUs;

    /// <summary>
    /// 上次评价类型
    /// </summary>
    public ReviewType ReviewType;

    /// <summary>
    /// 评价Popup出现的下标
    /// </summary>
    public int ReviewPopupIndex;

    /// <summary>
    /// 是否第一次给金币打破的窗户
    /// </summary>
    public bool IsGivenBrokenCoin;

    /// <summary>
    /// 国家
    /// </summary>
    public string Country;

    /// <summary>
    /// 默认onlineingame模式,
    /// </summary>
    public MachineType DefaultMachine;

    /// <summary>
    /// 是否是新的一天
    /// </summary>
    public bool IsNewDay;

    public string referrer;
    public bool FullAD;
    public bool IsUpdate1;

    #region PlayerDataModel

    /// <summary>
    /// 角色等级
    /// </summary>
    public int PlayerLevel;

    /// <summary>
    /// 角色经验(修改为总经验)
    /// </summary>
    public int PlayerExp;

    /// <summary>
    /// 升级所需经验
    /// </summary>
    public int PlayerLevelExp;

    /// <summary>
    /// 单词数据
    /// </summary>
    public String LetterData;

    /// <summary>
    /// 温馨小屋喜欢的东东
    /// </summary>
    public String HouseFav;

    /// <summary>
    /// 精致庭院喜欢的东东
    /// </summary>
    public string CourtyardFav;

    /// <summary>
    /// 生态花园喜欢的东东
    /// </summary>
    public string GardenFav;

    /// <summary>
    /// 各个场景要放入的东西的数量
    /// </summary>
    public int[] PutInCount;

    /// <summary>
    /// 是否是第一次进入温馨小屋
    /// </summary>
    public bool FirstHouse;

    /// <summary>
    /// 是否是第一次进入精致庭院
    /// </summary>
    public bool FirstCourtyard;

    /// <summary>
    /// 是否是第一次进入生态花园
    /// </summary>
    public bool FirstGarden;

    /// <summary>
    /// 每日任务
    /// </summary>
    public DailyQuest DailyQuestPro;

    /// <summary>
    /// 成就
    /// </summary>
    public PlayerAchieve PlayerAchieve;

    /// <summary>
    /// 玩家拥有的游戏币
    /// </summary>
    public int PlayerCoins;
    /// <summary>
    /// 手里拿着的金币
    /// </summary>
    public int CoinInHand;

    /// <summary>
    /// 玩家拥有的钻石
    /// </summary>
    public int PlayerDiamond;

    /// <summary>
    /// 3个盒子的信息
    /// </summary>
    public SlotBoxInfo[] SlotBoxInfo;

    /// <summary>
    /// 温馨小屋地上金币的信息
    /// </summary>
    public List<Stuff> HouseCoins;

    /// <summary>
    /// 精致庭院地上金币的信息
    /// </summary>
    public List<Stuff> CourtyardCoins;

    /// <summary>
    /// 生态花园地上金币的信息
    /// </summary>
    public List<Stuff> GardenCoins;

    /// <summary>
    /// 游戏结束时的时间
    /// </summary>
    public DateTime ExitTime;

    /// <summary>
    /// 游戏开始时的时间
    /// </summary>
    public DateTime EnterTime;

    /// <summary>
    /// 冰柱的时间
    /// </summary>
    public float[] IceTime;

    /// <summary>
    /// 栅栏道具的数量
    /// </summary>
    public int PlayerWall;

    /// <summary>
    /// 栅栏是否升起
    /// </summary>
    public bool[] WallUp;

    /// <summary>
    /// 栅栏停留的时间
    /// </summary>
    public float[] WallStayTime;

    /// <summary>
    /// 栅栏升起的时间
    /// </summary>
    public float[] WallTime;

    /// <summary>
    /// 蜘蛛网是否出现
    /// </summary>
    public bool[] SpiderUp;

    /// <summary>
    /// 蜘蛛网停留的时间
    /// </summary>
    public float[] SpiderStayTime;

    /// <summary>
    /// 推车道具的数量
    /// </summary>
    public int PlayerPush;

    /// <summary>
    /// 蜘蛛网道具的数量
    /// </summary>
    public int PlayerSpider;

    /// <summary>
    /// 滑块的信息
    /// </summary>
    public SliderInfo SliderInfo;

    /// <summary>
    /// 拉杆的大小
    /// </summary>
    public int PlayerSlotLarge;

    /// <summary>
    /// 影响硬币再生的时间
    /// </summary>
    public float[] ReloadCoin;

    /// <summary>
    /// 影响钟表出现的时间
    /// </summary>
    public float PlayerClock;

    /// <summary>
    /// 奖励信
    /// </summary>
    public LevelReward LevelReward;

    /// <summary>
    /// 温馨小屋动画信息
    /// </summary>
    public List<string> HouseEggsReward;

    /// <summary>
    /// 精致庭院动画信息
    /// </summary>
    public List<string> CourtyardEggsReward;

    /// <summary>
    /// 生态花园动画信息
    /// </summary>
    public List<string> GradenEggsReward;


    /// <summary>
    /// 温馨小屋准备放入的物品名称
    /// </summary>
    public string[] PreparedFavo;

    /// <summary>
    /// 是否显示了Tap Here箭头
    /// </summary>
    public bool[] IsTapHere;

    /// <summary>
    /// 显示Tap Here的日期
    /// </summary>
    public int TapHereDay;

    /// <summary>
    /// Words奖励是一箱蛋还是一个老虎
    /// </summary>
    public LetterRewardType UnclaimedWordsReward;

    public int[] FavoSetIndex;

    #endregion

    /// <summary>
    /// VIP
    /// </summary>
    public bool Premium;

    /// <summary>
    /// GooglePlay order参数
    /// </summary>
    public String Error;

    /// <summary>
    /// Initialized at the field so the list is never null on a new record.
    /// </summary>
    public List<string> HistoryOrderID = new List<string>();

    public bool TimeZoneFixed;

    /// <summary>
    /// 应用安装到开始体验慢2小时的问题
    /// </summary>
    public long BaseUtcOffset;

    #region 每日奖励

    /// <summary>
    /// 上次领取的时间
    /// </summary>
    public DateTime DailylReward_TheLastTime;

    /// <summary>
    /// 领取状态统计   已经领取时间的时间 / 剩余领取时间
    /// </summary>
    public bool[] DailylReward_Status;

    /// <summary>
    /// 应 策划需求 连续签到天数
    /// </summary>
    public int DailylReward_DayCounter;

    #endregion

    #region 角色数据

    /// <summary>
    /// 当前局数 每10局奖励一次
    /// </summary>
    public int SlotCount;

    public bool SlotCountChange;

    public int EnterSlotCount;

    #endregion

    #region 角色数据

    /// <summary>
    /// 广告幸运转盘 当前次数
    /// </summary>
    public int ADCPlayCount;

    /// <summary>
    /// 广告幸运转盘 上次执行时间
    /// </summary>
    public DateTime ADCLastTime;

    /// <summary>
    /// 广告幸运转盘 服务端返回剩余钻石数
    /// </summary>
    public int ADCDiamond;

    #endregion

    /// <summary>
    /// 节日标识符
    /// </summary>
    public string FestivalKey;

    /// <summary>
    /// 节日内容
    /// </summary>
    public Festival Festival;

    #region itemcost

    /// <summary>
    /// One slot per configured goal. The slots start null, and CurrentGoalIndex starts at -1.
    /// </summary>
    public PlayerGoal[] PlayerGoal;

    /// <summary>
    /// 开启任务的等级
    /// </summary>
    public int StartGoalLevel;

    /// <summary>
    /// 当前的任务下标 -1 标识任务结束
    /// </summary>
    public int CurrentGoalIndex;

    #endregion

    #region 首冲&限时礼包

    /// <summary>
    /// 首冲数据信息
    /// </summary>
    public Offer OfferFirst;

    /// <summary>
    /// 限时礼包数据信息
    /// </summary>
    public Offer OfferLimit;

    /// <summary>
    /// 限时礼包弹出时间
    /// </summary>
    public DateTime OfferPopupTime;

    #endregion

    #region 杀毒

    public PlayerData PlayerData;

    #endregion

    #region 应安装30天后上传数据

    /// <summary>
    /// 30天登陆上传首次上传时间 用于之后上传时间间隔3分钟
    /// </summary>
    public DateTime RetentionFirstUpload;

    /// <summary>
    /// 30天登陆上传时间下标 0 开始
    /// </summary>
    public int RetentionIndex;

    #endregion

    #region 重新发放的物品

    /// <summary>
    /// reissue物品的名字 集合
    /// </summary>
    public List<string> FavoReissueName;

    #endregion

    #region 解锁下一个关卡

    /// <summary>
    /// Index order follows the three scenes: house, courtyard, garden.
    /// </summary>
    public bool[] IsUnlckScene;

    #endregion

    #region 三个场景放入的物品数量

    public int DailyFavoCount;

    #endregion

    /// <summary>
    /// 通关第N关的下标
    /// </summary>
    public int DayIndex;

    #region 花园最后一关的统计

    public int DaySum;

    #endregion

    /// <summary>
    /// 技能展示列表
    /// </summary>
    public string SkillList;

    /// <summary>
    /// 新闻展示列表
    /// </summary>
    public string NewFavItemList;

    /// <summary>
    /// 能量针
    /// </summary>
    public int ShakeEnergy;

    /// <summary>
    /// 新手引导进度
    /// </summary>
    public int GuideIndex;

    /// <summary>
    /// 红色框提示东西
    /// </summary>
    public string ArrowFavo;

    /// <summary>
    /// 等待特殊奖励放入商店的奖励
    /// </summary>
    public List<string> WaitPutInFavo;

    /// <summary>
    /// 新的Skill是否已经显示
    /// </summary>
    public bool NewSkillShow;

    /// <summary>
    /// Rate Us 相关
    /// </summary>
    public bool RateUsFirstShow;

    public bool RateUsTodayShow;

    /// <summary>
    /// 游戏中文本信息的语言信息
    /// </summary>
    public string Language;

    /// <summary>
    /// 慢慢游戏时没有中奖的次数
    /// </summary>
    public int SlotUnWin;

    public int PlayerGift;

    public int PlayerRunGift;

    public int MouseShowCount;

    /// <summary>
    /// Arrays of length 3 hold one entry per scene, in the same order as IsUnlckScene.
    /// </summary>
    public GameData() {
        var config = XmlConfigManager.Init._XmlConfig.Common;
        // Always true in a new object, so DataID is replaced with a new Guid.
        if (this.DataID == Guid.Empty)
            this.DataID = Guid.NewGuid();
        this.FbAccount = "unknown";
        //设置和商店开始
        this.IsMusicOpen = true;
        this.IsSoundOpen = true;
        this.IsVibrateOpen = true;
        this.IsParticleOpen = true;
        this.IsNoticeOpen = true;
        //设置和商店结束
        FirstHouse = true;
        FirstCourtyard = true;
        FirstGarden = true;
        this.PlayerCoins = config.SetUpCoinCount;
        this.PlayerDiamond = config.SetUpGemCount;
        //手里的硬币个数
        this.CoinInHand = 5;
        this.ReloadCoin = new float[5];
        this.UnclaimedWordsReward = LetterRewardType.NULL;
        LaunchCount = 0;
        PutInCount = new int[3];
        ExitTime = TimeManager.Init.Now();
        SlotCount = 0;
        IceTime = new float[3];
        this.SlotBoxInfo = new SlotBoxInfo[3];
        this.WallUp = new bool[3];
        this.WallStayTime = new float[3];
        this.WallTime = new float[3];
        this.PreparedFavo = new string[3];
        this.SpiderUp = new bool[3];
        this.SpiderStayTime = new float[3];
        IsTapHere = new bool[3];
        this.FavoSetIndex = new int[3];
        // Only the first scene starts unlocked.
        this.IsUnlckScene = new bool[] { true, false, false };
        this.LevelReward = new LevelReward();
        this.LevelReward.Type = LevelRewardType.Wall;
        // LevelUpBonus is indexed by the enum value, so it needs an entry at Wall's position.
        this.LevelReward.Reward = config.LevelUpBonus[(int)this.LevelReward.Type];

        // All three achievement arrays share Config.AchieveCount, so an index valid for one is
        // valid for all.
        this.PlayerAchieve = new PlayerAchieve() {
            AchieveCurrentCount = new float[Config.AchieveCount],
            IsGetReward = new bool[Config.AchieveCount],
            AchieveLevels = new int[Config.AchieveCount],
        };

        // SetUpPropsCount needs at least three entries, in the order wall, push, spider.
        this.PlayerWall = config.SetUpPropsCount[0];
        this.PlayerPush = config.SetUpPropsCount[1];
        this.PlayerSpider = config.SetUpPropsCount[2];
        this.PlayerClock = 30;
        this.PlayerLevel = 1;
        // Achievement 0 tracks player level, so it starts equal to the level, 1.
        this.PlayerAchieve.AchieveCurrentCount[0] = this.PlayerLevel;
        this.SliderInfo = new SliderInfo();
        IsUpdate1 = true;

        TimeZoneFixed = false;

        this.PlayerGoal = new PlayerGoal[XmlConfigManager.Init._XmlConfig.Goal.GoalItem.Count];

        CurrentGoalIndex = -1;

        PlayerData = new PlayerData();

        // Both times start at 1970-01-01, earlier than any real enter or upload time.
        RetentionFirstUpload = EnterTime = new DateTime(1970, 1, 1);

        FavoReissueName = new List<string>();

        DefaultMachine = MachineType.Garden;

        GuideIndex = -1;

        WaitPutInFavo = new List<string>();

        EnterSlotCount = 5;
    }
}
