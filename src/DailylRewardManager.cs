/*
 * Once the time service has synced, the manager decides whether to show the daily-reward page. It
 * makes sure a seven-slot claim array exists and skips early launches and an unfinished guide. It
 * also skips a player who has already claimed today, clears the week's claims when the last claim
 * is older than this Monday, and resets the monthly day counter when the month changes. It then
 * turns today into a Monday-based index from 0 to 6 and creates the page prefab with it. The
 * remaining classes and structs are plain data holders, including an XML-mapped festival config
 * whose string properties round-trip DateTime values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class DailylRewardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one exposed.
    /// </summary>
    public static DailylRewardManager Instance;

    public Sprite[] sp_Stars;
    public Image p_levelup;

    /// <summary>
    /// Starts true and is set to false in Popup at the moment a page is created.
    /// </summary>
    bool Received = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
        // If sync has already finished, the check runs at once; otherwise it waits for the
        // SyncSucc event, so it never reads Now() before the time has been synced.
        if (TimeManager.Init.Sync)
        {
            TimeSynComplete();
        }
        else
        {
            TimeManager.Init.SyncSucc += TimeSynComplete;
        }
    }



    void OnDestroy()
    {
        // Removes the handler so the event does not call back into a destroyed object; removing a
        // handler that was never added leaves the event unchanged.
        TimeManager.Init.SyncSucc -= TimeSynComplete;
    }

    public void TimeSynComplete()
    {
        // A null or empty array is replaced by seven false slots, one per weekday from Monday at
        // index 0 to Sunday at index 6, matching the index built at the end of this method.
        if (GameDataManager.GameData.DailylReward_Status == null || GameDataManager.GameData.DailylReward_Status.Length <= 0)
        {
            GameDataManager.GameData.DailylReward_Status = new bool[7];

            for (int i = 0; i < GameDataManager.GameData.DailylReward_Status.Length; i++)
            {
                GameDataManager.GameData.DailylReward_Status[i] = false;
            }
        }

        // This runs after the array setup, so the array exists even when no popup follows: on the
        // first launch (LaunchCount of 1 or less) or while GuideIndex is 5 or less.
        if (GameDataManager.GameData.LaunchCount <= 1 || GameDataManager.GameData.GuideIndex <= 5)
            return;

        //今天领取过了，直接退出
        if (GameDataManager.GameData.DailylReward_TheLastTime.Date == TimeManager.Init.Now().Date)
        {
            return;
        }
        //上次领取在本周一之前
        if (GameDataManager.GameData.DailylReward_TheLastTime < TimeManager.Init.Now().Date.AddDays(-(((int)TimeManager.Init.Now().DayOfWeek + 6) % 7)))
        {
            // This runs when the last claim came before this week's Monday, even if the player
            // skipped Monday. A player who has never claimed has the default time, so that case
            // also lands here.
            for (int i = 0; i < GameDataManager.GameData.DailylReward_Status.Length; i++)
            {
                // Clears every weekday slot. The Monday threshold above is Now().Date minus
                // (DayOfWeek + 6) % 7 days: Sunday (0) gives 6 and Wednesday (3) gives 2, so a
                // Sunday still counts as part of the week that began six days earlier.
                GameDataManager.GameData.DailylReward_Status[i] = false;
            }
        }

        //历史领取时间和当前时间不在同一个月时，清零当月领取天数的连续性记录
        if (GameDataManager.GameData.DailylReward_TheLastTime != default(DateTime))
        {
            // The default DateTime is excluded because its year would always differ. Year is
            // compared as well as month, so the same month of a later year still resets the
            // counter.
            if (GameDataManager.GameData.DailylReward_TheLastTime.Month != TimeManager.Init.Now().Month
                || GameDataManager.GameData.DailylReward_TheLastTime.Year != TimeManager.Init.Now().Year)
            { GameDataManager.GameData.DailylReward_DayCounter = 0; }//每月1号相关变量要清零
        }

        //今天是周几
        int today = (int)TimeManager.Init.Now().DayOfWeek;
        //周日
        if (TimeManager.Init.Now().DayOfWeek == DayOfWeek.Sunday)
        {
            // DayOfWeek numbers Sunday as 0; making it 7 means the subtraction below maps Monday
            // to 0 and Sunday to 6.
            today = 7;
        }
        today = today - 1;
        // Example: on a Wednesday, DayOfWeek is 3, so the page receives index 2.
        Popup(today);
    }

    void Popup(int today)
    {
        // A page is created only when DailyRewardPage.Instance is null, so a call while one is
        // registered does nothing.
        if (DailyRewardPage.Instance == null)
        {
            Received = false;
            // The page is parented under this object path with worldPositionStays set to false, so
            // it keeps the prefab's local layout values.
            GameObject root = GameObject.Find("cvs_Main/cvs_UI");
            GameObject pageObj = Instantiate(Resources.Load("Prefabs/UI/DailyReward")) as GameObject;
            pageObj.transform.SetParent(root.transform, false);
            // Assigned after Instantiate, so the page's Awake, which Unity runs during Instantiate
            // for an active prefab, cannot see this value yet, while its Start can.
            pageObj.GetComponent<DailyRewardPage>().today = today;
        }
    }
}

public class DailyQuest
{
    public TaskType TaskType { set; get; }
    public List<DailyQuestReward> DailyReward { get; set; }
    /// <summary>
    /// The overall target is the Target of the last reward entry; for example, targets of 5, 10 and
    /// 20 give 20. An empty list throws, and so does a null one.
    /// </summary>
    public int AllTarget
    {
        get { return DailyReward[DailyReward.Count - 1].Target; }
    }
    public int Current { set; get; }
    public int Last { set; get; }
    public bool IsCompeted { set; get; }
    public DateTime CompletedTime { set; get; }
    public DateTime GivenTime { set; get; }
    public DateTime EndTime { set; get; }
}
public class DailyQuestReward
{
    public TaskRewardType RewardType { set; get; }
    public int Reward { set; get; }
    public int Target { set; get; }
    public int Current { set; get; }
    public bool IsCompeted { set; get; }
    public bool IsChecked { set; get; }
    public bool IsGiven { set; get; }
    public DateTime CompletedTime { set; get; }
}

public class LevelReward
{
    public LevelRewardType Type { set; get; }
    public bool IsLevelUp { set; get; }
    public bool IsGiven { set; get; }
    public int Reward { set; get; }//如果为软妹币等，则为领取数值；如果为礼盒，则为礼盒等级。
}



/// <summary>
/// Being a struct, it is copied on assignment, so changing a copy leaves the stored value
/// unchanged, and a default instance has null arrays.
/// </summary>
public struct PlayerAchieve
{
    public float TotalPlayTime { set; get; }
    public float SimPlayTime { set; get; }
    public int GetCoinCount { set; get; }
    public int OncePushCount { set; get; }
    public int TotalUseCount { set; get; }
    public int TotalWallCount { set; get; }
    public int TotalDailyQuestCount { set; get; }
    public int TotalLongPushCount { set; get; }
    public int TotalMiniGameCount { set; get; }
    public int TotalSpinTimes { set; get; }
    public int TotalEggTimes { set; get; }
    public int TotalSlotCoinsCount { set; get; }
    public int TotalFavCount { set; get; }
    public int GetFavPkgCount { set; get; }
    public int SoldFavCount { set; get; }
    public int TotalLostCount { set; get; }//失败次数
    public int GetAllLetterCount { set; get; }//获得单词拼满次数

    public float[] AchieveCurrentCount { set; get; }
    public bool[] IsGetReward { set; get; }
    public int[] AchieveLevels { set; get; }//成就等级
    public int AchievedCount
    {
        // Counts the entries above zero; for example, levels {0, 2, 1, 0} give 2. This throws if
        // AchieveLevels is null.
        get { return AchieveLevels.Count(item => item > 0); }
    }
}
public struct SliderInfo
{
    public bool LongPush { set; get; }
    public bool Out { set; get; }
    public bool Back { set; get; }
    public Vector3 Position { set; get; }
    public int OutLength { set; get; }
    public int Count { set; get; }
    public float LastTime { set; get; }
}
public class SlotBoxInfo
{
    public Vector3 position;
    public bool left;
    public float bigTime;
}
public class Stuff
{
    public string name;
    public Vector3 position;
    public Quaternion rotation;
    public string args;
}
public class EffectInfo
{
    public string Name { set; get; }
    public int Count { set; get; }
    public TaskRewardType Type { set; get; }
}
public struct PlayerGoal
{
    public bool IsFirst { set; get; }
    public bool IsGet { set; get; }
    public bool IsBonus { set; get; }
    public int GetCount { set; get; }
}
public class Festival
{
    public bool IsShow { set; get; }
    public bool IsOld { set; get; }
    public int ItemCount { set; get; }
    public bool IsRdmItems { set; get; }
    public List<FestivalRewadItem> Items { set; get; }
}
public class FestivalRewadItem
{
    public TaskRewardType Type { set; get; }
    public int Count { set; get; }
    public bool IsGet { set; get; }
}
public class Offer
{
    public string Key { set; get; }
    public DateTime EnterShowTime { set; get; }
    public int Count { set; get; }
    public int Bonus { set; get; }
    public bool IsValid { set; get; }
}
public class UserProfile
{
    public string ID { get; set; }
    public string Name { get; set; }
    public string PicUrl { get; set; }
    public Texture2D Pic { set; get; }
    public int Score { set; get; }
    public bool InitCpld { set; get; }
}
public class ScoreData : IComparable<ScoreData>
{
    public string userId { set; get; }
    public string playerName { set; get; }
    public float score { set; get; }
    public int rank { set; get; }
    public string region { set; get; }
    public string platform { set; get; }

    public int CompareTo(ScoreData scoreData)
    {
        if (scoreData == null)
            return 0;

        // The arguments are reversed so that sorting puts the highest score first. Example: with
        // this score at 90 and the other at 70, 70.CompareTo(90) is -1, so this entry sorts before
        // the other. A null argument is treated as equal.
        return scoreData.score.CompareTo(score);
    }
}
public class BindingData//绑定中心需要上传的数据
{
    public string DataId { set; get; }
    public string Score { set; get; }
    public string Rank { set; get; }
    public string Region { set; get; }
    public string Platform { set; get; }
}
public class PlayerData
{
    public PlayerData()
    {
        //用于http客户端注册POST数据的
        TName = string.Format("Player{0}", UnityEngine.Random.Range(1000, 9999));
        Email = "unknown";
    }
    //Ae平台登录验证的，数据中心账号pass
    public string AeCenterToken { set; get; }
    //Ae中心dataid
    public string AeCenterDataId { set; get; }

    public string SocialPlatform { set; get; }
    public string Name { set; get; }
    //Ae中心dataid和pass
    public string SocialToken { set; get; }

    public DateTime ExpirationDate { set; get; }
    public string UserId { set; get; }
    public bool SocialBound { set; get; }
    /// <summary>
    /// 用于登出后保存金币数
    /// </summary>
    public int DailyCoins { set; get; }
    /// <summary>
    /// 检查dirty的开关
    /// </summary>
    public bool IsLogon { set; get; }
    /// <summary>
    /// 用于http客户端注册POST数据的
    /// </summary>
    public string TName { get; set; }
    //唯一登录码，用于数据中心账号密码。可以是email字段的值
    /// <summary>
    /// 用于http客户端注册POST数据的
    /// </summary>
    public string Email { get; set; }
}

public class SkusInfo
{
    public string title { set; get; }
    public string price { set; get; }
    public string type { set; get; }
    public string description { set; get; }
    public string price_amount_micros { set; get; }
    public string price_currency_code { set; get; }
    public string productId { set; get; }
}
public class GooglePurchaseInfo
{
    public string orderId { set; get; }
    public string packageName { set; get; }
    public string productId { set; get; }
    public string purchaseTime { set; get; }
    public string purchaseState { set; get; }
    public string developerPayload { set; get; }
    public string purchaseToken { set; get; }
    public string signature { set; get; }
}
public class PurchaseInfo
{
    public string orderId { set; get; }
    public string packageName { set; get; }
    public string productId { set; get; }
    public string purchaseTime { set; get; }
    public string purchaseState { set; get; }
    public string developerPayload { set; get; }
    public string purchaseToken { set; get; }
}
public class VerificationInfo
{
    public string PurchaseInfo { set; get; } //发票号
    public string Signature { set; get; }//签名
    public string AppId { set; get; }
    public string Provider { set; get; }//GOOGLE_PLAY 不变
}

public class ResultInfo
{
    public string Result { set; get; }
    public string Signature { set; get; }
}

public class FestivalConfig
{
    /// <summary>
    /// XmlSerializer maps each property to the element named in its attribute; DateTime values
    /// travel only through the string properties below.
    /// </summary>
    [System.Xml.Serialization.XmlElement("GiftBox")]
    public GiftBox GiftBox { get; set; }

    [System.Xml.Serialization.XmlElement("Asset")]
    public Asset Asset { get; set; }

    [System.Xml.Serialization.XmlElement("Report")]
    public Report Report { get; set; }

    //活动开始时间 时间格式为:yyyy-MM-dd HH:mm:ss
    [System.Xml.Serialization.XmlElement("BeginTime")]
    public string S_BeginTime
    {
        // The getter writes the fixed pattern, while the setter uses DateTime.Parse, which follows
        // the current culture; a value it cannot read throws during deserialization.
        get { return BeginTime.ToString("yyyy-MM-dd HH:mm:ss"); }
        set { BeginTime = DateTime.Parse(value); }
    }

    /// <summary>
    /// XmlIgnore keeps the DateTime out of the XML, so only S_BeginTime is written and read.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public DateTime BeginTime { set; get; }

    //活动结束时间
    [System.Xml.Serialization.XmlElement("EndTime")]
    public string S_EndTime
    {
        // Works the same way as S_BeginTime, with the same parsing rules.
        get { return EndTime.ToString("yyyy-MM-dd HH:mm:ss"); }
        set { EndTime = DateTime.Parse(value); }
    }

    [System.Xml.Serialization.XmlIgnore()]
    public DateTime EndTime { set; get; }

    //资源包名
    [System.Xml.Serialization.XmlElement("AssetName")]
    public string AssetName { set; get; }

    //唯一性标识
    [System.Xml.Serialization.XmlElement("Key")]
    public string Key { set; get; }

    //礼盒解锁一个拼图碎片，该拼图碎片必须由遗产AssetName（Asset.AsItem.Name）表示
    [System.Xml.Serialization.XmlElement("UnlockPuzzleCount")]
    public int UnlockPuzzleCount { get; set; }

    //礼物盒随机个数范围
    [System.Xml.Serialization.XmlElement("RdmPuzzleCount")]
    public int RdmPuzzleCount { get; set; }

    //节日玩法的介绍界面显示内容
    [System.Xml.Serialization.XmlElement("Content")]
    public string Content { get; set; }

    //节日玩法的介绍界面显示内容的每行文字的位置
    [System.Xml.Serialization.XmlElement("ContentItemPos")]
    public string ContentItemPos { get; set; }

    //节日玩法的介绍界面随机内容，表示开启该玩法卡包会随机到不同的礼物盒。
    //这些内容和大厅截图一起显示，这是一个｜分割的字符串。个数随机
    [System.Xml.Serialization.XmlElement("RdmContent")]
    public string RdmContent { get; set; }

    //下载资源失败时的提示
    [System.Xml.Serialization.XmlElement("Error_GetAsset")]
    public string Error_GetAsset { get; set; }

}

public class GiftBox
{
    /// <summary>
    /// Because XmlElement is placed on a list, each GbItem element sits directly under GiftBox with
    /// no wrapper element around the list.
    /// </summary>
    [System.Xml.Serialization.XmlElement("GbItem")]
    public List<GbItem> GbItem { get; set; }
}

public class GbItem
{
    //内容显示的名称
    [System.Xml.Serialization.XmlAttribute("Name")]
    public string Name { get; set; }

    //内容类型
    [System.Xml.Serialization.XmlAttribute("Type")]
    public TaskRewardType Type { get; set; }

    //内容在随机中的机率（它的实际机率是 P = item.prob/总prob）（0~1000，值越大机率越大）
    [System.Xml.Serialization.XmlAttribute("Prob")]
    public int Prob { get; set; }

    //当类型为Coins等时，显示附加值
    [System.Xml.Serialization.XmlAttribute("Value")]
    public int Value { get; set; }

    //是否是顶级物品，特殊物品都会显示动作
    [System.Xml.Serialization.XmlAttribute("Top")]
    public bool Top { get; set; }

    //排序，降序排列
    [System.Xml.Serialization.XmlAttribute("Order")]
    public int Order { get; set; }
}

public class Asset
{
    /// <summary>
    /// As with GiftBox, each AsItem element appears directly under Asset, one per list entry.
    /// </summary>
    [System.Xml.Serialization.XmlElement("AsItem")]
    public List<AsItem> AsItem { get; set; }
}

public class AsItem
{
    //名称，做为索引key
    [System.Xml.Serialization.XmlAttribute("Name")]
    public string Name { get; set; }

    //资源类型，只能是Prefab或是Texture
    [System.Xml.Serialization.XmlAttribute("Type")]
    public AssetsType Type { get; set; }

    //资源路径
    [System.Xml.Serialization.XmlAttribute("Path")]
    public string Path { get; set; }

    //材质的Shader名称
    [System.Xml.Serialization.XmlAttribute("Shader")]
    public string Shader { get; set; }

    //如遗产是一个粒子系统，它使用的Shader
    [System.Xml.Serialization.XmlAttribute("ParticleShader")]
    public string ParticleShader { get; set; }
}

public class Report
{
    /// <summary>
    /// Title and Desc are read as attributes of the Report element, not as child elements.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("Title")]
    public string Title { get; set; }

    [System.Xml.Serialization.XmlAttribute("Desc")]
    public string Desc { get; set; }

}
