/*
 * Maps the game's XML configuration onto plain classes that XmlSerializer fills from attributes
 * and child elements, with XmlConfig as the root that holds one section per element name. Most
 * sections are a list of item elements plus a few scalar attributes. A few classes add XmlIgnore
 * or getter-only properties that parse or regroup the raw values on first read and cache the
 * result, so later edits to the raw properties do not show up in them. SkillLevel and NewFavItem
 * rebuild their cache whenever it is empty, so an empty parse result is parsed again on the next
 * read.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Root of the document: each property is filled from the child element named in its XmlElement
/// attribute, and a missing element leaves that property null.
/// </summary>
public class XmlConfig
{
    [XmlElement("AchievementList")]
    public AchievementList AchievementList { get; set; }

    [XmlElement("DailyReward")]
    public DailyReward DailyReward { get; set; }

    [XmlElement("DailyTask")]
    public DailyTask DailyTask { get; set; }

    [XmlElement("ExpCoin")]
    public ExpCoin ExpCoin { get; set; }

    [XmlElement("CoinList")]
    public CoinList CoinList { get; set; }

    [XmlElement("Continuous")]
    public Continuous Continuous { get; set; }
    /// <summary>
    /// Uses the Continuous class under a different element name, so a ContinuousDays element must
    /// have the same CItem children.
    /// </summary>
    [XmlElement("ContinuousDays")]
    public Continuous ContinuousDays { get; set; }

    [XmlElement("LevelExp")]
    public LevelExp LevelExp { get; set; }

    [XmlElement("Common")]
    public Common Common { get; set; }

    [XmlElement("Slot")]
    public SlotBonus Slot { get; set; }

    [XmlElement("Spin")]
    public Spin Spin { get; set; }
    [XmlElement("Help")]
    public Help Help { get; set; }

    /// <summary>
    /// Reads a PayTable element with the same HItem shape as Help.
    /// </summary>
    [XmlElement("PayTable")]
    public Help PayTable { get; set; }

    [XmlElement("Goal")]
    public Goal Goal { get; set; }

    [XmlElement("Special")]
    public Special Special { get; set; }

    [XmlElement("SkillList")]
    public SkillList SkillList { get; set; }

    [XmlElement("NewFavItemList")]
    public NewFavItemList NewFavItemList { get; set; }
}

public class Help
{
    [XmlElement("HItem")]
    public List<HItem> List { get; set; }
}

public class HItem
{
    [XmlAttribute("id")]
    public int ID { get; set; }
    [XmlAttribute("icon")]
    public string icon { get; set; }
}

/// <summary>
/// Slot settings: raw probabilities come from attributes and SlotItem children, and two XmlIgnore
/// dictionaries regroup them for lookup.
/// </summary>
public class SlotBonus
{
    [XmlElement("SlotItem")]
    public List<SlotItem> SlotItem { get; set; }
    
    [XmlAttribute("Same1Prob")]
    public int Same1Prob { get; set; }

    [XmlAttribute("Same2Prob")]
    public int Same2Prob { get; set; }
    [XmlAttribute("Same3Prob")]
    public int Same3Prob { get; set; }
    [XmlAttribute("Same3BaseConfig")]
    public int Same3BaseConfig { get; set; }

    /// <summary>
    /// Lazily built caches; once filled they keep the values read at that moment.
    /// </summary>
    Dictionary<int, int> _sameProbability;
    Dictionary<int, int> _itemProbability;
    [XmlIgnore]
    public Dictionary<int, int> SameProbability
    {
        get
        {
            if (_sameProbability == null)
            {
                _sameProbability = new Dictionary<int, int>();
                // Keys are the match counts 1 to 3, so SameProbability[2] returns Same2Prob.
                _sameProbability.Add(1, Same1Prob);
                _sameProbability.Add(2, Same2Prob);
                _sameProbability.Add(3, Same3Prob);
            }
            return _sameProbability;
        }
    }
    [XmlIgnore]
    public Dictionary<int, int> ItemProbability
    {
        get
        {
            if (_itemProbability == null)
            {
                _itemProbability = new Dictionary<int, int>();
                // Uses the indexer rather than Add, so duplicate levels do not throw and the later
                // item wins; items with level 1 prop 5 then level 1 prop 8 give {1: 8}.
                for (int i = 0; i < SlotItem.Count; i++)
                {
                    _itemProbability[SlotItem[i].Level] = SlotItem[i].Prop;
                }
            }
            return _itemProbability;
        }
    }
}
public class SlotItem
{
    [XmlAttribute("level")]
    public int Level { get; set; }

    [XmlAttribute("prop")]
    public int Prop { get; set; }

    /// <summary>
    /// Enum-typed attributes are matched by XmlSerializer against the enum member names, and an
    /// unknown name makes deserialization fail.
    /// </summary>
    [XmlAttribute("Effect")]
    public SpecialEffect Effect { get; set; }
}

public class Spin
{
    [XmlElement("Spin_1")]
    public Spin_1 Spin_1 { get; set; }
    [XmlElement("Spin_2")]
    public Spin_2 Spin_2 { get; set; }
}

public class SpinMultiplier
{
    [XmlElement("SMItem")]
    public List<SMItem> SMItem { get; set; }
}

public class SMItem 
{
    [XmlAttribute("id")]
    public int ID { get; set; }
    [XmlAttribute("value")]
    public int value { get; set; }

}

public class Spin_1
{
    [XmlElement("SPItem1")]
    public List<SPItem1> ItemList { get; set; }
}
/// <summary>
/// prop is read as an int but prop2 as raw text, so any parsing of prop2 happens outside these
/// classes.
/// </summary>
public class SPItem1
{
    [XmlAttribute("RewardType")]
    public TaskRewardType RewardType { get; set; }
    [XmlAttribute("value")]
    public int value { get; set; }
    [XmlAttribute("prop")]
    public int prop { get; set; }

    [XmlAttribute("prop2")]
    public string prop2 { get; set; }

    [XmlAttribute("site")]
    public int site { get; set; }
}

public class Spin_2
{
    [XmlElement("SPItem2")]
    public List<SPItem2> ItemList { get; set; }
}
public class SPItem2
{
    [XmlAttribute("value")]
    public float value { get; set; }

    [XmlAttribute("color")]
    public string color { get; set; }
    [XmlAttribute("site")]
    public int site { get; set; }
}


public class Continuous
{
    [XmlElement("CItem")]
    public List<CItem> CItemList { get; set; }
}
public class CItem
{
    [XmlAttribute("ID")]
    public int ID { get; set; }
    [XmlAttribute("Reward")]
    public int Reward { get; set; }
    [XmlAttribute("RewardType")]
    public TaskRewardType RewardType { get; set; }
}

/// <summary>
/// ExpCoin and CoinList share the same shape: a list of Item children plus interval and offset
/// attributes.
/// </summary>
public class ExpCoin
{
    [XmlElement("Item")]
    public List<Item> Item { get; set; }

    [XmlAttribute("interval")]
    public int interval { get; set; }

    [XmlAttribute("offset")]
    public int offset { get; set; }
}
public class CoinList
{
    [XmlElement("Item")]
    public List<Item> Item { get; set; }

    [XmlAttribute("interval")]
    public int interval { get; set; }
    [XmlAttribute("offset")]
    public int offset { get; set; }
}

public class SkillList
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create each class it fills.
    /// </summary>
    public SkillList() {}
    [XmlElement("SkillDetail")]
    public List<SkillDetail> SkillDetails;
}

public class SkillDetail
{
    public SkillDetail() {}
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlElement("LevelList")]
    public List<SkillLevel> LevelList { get; set; }

    [XmlAttribute("IconPath")]
    public string IconPath { get; set; }
}

public class SkillLevel
{
    [XmlAttribute("Level")]
    public int Level { get; set; }

    [XmlAttribute("LimitLevel")]
    public int LimitLevel { get; set; }

    [XmlAttribute("ShowValue")]
    public string ShowValue { get; set; }

    // 该技能实际增益的结果值。
    [XmlAttribute("GainValue")]
    public float GainValue { get; set; }

    /// <summary>
    /// Raw text that RequireItems turns into a dictionary through the ToIntDictionary extension.
    /// </summary>
    [XmlAttribute("RequireFavItems")]
    public string RequireFavItems { get; set; }

    Dictionary<int, int> _requireItems;
    [XmlIgnore]
    public Dictionary<int, int> RequireItems
    {
        get
        {
            // Rebuilds when the cache is null or empty, so a requirement string that yields no
            // entries is parsed again on every read.
            if (_requireItems == null || _requireItems.Count < 1)
            {
                _requireItems = new Dictionary<int, int>();
                _requireItems = RequireFavItems.ToIntDictionary();
            }
            return _requireItems;
        }
    }

    public SkillLevel() {}
}

public class NewFavItemList
{
    [XmlElement("NewFavItem")]
    public List<NewFavItem> NewFavItems;

    public NewFavItemList(){ }
}

public class NewFavItem
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("Name")]
    public string Name { get; set; }

    [XmlAttribute("Prob")]
    public int Prob { get; set; }

    [XmlAttribute("SellCoin")]
    public int SellCoin { get; set; }

    [XmlAttribute("BuyDiamond")]
    public int BuyDiamond { get; set; }

    [XmlAttribute("ModelPath")]
    public string ModelPath { get; set; }

    [XmlAttribute("FromSource")]
    public string FromSource { get; set; }

    /// <summary>
    /// Public field used as the cache for Source; as a public member without XmlIgnore,
    /// XmlSerializer also maps it to an element named _source.
    /// </summary>
    public List<string> _source;

    [XmlIgnore]
    public List<string> Source
    {
        get
        {
            if(_source == null)
            {
                _source = new List<string>();
            }

            // Parses FromSource whenever the list is empty, so an empty result is recomputed on
            // each access like RequireItems.
            if(_source.Count <= 0)
            {
                _source = FromSource.GetStringList();
            }
            return _source;
        }
    }
}

/// <summary>
/// Reward table for letter types, not referenced by any XmlConfig property.
/// </summary>
public class WordsReward
{
    [XmlElement("WRItem")]
    public List<WRItem> WRItem { get; set; }
}
public class WRItem
{
    [XmlAttribute("Type")]
    public LetterRewardType Type { get; set; }

    [XmlAttribute("CoinRain")]
    public int CoinRain { get; set; }

    [XmlAttribute("Coin")]
    public int Coin { get; set; }
}

/// <summary>
/// Groups Item lists into ranges bounded by lowerlimit and upperlimit, each with its own interval
/// and offset.
/// </summary>
public class Words
{
    [XmlElement("Level")]
    public List<Level> Level { get; set; }
}
public class Level
{
    [XmlAttribute("lowerlimit")]
    public int lowerlimit { get; set; }
    [XmlAttribute("upperlimit")]
    public int upperlimit { get; set; }
    [XmlAttribute("interval")]
    public int interval { get; set; }
    [XmlAttribute("offset")]
    public int offset { get; set; }

    [XmlElement("Item")]
    public List<Item> Item { get; set; }
}

/// <summary>
/// Shared item row used by ExpCoin, CoinList and Level; each section fills only the attributes it
/// uses, and absent ones stay 0, null or the enum default.
/// </summary>
public class Item
{
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [XmlAttribute("Name")]
    public string Name { get; set; }

    [XmlAttribute("Prob")]
    public int Prob { get; set; }

    [XmlAttribute("exp")]
    public int exp { get; set; }

    [XmlAttribute("value")]
    public int value { get; set; }

    [XmlAttribute("effect")]
    public SpecialEffect effect { get; set; }

    [XmlAttribute("cate")]
    public CoinCategory cate { get; set; }

    [XmlAttribute("LevelLimit")]
    public int LevelLimit { get; set; }
}

public class DailyTask
{
    [XmlElement("DTItem")]
    public List<DTItem> DTItem { get; set; }
}
public class DTItem
{
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [XmlAttribute("TaskType")]
    public TaskType TaskType { get; set; }

    [XmlAttribute("Prob")]
    public int Prob { get; set; }

    [XmlAttribute("Target0")]
    public int Target0 { get; set; }
    [XmlAttribute("Target1")]
    public int Target1 { get; set; }
    [XmlAttribute("Target2")]
    public int Target2 { get; set; }

    [XmlAttribute("Unlock")]
    public int Unlock { get; set; }
}

public class DailyReward
{
    [XmlElement("DRItem")]
    public List<DRItem> DRItem { get; set; }
}
public class DRItem
{
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [XmlAttribute("RewardType")]
    public TaskRewardType RewardType { get; set; }

    [XmlAttribute("Level")]
    public int Level { get; set; }

    [XmlAttribute("Reward")]
    public int Reward { get; set; }

    [XmlAttribute("Unlock")]
    public int Unlock { get; set; }

    [XmlAttribute("Prob")]
    public int Prob { get; set; }
}

public class LevelExp
{
    [XmlAttribute("interval")]
    public int interval { get; set; }

    [XmlAttribute("formula")]
    public int formula { get; set; }

    [XmlElement("LevelItem")]
    public List<LevelItem> LevelItem { get; set; }
}
public class LevelItem
{
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [XmlAttribute("Value")]
    public int Value { get; set; }
}

public class Goal
{
    [XmlElement("GoalItem")]
    public List<GoalItem> GoalItem { get; set; }
}
public class GoalItem
{
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [XmlAttribute("Level")]
    public int Level { get; set; }

    [XmlAttribute("Target")]
    public int Target { get; set; }

    [XmlAttribute("TargetType")]
    public GoalTargetType TargetType { get; set; }

    [XmlAttribute("Reward")]
    public string S_Reward { get; set; }
    [XmlAttribute("RewardType")]
    public string S_RewardType { get; set; }
    [XmlAttribute("Need")]
    public string Need { get; set; }

    /// <summary>
    /// Getter-only and parsed on first read from S_Reward with GetIntArray on '|', then cached.
    /// </summary>
    public int[] Reward
    {
        get
        {
            if (reward == null)
            {
                reward = S_Reward.GetIntArray('|');
            }
            return reward;
        }
    }
    /// <summary>
    /// Parsed separately from S_RewardType with the same separator; nothing here checks that it has
    /// as many entries as Reward.
    /// </summary>
    public LevelRewardType[] RewardType
    {
        get
        {
            if (rewardtype == null)
            {
                rewardtype = S_RewardType.GetEnumArray<LevelRewardType>('|');
            }
            return rewardtype;
        }
    }
    /// <summary>
    /// Private caches; XmlSerializer ignores non-public members, so they start null after
    /// deserialization.
    /// </summary>
    int[] reward { get; set; }
    LevelRewardType[] rewardtype { get; set; }

    
}

public class AchievementList
{
    [XmlElement("AItem")]
    public List<AItem> AItem { get; set; }
}

public class AItem
{
    [XmlAttribute("ID")]
    public int Id { get; set; }
    [XmlAttribute("Level")]
    public int Level { get; set; }
    [XmlAttribute("Target")]
    public string Target { get; set; }
    [XmlAttribute("Reward")]
    public string Reward { get; set; }

    /// <summary>
    /// Splits Reward on '|' on first read; "a|b" gives ["a", "b"], and an empty string gives a
    /// single empty entry.
    /// </summary>
    public string[] RewardInfo
    {
        get
        {
            if (_rewardinfo == null)
            {
                _rewardinfo = Reward.Split('|');
            }
            return _rewardinfo;
        }
    }
    /// <summary>
    /// Target is parsed to ints once with GetIntArray on '|' and then reused.
    /// </summary>
    public int[] TargetCount
    {
        get
        {
            if (_targetcount == null)
            {
                _targetcount = Target.GetIntArray('|');
            }
            return _targetcount;
        }
    }
    [XmlIgnore]
    int[] _targetcount;
    [XmlIgnore]
    string[] _rewardinfo;

}

/// <summary>
/// Holds purchasable packages plus unlock and two time attributes read as plain ints.
/// </summary>
public class Special
{
    [XmlAttribute("Unlock")]
    public int Unlock { get; set; }
    [XmlElement("Package")]
    public List<SpecialPackage> Package { get; set; }

    [XmlAttribute("Time1")]
    public int Time1 { get; set; }
    [XmlAttribute("Time2")]
    public int Time2 { get; set; }
}


/// <summary>
/// Element name is lowercase "item", unlike the other sections, so the XML must match that case
/// exactly.
/// </summary>
public class SpecialPackage
{
    [XmlElement("item")]
    public List<PackageItem> Item { get; set; }

    [XmlAttribute("ID")]
    public int ID { get; set; }
    [XmlAttribute("Icon")]
    public string Icon { get; set; }
    [XmlAttribute("text")] 
    public string Text { get; set; }
    [XmlAttribute("text_cn")]
    public string Text_cn { get; set; }

    [XmlAttribute("Price")]
    public int Price { get; set; }

    [XmlAttribute("Prob")]
    public int Prob { get; set; }
}

public class PackageItem
{
    [XmlAttribute("Type")]
    public PackageType Type { get; set; }
    [XmlAttribute("Amount")]
    public int Amount { get; set; }
    /// <summary>
    /// Read as an int attribute, so the XML value must be an integer.
    /// </summary>
    [XmlAttribute("Delayed")]
    public int Delayed { get; set; }//延迟发放

}
