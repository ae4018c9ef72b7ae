/*
 * Holds the game's shared runtime state in one lazily created instance and drives the coin economy
 * on top of the save in GameDataManager.GameData. ReloadData builds a fresh instance, rebuilds the
 * coin-slot count and picks the UI language. ResetAction then loads the favorite, letter, skill
 * and new-item dictionaries from their saved string forms. Update stays idle until those loaders
 * have counted initCount down, grants offline coins once, then refills coin slots and pays online
 * coins each frame while Playing is set. Rewards from play are queued per asset type by
 * PlayerAssetChange and paid in one batch by ClearCache; quests, letters, achievements, goals and
 * notifications read the XML config and write back into the same save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELDAVIK.Managers;
using Language;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Android;

/// <summary>
/// A plain class, not a MonoBehaviour, so its Update runs only when a caller passes it a frame
/// time.
/// </summary>
public class VB
{
	/// <summary>
	/// ReloadData replaces this whole object, so a reference taken from Init before a reload keeps
	/// pointing at the old instance and its state.
	/// </summary>
	private static VB _init;
	private DailyQuest dq;

	#region Fields
    /// <summary>
    /// While true, CheckAchieve returns before testing any achievement, so counters still grow but
    /// no level is promoted.
    /// </summary>
    public bool AchieveRewardShow;
	#endregion

	public string VersionName = "1.0";
	public string VersionCode = "1";
	public string Country = "unknown";
	public string Language = "unknown";
	public string AndroidVersion = "6.0";
	public string PhoneInfo = "unknown";
	public string OSInfo = "unknown";
    /// <summary>
    /// Keyed by skill id. InitSkillList fills it from the save, and any configured id missing there
    /// starts at 0.
    /// </summary>
    public Dictionary<int, int> SkillList;
    /// <summary>
    /// Keyed by new-item id. InitNewFavItem fills it the same way InitSkillList fills SkillList.
    /// </summary>
    public Dictionary<int, int> NewFavItemList;
    /// <summary>
    /// Counts down once for each completed InitFav, InitSkillList and InitNewFavItem. A loader that
    /// returns early skips its decrement, so Update stays idle until later calls make up the count.
    /// </summary>
    private int initCount = 3;

    /// <summary>
    /// CollectCoins and PutInCoins form the numerator and denominator of CollectRate; this class
    /// only reads them, so callers keep them current.
    /// </summary>
    public int CollectCoins = 0;
    public int PutInCoins = 0;
    public int MissingCoins = 0;

    /// <summary>
    /// The first access builds and resets the instance through ReloadData; later accesses return
    /// that same instance until ReloadData runs again.
    /// </summary>
    public static VB Init
    {
        get
        {
            if (_init == null)
            {
                ReloadData();
            }
            return _init;
        }
    }

	/// <summary>
	/// The new instance starts every property not set here at its default, including the reward
	/// queues, favorites, letters and Playing, and initCount is back at 3.
	/// </summary>
	public static void ReloadData()
	{
		_init = new VB();
		_init.Reset();
		// Any language other than Chinese falls back to English. LanIndex later picks the matching
		// part in GetLocalString.
		if (CurrentLanguage.Language == SystemLanguage.Chinese.ToString())
		{
			_init.IfZh_CN = true;
			_init.LanString = "zh-CN";
			_init.LanIndex = 1;
		}
		else
		{
			_init.IfZh_CN = false;
			_init.LanString = "en-US";
			_init.LanIndex = 0;
		}
		// Starts with only the splash scene entry, set to false; other scene categories have no
		// key until some caller adds them.
		_init.IsPopScene = new Dictionary<SceneCategory, bool>
		{
			{
				SceneCategory.SplashScene,
				false
			}
		};
	}

	/// <summary>
	/// Rebuilds CoinInHand from the reload slots instead of keeping the saved count. Each slot
	/// holding 99, the value Update writes when a slot finishes refilling, counts as one ready
	/// coin. For example, with MaxCoinInHand 5 and slots [99, 1.2, 99, 99, 0.4] the count is 3.
	/// With no save loaded, the count is left alone.
	/// </summary>
	public void Reset()
    {
        if (GameDataManager.GameData != null)
        {
            GameDataManager.GameData.CoinInHand = 0;
            for (int i = 0; i < Config.MaxCoinInHand; i++)
            {
                if (GameDataManager.GameData.ReloadCoin[i] == 99f)
                {
                    GameDataManager.GameData.CoinInHand++;
                }
            }
        }

        // An AchieveIndex of -1 means no achievement reward is waiting, which is the state
        // CheckAchieveFinish and AchieveGetReward test for.
        EffectInfo = new List<EffectInfo>();
        AchieveIndex = -1;
    }

    /// <summary>
    /// Must run after GameData is loaded: the three loaders skip a null save, but the day logic
    /// below dereferences it directly. It advances the consecutive-day streak and ends by stamping
    /// EnterTime with the current time.
    /// </summary>
    public void ResetAction()
    {
        InitFav();
        InitNewFavItem();
        InitSkillList();
        Debug.Log("#### ResetAction");
        // A returning player (LaunchCount above 1) with an unset guide (-1) is moved to guide step
        // 10; a first launch starts the guide at 0 instead.
        if (GameDataManager.GameData.LaunchCount > 1)
        {
            if (GameDataManager.GameData.GuideIndex == -1)
            {
                GameDataManager.GameData.GuideIndex = 10;
            }
            // The streak only moves while DayIndex is between 1 and 5, so once it passes 5 it
            // stays there. Dates are compared at midnight, so 23:59 and 00:01 the next morning are
            // one day apart. Exactly one day continues the streak (3 becomes 4), and two or more
            // days resets it to 1. DaySum grows on either kind of new day. A clock set backwards
            // changes nothing.
            if (GameDataManager.GameData.DayIndex != 0 && GameDataManager.GameData.DayIndex <= 5)
            {
                if (TimeManager.Init.Now().Date - GameDataManager.GameData.EnterTime.Date >= TimeSpan.FromDays(1.0))
                {
                    if (TimeManager.Init.Now().Date - GameDataManager.GameData.EnterTime.Date == TimeSpan.FromDays(1.0))
                    {
                        GameDataManager.GameData.DayIndex++;
                    }
                    else
                    {
                        GameDataManager.GameData.DayIndex = 1;
                    }
                    GameDataManager.GameData.DaySum++;
                }
            }
        }
        else
        {
            // On a first launch, both the streak and the total day count start at 1.
            GameDataManager.GameData.DayIndex = (GameDataManager.GameData.DaySum = 1);
            GameDataManager.GameData.EnterTime = TimeManager.Init.Now();
            if (GameDataManager.GameData.GuideIndex == -1)
            {
                GameDataManager.GameData.GuideIndex = 0;
            }
        }
        // Stamped on every path, so the next launch measures its day gap from this session.
        GameDataManager.GameData.EnterTime = TimeManager.Init.Now();
    }

	/// <summary>
	/// Returns one flag per character of the 13-letter sequence. Index i corresponds to character
	/// i, and a flag is true when at least one of that letter has been collected.
	/// </summary>
	public bool[] GetLetterEnable()
	{
		bool[] enabled = new bool[13];
		string letters = "LUCKYFARMDOZE";
		for (int i = 0; i < enabled.Length; i++)
		{
			string key = letters[i].ToString();
			// LetterData must already be loaded by InitFav. A missing key and a count of zero both
			// read as not collected.
			enabled[i] = (this.LetterData.ContainsKey(key) && this.LetterData[key] > 0);
		}
		return enabled;
	}

	/// <summary>
	/// Clears only the in-memory counts; the saved LetterData string in GameData is not touched
	/// here.
	/// </summary>
	public void RestartLetter()
	{
		this.LetterData.Clear();
	}

	/// <summary>
	/// Counts how many of the three words have every letter collected at least once. A letter
	/// shared by two words, such as R in FARM and DOZER, counts toward both, so a single R can
	/// complete two words.
	/// </summary>
	private int WordQuantity()
	{
		string[] words = new string[]
		{
			"LUCKY",
			"FARM",
			"DOZER"
		};
		bool isComplete = true;
		int completedWords = 0;
		for (int i = 0; i < words.Length; i++)
		{
			// Reset for each word, so a missing letter in an earlier word does not mark later
			// words incomplete.
			isComplete = true;
			for (int j = 0; j < words[i].Length; j++)
			{
				string key = words[i][j].ToString();
				if (!this.LetterData.ContainsKey(key) || this.LetterData[key] <= 0)
				{
					isComplete = false;
					break;
				}
			}
			if (isComplete)
			{
				completedWords++;
			}
		}
		return completedWords;
	}

	/// <summary>
	/// Adds one of the named letter and finds which words it just finished by counting complete
	/// words before and after. The callback is invoked without a null check whenever a word
	/// completes, so callers must pass one. The method returns true in every case.
	/// </summary>
	public bool GainLetter(string name, Action<LetterRewardType> callback)
	{
		int wordsBefore = this.WordQuantity();
		if (this.LetterData.ContainsKey(name))
		{
			this.LetterData[name]++;
		}
		else
		{
			this.LetterData.Add(name, 1);
		}
		int wordsAfter = this.WordQuantity();
        if (wordsAfter > wordsBefore)
        {
            // One letter can finish two words only when it is the last missing letter of both, for
            // example an R completing FARM and DOZER. No letter appears in all three words, so at
            // most two words finish at once. The reward follows the total reached, not which words
            // finished: going from 1 to 3 words gives SecondAndThird, and going from 0 to 2 gives
            // FirstAndSecond.
            int newWords = wordsAfter - wordsBefore;
            if (newWords == 1)
            {
                if (wordsAfter == 1)
                {
                    callback(LetterRewardType.First);
                }
                else if (wordsAfter == 2)
                {
                    callback(LetterRewardType.Second);
                }
                else if (wordsAfter == 3)
                {
                    callback(LetterRewardType.Third);
                }
            }
            else if (newWords == 2)
            {
                if (wordsAfter == 2)
                {
                    callback(LetterRewardType.FirstAndSecond);
                }
                if (wordsAfter == 3)
                {
                    callback(LetterRewardType.SecondAndThird);
                }
            }
        }
        return true;
	}

	/// <summary>
	/// Compares the calendar date of the saved exit time with today. On a later day it resets the
	/// daily counters and sets the save's flag; otherwise it clears the flag. Calling it again on
	/// the same new day returns true again until ExitTime moves, which CheckCoin does.
	/// </summary>
	public bool IsNewDay()
	{
        if (GameDataManager.GameData == null)
        {
            Debug.Log("##########  GameDataManager.GameData is null");
            return false;
        }
        if (GameDataManager.GameData.ExitTime.Date < TimeManager.Init.Now().Date)
        {
            GameDataManager.GameData.IsNewDay = true;
            if (GameDataManager.GameData.PlayerData != null)
            {
                GameDataManager.GameData.PlayerData.DailyCoins = 0;
            }
            GameDataManager.GameData.DailyFavoCount = 0;
            GameDataManager.GameData.MouseShowCount = 0;
            // While the player has given no review, the popup counter advances on each new day;
            // any other review state sets it one past the configured count.
            if (GameDataManager.GameData.ReviewType == ReviewType.No)
            {
                GameDataManager.GameData.ReviewPopupIndex++;
            }
            else
            {
                GameDataManager.GameData.ReviewPopupIndex = XmlConfigManager.Init._XmlConfig.Common.ReviewPopupCount + 1;//RateUs页面不弹出
            }
            GameDataManager.GameData.RateUsTodayShow = false;
            return true;
        }
        GameDataManager.GameData.IsNewDay = false;
        return false;
	}

	/// <summary>
	/// With isCheckNewDay false, the quest is rebuilt unconditionally and IsNewDay's daily resets
	/// are skipped. With true, it is rebuilt only on a new day. A player below UnlockDailyQuest
	/// gets nothing, and any earlier quest stays in place.
	/// </summary>
	public void GetDailyQuest(bool isCheckNewDay)
	{
		bool isNewDay = true;
        if (isCheckNewDay)
        {
            isNewDay = this.IsNewDay();
        }
		if (isNewDay)
		{
            if (GameDataManager.GameData.PlayerLevel < XmlConfigManager.Init._XmlConfig.Common.UnlockDailyQuest)
            {
                return;
            }
			// Config must have at least one task unlocked at this level, at least one unlocked
			// level-2 reward, and one level-1 and one level-3 reward. Otherwise tasks[0] or the
			// dereference of a null reward below throws.
			List<DTItem> tasks = (from item in XmlConfigManager.Init._XmlConfig.DailyTask.DTItem
			where item.Unlock <= GameDataManager.GameData.PlayerLevel
			select item).ToList<DTItem>();
			// Weighted pick: the roll falls in [0, total) and each weight is subtracted until the
			// roll goes negative. With weights 5, 3, 2 and a roll of 6: 6-5=1, then 1-3=-2, so the
			// second task is chosen. If every weight is zero, the roll is 0, no subtraction goes
			// below zero and tasks[0] is kept.
			int totalProb = tasks.Sum((DTItem item) => item.Prob);
			int roll = UnityEngine.Random.Range(0, totalProb);
			DTItem task = tasks[0];
			for (int i = 0; i < tasks.Count; i++)
			{
				roll -= tasks[i].Prob;
				if (roll < 0)
				{
					task = tasks[i];
					break;
				}
			}
			// The middle reward uses the same weighted pick, among level-2 rewards unlocked at the
			// player's level. The first and third rewards are simply the first configured entries
			// of level 1 and level 3.
			List<DRItem> rewards = (from item in XmlConfigManager.Init._XmlConfig.DailyReward.DRItem
			where item.Unlock <= GameDataManager.GameData.PlayerLevel && item.Level == 2
			select item).ToList<DRItem>();
			totalProb = rewards.Sum((DRItem item) => item.Prob);
			roll = UnityEngine.Random.Range(0, totalProb);
			DRItem secondReward = rewards[0];
			for (int j = 0; j < rewards.Count; j++)
			{
				roll -= rewards[j].Prob;
				if (roll < 0)
				{
					secondReward = rewards[j];
					break;
				}
			}
			DRItem firstReward = (from item in XmlConfigManager.Init._XmlConfig.DailyReward.DRItem
			where item.Level == 1
			select item).FirstOrDefault<DRItem>();
			DRItem thirdReward = (from item in XmlConfigManager.Init._XmlConfig.DailyReward.DRItem
			where item.Level == 3
			select item).FirstOrDefault<DRItem>();
			// The rewards pair with the task's three targets in order, so reward i is earned when
			// progress reaches Target i. The quest is dated today and expires at the next
			// midnight; Last starts at -1.
			GameDataManager.GameData.DailyQuestPro = new DailyQuest
			{
				TaskType = task.TaskType,
				DailyReward = new List<DailyQuestReward>
				{
					new DailyQuestReward
					{
						RewardType = firstReward.RewardType,
						Reward = firstReward.Reward,
						Target = task.Target0
					},
					new DailyQuestReward
					{
						RewardType = secondReward.RewardType,
						Reward = secondReward.Reward,
						Target = task.Target1
					},
					new DailyQuestReward
					{
						RewardType = thirdReward.RewardType,
						Reward = thirdReward.Reward,
						Target = task.Target2
					}
				},
				GivenTime = TimeManager.Init.Now().Date,
				EndTime = TimeManager.Init.Now().Date.AddDays(1.0),
                Last = -1
			};
		}
	}

	/// <summary>
	/// Adds count to the active quest's progress when taskType matches and TimeManager reports
	/// Sync. Returns the index of the reward tier completed by this call, or -1 when none is. Only
	/// the first unfinished tier is tested per call. For example, with targets 5, 10, 20, progress
	/// 4 and count 8, progress becomes 12 and tier 0 completes. Tier 1 waits for the next matching
	/// call, which then completes it at 13.
	/// </summary>
	public int IsQuestCompleted(TaskType taskType, int count = 1)
	{
        dq = GameDataManager.GameData.DailyQuestPro;
        if (dq == null)
        {
            return -1;
        }
        if (dq.TaskType != taskType || !TimeManager.Init.Sync)
        {
            return -1;
        }
        int result = -1;
        if (!dq.IsCompeted)
        {
            this.dq.Current += count;
            for (int i = 0; i < this.dq.DailyReward.Count; i++)
            {
                if (!this.dq.DailyReward[i].IsCompeted)
                {
                    // Only the tier being tested gets its own Current advanced, while completion
                    // is judged on the quest-wide Current.
                    this.dq.DailyReward[i].Current += count;
                    if (this.dq.Current >= this.dq.DailyReward[i].Target)
                    {
                        result = i;
                        this.dq.DailyReward[i].IsCompeted = true;
                        this.dq.DailyReward[i].CompletedTime = TimeManager.Init.Now();
                        // Finishing the last tier closes the whole quest and adds one to
                        // achievement counter 2.
                        if (i == this.dq.DailyReward.Count - 1)
                        {
                            this.dq.IsCompeted = true;
                            this.dq.CompletedTime = TimeManager.Init.Now();
                            AchieveAddFactor(2, 1f);//每日任务
                        }
                    }
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Adds one to the named favorite in the dictionary for type, creating the key at 1 when it is
    /// absent. It then compares the new count with the set total from GetFavoTotal and calls back
    /// (true, set, count) when they are equal. Machine types outside the three leave count at 0. A
    /// null callback is accepted, as ClearCache passes one.
    /// </summary>
    public void GainFavo(MachineType type, string name,Action<bool,int,int> callback)
    {
        int count = 0;
        switch (type)
        {
            case MachineType.House:
                if (this.HouseFav.ContainsKey(name))
                {
                    this.HouseFav[name]++;
                    count = this.HouseFav[name];
                }
                else
                {
                    this.HouseFav.Add(name, 1);
                    count = 1;
                }
                break;
            case MachineType.Courtyard:
                if (this.CourtyardFav.ContainsKey(name))
                {
                    this.CourtyardFav[name]++;
                    count = this.CourtyardFav[name];
                }
                else
                {
                    this.CourtyardFav.Add(name, 1);
                    count = 1;
                }
                break;
            case MachineType.Garden:
                if (this.GardenFav.ContainsKey(name))
                {
                    this.GardenFav[name]++;
                    count = this.GardenFav[name];
                }
                else
                {
                    this.GardenFav.Add(name, 1);
                    count = 1;
                }
                break;
        }
        // The set is chosen by substring, so "Favo0_Set0_3" is in set 0 and "Favo0_Set1_3" is in
        // set 1; a name without "Set0" lands in set 1.
        int setIndex = (!name.Contains("Set0")) ? 1 : 0;
        int set0Total = 0;
        int set1Total = 0;
        GetFavoTotal(type, ref set0Total, ref set1Total);
        bool isBonus = false;
        switch (setIndex)
        {
            case 0:
                if (count == set0Total)
                {
                    isBonus = true;
                }
                break;
            case 1:
                if (count == set1Total)
                {
                    isBonus = true;
                }
                break;
        }
        if (isBonus&&callback!=null)
        {
            callback(true, setIndex, count);
        }
    }

    /// <summary>
    /// Clamps setIndex to 0 or 1 and builds the same key format InitFav seeds; (int)type forms the
    /// first number and must match that dictionary's prefix. One copy is removed only when more
    /// than one is held, so the last copy always stays. Returns true when a copy was removed. The
    /// key must already exist, because the dictionary indexer throws KeyNotFoundException for a
    /// missing key.
    /// </summary>
    public bool MissFavo(MachineType type, int setIndex, int groupIndex)
    {
        if (setIndex > 1)
        {
            setIndex = 1;
        }
        else if (setIndex < 0)
        {
            setIndex = 0;
        }
        var key = string.Format("Favo{0}_Set{1}_{2}", (int)type, setIndex, groupIndex);
        bool result = false;
        switch (type)
        {
            case MachineType.House:
                if (HouseFav[key] > 1)
                {
                    HouseFav[key]--;
                    result = true;
                }
                break;
            case MachineType.Courtyard:
                if (CourtyardFav[key] > 1)
                {
                    CourtyardFav[key]--;
                    result = true;
                }
                break;
            case MachineType.Garden:
                if (GardenFav[key] > 1)
                {
                    GardenFav[key]--;
                    result = true;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Loads the three favorite dictionaries and the letter counts from their saved strings through
    /// ToDictionary. An empty saved string seeds the dictionary instead: each machine gets 18 keys
    /// (groups 0 to 8 in sets 0 and 1) at 0, and letters start empty. With no save it returns
    /// without touching initCount.
    /// </summary>
    public void InitFav()
    {
        if (GameDataManager.GameData == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(GameDataManager.GameData.HouseFav))
        {
            HouseFav = new Dictionary<string, int>();
            for(int i = 0; i < 9; i++)
            {
				HouseFav.Add(string.Format("Favo0_Set0_{0}", i), 0);
                HouseFav.Add(string.Format("Favo0_Set1_{0}", i), 0);
            }
        }
        else
        {
            HouseFav = GameDataManager.GameData.HouseFav.ToDictionary();
        }
        if (string.IsNullOrEmpty(GameDataManager.GameData.CourtyardFav))
        {
			CourtyardFav = new Dictionary<string, int>();
            for(int i = 0; i < 9; i++)
            {
				CourtyardFav.Add(string.Format("Favo1_Set0_{0}", i), 0);
				CourtyardFav.Add(string.Format("Favo1_Set1_{0}", i), 0);
            }
        }
        else
        {
            CourtyardFav = GameDataManager.GameData.CourtyardFav.ToDictionary();
        }
        if (string.IsNullOrEmpty(GameDataManager.GameData.GardenFav))
        {
			GardenFav = new Dictionary<string, int>();
			for (int i = 0; i < 9; i++)
            {
				GardenFav.Add(string.Format("Favo2_Set0_{0}", i), 0);
				GardenFav.Add(string.Format("Favo2_Set1_{0}", i), 0);
            }
        }
        else
        {
            GardenFav = GameDataManager.GameData.GardenFav.ToDictionary();
        }
        if (string.IsNullOrEmpty(GameDataManager.GameData.LetterData))
        {
            LetterData = new Dictionary<string, int>();
        }
        else
        {
            LetterData = GameDataManager.GameData.LetterData.ToDictionary();
        }
        initCount--;
    }

    /// <summary>
    /// True only for a known key that is held zero times; an unknown name, or a count of one or
    /// more, gives false.
    /// </summary>
    public bool IsNewFavo(MachineType type, string favoName)
    {
        bool result = false;
        switch (type)
        {
            case MachineType.House:
                if (HouseFav.ContainsKey(favoName) && HouseFav[favoName] == 0)
                {
                    result = true;
                }
                break;
            case MachineType.Courtyard:
                if (CourtyardFav.ContainsKey(favoName) && CourtyardFav[favoName] == 0)
                {
                    result = true;
                }
                break;
            case MachineType.Garden:
                if (GardenFav.ContainsKey(favoName) && GardenFav[favoName] == 0)
                {
                    result = true;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Reads the held count for one group, with setIndex clamped to 0 or 1 as in MissFavo. A key
    /// that was never seeded throws from the dictionary indexer, and machine types outside the
    /// three return 0.
    /// </summary>
    public int GetFav(MachineType type, int setIndex, int groupIndex)
    {
        if (setIndex > 1)
        {
            setIndex = 1;
        }
        if (setIndex < 0)
        {
            setIndex = 0;
        }
        var i = (int)type;
        var name = string.Format("Favo{0}_Set{1}_{2}", i, setIndex, groupIndex);
        switch (type)
        {
            case MachineType.House:
                return HouseFav[name];
            case MachineType.Courtyard:
                return CourtyardFav[name];
            case MachineType.Garden:
                return GardenFav[name];
        }
        return 0;
    }

    /// <summary>
    /// Uses the machine stored in the save as the current one.
    /// </summary>
    public void GetFavoTotal(ref int set0, ref int set1)
    {
        GetFavoTotal(CurrentMachine, ref set0, ref set1);
    }

    /// <summary>
    /// Each machine's totals are looked up by its key prefix; a machine type not listed leaves set0
    /// and set1 unchanged.
    /// </summary>
    public void GetFavoTotal(MachineType macType, ref int set0, ref int set1)
    {
        switch (macType)
        {
            case MachineType.House:
                set0 = GetFavoTotal("Favo0_Set0_", macType);
                set1 = GetFavoTotal("Favo0_Set1_", macType);
                break;
            case MachineType.Courtyard:
                set0 = GetFavoTotal("Favo1_Set0_", macType);
                set1 = GetFavoTotal("Favo1_Set1_", macType);
                break;
            case MachineType.Garden:
                set0 = GetFavoTotal("Favo2_Set0_", macType);
                set1 = GetFavoTotal("Favo2_Set1_", macType);
                break;
        }
    }

    public int GetFavoTotal(string name, MachineType mode)
    {
        return 0;
    }

    /// <summary>
    /// Loads skill levels keyed by id from the save, then adds any configured skill missing there
    /// at 0. New skills from config therefore appear without losing saved ones, and saved ids
    /// absent from config are kept. Returns without decrementing initCount when the config list or
    /// the save is missing.
    /// </summary>
    public void InitSkillList()
    {
        if (XmlConfigManager.Init._XmlConfig.SkillList == null)
        {
            return;
        }
        if (GameDataManager.GameData == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(GameDataManager.GameData.SkillList))
        {
            SkillList = new Dictionary<int, int>();
        }
        else
        {
            SkillList = GameDataManager.GameData.SkillList.ToIntDictionary();
        }
        foreach (SkillDetail skill in XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails)
        {
            if (!SkillList.ContainsKey(skill.Id))
            {
                SkillList[skill.Id] = 0;
            }
        }
        initCount--;
	}

    /// <summary>
    /// Merges saved new-item counts with the configured item ids in the same way InitSkillList
    /// merges skills, including the early returns that skip the initCount decrement.
    /// </summary>
    public void InitNewFavItem()
    {
        if (XmlConfigManager.Init._XmlConfig.NewFavItemList == null)
        {
            return;
        }
        if (GameDataManager.GameData == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(GameDataManager.GameData.NewFavItemList))
        {
            NewFavItemList = new Dictionary<int, int>();
        }
        else
        {
            NewFavItemList = GameDataManager.GameData.NewFavItemList.ToIntDictionary();
        }
        foreach (NewFavItem newFav in XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems)
        {
            if (!NewFavItemList.ContainsKey(newFav.Id))
            {
                NewFavItemList[newFav.Id] = 0;
            }
        }
        initCount--;
    }

    /// <summary>
    /// Applies every queued reward and then zeroes its queue, so running it twice does not pay
    /// twice; the keys stay for collect effects still in flight, which read them on landing.
    /// </summary>
    public void ClearCache(bool isClearList)
    {
        if (AddCoins != null)
        {
            foreach (var i in AddCoins)
            {
                GameDataManager.Init.CoinChange(i.Value, "Collect");
            }
            // HasPlayerAsset checks only whether a key is present, so it still answers true for
            // every key paid here.
            AddCoins = AddCoins.ToDictionary(i => i.Key, i => 0);
        }
        if (AddDiamonds != null)
        {
            foreach (var i in AddDiamonds)
            {
                GameDataManager.Init.DiamondChange(i.Value, "Collect");
            }
            AddDiamonds = AddDiamonds.ToDictionary(i => i.Key, i => 0);
        }
        if (AddExp != null)
        {
            foreach (var i in AddExp)
            {
                // Experience is added to both the lifetime and the current-level totals in the
                // save; no level-up check happens here.
                GameDataManager.GameData.PlayerExp += i.Value;
                GameDataManager.GameData.PlayerLevelExp += i.Value;
            }
            AddExp = AddExp.ToDictionary(i => i.Key, i => 0);
        }
        if (AddWall != null)
        {
            foreach (var i in AddWall)
            {
                // Items pass the queue key through as their third argument, while coins and
                // diamonds are all logged under "Collect".
                GameDataManager.Init.ItemChange("Wall", i.Value, i.Key);
            }
            AddWall = AddWall.ToDictionary(i => i.Key, i => 0);
        }
        if (AddPush != null)
        {
            foreach (var i in AddPush)
            {
                GameDataManager.Init.ItemChange("Push", i.Value, i.Key);
            }
            AddPush = AddPush.ToDictionary(i => i.Key, i => 0);
        }
        if (AddSpider != null)
        {
            foreach (var i in AddSpider)
            {
                GameDataManager.Init.ItemChange("Spider", i.Value, i.Key);
            }
            AddSpider = AddSpider.ToDictionary(i => i.Key, i => 0);
        }
        if (AddSlotLarger != null)
        {
            foreach (var i in AddSlotLarger)
            {
                GameDataManager.Init.ItemChange("SlotLarger", i.Value, i.Key);
            }
            AddSlotLarger = AddSlotLarger.ToDictionary(i => i.Key, i => 0);
        }
        // Unlike the other queues, gifts are cleared outright, so HasPlayerAsset(key, 8) turns
        // false afterwards. Each entry is clamped into 0..GiftBoxMax as it is added, so order
        // matters: with max 5, 4 held and entries 3 then -1, the total becomes 5 and then 4.
        if (AddGift != null)
        {
            foreach (var i in AddGift)
            {
                GameDataManager.GameData.PlayerGift += i.Value;
                GameDataManager.GameData.PlayerGift = Mathf.Clamp(GameDataManager.GameData.PlayerGift, 0,
                    XmlConfigManager.Init._XmlConfig.Common.GiftBoxMax);
            }
            AddGift.Clear();
        }
        if (AddSlotReward != null)
        {
            // Coin150 pays 150 coins and adds 150 to achievement counter 10. FavBox draws a random
            // favorite from SpecialManager and queues its name in the save's WaitPutInFavo when
            // the name is not empty. Any other effect is removed with the list without being
            // applied.
            for (int i = 0; i < AddSlotReward.Count; i++)
            {
                switch (AddSlotReward[i])
                {
                    case SpecialEffect.Coin150:
                        GameDataManager.Init.CoinChange(150, "Collect");
                        AchieveAddFactor(10, 150);//奖金老虎机
                        break;
                    case SpecialEffect.FavBox:
                        var fav = SpecialManager.GetInstance().RandomSkillFavo();
                        if (!string.IsNullOrEmpty(fav.Name))
                        {
                            if (GameDataManager.GameData.WaitPutInFavo == null)
                            {
                                GameDataManager.GameData.WaitPutInFavo = new List<string>();
                            }
                            GameDataManager.GameData.WaitPutInFavo.Add(fav.Name);
                        }
                        break;
                }
            }
            this.AddSlotReward.Clear();
        }
        // AddFavos is a comma-separated list of names credited to the current machine; empty
        // pieces from doubled or trailing commas are skipped. GainFavo gets no callback here, so
        // set completions found this way are not reported.
        if (!string.IsNullOrEmpty(AddFavos))
        {
            var names = AddFavos.Split(',');
            for (int i = 0; i < names.Length; i++)
            {
                if (!string.IsNullOrEmpty(names[i]))
                {
                    GainFavo(CurrentMachine, names[i],null);
                }
            }
            AddFavos = null;
        }
        // Empties only the current machine's coin list; the GameObjects in it are not destroyed
        // here.
        if (isClearList)
        {
            switch (CurrentMachine)
            {
                case MachineType.House:
                    if (ExtensionHelper.Init.IsNotEmpty(HouseCoinList))
                    {
                        HouseCoinList.Clear();
                    }
                    break;
				case MachineType.Courtyard:
				    if (ExtensionHelper.Init.IsNotEmpty(CourtyardCoinList))
				    {
				        CourtyardCoinList.Clear();
				    }
				    break;
				case MachineType.Garden:
				    if (ExtensionHelper.Init.IsNotEmpty(GardenCoinList))
				    {
				        GardenCoinList.Clear();
				    }
				    break;
            }
        }
    }

    public void Update(float time)
	{
        // Nothing runs until all three loaders have counted initCount down. On the frame it
        // reaches 0, offline coins are granted once and the count moves to -1, so the grant never
        // repeats for this instance.
        if (initCount > 0)
        {
            return;
        }
        else if (initCount == 0)
        {
            CheckCoin();
            initCount--;
        }
        // Caps the frame time, so a 0.3 s hitch counts as 0.05 s for the slot countdowns, the
        // online clock and the play-time counter.
        if (time>0.05)
        {
            time = 0.05f;
        }
        if (GameDataManager.GameData == null)
        {
            return;
        }
		if(!this.Playing)
		{
			return;
		}
        // Achievement counter 4 collects the capped frame time, and only while Playing is true.
        this.AchieveAddFactor(4, time);

        // Each slot is a countdown. A value in (0, 2.5] ticks down; a value at or below 0 becomes
        // 99 and adds one coin, capped at MaxCoinInHand. A value of 99 is above 2.5, so the slot
        // stays idle until ResetCoin restarts it. For example, a slot at 0.03 with a 0.05 frame
        // drops to -0.02 and turns into a coin on the following frame.
        for (int i = 0; i < Config.MaxCoinInHand; i++)
        {
            if (GameDataManager.GameData.ReloadCoin[i] <= 2.5 && GameDataManager.GameData.ReloadCoin[i] > 0)
            {
                GameDataManager.GameData.ReloadCoin[i] -= time;
            }
            else if(GameDataManager.GameData.ReloadCoin[i]<=0)
            {
                GameDataManager.GameData.ReloadCoin[i] = 99f;
                GameDataManager.GameData.CoinInHand++;
                if (GameDataManager.GameData.CoinInHand > Config.MaxCoinInHand)
                {
                    GameDataManager.GameData.CoinInHand = Config.MaxCoinInHand;
                }
            }
        }

        // Online income only runs while coins are below the skill-adjusted cap. PlayerClock counts
        // down and then pays OnlineCoinCount, trimmed to the cap: with cap 100, 97 held and count
        // 5, it pays 3. At or above the cap the clock is held at the full interval, so income
        // resumes one whole interval after coins drop below it.
        if (GameDataManager.GameData.PlayerCoins < RemainingUpperLimit)
        {
            GameDataManager.GameData.PlayerClock -= time;
            if (GameDataManager.GameData.PlayerClock <= 0)
            {
                int coin = XmlConfigManager.Init._XmlConfig.Common.OnlineCoinCount;
                if (GameDataManager.GameData.PlayerCoins + coin > RemainingUpperLimit)
                {
                    coin = RemainingUpperLimit - GameDataManager.GameData.PlayerCoins;
                }
                GameDataManager.Init.CoinChange(coin, "Online");
                GameDataManager.GameData.PlayerClock = OnlineIntervals;
            }
        }
        else
        {
            GameDataManager.GameData.PlayerClock = OnlineIntervals;
        }
    }

    /// <summary>
    /// Pays offline income for the time since ExitTime, then moves ExitTime to now, so an immediate
    /// second call pays nothing. Income is the number of whole intervals times OfflineCoinCount,
    /// clamped to 0..UpLimitCoin. For example, 1000 s with a 300 s interval and a count of 10 gives
    /// 3 × 10 = 30. A negative gap from a clock set backwards clamps to 0.
    /// </summary>
    public void CheckCoin()
    {
        TimeSpan span = TimeManager.Init.Now() - GameDataManager.GameData.ExitTime;
        GameDataManager.GameData.ExitTime = TimeManager.Init.Now();
        var coin = (int)(span.TotalSeconds / OfflineIntervals) * XmlConfigManager.Init._XmlConfig.Common.OfflineCoinCount;
        coin = Mathf.Clamp(coin, 0, XmlConfigManager.Init._XmlConfig.Common.UpLimitCoin);
        int top = RemainingUpperLimit;
        int retCoin = 0;
        // Over the cap, only the room left is paid: with cap 100, 90 held and 30 earned, 10 is
        // paid and GetOffCoin is 10. With 100 or more already held, nothing is paid and GetOffCoin
        // is -1.
        if (GameDataManager.GameData.PlayerCoins + coin > top)
        {
            if (GameDataManager.GameData.PlayerCoins <= top)
            {
                int dif = top - GameDataManager.GameData.PlayerCoins;
                GameDataManager.Init.CoinChange(dif, "Offline", false);
                retCoin = dif;
                if (dif == 0)
                {
                    retCoin = -1;
                }
            }
            else
            {
                retCoin = -1;
            }
        }
        else
        {
            GameDataManager.Init.CoinChange(coin, "Offline", false);
            retCoin = coin;
        }
        if (coin == 0)
        {
            retCoin = 0;
        }
        // Written through Init, so the result lands on the current singleton. It holds the coins
        // paid, -1 when the cap left no room, or 0 when the elapsed time earned nothing.
        Init.GetOffCoin = retCoin;
    }

    /// <summary>
    /// Starts refilling the first idle slot (one holding 99) with a countdown of 2.5 minus the
    /// FillCoinSpeed gain, then stops; with no idle slot it does nothing. A gain of 0.5 gives 2.0.
    /// A gain of 2.5 or more gives 0 or less, so the next Update turns the slot straight back into
    /// a coin. CoinInHand is not changed here.
    /// </summary>
    public void ResetCoin()
    {
        for (int i = 0; i < Config.MaxCoinInHand; i++)
        {
            if (GameDataManager.GameData.ReloadCoin[i] == 99f)
            {
                GameDataManager.GameData.ReloadCoin[i] = 2.5f - SkillManager.Instance.GetSkillGain(SkillType.FillCoinSpeed);
                return;
            }
        }
    }

    /// <summary>
    /// Queues count under key by asset type: 1 coins, 2 diamonds, 3 experience, 4 Wall, 5 Push, 6
    /// Spider, 7 SlotLarger, 8 gifts. Each queue is created on first use, and amounts for a
    /// repeated key add up. Nothing is paid until ClearCache, and any other type is ignored.
    /// </summary>
    public void PlayerAssetChange(string key, int count, int type = 1)
    {
        switch (type)
        {
            case 1:
                if (AddCoins == null)
                {
                    AddCoins = new Dictionary<string, int>();
                }
                if (AddCoins.ContainsKey(key))
                {
                    AddCoins[key] += count;
                }
                else
                {
                    AddCoins.Add(key, count);
                }
                break;
            case 2:
                if (AddDiamonds == null)
                {
                    AddDiamonds = new Dictionary<string, int>();
                }
                if (AddDiamonds.ContainsKey(key))
                {
                    AddDiamonds[key] += count;
                }
                else
                {
                    AddDiamonds.Add(key, count);
                }
                break;
            case 3:
                if (AddExp == null)
                {
                    AddExp = new Dictionary<string, int>();
                }
                if (AddExp.ContainsKey(key))
                {
                    AddExp[key] += count;
                }
                else
                {
                    AddExp.Add(key, count);
                }
                break;
            case 4:
                if (AddWall == null)
                {
                    AddWall = new Dictionary<string, int>();
                }
                if (AddWall.ContainsKey(key))
                {
                    AddWall[key] += count;
                }
                else
                {
                    AddWall.Add(key, count);
                }
                break;
            case 5:
                if (AddPush == null)
                {
                    AddPush = new Dictionary<string, int>();
                }
                if (AddPush.ContainsKey(key))
                {
                    AddPush[key] += count;
                }
                else
                {
                    AddPush.Add(key, count);
                }
                break;
            case 6:
                if (AddSpider == null)
                {
                    AddSpider = new Dictionary<string, int>();
                }
                if (AddSpider.ContainsKey(key))
                {
                    AddSpider[key] += count;
                }
                else
                {
                    AddSpider.Add(key, count);
                }
                break;
            case 7:
                if (AddSlotLarger == null)
                {
                    AddSlotLarger = new Dictionary<string, int>();
                }
                if (AddSlotLarger.ContainsKey(key))
                {
                    AddSlotLarger[key] += count;
                }
                else
                {
                    AddSlotLarger.Add(key, count);
                }
                break;
            case 8:
                if (AddGift == null)
                {
                    AddGift = new Dictionary<string, int>();
                }
                if (AddGift.ContainsKey(key))
                {
                    AddGift[key] += count;
                }
                else
                {
                    AddGift.Add(key, count);
                }
                break;
        }
    }

    /// <summary>
    /// Reports whether key has been queued for that type since the queue was created; the amount is
    /// not examined.
    /// </summary>
    public bool HasPlayerAsset(string key, int type)
    {
        bool result = false;
        switch (type)
        {
            case 1:
                result = (AddCoins != null && AddCoins.ContainsKey(key));
                break;
            case 2:
                result = (AddDiamonds != null && AddDiamonds.ContainsKey(key));
                break;
            case 3:
                result = (AddExp != null && AddExp.ContainsKey(key));
                break;
            case 4:
                result = (AddWall != null && AddWall.ContainsKey(key));
                break;
            case 5:
                result = (AddPush != null && AddPush.ContainsKey(key));
                break;
            case 6:
                result = (AddSpider != null && AddSpider.ContainsKey(key));
                break;
            case 7:
                result = (AddSlotLarger != null && AddSlotLarger.ContainsKey(key));
                break;
            case 8:
                result = (AddGift != null && AddGift.ContainsKey(key));
                break;
        }
        return result;
    }

    /// <summary>
    /// Levels up to formula are read straight from the table. Higher levels extend the entry at
    /// formula linearly by interval per level: with formula 30, an entry value of 5000 and an
    /// interval of 200, level 32 gives 5400. A table read needs level between 0 and the last table
    /// index.
    /// </summary>
    public float GetLevelExp(int level)
    {
        int formula = XmlConfigManager.Init._XmlConfig.LevelExp.formula;
        if (level > formula)
        {
            return XmlConfigManager.Init._XmlConfig.LevelExp.LevelItem[formula].Value +
                   (level - formula)*XmlConfigManager.Init._XmlConfig.LevelExp.interval;
        }
        else
        {
            return XmlConfigManager.Init._XmlConfig.LevelExp.LevelItem[level].Value;
        }
    }

    #region 成就
    /// <summary>
    /// Promotes one achievement level when its counter reaches the target for the current level,
    /// marks the reward as pending and records the index in AchieveIndex. It returns early when
    /// every level is done, when a reward is showing, or when an earlier reward is still unclaimed;
    /// in that last case it only re-points AchieveIndex.
    /// </summary>
    public void CheckAchieve(int index, params object[] args)
    {
        if (GameDataManager.GameData == null)
        {
            return;
        }
        int levelIndex = GameDataManager.GameData.PlayerAchieve.AchieveLevels[index];
        if (levelIndex >= XmlConfigManager.Init._XmlConfig.AchievementList.AItem[index].RewardInfo.Length)
        {
            return;
        }
        if (AchieveRewardShow)
        {
            return;
        }
        if (GameDataManager.GameData.PlayerAchieve.IsGetReward[index])
        {
            this.AchieveIndex = index;
            return;
        }
        bool isReached = false;
        // Counters 4 and 5 are compared against the target scaled by 60 and 3600: a TargetCount of
        // 10 on counter 4 needs a count of 600.
        if (index == 4)
        {
            isReached = (GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] >=
                    XmlConfigManager.Init._XmlConfig.AchievementList.AItem[index].TargetCount[levelIndex] * 60);
        }
        else if (index == 5)
        {
            isReached = (GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] >=
                    XmlConfigManager.Init._XmlConfig.AchievementList.AItem[index].TargetCount[levelIndex] * 3600);
        }
        else
        {
            isReached = (GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] >=
                    XmlConfigManager.Init._XmlConfig.AchievementList.AItem[index].TargetCount[levelIndex]);
        }
        if (isReached)
        {
            GameDataManager.GameData.PlayerAchieve.AchieveLevels[index]++;
            GameDataManager.GameData.PlayerAchieve.IsGetReward[index] = true;
            AchieveIndex = index;
        }
        // Counter 6 is zeroed at the end of each full check, reached or not, so only a value added
        // in one call can meet its target. The early returns above skip this reset.
        if (index == 6)
        {
            GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] = 0;
        }
    }

    /// <summary>
    /// Adds to a counter and checks it at once; index must be valid both for the counters and for
    /// the configured achievements.
    /// </summary>
    public void AchieveAddFactor(int index, float value)
    {
        GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] += value;
        CheckAchieve(index);
    }

    /// <summary>
    /// Overwrites the counter with value, then checks it.
    /// </summary>
    public void AchieveModify(int index, float value)
    {
        GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] = value;
        CheckAchieve(index);
    }


    /// <summary>
    /// When no reward is pending, checks each configured achievement by its Id and stops at the
    /// first one that sets AchieveIndex. Ids are used as positions in the counter and level arrays,
    /// so each must be a valid index there.
    /// </summary>
    public void CheckAchieveFinish()
    {
        if (AchieveIndex != -1)
        {
            return;
        }
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.AchievementList.AItem.Count; i++)
        {
            CheckAchieve(XmlConfigManager.Init._XmlConfig.AchievementList.AItem[i].Id);
            if (AchieveIndex != -1)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Sets the counter without checking, so a target reached this way is only noticed on a later
    /// check.
    /// </summary>
    public void AchieveClear(int index, float value = 0)
    {
        GameDataManager.GameData.PlayerAchieve.AchieveCurrentCount[index] = value;
    }

    /// <summary>
    /// Claims only a pending reward. Coins and diamonds are queued under "Collect" and paid at the
    /// next ClearCache; the pending flag and AchieveIndex are then cleared and the save is written.
    /// </summary>
    public void AchieveGetReward(int index, int coin = 0, int diamond = 0)
    {
        if (!GameDataManager.GameData.PlayerAchieve.IsGetReward[index])
        {
            return;
        }
        if (coin != 0)
        {
            PlayerAssetChange("Collect", coin, 1);
        }
        if (diamond != 0)
        {
            PlayerAssetChange("Collect", diamond, 2);
        }
        GameDataManager.GameData.PlayerAchieve.IsGetReward[index] = false;
        this.AchieveIndex = -1;
        GameDataManager.Init.SaveData(false);
    }
    #endregion

    #region 目标达成
    /// <summary>
    /// Feeds one unit of progress to the active goal when its type matches.
    /// </summary>
    public bool CheckGoal(GoalTargetType type)
    {
        GoalItem goalItem = null;
        int current = 0;
        bool isFirst = false;
        int index = -1;
        return CheckGoal(ref index, ref current, ref isFirst, ref goalItem, type, 1);
    }

    /// <summary>
    /// Finds the first goal in config order without its bonus whose level, shifted by
    /// StartGoalLevel - 1, the player has reached; a start of 3 makes a level-2 goal active at
    /// player level 4. It reports first sight through isFirst and adds args[0] to progress when the
    /// type matches. It returns true when that goal is met or when no goal is active, false
    /// otherwise. PlayerGoal needs an entry for each configured goal.
    /// </summary>
    public bool CheckGoal(ref int index, ref int current, ref bool isFirst, ref GoalItem goalItem,
        GoalTargetType type = GoalTargetType.Unknown, params object[] args)
    {
        bool result = true;
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.Goal.GoalItem.Count; i++)
        {
            goalItem = XmlConfigManager.Init._XmlConfig.Goal.GoalItem[i];
            if (!GameDataManager.GameData.PlayerGoal[i].IsBonus &&
                goalItem.Level + (GameDataManager.GameData.StartGoalLevel - 1) <= GameDataManager.GameData.PlayerLevel)
            {
                result = false;
                index = i;
                if (!GameDataManager.GameData.PlayerGoal[i].IsFirst)
                {
                    isFirst = true;
                    GameDataManager.GameData.PlayerGoal[i].IsFirst = true;
                }
                if (type != GoalTargetType.Bonus && goalItem.TargetType == type)
                {
                    int target = 0;
                    // args[0] is converted by parsing its string form. With no args, progress
                    // grows by 0, but the target is still tested.
                    if ((args != null) && (args.Length > 0))
                        target = Int32.Parse(args[0].ToString());
                    GameDataManager.GameData.PlayerGoal[i].GetCount += target;
                    current = GameDataManager.GameData.PlayerGoal[i].GetCount;
                    if (GameDataManager.GameData.PlayerGoal[i].GetCount >= goalItem.Target)
                    {
                        GameDataManager.GameData.PlayerGoal[i].IsGet = true;
                        result = true;
                    }
                }
                break;
            }
        }
        return result;
    }

    #endregion
    #region 推送

    /// <summary>
    /// Schedules notification 1 for the moment offline income would fill coins to the cap. It does
    /// so only when notices are on and coins are below the cap.
    /// </summary>
    public void CheckFullCoinNotice()
    {
        if (GameDataManager.GameData == null)
        {
            return;
        }
        if (GameDataManager.GameData.IsNoticeOpen == false)
        {
            return;
        }
        long time = 0;
        int need = RemainingUpperLimit - GameDataManager.GameData.PlayerCoins;
        if (need > 0)
        {
            // The number of offline ticks is rounded up. For example, need 25 and count 10 give 3
            // ticks. The interval, in seconds, is truncated to an int.
            var times = need/XmlConfigManager.Init._XmlConfig.Common.OfflineCoinCount;
            var remainder = need%XmlConfigManager.Init._XmlConfig.Common.OfflineCoinCount;
            if (remainder != 0)
            {
                times++;
            }
            time = times * (int)OfflineIntervals;
            AndroidNativeNotification.SendNotification(1, time,
                LanguageService.Instance.GetFromFile("Common", "GAME_NAME"),
                LanguageService.Instance.GetFromFile("Common", "Notice_FullCoin"),
                new UnityEngine.Color32(245, 136, 71, 255), true, true, true, "");
        }
    }

    /// <summary>
    /// Schedules four reminders, ids 2 to 5, at the configured minute marks converted to seconds,
    /// alternating the two long-time messages. For example, a NoticeFirstTime of 1440 gives 86400
    /// seconds.
    /// </summary>
    public void CheckLongTimeNotice()
    {
        if (GameDataManager.GameData == null)
        {
            return;
        }
        if (GameDataManager.GameData.IsNoticeOpen == false)
        {
            return;
        }
        long time = 0;
        time = XmlConfigManager.Init._XmlConfig.Common.NoticeFirstTime*60;
        AndroidNativeNotification.SendNotification(2, time,
            LanguageService.Instance.GetFromFile("Common", "GAME_NAME"),
            LanguageService.Instance.GetFromFile("Common", "Notice_LongTime1"), new UnityEngine.Color32(245, 136, 71, 255),
            true, true, true, "");
        time = XmlConfigManager.Init._XmlConfig.Common.NoticeSecondTime*60;
        AndroidNativeNotification.SendNotification(3, time,
            LanguageService.Instance.GetFromFile("Common", "GAME_NAME"),
            LanguageService.Instance.GetFromFile("Common", "Notice_LongTime2"), new UnityEngine.Color32(245, 136, 71, 255), true, true, true, "");
        time = XmlConfigManager.Init._XmlConfig.Common.NoticeThirdTime*60;
        AndroidNativeNotification.SendNotification(4, time,
            LanguageService.Instance.GetFromFile("Common", "GAME_NAME"),
            LanguageService.Instance.GetFromFile("Common", "Notice_LongTime1"),
            new UnityEngine.Color32(245, 136, 71, 255), true, true, true, "");
        time = XmlConfigManager.Init._XmlConfig.Common.NoticeFourthTime * 60;
        AndroidNativeNotification.SendNotification(5, time,
            LanguageService.Instance.GetFromFile("Common", "GAME_NAME"),
            LanguageService.Instance.GetFromFile("Common", "Notice_LongTime2"), new UnityEngine.Color32(245, 136, 71, 255), true, true, true, "");
    }

    /// <summary>
    /// Cancels ids 1 to 5, covering both scheduling methods. When notices are off it returns first
    /// and cancels none.
    /// </summary>
    public void CancelNotice()
    {
        if (GameDataManager.GameData.IsNoticeOpen == false)
        {
            return;
        }

        AndroidNativeNotification.CancelNotification(1);
        AndroidNativeNotification.CancelNotification(2);
        AndroidNativeNotification.CancelNotification(3);
        AndroidNativeNotification.CancelNotification(4);
        AndroidNativeNotification.CancelNotification(5);
    }

    #endregion
    #region 多语言
    /// <summary>
    /// Splits on "||" and picks the part at LanIndex, falling back to the first part. "Play||开始"
    /// gives "Play" in English and "开始" in Chinese, and text with no separator is returned whole in
    /// both.
    /// </summary>
    public string GetLocalString(string msg)
    {
        string result = string.Empty;
        var parts = msg.Split(new string[] { "||" }, System.StringSplitOptions.None);
        if (parts.Length > LanIndex)
        {
            return parts[LanIndex];
        }
        else if (parts.Length > 0)
        {
            return parts[0];
        }
        return result;
    }
    #endregion

    #region Properties

    public int LanIndex
    {
        get; private set;
    }

    public string LanString
    {
        get; private set;
    }

    public bool IfZh_CN
    {
        get; private set;
    }

    public bool IsPause
    {
        get;
        set;
    }

    /// <summary>
    /// NextLevelExp is the table value at PlayerLevel and CurrentLevelExp the value at PlayerLevel
    /// - 1, so level 0 needs a table entry.
    /// </summary>
    public float NextLevelExp
    {
        get { return GetLevelExp(GameDataManager.GameData.PlayerLevel); }
    }

    public float CurrentLevelExp
    {
        get { return GetLevelExp(GameDataManager.GameData.PlayerLevel - 1); }
    }

    /// <summary>
    /// Backed by the save, so it follows whichever GameData is loaded and is persisted with it.
    /// </summary>
    public MachineType CurrentMachine
    {
        get { return GameDataManager.GameData.DefaultMachine;}
        set { GameDataManager.GameData.DefaultMachine = value; }
    }

    // 单词数据
    public Dictionary<string, int> LetterData
    {
        get;
        set;
    }

    //房间收藏品数据
    public Dictionary<string, int> HouseFav
    {
        get;
        set;
    }
    //庭院收藏品数据
    public Dictionary<string, int> CourtyardFav
    {
        get;
        set;
    }
    //花园收藏品数据
    public Dictionary<string, int> GardenFav
    {
        get;
        set;
    }
    
    public List<GameObject> HouseCoinList
    {
        get;
        set;
    }
    public List<GameObject> CourtyardCoinList
    {
        get;
        set;
    }
    public List<GameObject> GardenCoinList
    {
        get;
        set;
    }

    /// <summary>
    /// The config cap plus the CoinCapacity gain truncated to int: 500 and 49.9 give 549.
    /// </summary>
    public int RemainingUpperLimit//受技能影响的金币容量
    {
        get
        {
            return XmlConfigManager.Init._XmlConfig.Common.UpLimitCoin + (int)SkillManager.Instance.GetSkillGain(SkillType.CoinCapacity);
        }
    }

    /// <summary>
    /// Per-machine stay time from the save, indexed by the current machine's enum value, plus the
    /// WallTime gain; WallMaxOvertime uses the config default in its place.
    /// </summary>
    public float WallOvertime//受技能影响的墙超时
    {
        get
        {
            return GameDataManager.GameData.WallStayTime[(int)CurrentMachine] +
                   SkillManager.Instance.GetSkillGain(SkillType.WallTime);
        }
    }

    public float WallMaxOvertime//受技能影响的墙超时
    {
        get
        {
            return XmlConfigManager.Init._XmlConfig.Common.WallStayTime +
                   SkillManager.Instance.GetSkillGain(SkillType.WallTime);
        }
    }

    /// <summary>
    /// The skill gain shortens the seconds between payouts: 60 minus a gain of 10 gives 50.
    /// OfflineIntervals works the same way.
    /// </summary>
    public float OnlineIntervals//受技能影响的在线时间
    {
        get
        {
            return XmlConfigManager.Init._XmlConfig.Common.OnlinePdtCoinTime -
                   SkillManager.Instance.GetSkillGain(SkillType.OnlineCoinGain);
        }
    }

    public float OfflineIntervals//受技能影响的离线时间
    {
        get
        {
            return XmlConfigManager.Init._XmlConfig.Common.OfflinePdtCoinTime -
                   SkillManager.Instance.GetSkillGain(SkillType.OfflineCoinGain);
        }
    }

    /// <summary>
    /// The gain is a percentage reduction: a default of 200 with a gain of 25 gives (int)(200 ×
    /// 0.75) = 150.
    /// </summary>
    public int SilderPushDistance//受技能影响的推币距离
    {
        get
        {
            return (int)(XmlConfigManager.Init._XmlConfig.Common.SliderPushDefault *
                   (1-SkillManager.Instance.GetSkillGain(SkillType.SilderPushDistance) * 0.01f));
        }
    }

    #region ExceptionHandler udResetProfile
    /// <summary>
    /// Returns 0 when nothing was put in, instead of dividing by zero.
    /// </summary>
    public float CollectRate
    {
        get
        {
            if (PutInCoins == 0)
            {
                return 0;
            }
            return (float)CollectCoins / PutInCoins;
        }
    }
    #endregion

    public Dictionary<SceneCategory, bool> IsPopScene
    {
        get;
        set;
    }

    public bool IsPopSceneChange
    {
        get;
        set;
    }

    #region 推币机运行时数据

    public bool ShowBroke
    {
        get;
        set;
    }

    public bool IsLevelUp
    {
        get;
        set;
    }

    /// <summary>
    /// Coin rewards waiting for ClearCache, summed per source key. The dictionaries below hold the
    /// other asset types PlayerAssetChange queues.
    /// </summary>
    public Dictionary<string, int> AddCoins
    {
        get;
        set;
    }

    public Dictionary<string, int> AddDiamonds
    {
        get;
        set;
    }

    public Dictionary<string, int> AddExp
    {
        get;
        set;
    }

    public Dictionary<string, int> AddWall
    {
        get;
        set;
    }

    public Dictionary<string, int> AddPush
    {
        get;
        set;
    }

    public Dictionary<string, int> AddSpider
    {
        get;
        set;
    }

    public Dictionary<string, int> AddSlotLarger
    {
        get;
        set;
    }

    public Dictionary<string, int> AddGift
    {
        get;
        set;
    }

    /// <summary>
    /// Unlike the dictionaries, this list is never created by PlayerAssetChange, so whoever queues
    /// slot rewards has to create it.
    /// </summary>
    public List<SpecialEffect> AddSlotReward
    {
        get;
        set;
    }

    /// <summary>
    /// Consumed and reset to null by ClearCache.
    /// </summary>
    public string AddFavos
    {
        get;
        set;
    }

    #endregion

    #region 成就运行时数据

    /// <summary>
    /// -1 when no reward is pending; otherwise the achievement whose reward awaits
    /// AchieveGetReward.
    /// </summary>
    public int AchieveIndex
    {
        get;
        set;
    }

    #endregion

    public MallType MallType
    {
        get;
        set;
    }

    #region 道具-光柱 运行时数据
    /// <summary>
    /// Recreated empty by Reset.
    /// </summary>
    public List<EffectInfo> EffectInfo
    {
        get;
        set;
    }
    #endregion

    public GameObject Go_AchieveLock
    {
        get;
        set;
    }

    public bool IsShowRate
    {
        get;
        set;
    }

    public GameObject BombBg
    {
        get;
        set;
    }

    public bool IsShowGoalEffect
    {
        get;
        set;
    }

    public string LoadName
    {
        get;
        set;
    }

    /// <summary>
    /// Set by CheckCoin: the coins paid, -1 when the cap left no room, or 0 when nothing was
    /// earned.
    /// </summary>
    public int GetOffCoin
    {
        get;
        set;
    }

    public int BrokenTimes
    {
        get;
        set;
    }

    /// <summary>
    /// Update does its per-frame work only while this is true; it starts false on each new
    /// instance.
    /// </summary>
    public bool Playing
    {
        get;
        set;
    }
    #endregion
}
