using System.Xml.Serialization;

/// <summary>
/// Global tuning values from the &lt;Common&gt; element of the configuration. Single values are
/// attributes; lists are child elements holding one &lt;Value&gt; per entry, for example
/// &lt;PropsPrice&gt;&lt;Value&gt;10&lt;/Value&gt;&lt;Value&gt;20&lt;/Value&gt;&lt;/PropsPrice&gt;.
/// Times are seconds unless named otherwise.
/// </summary>
public class Common
{
    [XmlAttribute("AD_Coin")]
    public int AD_Coin { get; set; }
    [XmlAttribute("AD_Diamond")]
    public int AD_Diamond { get; set; }

    [XmlAttribute("BombSize")]
    public float BombSize { get; set; }
    [XmlAttribute("BombTime")]
    public int BombTime { get; set; }

    /// <summary>
    /// Combo_Count collects within Combo_Time milliseconds make a combo.
    /// </summary>
    [XmlAttribute("Combo_Count")]
    public int Combo_Count { get; set; }
    [XmlAttribute("Combo_Time")]
    public int Combo_Time { get; set; }

    [XmlAttribute("FBLoginRewardCoin")]
    public int FBLoginRewardCoin { get; set; }
    [XmlAttribute("FBLoginRewardGem")]
    public int FBLoginRewardGem { get; set; }

    [XmlAttribute("FullAdEnable")]
    public bool FullAdEnable { get; set; }

    [XmlAttribute("GiftBoxMax")]
    public int GiftBoxMax { get; set; }

    /// <summary>
    /// Gem price of the second and third smash.
    /// </summary>
    [XmlArray("GoldEggsCost"), XmlArrayItem("Value")]
    public int[] GoldEggsCost { get; set; }

    /// <summary>
    /// Weights, out of 100, of the three prizes of the first smash.
    /// </summary>
    [XmlArray("GoldEggsPby"), XmlArrayItem("Value")]
    public int[] GoldEggsPby { get; set; }

    [XmlAttribute("HttpRequestTime")]
    public float HttpRequestTime { get; set; }

    /// <summary>
    /// Level-up reward amount, indexed by LevelRewardType.
    /// </summary>
    [XmlArray("LevelUpBonus"), XmlArrayItem("Value")]
    public int[] LevelUpBonus { get; set; }
    [XmlAttribute("LevelUpDiamondBonus")]
    public int LevelUpDiamondBonus { get; set; }

    [XmlAttribute("LongPushMax")]
    public int LongPushMax { get; set; }

    [XmlAttribute("NoMouseMoveTimeRequestFullAd")]
    public float NoMouseMoveTimeRequestFullAd { get; set; }

    /// <summary>
    /// Come-back reminders, in minutes.
    /// </summary>
    [XmlAttribute("NoticeFirstTime")]
    public int NoticeFirstTime { get; set; }
    [XmlAttribute("NoticeSecondTime")]
    public int NoticeSecondTime { get; set; }
    [XmlAttribute("NoticeThirdTime")]
    public int NoticeThirdTime { get; set; }
    [XmlAttribute("NoticeFourthTime")]
    public int NoticeFourthTime { get; set; }

    [XmlAttribute("OfflineCoinCount")]
    public int OfflineCoinCount { get; set; }
    [XmlAttribute("OfflinePdtCoinTime")]
    public float OfflinePdtCoinTime { get; set; }
    [XmlAttribute("OnlineCoinCount")]
    public int OnlineCoinCount { get; set; }
    [XmlAttribute("OnlinePdtCoinTime")]
    public float OnlinePdtCoinTime { get; set; }

    /// <summary>
    /// Gem price of the props: 0 wall, 1 push, 2 spider, 3 slot larger.
    /// </summary>
    [XmlArray("PropsPrice"), XmlArrayItem("Value")]
    public int[] PropsPrice { get; set; }

    [XmlAttribute("ReCheckNetwork")]
    public float ReCheckNetwork { get; set; }
    [XmlAttribute("ReviewPopupCount")]
    public int ReviewPopupCount { get; set; }

    [XmlAttribute("SetUpCoinCount")]
    public int SetUpCoinCount { get; set; }
    [XmlAttribute("SetUpGemCount")]
    public int SetUpGemCount { get; set; }

    /// <summary>
    /// Props of a new save: 0 wall, 1 push, 2 spider.
    /// </summary>
    [XmlArray("SetUpPropsCount"), XmlArrayItem("Value")]
    public int[] SetUpPropsCount { get; set; }

    /// <summary>
    /// Shake energy thresholds of the three shake strengths; the last is the maximum.
    /// </summary>
    [XmlArray("ShakeEnergyLimit"), XmlArrayItem("Value")]
    public int[] ShakeEnergyLimit { get; set; }

    [XmlAttribute("SliderPushDefault")]
    public float SliderPushDefault { get; set; }
    [XmlAttribute("SpiderCountDown")]
    public float SpiderCountDown { get; set; }

    /// <summary>
    /// Player levels at which the ad button and the daily quests appear.
    /// </summary>
    [XmlAttribute("UnlockAdVideo")]
    public int UnlockAdVideo { get; set; }
    [XmlAttribute("UnlockDailyQuest")]
    public int UnlockDailyQuest { get; set; }

    [XmlAttribute("UpLimitCoin")]
    public int UpLimitCoin { get; set; }
    [XmlAttribute("WallStayTime")]
    public float WallStayTime { get; set; }
}
