/*
 * Keeps the player's save data in one static GameData object held by a single MonoBehaviour that
 * persists across scene loads. LoadData reads it from CryptoPrefs under a fixed key, and SaveData
 * writes it back after copying live scene coins and VB collections into string fields. InitData
 * runs the startup sequence: it loads the data, patches missing achievement arrays and the
 * language, counts the launch and trims the referrer. It then waits for TimeManager's sync before
 * TimeSyncComplete sets IsInited. The coin, item, experience and diamond methods change GameData
 * and report each change through ReportScript. Pause and quit save the data, and resume syncs time
 * again and may reload the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AssemblyCSharp;
using Language;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Security;

//数据管理，加密保存在CryptoPrefs
public class GameDataManager : MonoBehaviour
{
	/// <summary>
	/// CryptoPrefs key for the serialized GameData string; LoadData and SaveData must use the same
	/// key.
	/// </summary>
	const string fileName = "GardenDozer";
	/// <summary>
	/// Replaced by both InitData and LoadData, so a reference to it taken before InitData can point
	/// to a discarded object.
	/// </summary>
	public static GameData GameData;
	SerializeHelper<GameData> serializer = new SerializeHelper<GameData>();
	/// <summary>
	/// Singleton set in Awake; other classes reach the manager through this.
	/// </summary>
	public static GameDataManager Init;
	public Action SyncInited;
	
	//当前数据是否绑定
	public bool IsCheckBind;
	/// <summary>
	/// Starts with an empty delegate so it can be invoked with no subscribers.
	/// </summary>
	public Action<bool> GameDataBound = delegate { }; // bool: is changed
	/// <summary>
	/// Set true at the end of TimeSyncComplete and cleared on resume until the next sync finishes.
	/// </summary>
	public bool IsInited;
    
	//退出时的时间
	DateTime GameExitTime;
	//上传时间
	float UploadTime = 115f;
    
	/// <summary>
	/// The first instance survives scene loads and becomes Init, and any later copy destroys its
	/// own GameObject. The check !Init uses Unity's object truth test, so a destroyed Init counts
	/// as absent.
	/// </summary>
	void Awake()
	{
		if (!Init)
		{
			DontDestroyOnLoad(gameObject);
			Init = this;
		}
		else if (Init != this)
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
    

	//静态数据初始化  项目的所有数据挂点,主要是有需要存储的数据
	public void InitData()
	{
		// default(DateTime) means never set, so only the first call stamps it. A later InitData
		// keeps the time recorded at pause.
		if (GameExitTime == new DateTime())
		{
			GameExitTime = DateTime.Now;
		}
        
		//初始数据集合
		GameData = new GameData();
		//有本地数据就使用，没有就使用初始数据  

		//必须先初始化数据
		LoadData();
		//版本信息
		GetVersionInfo();

		// Saves without achievement arrays get new ones sized Config.AchieveCount. Slot 0 is
		// seeded from PlayerLevel, slot 7 from PlayerCoins and slot 15 from the sum of
		// NewFavItemList's values; for example, values 2 and 3 give 5.
		if (GameData.PlayerAchieve.AchieveLevels == null)
		{
			GameData.PlayerAchieve = new PlayerAchieve
			{
				AchieveCurrentCount = new float[Config.AchieveCount],
				IsGetReward = new bool[Config.AchieveCount],
				AchieveLevels = new int[Config.AchieveCount]
			};
			GameData.PlayerAchieve.AchieveCurrentCount[0] = GameData.PlayerLevel;
			GameData.PlayerAchieve.AchieveCurrentCount[7] = GameData.PlayerCoins;
			if (!string.IsNullOrEmpty(GameData.NewFavItemList))
			{
				Dictionary<int, int> oldFavItems = Extensions.ToIntDictionary(GameData.NewFavItemList);
				foreach (KeyValuePair<int, int> v in oldFavItems)
				{
					GameData.PlayerAchieve.AchieveCurrentCount[15] += v.Value;
				}
			}
		}


		// With no saved language, CurrentLanguage's value is passed through LanguageInfo. The name
		// the service ends up with, which may differ from the input, is stored in GameData and in
		// CryptoPrefs under "Language".
		if (string.IsNullOrEmpty(GameData.Language))
		{
			GameData.Language = CurrentLanguage.Language;
			LanguageService.Instance.Language = new LanguageInfo(GameData.Language);
			CurrentLanguage.SetLanguage(LanguageService.Instance.Language.Name);
			GameData.Language = LanguageService.Instance.Language.Name;
			CryptoPrefs.SetString("Language", GameData.Language);
		}
		else if (GameData.Language != LanguageService.Instance.Language.Name)
		{
			LanguageService.Instance.Language = new LanguageInfo(GameData.Language);
			CurrentLanguage.SetLanguage(LanguageService.Instance.Language.Name);
			GameData.Language = LanguageService.Instance.Language.Name;
			CryptoPrefs.SetString("Language", GameData.Language);
		}

		//重新计算离线货币 只有在联网的时候才重新计算，以防止玩家在打开游戏时开了时间才执行这些事件
		if (TimeManager.Init.Sync)
		{
			TimeManager.Init.CheckTime();
		}
		// Counts every InitData call, not only cold starts.
		GameData.LaunchCount += 1;
		//加载进度
		LoadingOrder.Instance.LoadingStep = 6;
		// Keeps only the utm_source value. Example: "utm_source=Abc&utm_medium=x" is lowercased,
		// split, and reduced to "abc". Without '&', "utm_source=Abc" becomes "Abc" with its case
		// kept. Any exception here is swallowed, and the referrer stays as far as it got.
		try
		{
			if (!string.IsNullOrEmpty(GameData.referrer))
			{
				Debug.Log("####GameData.referrer " + GameData.referrer);
				if (GameData.referrer.Contains("&"))
				{
					string[] queryParts = GameData.referrer.ToLower().Split('&');
					for (int i = 0; i < queryParts.Length; i++)
					{
						if (queryParts[i].Contains("utm_source"))
						{
							GameData.referrer = queryParts[i].Replace("utm_source=", string.Empty);
							break;
						}
					}
				}
				if (GameData.referrer.Contains("utm_source="))
				{
					GameData.referrer =GameData.referrer.Replace("utm_source=", string.Empty);
				}
                
			}
		}
		catch
		{
			
		}
		// Finishes now if time is already synced; otherwise it waits for SyncSucc, and
		// TimeSyncComplete unsubscribes itself.
		if (TimeManager.Init.SyncComplete)
		{
			TimeSyncComplete();
		}
		else
		{
			TimeManager.Init.SyncSucc += TimeSyncComplete;
		}
	}

	private byte[] BaseKey = Encoding.UTF8.GetBytes("YOUR_BASE_KEY_16");
	void Update()
	{
		// Unscaled time keeps VB ticking even when Time.timeScale is 0.
		VB.Init.Update(Time.unscaledDeltaTime);
	}

	/// <summary>
	/// Emergency calls save at once. Otherwise, if UploadTime is under 10, it is reset to 110 and
	/// nothing is saved; if not, the data is saved now.
	/// </summary>
	public void UploadDataImmediately(bool emergency)
	{
		if (emergency)
		{
			UploadData();
		}
		else
		{
			if (UploadTime < 10f)
			{
				UploadTime = 110f;
			}
			else
			{
				UploadData();
			}
		}
	}

	//读取本地存储游戏数据
	public void LoadData()
	{
		if (CryptoPrefs.HasKey(fileName))
		{
			string saveResult = CryptoPrefs.GetString(fileName, string.Empty);
			// SaveData cuts the first two characters from the serializer output, and only "<" is
			// put back here before deserializing.
			saveResult = "<" + saveResult;
			GameData data = serializer.DeserializeObjectToString(saveResult);
			GameData = data;
		}
        
		// Covers a deserialize that returned null; with no stored key, GameData stays whatever the
		// caller set.
		if (GameData == null)
		{
			GameData = new GameData();
		}
        
		// An empty SkillList is treated as a fresh player, so VB builds the default fav items and
		// skill list.
		if (string.IsNullOrEmpty(GameData.SkillList))
		{
			VB.Init.InitNewFavItem();
			VB.Init.InitSkillList();
		}
        
		// Adds a single frame's deltaTime to TotalPlayTime.
		GameData.PlayerAchieve.TotalPlayTime += Time.deltaTime;
	}
	/// <summary>
	/// Wrapper around Cryptography AES; callers can pass their own key instead of the default.
	/// </summary>
	public static byte[] Decrypt(byte[] buffer, string key = "YOUR_AES_KEY_16B")
	{
		return Cryptography.AesDecrypt(key, buffer);
	}

	public static byte[] Encrypt(byte[] buffer, string key = "YOUR_AES_KEY_16B")
	{
		return Cryptography.AesEncrypt(key, buffer);
	}

	//最终函数  玩家增加钱数的修改数据
	public void CoinChange(int amount, string reason, bool delay = false)
	{
		// A zero amount skips both the change and the report.
		if (amount == 0)
			return;
		// The one-argument overload applies the change and updates achievement slot 7.
		CoinChange(amount);

		// Only positive gains with reason "Collect" count toward DailyCoins.
		if (amount > 0 && reason == "Collect")
		{
			GameData.PlayerData.DailyCoins += amount;
		}

		if (delay == false)
		{
			// Balance is read after the change. Example: at 100 coins, amount -30 reports
			// "Coin:30:70" as a loss in the second argument, with the reason third; gains go in
			// the fifth argument. When delay is set, only CoinDelayReport is called.
			int balance = GameData.PlayerCoins;
			if (amount > 0) {
				string gainCoin = "Coin:" + amount + ":" + balance;
				ReportScript.Init.CoinItem2(null, null, null, null, gainCoin, reason);
			} else {
				string lostCoin = "Coin:" + Mathf.Abs(amount) + ":" + balance;
				ReportScript.Init.CoinItem2(null, lostCoin, reason, null, null, null);
			}
		}
		else
		{
			ReportScript.Init.CoinDelayReport(amount, reason);
		}
	}

	//修改钱数的具体方法
	public void CoinChange(int amount)
	{
		if (amount == 0)
			return;
		GameData.PlayerCoins += amount;


		// Achievement slot 7 tracks the current balance, the same slot InitData seeds from
		// PlayerCoins.
		VB.Init.AchieveModify(7, GameData.PlayerCoins);
	}

	//最终函数  玩家增加物品数量的修改数据
	public void ItemChange(string item, int itemAmount, string reason)
	{
		if (itemAmount == 0)
			return;
		int total = 0;
		// An unknown item name changes nothing and leaves total at 0, but the report below is
		// still sent.
		switch (item)
		{
			case "Push":
				{
					GameData.PlayerPush += itemAmount;
					total = GameData.PlayerPush;
					ReportScript.Init.BuyProp("Push", itemAmount); //他家道具
					break;
				}
			case "Spider":
				{
					GameData.PlayerSpider += itemAmount;
					total = GameData.PlayerSpider;
					ReportScript.Init.BuyProp("Spider", itemAmount); //他家道具
					break;
				}
			case "Wall":
				{
					GameData.PlayerWall += itemAmount;
					total = GameData.PlayerWall;
					ReportScript.Init.BuyProp("Wall", itemAmount); //他家道具
					break;
				}
			case "SlotLarger":
				{
					GameData.PlayerSlotLarge += itemAmount;
					total = GameData.PlayerSlotLarge;
					ReportScript.Init.BuyProp("SlotLarger", itemAmount); //他家道具
					break;
				}
		}
		// Reports "item:abs(amount):total", gains in the fourth argument and losses in the first,
		// with the reason third.
		if (itemAmount > 0) {
			string gainItem = item + ":" + itemAmount + ":" + total;
			ReportScript.Init.CoinItem2(null, null, null, gainItem, null, reason);
		} else {
			string lostItem = item + ":" + Mathf.Abs(itemAmount) + ":" + total;
			ReportScript.Init.CoinItem2(lostItem, null, reason, null, null, null);
		}
	}

	//玩家获得经验数
	public void ExpChange(int amount, string reason)
	{
		if (amount == 0)
			return;
		// Both the lifetime and the per-level experience counters grow by the same amount.
		GameData.PlayerExp += amount;
		GameData.PlayerLevelExp += amount;
	}

	//类似ItemChange 一般在玩家完成某个任务后会修改道具数量
	//增加道具可能会同时增加钻石的数量
	public void DiamondChange(int amount, string reason, string gainItem = null, int itemAmount = 0, string gainReason = null)
	{
		// The amount is applied even when it is zero. Positive amounts report a gain only; zero or
		// negative ones report the spend together with any item bought. Example: 200 diamonds,
		// amount -50 and gainItem "Push" x3 report "Diamond:50:150" and "Push:3:<new total>".
		GameData.PlayerDiamond += amount;
		string gainedItem = string.Empty;
		string gainedCurrency = string.Empty;
		if (amount > 0)
		{
			gainedCurrency = "Diamond:" + amount + ":" + GameData.PlayerDiamond;
			ReportScript.Init.CoinItem2(null, null, null, null, gainedCurrency, reason);
		}
		else
		{
			string spentDiamonds = "Diamond:" + Mathf.Abs(amount) + ":" + GameData.PlayerDiamond;
			if (!string.IsNullOrEmpty(gainItem))
			{
				int total = 0;
				switch (gainItem)
				{
					case "Coin":
						{
							// Coins bought here go straight into PlayerCoins and are reported as
							// gainedCurrency, without going through CoinChange.
							GameData.PlayerCoins += itemAmount;
							total = GameData.PlayerCoins;
							gainedCurrency = gainItem + ":" + itemAmount + ":" + total;
							break;
						}
					case "Push":
						{
							GameData.PlayerPush += itemAmount;
							total = GameData.PlayerPush;
							ReportScript.Init.BuyProp("Push", itemAmount); //他家道具
							gainedItem = gainItem + ":" + itemAmount + ":" + total;
							break;
						}
					case "Spider":
						{
							GameData.PlayerSpider += itemAmount;
							total = GameData.PlayerSpider;
							ReportScript.Init.BuyProp("Spider", itemAmount); //他家道具
							gainedItem = gainItem + ":" + itemAmount + ":" + total;
							break;
						}
					case "Wall":
						{
							GameData.PlayerWall += itemAmount;
							total = GameData.PlayerWall;
							ReportScript.Init.BuyProp("Wall", itemAmount); //他家道具
							gainedItem = gainItem + ":" + itemAmount + ":" + total;
							break;
						}
					case "SlotLarger":
						{
							GameData.PlayerSlotLarge += itemAmount;
							total = GameData.PlayerSlotLarge;
							ReportScript.Init.BuyProp("SlotLarger", itemAmount); //他家道具
							gainedItem = gainItem + ":" + itemAmount + ":" + total;
							break;
						}
				}
			}
			ReportScript.Init.CoinItem2(null, spentDiamonds, reason, gainedItem, gainedCurrency, gainReason);
		}
	}
	
	//玩家数据修改完成后  上传或者本地缓存
	void UploadData()
	{
		if (GameData == null)
		{
			return;
		}

		SaveData();

	}
	
	//换新版本时玩家出现很多升级问题 
	//太麻烦
	public void CoverDataFromUpdate()
	{
		// A GuideIndex of 0 is rewritten to -1.
		if (GameData.GuideIndex == 0)
		{
			GameData.GuideIndex = -1;
		}
	}
    
	
    
	//获取版本  手机信息
	public void  GetVersionInfo()
	{
		// The version is replaced only while it is still "1.0", using the text before the first
		// '|' in the package version string.
		if (VB.Init.VersionName == "1.0")
		{
			string[] version = UnityUtilities.PackageManager.GetAppVersion().Split('|');
			VB.Init.VersionName = version[0];
		}

		VB.Init.OSInfo = SystemInfo.operatingSystem;
		VB.Init.Country = UnityUtilities.PackageManager.GetCountry();
		VB.Init.Language = UnityUtilities.PackageManager.GetLanguage();
		// Joins OS, memory size, CPU frequency and the package manager's phone info with " - ".
		VB.Init.PhoneInfo = string.Format("{0} - {1} - {2} - {3}", VB.Init.OSInfo, SystemInfo.systemMemorySize, SystemInfo.processorFrequency,
			UnityUtilities.PackageManager.GetPhoneInfo());
		Debug.Log("#### PhoneInfo : " + VB.Init.PhoneInfo);
	}
	
	//存储玩家数据
	public void SaveData(bool isclear = false)
	{
		Debug.Log("#Save Data");
		
		// Scene coins are copied only while Playing, and only non-empty lists replace the saved
		// ones, so an empty list keeps the old entries. Each non-null object becomes a Stuff with
		// its name and local transform, and bombs also store LastTime as text. isclear empties the
		// VB lists after copying.
		if (VB.Init.Playing)
		{
			if (ExtensionHelper.Init.IsNotEmpty(VB.Init.HouseCoinList))
			{
				GameData.HouseCoins = new List<Stuff>();
				foreach (GameObject bigCoin in VB.Init.HouseCoinList)
				{
					if (bigCoin == null)
						continue;
					Stuff coinData = new Stuff();
					coinData.name = bigCoin.name;
					coinData.position = bigCoin.transform.localPosition;
					coinData.rotation = bigCoin.transform.localRotation;
					if (coinData.name == "Bomb(Clone)")
					{
						coinData.args = bigCoin.GetComponent<BombBase>().LastTime.ToString();
					}
					GameData.HouseCoins.Add(coinData);
				}
				if (isclear)
				{
					VB.Init.HouseCoinList.Clear();
				}
			}

			if (ExtensionHelper.Init.IsNotEmpty(VB.Init.CourtyardCoinList))
			{
				GameData.CourtyardCoins = new List<Stuff>();
				foreach (GameObject smallCoin in VB.Init.CourtyardCoinList)
				{
					if (smallCoin == null)
						continue;
					Stuff coinData = new Stuff();
					coinData.name = smallCoin.name;
					coinData.position = smallCoin.transform.localPosition;
					coinData.rotation = smallCoin.transform.localRotation;
					if (coinData.name == "Bomb(Clone)")
					{
						coinData.args = smallCoin.GetComponent<BombBase>().LastTime.ToString();
					}
					GameData.CourtyardCoins.Add(coinData);
				}
				if (isclear)
				VB.Init.CourtyardCoinList.Clear();
			}
            
			if (ExtensionHelper.Init.IsNotEmpty(VB.Init.GardenCoinList))
			{
				GameData.GardenCoins = new List<Stuff>();
				foreach (GameObject smallCoin in VB.Init.GardenCoinList)
				{
					if (smallCoin == null)
						continue;
					Stuff coinData = new Stuff();
					coinData.name = smallCoin.name;
					coinData.position = smallCoin.transform.localPosition;
					coinData.rotation = smallCoin.transform.localRotation;
					if (coinData.name == "Bomb(Clone)")
					{
						coinData.args = smallCoin.GetComponent<BombBase>().LastTime.ToString();
					}
					GameData.GardenCoins.Add(coinData);
				}
				if (isclear)
				VB.Init.GardenCoinList.Clear();
			}
		}


		// Each VB collection that is non-null is flattened with ToFormatString; null ones leave
		// the previous saved string.
		if (VB.Init.HouseFav != null)
		{
			GameData.HouseFav = VB.Init.HouseFav.ToFormatString();
		}

		if (VB.Init.CourtyardFav != null)
		{
			GameData.CourtyardFav = VB.Init.CourtyardFav.ToFormatString();
		}
        
		if (VB.Init.GardenFav != null)
		{
			GameData.GardenFav = VB.Init.GardenFav.ToFormatString();
		}
		if (VB.Init.NewFavItemList != null)
		{
			GameData.NewFavItemList = VB.Init.NewFavItemList.ToFormatString();
		}


		if (VB.Init.SkillList != null)
		{
			GameData.SkillList = VB.Init.SkillList.ToFormatString();
		}

		string srcStr = serializer.SerializeObjectToString(GameData);
		// Drops the first two characters of the serialized text; LoadData restores "<" before
		// parsing. Save then flushes CryptoPrefs.
		srcStr = srcStr.Substring(2, srcStr.Length - 2);
		CryptoPrefs.SetString(fileName, srcStr);
		CryptoPrefs.Save();
		
	}
	
	//退出游戏时的数据保存
	void OnApplicationQuit()
	{
		// Notices and the cache run even without GameData. After that, quit clears achievement
		// slot 4, stamps server time and saves with isclear set.
		VB.Init.CheckFullCoinNotice();
		VB.Init.CheckLongTimeNotice();
		VB.Init.ClearCache(false);
		if (GameData == null)
		{
			return;
		}
		//关卡挂掉 不算作弊
		VB.Init.AchieveClear(4, 0f);
		GameData.ExitTime = TimeManager.Init.Now();
		SaveData(true);
		ReportScript.Init.SaveData();
		Debug.Log("#### GameData: saving quit data");
	}

	public void ApplicationQuit(string args)
	{

	}
	
	
	/// <summary>
	/// Set by every OnApplicationPause and used up by ApplicationPause or ApplicationResume. The
	/// public entry points therefore do nothing unless a pause event came first, and each event is
	/// handled only once.
	/// </summary>
	bool apppause = false;
	//最小化退出游戏、
	void OnApplicationPause(bool pause)
	{
		apppause = true;
		if (pause)
		{
			ApplicationPause(string.Empty);
		}
		else
		{
			ApplicationResume(string.Empty);
		}
	}

	public void ApplicationPause(string args)
	{
		if (!apppause)
			return;
		apppause = false;
		if (VB.Init == null)
		{
			return;
		}
		if (GameData == null)
		{
			return;
		}
		// Records the exit twice: server time in GameData.ExitTime, and local time in
		// GameExitTime, which TimeSyncComplete compares against.
		VB.Init.IsPause = true;
		VB.Init.CheckFullCoinNotice();
		VB.Init.CheckLongTimeNotice();
		VB.Init.ClearCache(false);
		GameData.ExitTime = TimeManager.Init.Now();
		GameExitTime = DateTime.Now;
		SaveData();
		ReportScript.Init.SaveData();
		Debug.Log("#### GameData: saving pause data");
		Vungle.onPause();
	}

	/// <summary>
	/// Unpauses, refreshes daily quests, resets actions and cancels notices. If local time since
	/// GameExitTime exceeds ReCheckNetwork seconds, the game is fully reloaded; for example, with a
	/// limit of 300, being away 400 s triggers the reload. Removing the handler when it isn't
	/// subscribed does nothing.
	/// </summary>
	void TimeSyncComplete()
	{
		VB.Init.IsPause = false;
		VB.Init.GetDailyQuest(true);
		VB.Init.ResetAction();
		VB.Init.CancelNotice();

		if ((DateTime.Now - GameExitTime).TotalSeconds > XmlConfigManager.Init._XmlConfig.Common.ReCheckNetwork)
		{
			VB.Init.Playing = false;
			GameExitTime = DateTime.Now;
			LoadingOrder.Instance.ReLoad();
			VB.Init.AchieveClear(4, 0f);
		}
		TimeManager.Init.SyncSucc -= TimeSyncComplete;
		IsInited = true;
	}

	public void ApplicationResume(string args)
	{
		if (!apppause)
			return;
		apppause = false;
		Debug.Log("#### ApplicationResume");
        // Stays false until the next sync finishes in TimeSyncComplete.
        IsInited = false;
		Vungle.onResume();
		if (GameData == null)
		{
			return;
		}
		// If not yet synced, subscribes and starts a sync; otherwise finishes at once.
		if (!TimeManager.Init.SyncComplete)
		{
			TimeManager.Init.SyncSucc += TimeSyncComplete;
			TimeManager.Init.TimeSyn();
		}
		else
		{
			Debug.Log("#### ApplicationResume ResetAction");
			TimeSyncComplete();
		}
	}
}
