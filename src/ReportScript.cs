/*
 * Queues analytics records and sends them to a tracking service, and also sends login, payment and
 * coin reports directly. FinishSkill and BuyProp build form bodies and pass them to AddData.
 * AddData appends them to PostData, which is serialized into CryptoPrefs after each change and
 * reloaded in Awake and Start. PostUpdate, started once through Working, posts at most one due
 * record every five seconds with growing delays; Affirm removes a record when the server answers
 * SUCCESS. Coin changes are summed per reason and sent in bulk, and PayReissue credits gems and
 * coins the service reports as owed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityUtilities.Json;

/// <summary>
/// Root of the persisted queue. A loaded copy replaces the in-memory one only when MyKey matches,
/// CoinRecord holds the coin dictionary as a string, and LastLogin is the UTC time of the last
/// successful Login report.
/// </summary>
public class ReportDataList
{
	public ReportDataList ()
	{
		List = new List<ReportData>();
	}
	public List<ReportData> List
	{get;set;}

	public string MyKey
    {get;set;}
	public DateTime LastLogin
	{get;set;}
	public string CoinRecord
	{get;set;}
}
/// <summary>
/// One pending post. guid identifies it when the server confirms, PostTime is the earliest local
/// time it may be sent next, table becomes the URL path segment, and key is sent as the x-key
/// header.
/// </summary>
public class ReportData
{
	public ReportData()
	{
	}
	public byte[] form {get;set;}
	public string guid{get;set;}
	public int retryCount{get;set;}
	public int retryMaxCount{get;set;}
	public DateTime PostTime{get;set;}
	public string table{get;set;}
	public string key {get;set;}
}

public class ReportScript : MonoBehaviour 
{
	public static ReportScript Init;
	/// <summary>
	/// 自动重试提交数据
	/// </summary>
	public bool AutoCommit = true;

	#region variable
	private string fileName = "PostData";
	private bool working = false;
	private static Dictionary<string,int> mj;
	public ReportDataList PostData 
	{
		get;set;
	}
	/// <summary>
	/// Net coin change per reason awaiting upload. SaveData copies it into PostData.CoinRecord, and
	/// LoadData restores it.
	/// </summary>
	private Dictionary<string,int> CoinRecord = new Dictionary<string, int>();
	private SerializeHelper<ReportDataList> serializer = new SerializeHelper<ReportDataList>();
	#endregion

	#region monoBehavior
	/// <summary>
	/// The first instance creates an empty list and loads saved data before becoming Init;
	/// duplicate objects are destroyed.
	/// </summary>
	void Awake()
	{
		if(Init == null)
		{
			PostData =  new ReportDataList();
			LoadData();
			DontDestroyOnLoad(gameObject);
			Init = this;
		}
		else if(Init != this)
			Destroy(gameObject);
	}
	// Use this for initialization
	void Start () {
		LoadData();
	}
	#endregion
	/// <summary>
	/// The working flag makes this run once per instance, so only one PostUpdate loop exists.
	/// Login2 is sent only when more than six hours have passed since LastLogin, both in UTC.
	/// </summary>
	public void Working()
	{
		if(!working)
		{
			working = true;
			if(TimeManager.Init.UtcNow() - PostData.LastLogin > TimeSpan.FromHours(6))
			{
				Login2();
			}

			PayReissue();
			UploadCoinRecord();
			StartCoroutine(PostUpdate());
		}
	}
	#region Encapsulation Methods
	// 完成关卡
	public void FinishSkill(string Skill, int star)
	{
		string guid = Guid.NewGuid().ToString();
		WWWForm form = new WWWForm();
		form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
		form.AddField("Time", TimeManager.Init.Now().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture.DateTimeFormat));
		form.AddField("Machine", VB.Init.CurrentMachine.ToString());
		form.AddField("Skill", Skill);
		form.AddField("star", star.ToString());
		// Queued with at most 5 send attempts under the "skill" table.
		AddData(form.data, guid, 5, "skill");
	}
	// 购买道具
	public void BuyProp(string prop, int amount)
	{
		string guid = Guid.NewGuid().ToString();
		WWWForm form = new WWWForm();
		form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
		form.AddField("Time", TimeManager.Init.Now().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture.DateTimeFormat));
		form.AddField("Machine", VB.Init.CurrentMachine.ToString());
		form.AddField("Prop", prop);
		form.AddField("Level", GameDataManager.GameData.PlayerLevel.ToString());
		form.AddField("Amount", amount.ToString());
		AddData(form.data, guid, 3, "prop");
	}
	/// <summary>
	/// Removes every character except ASCII letters, digits, underscore, colon, parentheses, dot
	/// and hyphen. For example, "Android OS 9 / API-28" becomes "AndroidOS9API-28".
	/// </summary>
	private string Filter(string str)
	{
		return Regex.Replace(str, "[^a-zA-Z0-9_:().-]", string.Empty);
	}
	#endregion
#region funtions
	private void LoadData()
	{

		if (CryptoPrefs.HasKey (fileName)) {
			string xmlText = CryptoPrefs.GetString (fileName, string.Empty);
			
			// SaveData stores the serialized text without its first two characters; a "<" is put
			// in front here before deserializing.
			xmlText = "<" + xmlText;
			
			ReportDataList newPostData = serializer.DeserializeObjectToString (xmlText);
			
			// A saved list is adopted only when its MyKey equals the current one; otherwise the
			// in-memory data stays.
			if (newPostData.MyKey == PostData.MyKey) {
				PostData = newPostData;
				if (!string.IsNullOrEmpty (PostData.CoinRecord)) {
					CoinRecord = PostData.CoinRecord.ToDictionary ();
				} else {
					CoinRecord = new Dictionary<string, int> ();
				}
			}
		} else if (PostData != null) {
			SaveData ();
		}

	}
	/// <summary>
	/// The coin dictionary is flattened into PostData on every save, so pending coin totals persist
	/// with the queue.
	/// </summary>
	public void SaveData()
	{
		PostData.CoinRecord = CoinRecord.ToFormatString ();		
		string str = serializer.SerializeObjectToString (PostData);
		str = str.Substring (2, str.Length - 2);
		CryptoPrefs.SetString (fileName, str);
		CryptoPrefs.Save ();
	}	
	/// <summary>
	/// An empty or null body is ignored. A new record starts at retryCount 0 with PostTime now, so
	/// PostUpdate can send it on its next pass, and the queue is saved at once.
	/// </summary>
	public void AddData(byte[] form, string guid, int retry, string table)
	{
		if(form == null||form.Length<=0)
			return;
		if(PostData == null)
			PostData = new ReportDataList();
		ReportData rp = new ReportData();
		rp.form = form;
		rp.guid = guid;
		rp.retryCount = 0;
		rp.retryMaxCount = retry;
		rp.PostTime = TimeManager.Init.Now();
		rp.table = table;
		switch(table)
		{
		case "Login":
			break;
		default:
			rp.key = null;
			break;
		}
		PostData.List.Add(rp); 
		SaveData();

	}
	/// <summary>
	/// Removes every entry with this guid, stepping i back after each removal so the next element
	/// is not skipped. A failure passes null, which matches no record built by FinishSkill or
	/// BuyProp, so only the save takes effect.
	/// </summary>
	private void Affirm(bool succ, string guid)
	{
    	if(PostData.List != null)
		{
			for(int i = 0;i<PostData.List.Count;i++)
			{
				if(PostData.List[i].guid == guid)
				{
					PostData.List.RemoveAt(i);
					i--;
				}
			}
		}
		SaveData();
	}

	private void Post(byte[] form, string table, string key, string guid)
	{
		StartCoroutine(WWWUpload("http://tracking.example/v1/" + table, form, key, guid, Affirm));
	}

	/// <summary>
	/// Counts as success only when there is no error and the body is exactly "SUCCESS". The x-key
	/// header is added only for a non-empty key.
	/// </summary>
	private IEnumerator WWWUpload(string url, byte[] form, string key, string guid, Action<bool, string> callback)
	{
		Dictionary<string, string> headers = new  Dictionary<string, string> ();
		if (!string.IsNullOrEmpty (key)) {
			headers.Add ("x-key", key);		
		}
		headers.Add ("Content-Length", form.Length.ToString ());
		headers.Add ("x-version", "release");			
		using (var www = new WWW (url, form, headers)) {
			yield return www;
			if (string.IsNullOrEmpty (www.error) && callback != null && !string.IsNullOrEmpty(www.text) && www.text == "SUCCESS") {
				callback (true, guid);				
			}	else  {
				if (callback != null) {
					callback (false, null);
				}
			}
		}		
	}

	/// <summary>
	/// Each pass sends only the first record whose PostTime has passed, then waits five seconds.
	/// </summary>
	private IEnumerator PostUpdate()
	{
		while(AutoCommit)
		{
			for(int j = 0; j < PostData.List.Count; j++)
			{
				if(PostData.List[j].PostTime < TimeManager.Init.Now())
				{
					// The delay doubles from 30 s. With retryMaxCount 3, the attempts go at once,
					// then at least 30 s later, then at least 60 s after that, and the record is
					// dropped after the third.
					PostData.List[j].PostTime = TimeManager.Init.Now() + TimeSpan.FromSeconds(30 * Mathf.Pow(2, PostData.List[j].retryCount));
					PostData.List[j].retryCount++;
					Post(PostData.List[j].form, PostData.List[j].table, PostData.List[j].key, PostData.List[j].guid);
					if(PostData.List[j].retryCount >= PostData.List[j].retryMaxCount)
					{
						// The record leaves the queue as soon as its last attempt starts, whatever
						// that post returns.
						PostData.List.RemoveAt(j);
						SaveData();
					}
					else if (PostData.List.Count-1 > j)
					{
						// Moving the record just sent to the end gives the other due records a
						// turn on later passes.
						ReportData item = PostData.List[j];
						PostData.List.RemoveAt(j);
						PostData.List.Insert(PostData.List.Count, item);
					}
					break;
				}
			}
			yield return new WaitForSeconds(5);
		}
	}
	#endregion
#region NCAPI
	/// <summary>
	/// Sent directly, not queued. Country prefers the saved value and falls back to
	/// VB.Init.Country.
	/// </summary>
	public void Login2()
	{
		WWWForm form = new WWWForm();
		form.AddField("PackageId", getPackageName());
		form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
		form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
		form.AddField("Country", Filter(string.IsNullOrEmpty(GameDataManager.GameData.Country)?VB.Init.Country:GameDataManager.GameData.Country));
		if(!string.IsNullOrEmpty(GameDataManager.GameData.referrer))
			form.AddField("ChannelId", GameDataManager.GameData.referrer);
		form.AddField("Lang", Application.systemLanguage.ToString());
		form.AddField("Brand", SystemInfo.deviceName);
		form.AddField("OsVersion", Filter(SystemInfo.operatingSystem));
		form.AddField("Resolution", Screen.width+"x"+Screen.height);
		form.AddField("Version", Filter(VB.Init.VersionName));
		form.AddField("Level", GameDataManager.GameData.PlayerLevel);
		StartCoroutine(Report2WWWUpload("Login", form));
	}
	public void UserInfo2()
	{
		WWWForm form = new WWWForm();
		form.AddField("PackageId", getPackageName());
		form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
		form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
		form.AddField("Level", GameDataManager.GameData.PlayerLevel);
		StartCoroutine(Report2WWWUpload("UserInfo", form));
	}
	public void Pay2(string OrderId, string PayType, string goodsID, int goodsAmount, string currency, int buyAmount, int balance)
	{
		WWWForm form = new WWWForm();
		form.AddField("PackageId", getPackageName());
		form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
		form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
		form.AddField("OrderId", OrderId);
		form.AddField("Version", Filter(VB.Init.VersionName));
		form.AddField("Country", Filter(string.IsNullOrEmpty(GameDataManager.GameData.Country)?VB.Init.Country:GameDataManager.GameData.Country));
		form.AddField("PayType", Filter(PayType));
		if(!string.IsNullOrEmpty(GameDataManager.GameData.referrer))
			form.AddField("ChannelId", GameDataManager.GameData.referrer);
		form.AddField("Lang", Application.systemLanguage.ToString());
		form.AddField("Level", GameDataManager.GameData.PlayerLevel);
		form.AddField("GoodsId", goodsID);
		form.AddField("Num", goodsAmount);
		// Coin has the form currency:bought:balance, for example "USD:100:250".
		form.AddField("Coin", currency + ":" + buyAmount.ToString() + ":" + balance.ToString());
		StartCoroutine(Report2WWWUpload("Pay", form));
	}

	public void PayReissue()
	{
		string url = string.Format("http://tracking.example/PayReissue?packageId={0}&userId={1}&ServerId={2}", 
		                           getPackageName(), GameDataManager.GameData.DataID.ToString(), XmlConfigManager.Init.Group.ToString() );
		StartCoroutine(CheckPayReissue(url));
	}

	private IEnumerator CheckPayReissue(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			string result = www.text;
			Debug.Log("CheckPayReissue.query Success : " + result);
			JsonObject jInfo = JsonConverter.DeserializeObject<JsonObject>(result);
			if(jInfo != null && jInfo.ContainsKey("Reissue") && jInfo["Reissue"] != null){
				string info = jInfo["Reissue"].ToString();
				
				// Matches "gem", any single character, then digits. The numeric part of each
				// match, as returned by GetNumeric, is summed, and gems are added straight to
				// PlayerDiamond.
				Regex regexGem = new Regex("gem.\\d+");
				MatchCollection matchesGem = regexGem.Matches(info);
				int count = 0;
				foreach (var item in matchesGem)
				{
					count += int.Parse(item.ToString().GetNumeric(true));
				}
				if (count > 0)
				{
					
					GameDataManager.GameData.PlayerDiamond += count;
					IAPInterface.Init.SendNotice(count, "GEMS", "REISSUE_CONTENT", false);
				}
				// Coins are counted the same way, but the total is credited through CoinChange
				// instead of a direct field write.
				Regex regexCoin = new Regex("coin.\\d+");
				MatchCollection matchesCoin = regexCoin.Matches(info);
				count = 0;
				foreach (var item in matchesCoin)
				{
					count += int.Parse(item.ToString().GetNumeric(true));
				}
				if (count > 0)
				{
					GameDataManager.Init.CoinChange(count);
					IAPInterface.Init.SendNotice(count, "COINS", "REISSUE_CONTENT", false);
				}
			}
		} else {
			Debug.Log("CheckPayReissue.query failed not completed : " +  www.error);
		}
		
		www.Dispose();		
	}

	/// <summary>
	/// On Android the name is read from the current activity through JNI; on every other platform a
	/// fixed name is returned.
	/// </summary>
	public static string getPackageName()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			return currentActivity.Call<string>("getPackageName");
		}
		else
		{
			return "com.example.games.coin.garden.dozer";
		}
	}


	/// <summary>
	/// Positive totals are sent as gains and negative ones as losses with their absolute value;
	/// zero totals are skipped. For example, reason "shop" at -40 with 500 coins sends LostCoin
	/// "Coin:40:500" and LostReason "shop". The dictionary is then cleared.
	/// </summary>
	public void UploadCoinRecord ()
	{
		if (CoinRecord != null && CoinRecord.Count > 0) {

			foreach (var item in CoinRecord) {
				string gainCoin, lostCoin;
				if (item.Value > 0) {
					gainCoin = "Coin:" + item.Value.ToString () + ":" + GameDataManager.GameData.PlayerCoins.ToString ();
					CoinItem2 (null, null, null, null, gainCoin, item.Key);
				} else if (item.Value < 0) {
					lostCoin = "Coin:" + Mathf.Abs (item.Value).ToString () + ":" + GameDataManager.GameData.PlayerCoins.ToString ();
					CoinItem2 (null, lostCoin, item.Key, null, null, null);
				}
			}
			CoinRecord.Clear ();
		}
	}

	/// <summary>
	/// Sums per reason: +10 and then -15 for the same reason leaves -5, later reported as a loss of
	/// 5.
	/// </summary>
	public void CoinDelayReport (int amount ,string reason)
	{
		if (CoinRecord == null) {
			CoinRecord = new Dictionary<string, int> ();
		}
		if (CoinRecord.ContainsKey (reason)) {
			CoinRecord [reason] += amount;
		} else {
			CoinRecord.Add (reason, amount);
		}
	}
	
	/// <summary>
	/// Only non-empty fields are added, and any exception while building or starting the upload is
	/// swallowed.
	/// </summary>
	public void CoinItem2(string LostItem, string LostCoin, string LostReason, string GainItem, string GainCoin, string GainReason)
	{
		try
		{
			WWWForm form = new WWWForm();
			form.AddField("PackageId", getPackageName());
			form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
			form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
			form.AddField("Version", Filter(VB.Init.VersionName));
			if(!string.IsNullOrEmpty(GameDataManager.GameData.referrer))
				form.AddField("ChannelId", GameDataManager.GameData.referrer);
			form.AddField("Lang", Filter(Application.systemLanguage.ToString()));
			form.AddField("Level", GameDataManager.GameData.PlayerLevel);
			if(!string.IsNullOrEmpty(LostItem))
				form.AddField("LostItem", LostItem);
			if(!string.IsNullOrEmpty(LostCoin))
				form.AddField("LostCoin", LostCoin);
			if(!string.IsNullOrEmpty(LostReason))
				form.AddField("LostReason", LostReason);
			if(!string.IsNullOrEmpty(GainItem))
				form.AddField("GainItem", GainItem);
			if(!string.IsNullOrEmpty(GainCoin))
				form.AddField("GainCoin", GainCoin);
			if(!string.IsNullOrEmpty(GainReason))
				form.AddField("GainReason", GainReason);
			StartCoroutine(Report2WWWUpload("CoinItem", form));
		}
		catch{
		}
	}
	
	public void Announcement2()
	{
	}

	/// <summary>
	/// Not queued or retried. The only effect of the result is that a successful Login updates
	/// LastLogin.
	/// </summary>
	private IEnumerator Report2WWWUpload(string table, WWWForm form)
	{
		WWW www = new WWW("http://tracking.example/v1/" + table, form);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			if(table == "Login")
			{
				PostData.LastLogin = TimeManager.Init.UtcNow();
			}
		}
		www.Dispose();
	}
	#endregion NCAPI

	#region Update
	void Update() {
	}
	#endregion Update
}
