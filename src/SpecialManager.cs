/*
 * Produces the items a coin machine drops and looks up item properties in the XML config. PutIn is
 * the main path. It loads the probability sums on first use and, on some calls, spawns a missing
 * goal item. It then picks a weighted random exp coin or the common coin from the per-machine
 * put-in count and passes the result to a callback. The weighted picks subtract item weights from
 * a roll in [0, sum) until the roll goes negative. The shared singleton keeps the sums and the
 * machine they were built for, so LoadConfig must run before any roll that uses them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SpecialManager
{
    private static SpecialManager _Instance;
    /// <summary>
    /// Set by LoadConfig; PutIn checks it to load the config on its first call.
    /// </summary>
    private bool initialize;

    public Dictionary<MachineType, Dictionary<string, int>> FavoReciprocal = new Dictionary<MachineType, Dictionary<string, int>>
    {
        {MachineType.House    , new Dictionary<string, int>()},
        {MachineType.Courtyard, new Dictionary<string, int>()},
        {MachineType.Garden   , new Dictionary<string, int>()},
    };

    public List<string> FavoNote = new List<string>();
    private int FavoCounter = 0;
    private MachineType loadedMachine;

    private int interval_letter;
    private int offset_letter;
    private int interval_favo;
    private int offset_favo;
    private int interval_specialCoin;
    private int offset_specialCoin;
    private int interval_expCoin;
    private int offset_expCoin;
    /// <summary>
    /// Of these sums, only PropSum_specialCoin and PropSum_expCoin are computed, by LoadConfig and
    /// LoadExpCoinConfig.
    /// </summary>
    private int PropSum_letter;
    private int PropSum_favo;
    private int PropSum_specialCoin;
    private int PropSum_expCoin;
    private int CurrentFavoSet = 0;
    private int CurrentLetterLevel = 0;


    public SpecialManager()
    {
        isnull = true;
    }

    /// <summary>
    /// Lazily creates the single shared instance; PutIn needs _Instance set, because it calls
    /// GetFavoProperty through it.
    /// </summary>
    public static SpecialManager GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new SpecialManager();
        }
        return _Instance;
    }

    /// <summary>
    /// Setting initialize first stops PutIn from calling this again; the exp coin setup is
    /// delegated so it can be rerun on its own when the machine changes.
    /// </summary>
    public void LoadConfig()
    {
        initialize = true;

        //===特殊幣初始化==============================================================
        PropSum_specialCoin = 0;
        // The special-coin sum covers every CoinList item, e.g. weights 60, 30 and 10 give 100.
        var dataList_specialCoin = XmlConfigManager.Init._XmlConfig.CoinList.Item;
        interval_specialCoin = XmlConfigManager.Init._XmlConfig.CoinList.interval;
        offset_specialCoin = XmlConfigManager.Init._XmlConfig.CoinList.offset;
        for (int j = 0; j < dataList_specialCoin.Count; j++)
            PropSum_specialCoin += dataList_specialCoin[j].Prob;
        //============================================================================

        //初始化經驗幣
        LoadExpCoinConfig();
    }

    /// <summary>
    /// Only the first machine index + 1 exp coins count toward the sum, so each machine index
    /// unlocks one more coin. For example, machine index 1 sums items 0 and 1. loadedMachine is stored so
    /// PutIn can reload when the machine changes.
    /// </summary>
    private void LoadExpCoinConfig()
    {
        loadedMachine = VB.Init.CurrentMachine;
        var machineType = (int)VB.Init.CurrentMachine;

        //===經驗幣初始化==============================================================
        PropSum_expCoin = 0;
        var dataList_expCoin = XmlConfigManager.Init._XmlConfig.ExpCoin.Item;
        interval_expCoin = XmlConfigManager.Init._XmlConfig.ExpCoin.interval;
        offset_expCoin = XmlConfigManager.Init._XmlConfig.ExpCoin.offset;
        // Math.Min keeps the loop inside the list when the machine index is past its end, and in
        // that case every item counts.
        for (int j = 0; j < Math.Min(dataList_expCoin.Count, machineType + 1); j++)
            PropSum_expCoin += dataList_expCoin[j].Prob;
        //============================================================================
    }

    //傳入物品名稱20160505
    public ItemProperty GetItemProperty(string name)
    {
        // Coin lists are searched first and favo items second, so a name found in both resolves as
        // a coin.
        ItemProperty result = GetCoinProperty(name);
        if (result.Name == "NULL")
            result = GetFavoProperty(name);
        // When no list matches, the result keeps Name "NULL" and gets Group Coin.
        if (result.Name == "NULL")
            result.Group = ItemGroup.Coin;
        return result;
    }
    /// <summary>
    /// Searches the exp coin list before the special coin list and returns the first name match, so
    /// a name in both gets the exp coin's data. With no match it returns Name "NULL" and default
    /// fields.
    /// </summary>
    public ItemProperty GetCoinProperty(string name)
    {
        ItemProperty result = new ItemProperty();
        //===經驗幣列表==============================================================
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.ExpCoin.Item.Count; i++)
        {
            Item item = XmlConfigManager.Init._XmlConfig.ExpCoin.Item[i];
            if (item.Name == name)
            {
                result.Name = item.Name;
                result.exp = item.exp;
                result.value = item.value;
                result.Effect = item.effect;
                result.Group = ItemGroup.Coin;
                result.Cate = item.cate;
                return result;
            }
        }
        //============================================================================

        //===特殊幣列表==============================================================
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.CoinList.Item.Count; i++)
        {
            Item item = XmlConfigManager.Init._XmlConfig.CoinList.Item[i];
            if (item.Name == name)
            {
                result.Name = item.Name;
                result.exp = item.exp;
                result.value = item.value;
                result.Effect = item.effect;
                result.Group = ItemGroup.Coin;
                result.Cate = item.cate;
                return result;
            }
        }
        //============================================================================

        result.Name = "NULL";

        return result;

    }
    /// <summary>
    /// Favo results always carry zero exp and zero value and leave Effect and Cate at their
    /// defaults.
    /// </summary>
    public ItemProperty GetFavoProperty(string name)
    {
        //===愛玩子列表==============================================================
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.Count; i++)
        {
            NewFavItem item = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems[i];
            if (item.Name == name)
            {
                return new ItemProperty()
                {
                    Name = item.Name,
                    exp = 0,
                    value = 0,
                    Group = ItemGroup.Favo,
                };
            }
        }
        return new ItemProperty { Name = "NULL" };
        //============================================================================
    }
    public ItemProperty GetLetterProperty(string name)
    {
        return new ItemProperty { Name = "NULL" };
    }
        
    /// <summary>
    /// Unity's integer Random.Range excludes the max, so x falls in -20..19 and z in 0..37, at a
    /// fixed height of 50.
    /// </summary>
    private Vector3 RamdomPosition()
    {
        return new Vector3(UnityEngine.Random.Range(-20, 20), 50, UnityEngine.Random.Range(0, 38));
    }

    /// <summary>
    /// Working state for the goal check in PutIn, kept in fields between calls.
    /// </summary>
    GoalItem goalItem;
    string[] needs;
    string needCloneName;
    GameObject go_need;
    bool isnull;
    /// <summary>
    /// Counts down on every PutIn. While a goal is active, the check runs once this drops below 0
    /// and resets it to 6, so it repeats every seventh call (5, 4, … 0, -1).
    /// </summary>
    int checkCoinTime;

    /// <summary>
    /// The callback takes the item, the position and a delay. It can fire twice in one call: with
    /// delay 0.2 for a goal coin and with 0 for the regular drop.
    /// </summary>
    public void PutIn(Vector3 pos, Action<ItemProperty, Vector3, float> callback)
    {
        // The exp coin sum depends on the machine index, so it is rebuilt whenever the current
        // machine differs from the one it was built for.
        if (!initialize)
            LoadConfig();
        else if (loadedMachine != VB.Init.CurrentMachine)
            LoadExpCoinConfig();

        ItemProperty item;
        // Read before the increment at the end, so the first put-in on a machine uses count 0.
        int putInCount = GameDataManager.GameData.PutInCount[(int)VB.Init.CurrentMachine];

        checkCoinTime--;
        
        //===保底==============================================================
        if ( GameDataManager.GameData.CurrentGoalIndex != -1 && checkCoinTime < 0)
        {
            checkCoinTime = 6;
            // A CurrentGoalIndex of -1 skips the check; any other value indexes the goal list
            // directly.
            goalItem = XmlConfigManager.Init._XmlConfig.Goal.GoalItem[GameDataManager.GameData.CurrentGoalIndex];
            if (goalItem != null && !string.IsNullOrEmpty(goalItem.Need))
            {
                // Need holds '|'-separated item names. The goal counts as present if any one of
                // them already exists in the scene as a "(Clone)" object.
                needs = goalItem.Need.Split('|');

               
                isnull = true;
                for (int a = 0 ; a < needs.Length ; a++)
                {
                    needCloneName = needs[a] + "(Clone)";
                    go_need = GameObject.Find(needCloneName);
                    if( go_need != null)
                    {
                        isnull = false;
                        break;
                    }
                }

                // Only the first listed need is spawned. Names starting with "Favo" go to
                // InitCoin.AddFavo at its default position; other names go through the callback.
                if(isnull && needs.Length > 0)
                {
                    if(needs[0].StartsWith("Favo"))
                    {
                        item = _Instance.GetFavoProperty(needs[0]);
                        InitCoin.Instance.AddFavo(item, InitCoin.Instance.DefaultPutPos, 0f, false, true);


                    }
                    else
                    {
                        Item needItem = XmlConfigManager.Init.GetItem<Item>(needs[0], 0);

                        var needCoin = new ItemProperty
                        {
                            Name = needItem.Name,
                            exp = needItem.exp,
                            value = needItem.value,
                            Effect = needItem.effect,
                            Group = ItemGroup.Coin,
                            Cate = needItem.cate
                        };
                        if (callback != null)
                            callback(needCoin, pos, 0.2f);
                    }
                }
            }
            
        }


        //===經驗幣==============================================================
        if (putInCount % interval_expCoin == offset_expCoin)
            item = RamdomExpCoin();
        else
        {
            // The drop is an exp coin only when putInCount % interval_expCoin equals
            // offset_expCoin, e.g. with interval 5 and offset 2 at counts 2, 7 and 12; otherwise
            // it is the first CoinList item. interval_expCoin must be nonzero for that modulo.
            var commonItemData = XmlConfigManager.Init._XmlConfig.CoinList.Item[0];
            item = new ItemProperty
            {
                Name = commonItemData.Name,
                exp = commonItemData.exp,
                value = commonItemData.value,
                Effect = commonItemData.effect,
                Group = ItemGroup.Coin,
                Cate = commonItemData.cate
            };
        }
        // The per-machine counter advances once per call, after the drop has been chosen.
        GameDataManager.GameData.PutInCount[(int)VB.Init.CurrentMachine]++;

        if (callback != null)
            callback(item, pos, 0f);
    }

    /// <summary>
    /// Returns 1 once the current machine has any favo counted under "_Set0_", else 0.
    /// </summary>
    public int GetFavoCurrentSet()
    {
        if (VB.Init.GetFavoTotal("_Set0_", VB.Init.CurrentMachine) > 0)
            return 1;

        return 0;
    }

    public ItemProperty RamdomFavo()
    {
        return RandomSkillFavo();
    }
    int setNum = 0;
    int setNum2 = 0;

    /// <summary>
    /// 隨機技能愛玩子(依照技能升級所需物品決定掉落機率)
    /// </summary>
    public ItemProperty RandomSkillFavo()
    {
        // If the skill or favo config is missing, an empty ItemProperty is returned instead of a
        // drop.
        if (XmlConfigManager.Init._XmlConfig.SkillList == null || XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails == null)
            return new ItemProperty();
        if (XmlConfigManager.Init._XmlConfig.NewFavItemList == null || XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems == null)
            return new ItemProperty();


        // Ids of favo items required by some skill's usable level, with no duplicates.
        List<int> necessaryList = new List<int>();
        //找出技能升級需求的愛玩子
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.Count; i++)
        {
            var skillDetial = XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[i];
            int nowLv = 0;
            if (VB.Init.SkillList.ContainsKey(skillDetial.Id))
                nowLv = VB.Init.SkillList[skillDetial.Id];
            // The stored level is clamped into the level list, e.g. level 7 on a 5-entry list
            // becomes 4.
            nowLv = Mathf.Clamp(nowLv, 0, skillDetial.LevelList.Count - 1);

            // If that level's LimitLevel is above the player's level, the level before it supplies
            // the requirements. A skill already at level 0 adds nothing.
            if (skillDetial.LevelList[nowLv].LimitLevel > GameDataManager.GameData.PlayerLevel)
            {
                nowLv--;
                if (nowLv < 0)
                    continue;
            }
            foreach (var favoId in skillDetial.LevelList[nowLv].RequireItems.Keys)
            {
                if (!necessaryList.Contains(favoId))
                    necessaryList.Add(favoId);
            }
        }

        //機率表
        Dictionary<int, int> favoProbs = new Dictionary<int, int>();
        // Weights are keyed by position in NewFavItems, not by Id, so the chosen key indexes that
        // list directly.
        for (int k = 0; k < XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.Count; k++)
        {
            var favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems[k];

            if(necessaryList.Contains(favItem.Id))
                favoProbs[k] = favItem.Prob;
        }

        //match掉落的愛玩子
        int roll = UnityEngine.Random.Range(0, favoProbs.Values.Sum());
        // If no favo is required, the sum is 0, the roll never goes negative and favoIndex stays
        // 0, so the first favo item is returned. Example: for weights {3:10, 5:30} in that order,
        // a roll of 25 becomes 15 and then -15, which picks index 5.
        int favoIndex = 0;
        foreach (var item in favoProbs)
        {
            roll -= item.Value;
            if (roll < 0)
            {
                favoIndex = item.Key;
                break;
            }
        }

        return new ItemProperty
        {
            Name = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems[favoIndex].Name,
            exp = 0,
            value = 0,
            Group = ItemGroup.Favo
        };
    }

    /// <summary>
    /// Rolls in [0, PropSum_expCoin), so only the items summed for the current machine can win even
    /// though the loop walks the whole list. Example: weights 50, 30 and 20 on machine index 1 give
    /// a sum of 80. A roll of 65 leaves 15 after item 0 and -15 after item 1, so item 1 wins and
    /// item 2 is never reached.
    /// </summary>
    private ItemProperty RamdomExpCoin()
    {
        var dataList = XmlConfigManager.Init._XmlConfig.ExpCoin.Item;
        int total = UnityEngine.Random.Range(0, PropSum_expCoin);
        // Item 0 is the result if the roll never goes negative, for example when the sum is zero.
        var prizeItem = dataList[0];
        for (int i = 0; i < dataList.Count; i++)
        {
            total -= dataList[i].Prob;
            if (total < 0)
            {
                prizeItem = dataList[i];
                break;
            }
        }
        return new ItemProperty
        {
            Name = prizeItem.Name,
            exp = prizeItem.exp,
            value = prizeItem.value,
            Effect = prizeItem.effect,
            Group = ItemGroup.Coin,
            Cate = prizeItem.cate
        };
    }
    /// <summary>
    /// Picks uniformly among the CoinList items with the given effect. At least one item must
    /// match, because indexing an empty match list throws.
    /// </summary>
    public ItemProperty RandomSpecialCoin(SpecialEffect type)
    {
        var specialCoins = XmlConfigManager.Init._XmlConfig.CoinList.Item.Where((c) => { return c.effect == type; }).ToList();
        var result = specialCoins[UnityEngine.Random.Range(0, specialCoins.Count)];
        return new ItemProperty{
            Name = result.Name,
            exp = result.exp,
            value = result.value,
            Effect = result.effect,
            Group = ItemGroup.Coin,
            Cate = result.cate
        };
    }
    /// <summary>
    /// Weighted pick over CoinList that skips every name in exclude and every coin whose LevelLimit
    /// is above the player's level. The level-locked names are appended to the list the caller
    /// passed in.
    /// </summary>
    private ItemProperty RamdomSpecialCoin(List<string> exclude)
    {
        var dataList = XmlConfigManager.Init._XmlConfig.CoinList.Item;

        if (exclude == null)
            exclude = new List<string>();

        //排除玩家目前等級不開放的幣種
        foreach (var item in dataList)
        {
            if (GameDataManager.GameData.PlayerLevel < item.LevelLimit)
            {
                if (exclude == null)
                    exclude = new List<string>();

                exclude.Add(item.Name);
            }
        }

        // Excluded weights are subtracted from the precomputed PropSum_specialCoin, so LoadConfig
        // must have run first. For example, weights 60, 30 and 10 with the 30 excluded give a roll
        // in [0, 70).
        var sum = PropSum_specialCoin;
        if (exclude.Count > 0)
        {
            for (int k = 0; k < dataList.Count; k++)
            {
                if (exclude.Contains(dataList[k].Name))
                    sum -= dataList[k].Prob;
            }
        }

        int total = UnityEngine.Random.Range(0, sum);
        var prizeItem = dataList[0];
        for (int i = 0; i < dataList.Count; i++)
        {
            if (exclude.Contains(dataList[i].Name))
                continue;
            total -= dataList[i].Prob;
            if (total < 0)
            {
                prizeItem = dataList[i];
                break;
            }
        }
        
        return new ItemProperty
        {
            Name = prizeItem.Name,
            exp = prizeItem.exp,
            value = prizeItem.value,
            Effect = prizeItem.effect,
            Group = ItemGroup.Coin,
            Cate = prizeItem.cate
        };
    }
    
}
