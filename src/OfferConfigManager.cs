/*
 * Keeps one persistent offer controller that downloads an XML offer configuration, picks an
 * Android first-purchase item and a limited item from it, and decides which one to show. Start
 * calls CheckOffer, which resets state and enters LoadConfig. The download coroutine deserializes
 * the reply and moves to CheckConfig, which drops items outside their time window and keeps one
 * kind based on purchase history. It then moves to Completed, which syncs the saved Offer records
 * in GameDataManager.GameData and turns on the offer canvas and button. Update then counts down
 * into LastTime and the label, shows the panel after three seconds in the garden scene, and tears
 * the offer down when time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class OfferConfigManager : MonoBehaviour 
{
	private const string Key = "Offer";
	private const string Ver = "/Unity5";
	
	public const string ConfigUrl = "http://config.example/GardenDozerSettings/Offer.xml";

	/// <summary>
	/// The instance kept by Awake; later copies of the object are destroyed, so this is the one
	/// other code reaches.
	/// </summary>
	public static OfferConfigManager Init;
	public Text Lb_Time;
	public GameObject btn_bonus;
	public OfferConfig OfferConfig
	{
		get;private set;
	}
	public FirstItem FirstItem
	{
		get;private set;
	}
	public LimitItem LimitItem
	{
		get;private set;
	}
	/// <summary>
	/// The request in flight; ChangeState disposes it on every state change, including the call
	/// made from inside the download coroutine.
	/// </summary>
	private WWW www;
	public OfferState State
	{
		get;private set;
	}
	/// <summary>
	/// Five slots filled by Update: two-digit days, hours, minutes and seconds, then a
	/// total-hours:minutes:seconds string at index 4. CheckOffer allocates a new array on each
	/// reload.
	/// </summary>
	public string[] LastTime
	{
		get;private set;
	}
	/// <summary>
	/// Set when the countdown reaches zero or GotOffer closes the offer; while it is true Update
	/// stops counting.
	/// </summary>
	public bool IsEndOffer
	{
		get;private set;
	}
	public bool IsGetOffer
	{
		get;private set;
	}
	public bool IsBorkenShow {
		get;set;
	}
	public bool IsShowEffect
	{
		get;set;
	}
	private OfferScript offerScript;
	/// <summary>
	/// Seconds spent in the garden scene while isShow is set; reset to zero once it passes 3.
	/// </summary>
	private float delayShow;
	/// <summary>
	/// Set by Completed when the saved EnterShowTime is on an earlier day than today; Update clears
	/// it after showing the panel once.
	/// </summary>
	private bool isShow;
	private TimeSpan span;
	private string sceneName;
	#region  monoBehaviour
	/// <summary>
	/// The first instance survives scene loads and becomes Init; any later copy destroys its own
	/// object, so only one manager runs.
	/// </summary>
	void Awake()
	{
		if(Init == null)
		{
			DontDestroyOnLoad(gameObject);
			Init = this;
		}
		else if(Init != this)
			Destroy(gameObject);
	}
	// Use this for initialization
	void Start () {
		CheckOffer();
	}
	void Update()
	{
		if(isShow)
		{
			sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			// The delay only advances while the active scene is named "GardenScene"; time spent in
			// other scenes is not counted, but delayShow is not reset either.
			if(sceneName == "GardenScene")
			{
				delayShow+=Time.deltaTime;
				if(delayShow>3)
				{
					delayShow = 0;
					ShowOfferPanel();
					if(GameDataManager.GameData.OfferFirst!=null)
					{
						// Stamping today into EnterShowTime makes the earlier-day check in
						// Completed false for the rest of the day, so another reload that day will
						// not auto-show again.
						GameDataManager.GameData.OfferFirst.EnterShowTime = TimeManager.Init.Now();
					}
					if(GameDataManager.GameData.OfferLimit!=null)
					{
						GameDataManager.GameData.OfferLimit.EnterShowTime = TimeManager.Init.Now();
					}
					isShow = false;
				}
			}
		}

		UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		// The countdown runs in every scene except build index 0.
		if(scene.buildIndex!=0)
		{
			if(!IsEndOffer&&IsGetOffer)
			{
				if(FirstItem!=null)
				{
					// FirstItem takes priority over LimitItem. If neither is set, span keeps
					// whatever value it held before.
					span = FirstItem.EndTime - TimeManager.Init.UtcNow();
				}
				else if(LimitItem!=null)
				{
					span = LimitItem.EndTime - TimeManager.Init.UtcNow();
				}
				LastTime[0] = string.Format("{0:D2}",span.Days);
				LastTime[1] = string.Format("{0:D2}",span.Hours);
				LastTime[2] = string.Format("{0:D2}",span.Minutes);
				LastTime[3] = string.Format("{0:D2}",span.Seconds);
				// Days are folded into the hour field. For example, 1 day 3 h 5 m 9 s gives "01",
				// "03", "05", "09" and "27:05:09" at index 4.
				LastTime[4] = string.Format("{0:D2}:{1}:{2}",span.Days*24+span.Hours, LastTime[2],LastTime[3]);
				Lb_Time.text = LastTime[4];
				// On expiry the first child of cvs_Offer is destroyed, the canvas and button are
				// hidden, and the slots become "--". Both items and both saved Offer records are
				// cleared, so nothing is restored on the next load.
				if(span.TotalSeconds<=0)
				{
					Transform tr = transform.Find("cvs_Offer");
					if(tr.transform.childCount>0)
					{
						GameObject.Destroy( tr.transform.GetChild(0).gameObject );
					}
					tr.gameObject.SetActive(false);
					btn_bonus.SetActive(false);
					LastTime[0] = LastTime[1] = LastTime[2] = LastTime[3] = "--";
					IsEndOffer = true;
					IsGetOffer = false;
					OfferConfig = null;
					FirstItem = null;
					LimitItem = null;
					GameDataManager.GameData.OfferLimit = null;
					GameDataManager.GameData.OfferFirst = null;
				}
			}
		}
	}
	
	#endregion
	#region encapsulated methods
	/// <summary>
	/// Resets per-load state and starts a fresh download through LoadConfig; it can be called again
	/// later to reload the offer.
	/// </summary>
	public void CheckOffer()
	{
		www = null;
		OfferConfig = null;
		FirstItem = null;
		LimitItem = null;
		IsGetOffer = false;
		IsBorkenShow = false;
		isShow=false;
		delayShow = 0;
		LastTime = new string[5];
		ChangeState(OfferState.LoadConfig);
	}
	
	/// <summary>
	/// Does nothing until offerScript has been fetched, which happens at the end of the Completed
	/// state.
	/// </summary>
	public void ShowOfferPanel()
	{
		if(offerScript != null)
		{
			offerScript.gameObject.SetActive(true);
			offerScript.Init();
		}
	}
	/// <summary>
	/// The first-purchase offer ends on any call while FirstItem is set, and its saved Count goes
	/// up by one. The limited offer ends only when bonus is true and the saved Count has reached
	/// BuyCount. For example, with BuyCount 3 and Count 2 it stays open.
	/// </summary>
	public void GotOffer(bool bonus)
	{
		if(FirstItem!=null)
		{
			GameDataManager.GameData.OfferFirst.Count ++;
			FirstItem = null;
			IsGetOffer = false;
			IsEndOffer = true;
			btn_bonus.SetActive(false);
		}
		else if(LimitItem!=null&&bonus&&GameDataManager.GameData.OfferLimit.Count>=LimitItem.BuyCount)
		{
			LimitItem = null;
			IsGetOffer = false;
			IsEndOffer = true;
			btn_bonus.SetActive(false);
		}
	}
#endregion
#region functions
	/// <summary>
	/// Each state runs synchronously inside this call. CheckConfig calls back into Completed, so
	/// one call from the coroutine runs both states.
	/// </summary>
	public void ChangeState(OfferState _state)
	{
		State = _state;
		if(www != null)
		{
			www.Dispose();
		}
		www = null;
		switch(_state)
		{
		case OfferState.LoadConfig:
			StartCoroutine( LoadConfigServer(ConfigUrl) );
			break;
		case OfferState.CheckConfig:
			if( FirstItem != null )
			{
				TimeSpan checkBegin = FirstItem.BeginTime - TimeManager.Init.UtcNow();
				TimeSpan checkEnd = TimeManager.Init.UtcNow() - FirstItem.EndTime;
				// There is a one-second tolerance on both ends. An item whose begin time is 10 s
				// in the future gives checkBegin 10 > 1 and is dropped; an item that ended 0.5 s
				// ago is kept.
				if(checkBegin.TotalSeconds> 1 ||checkEnd.TotalSeconds> 1)
					FirstItem = null;
			}
			if( LimitItem != null )
			{
				TimeSpan checkBegin = LimitItem.BeginTime - TimeManager.Init.UtcNow();
				TimeSpan checkEnd = TimeManager.Init.UtcNow() - LimitItem.EndTime;
				if(checkBegin.TotalSeconds> 1 || checkEnd.TotalSeconds> 1)
					LimitItem = null;
			}
			// Only one kind survives. With no past orders only the first-purchase item is kept;
			// after any order only the limited item is kept.
			if(GameDataManager.GameData.HistoryOrderID.Count==0)
			{
				LimitItem = null;
			}
			else
			{
				FirstItem = null;
			}
				
			ChangeState(OfferState.Completed);

			break;
			
		case OfferState.Completed:
			if( FirstItem != null )
			{
				// A saved record with the same Key means this offer was loaded before: it is
				// marked not valid, and a player with any order history loses the first-purchase
				// offer. A new Key replaces the record with Bonus 0.
				if(GameDataManager.GameData.OfferFirst!= null && GameDataManager.GameData.OfferFirst.Key == FirstItem.Key)
				{
					GameDataManager.GameData.OfferFirst.IsValid = false;
					if(GameDataManager.GameData.HistoryOrderID.Count>0)
						FirstItem = null;
				}
				else
				{
					GameDataManager.GameData.OfferFirst = new Offer() { Key = FirstItem.Key, Bonus = 0 };
				}
				if( FirstItem != null )
				{
					if(TimeManager.Init.Now().Date > GameDataManager.GameData.OfferFirst.EnterShowTime.Date)
					{
						isShow = true;
						IsBorkenShow = true;
						IsShowEffect = true;
					}
					IsGetOffer = true;
					Transform tr = transform.Find("cvs_Offer");
					tr.gameObject.SetActive(true);
					btn_bonus.SetActive(true);
					// The popup opens at most once per local calendar day. The day is tracked in
					// OfferPopupTime, which both offer kinds share.
					if(GameDataManager.GameData.OfferPopupTime.Date != DateTime.Now.Date)
					{
						if(offerScript == null)
							offerScript = tr.GetComponent<OfferScript>();
						offerScript.popup();
						GameDataManager.GameData.OfferPopupTime = DateTime.Now;
					}
				}
			}
			else if( LimitItem != null )
			{
				if(GameDataManager.GameData.OfferLimit!= null && GameDataManager.GameData.OfferLimit.Key == LimitItem.Key)
				{
					GameDataManager.GameData.OfferLimit.IsValid = false;
					// The limited item is dropped once its saved purchase Count reaches BuyCount.
					// A new Key creates a record that carries BonusPercent as Bonus.
					if(GameDataManager.GameData.OfferLimit.Count>=LimitItem.BuyCount)
						LimitItem = null;
				}
				else
				{
					GameDataManager.GameData.OfferLimit = new Offer() { Key = LimitItem.Key, Bonus = LimitItem.BonusPercent };
				}
				if( LimitItem != null )
				{
					if(TimeManager.Init.Now().Date > GameDataManager.GameData.OfferLimit.EnterShowTime.Date)
					{
						isShow = true;
						IsBorkenShow = true;
						IsShowEffect = true;
					}
					IsGetOffer = true;
					Transform tr = transform.Find("cvs_Offer");
					tr.gameObject.SetActive(true);
					btn_bonus.SetActive(true);
					if(GameDataManager.GameData.OfferPopupTime.Date != DateTime.Now.Date)
					{
						if(offerScript == null)
							offerScript = tr.GetComponent<OfferScript>();
						offerScript.popup();
						GameDataManager.GameData.OfferPopupTime = DateTime.Now;
					}
				}
			}
			else
			{
				// When neither item survives, the parsed config is discarded as well.
				OfferConfig = null;
			}
			// offerScript is fetched again here so ShowOfferPanel works even when no popup ran
			// this day.
			Transform tr2 = transform.Find("cvs_Offer");
			offerScript = tr2.GetComponent<OfferScript>();
			break;
			
		default:
			break;
		}
	}
	/// <summary>
	/// Polls each frame until LoadingOrder passes step 5, then downloads. If the request reports an
	/// error or returns no text, no state change follows and State stays LoadConfig.
	/// </summary>
	private IEnumerator LoadConfigServer(string path)
	{
		while (LoadingOrder.Instance.LoadingStep <= 5) yield return null;
		using( www = new WWW(path) )
		{
			yield return www;
			if (www != null && string.IsNullOrEmpty(www.error) && www.text != null)
			{
				try
				{
					SerializeHelper<OfferConfig> config = new SerializeHelper<OfferConfig>();
					OfferConfig = config.DeserializeObjectToString( www.text );
					// Only items whose Platform equals this value are taken: the first non-null
					// match in each list.
					string platform = "Android";
					
					if(OfferConfig != null)
					{
						foreach(LimitItem limitItem in OfferConfig.OfferLimit.LimitItem)
						{
							if(limitItem==null)
								continue;
							if(limitItem.Platform == platform)
							{
								LimitItem = limitItem;
								break;
							}
						}
						foreach(FirstItem firstItem in OfferConfig.OfferFirst.FirstItem)
						{
							if(firstItem==null)
								continue;
							if(firstItem.Platform == platform)
							{
								FirstItem = firstItem;
								break;
							}
						}
					}
					
					// Both state transitions run inside the try, so an exception thrown in
					// CheckConfig or Completed also lands in the catch.
					ChangeState(OfferState.CheckConfig);
				}
				catch(Exception ex)
				{
					// On any failure both items are cleared before going straight to Completed,
					// which then drops the config.
					LimitItem= null;
					FirstItem = null;
					ChangeState(OfferState.Completed);
					print(ex.Message);
				}
			}
		}
	}
#endregion
}
