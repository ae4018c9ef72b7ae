/*
 * Drives a rewarded-video button that slides on and off screen, and the message box that offers,
 * plays and pays out the ad reward, capped at UpperLimit views per calendar day. It listens to the
 * VungleScript singleton: playability changes decide whether the button may appear, and a finished
 * ad started by this script leads to ADFinished, which opens the box in state 2 showing the
 * reward. Confirming that box runs RewardAndExit, which flies the reward icon to its counter,
 * credits coins or diamonds, saves, and either closes the box or reopens it to offer another view.
 * uistate records which box layout is shown and steers PlayBtn_Released, while Update runs the
 * 30-second hidden wait and the 7-second visible countdown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ADScript : MonoBehaviour {

	/// <summary>
	/// Daily cap on rewarded views; once ADCPlayCount reaches it, the button slides away and the
	/// box opens in state 4.
	/// </summary>
	public const int UpperLimit = 5;

	public static ADScript Init;

	public bool VungleEnable;

	public Transform mTransform;
	public Transform start;
	public Transform end;
	public Button btn;
	public GameObject SpecialEffectControl;
	public GameObject Go_MsgBox;
	private GameObject Go_MsgBox_Clone;
	public GameObject shine;
	public Text time;

	private float stayTime;
	public bool isstay;
	/// <summary>
	/// Set only in PlayAD, so ad-finished broadcasts for ads started elsewhere are ignored.
	/// </summary>
	private bool isclickMe = false;
	/// <summary>
	/// Pending reward amount: set in ADFinished and cleared at the end of RewardAndExit, so Exit
	/// can tell a box still holding a reward from one already paid.
	/// </summary>
	private int currencyAwarded = 0;
	private int uistate;
	AchieveRewardType currencyName = AchieveRewardType.Diamond;
	private Action<bool> FinishCallback = null;
	private bool PopupMsgBox = false;

	private bool btn_enable = true;
	/// <summary>
	/// Seconds the button has been hidden; -1 stops the count, while 0 or more lets Update count
	/// toward the 30-second reappearance.
	/// </summary>
	private float hideTime = -1;
	private float ro_z = 0;
	private GameObject playScreen;

	private void Awake()
	{
		Init = this;
		mTransform = transform;
	}
	private void Start()
	{
		if (IsNewDay())
		{
			GameDataManager.GameData.ADCPlayCount = 0; //過一天歸0
		}

		// Applies the state VungleScript already holds, because the handler registered below only
		// sees later changes.
		Vungle_adPlayableEvent(null, new ADEventArgs(VungleScript.Init.Playable));
		
		RegisterEvent();
	}
	private void RegisterEvent()
	{
		VungleScript.Init.onAdFinishedEvent += Vungle_onAdFinishedEvent;
		VungleScript.Init.adPlayableEvent += Vungle_adPlayableEvent;
	}

	/// <summary>
	/// At the cap, or when no ad is playable, slides the button out and stops the hide timer;
	/// otherwise starts the 30-second hidden countdown. VungleEnable is left unchanged when the cap
	/// is reached.
	/// </summary>
	private void Vungle_adPlayableEvent(object sender, ADEventArgs e)
	{
		if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
		{
			shine.SetActive(false);
			transform.DOMoveX(end.position.x, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(SendSortBtnMessage);
			hideTime = -1f;
		}
		else
		{
			VungleEnable = e.Result;

			if (VungleEnable)
			{
				hideTime = 0;
			}
			else
			{
				shine.SetActive(false);
				transform.DOMoveX(end.position.x, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(SendSortBtnMessage);
				hideTime = -1f;
			}
		}
	}

	/// <summary>
	/// Results are handled only when this script started the ad, and isclickMe is cleared every
	/// time so one play gets one answer.
	/// </summary>
	private void Vungle_onAdFinishedEvent(object sender, ADEventArgs e)
	{
		if (isclickMe)
		{
			if (e.Result && PopupMsgBox)
			{
				ADFinished();
			}
			if (FinishCallback != null)
			{
				FinishCallback(e.Result);
			}
		}
		isclickMe = false;
	}

	private void CancelEvent()
	{
		VungleScript.Init.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
		VungleScript.Init.adPlayableEvent -= Vungle_adPlayableEvent;
	}

	/// <summary>
	/// Opens the reward box only if none is open, and picks the reward here so the box text and the
	/// later payout in RewardAndExit use the same currencyName and currencyAwarded.
	/// </summary>
	private void ADFinished()
	{
		if (Go_MsgBox_Clone == null)
		{
			GameObject cvs_Main = GameObject.Find("cvs_Main/cvs_UI");
			Go_MsgBox_Clone = GameObject.Instantiate(Go_MsgBox);
			Go_MsgBox_Clone.transform.SetParent(cvs_Main.transform, false);
			Go_MsgBox_Clone.SetActive(true);

			CalculateNextReward(ref currencyName, ref currencyAwarded);

			Go_MsgBox_Clone.GetComponent<ADCMsgBoxScript>().InitUI(2, currencyAwarded, currencyName);
			uistate = 2;
		}
	}

	/// <summary>
	/// Same handling as Vungle_onAdFinishedEvent but without the isclickMe check; transaction and
	/// currency_amount are not used.
	/// </summary>
	public void UpdateCurrencyText(bool success, string transaction ,int currency_amount)
	{
		if (success && PopupMsgBox)
		{
			ADFinished();
		}
		if (FinishCallback != null)
		{
			FinishCallback(success);
		}
	}

	/// <summary>
	/// The first view of the day gives 1 diamond. Later views give AD_Diamond diamonds on a 50%
	/// roll while ADCDiamond is below 5, else AD_Coin coins; e.g. ADCPlayCount 2, ADCDiamond 3,
	/// roll 30 gives diamonds, and roll 70 gives coins.
	/// </summary>
	void CalculateNextReward(ref AchieveRewardType reward, ref int amount)
	{
		if (IsNewDay())
		{
			GameDataManager.GameData.ADCPlayCount = 0; //過一天歸0
		}

		if (GameDataManager.GameData.ADCPlayCount < 1)
		{
			reward = AchieveRewardType.Diamond;
			amount = 1;
		}
		else
		{
			if (GameDataManager.GameData.ADCDiamond < 5 && UnityEngine.Random.Range(0, 100) < 50)
			{
				reward = AchieveRewardType.Diamond;
				amount = XmlConfigManager.Init._XmlConfig.Common.AD_Diamond;
			}
			else
			{
				reward = AchieveRewardType.Coin;
				amount = XmlConfigManager.Init._XmlConfig.Common.AD_Coin;
			}
		}
	}

	/// <summary>
	/// Blocked while a payout runs; with a reward pending it pays and closes, with none it only
	/// destroys the box.
	/// </summary>
	public void Exit()
	{
		if (btn_enable)
		{
			if (currencyAwarded > 0)
			{
				StartCoroutine(RewardAndExit(true, currencyName));
			}
			else if (currencyAwarded == 0)
			{
				GameObject.Destroy(Go_MsgBox_Clone);
			}
		}
	}

	IEnumerator RewardAndExit(bool exit, AchieveRewardType reward)
	{
		//動畫
		Time.timeScale = 1f;
		// Blocks Exit and PlayBtn_Released until the payout ends.
		btn_enable = false;
		// Restarts the hidden timer as the button slides out, so Update brings it back after 30
		// seconds.
		hideTime = 0;
		transform.DOMoveX(end.position.x, 0.5f).SetUpdate(true).SetEase(Ease.InBack);

		GameObject go = GameObject.Instantiate(SpecialEffectControl);
		GameObject cvs_Main = GameObject.Find("cvs_Main/cvs_UI");
		go.transform.SetParent(cvs_Main.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		Image im_Collect = go.transform.Find("im_item_Effect").GetComponent<Image>();
		Text lb_count = go.transform.Find("lb_Count").GetComponent<Text>();

		Sprite sp;
		Vector3 targetPos;
		switch (reward)
		{
			case AchieveRewardType.Diamond:
				sp = Resources.Load<Sprite>("Textures/PlayScene/im_jew");
				targetPos = cvs_Main.transform.Find("go_Diamond").transform.localPosition + new Vector3(-38, 3, 0);
				lb_count.text = "+" + currencyAwarded;
				break;
			case AchieveRewardType.Coin:
			default:
				sp = Resources.Load<Sprite>("Textures/PlayScene/im_coin");
				targetPos = cvs_Main.transform.Find("go_Coin").transform.localPosition + new Vector3(-38 + 23, 0, 0);
				lb_count.text = "+" + currencyAwarded;

				break;

		}
		im_Collect.sprite = sp;
		im_Collect.SetNativeSize();

		// Three-point curved path whose middle point is a fifth of the horizontal distance back
		// from the target and 20 units below it; e.g. start x 0 and target x 100 give a middle x
		// of 80.
		Vector3[] path = new[] {
						go.transform.localPosition,
						new Vector3((go.transform.localPosition.x - targetPos.x) / 5 + targetPos.x, targetPos.y - 20f, 0f) ,
						targetPos
					};
		go.transform.DOLocalPath(path, 1.0f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutQuart);

		// Credits only after the 1-second flight has finished.
		yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(1.0f));

		//給與
		GameDataManager.GameData.ADCPlayCount++;
		// Stamped so IsNewDay compares against the latest payout.
		GameDataManager.GameData.ADCLastTime = TimeManager.Init.Now();
		switch (reward)
		{
			case AchieveRewardType.Diamond:
				GameDataManager.Init.DiamondChange(currencyAwarded, "AdColony");
				GameDataManager.GameData.ADCDiamond += currencyAwarded;
				break;
			case AchieveRewardType.Coin:
			default:
				GameDataManager.Init.CoinChange(currencyAwarded, "AdColony", false);
				break;

		}

		GameDataManager.Init.SaveData(false);

		GameObject.Destroy(go);

		//關閉訊息視窗
		if (exit || GameDataManager.GameData.ADCPlayCount >= UpperLimit || !VungleEnable)
		{
			// Closes when asked to, at the cap, or when no ad is playable; otherwise the box is
			// rebuilt to offer the next view.
			GameObject.Destroy(Go_MsgBox_Clone);
		}
		else
		{
			GameObject.Destroy(Go_MsgBox_Clone);
			Go_MsgBox_Clone = GameObject.Instantiate(Go_MsgBox);
			cvs_Main = GameObject.Find("cvs_Main/cvs_UI");
			Go_MsgBox_Clone.transform.SetParent(cvs_Main.transform, false);
			Go_MsgBox_Clone.SetActive(true);
			if (GameDataManager.GameData.ADCPlayCount < 1) //第一次
			{
				uistate = 5;

			}
			else
			{
				if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
				{
					uistate = 4;
					shine.SetActive(false);
				}
				else
				{
					uistate = 1;
				}
			}
			Go_MsgBox_Clone.GetComponent<ADCMsgBoxScript>().InitUI(uistate);
		}

		// Clears the pending reward so a later Exit only closes the box.
		currencyAwarded = 0;
		btn_enable = true;
	}

	/// <summary>
	/// Compares calendar dates, so the count resets at midnight on TimeManager's clock rather than
	/// 24 hours after the last view.
	/// </summary>
	private bool IsNewDay()
	{
		return TimeManager.Init.Now().Date != GameDataManager.GameData.ADCLastTime.Date;
	}

	/// <summary>
	/// Opens the box only if none is open: state 4 at the cap (also hiding the button), 3 when no
	/// ad is playable, otherwise 0 on a new day, 5 before the first view and 1 after it.
	/// </summary>
	public void Pupup()
	{
		if (Go_MsgBox_Clone == null)
		{
			//開啟訊息視窗
			Go_MsgBox_Clone = GameObject.Instantiate(Go_MsgBox);
			GameObject cvs_Main = GameObject.Find("cvs_Main/cvs_UI");
			Go_MsgBox_Clone.transform.SetParent(cvs_Main.transform, false);
			Go_MsgBox_Clone.SetActive(true);

			if (IsNewDay())
			{
				GameDataManager.GameData.ADCPlayCount = 0; //過一天歸0
			}
			if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
			{
				uistate = 4;
				shine.SetActive(false);
				transform.DOMoveX(end.position.x, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(SendSortBtnMessage);
				hideTime = -1f;
			}
			else if (GameDataManager.GameData.ADCPlayCount < UpperLimit && VungleEnable)
			{
				// ADCLastTime changes only on payout, so every opening on a new day shows state 0
				// until the first reward is paid.
				if (IsNewDay())
				{
					uistate = 0;
				}
				else
				{
					if (GameDataManager.GameData.ADCPlayCount < 1) //第一次
					{
						uistate = 5;

					}
					else
					{
						uistate = 1;
					}
				}
			}
			else
			{
				uistate = 3;
			}
			Go_MsgBox_Clone.GetComponent<ADCMsgBoxScript>().InitUI(uistate);
		}
	}

	private void OnDestroy()
	{
		CancelEvent();
	}

	/// <summary>
	/// Saves first, then plays only when an ad is playable; clearing VungleEnable stops a second
	/// call until adPlayableEvent reports true again.
	/// </summary>
	public void PlayAD(Action<bool> finishCallback, bool popupMsgBox)
	{
		GameDataManager.Init.SaveData(false); //播放廣告前先存檔

		FinishCallback = finishCallback;
		PopupMsgBox = popupMsgBox;

		if (!VungleEnable)
			return;
		VungleEnable = false;
		isclickMe = true;

		var options = new Dictionary<string, object>();
		options["incentivized"] = true;
		options["orientation"] = 1;

		VungleScript.Init.PlayAd(options);
	}

	/// <summary>
	/// States 0, 1 and 5 play the ad and close the box (ADFinished reopens it in state 2 on
	/// success); state 2 pays and offers the next view; states 3 and 4 only close.
	/// </summary>
	public void PlayBtn_Released()
	{
		if (btn_enable)
		{
			switch (uistate)
			{
				case 0:
				case 1:
				case 5:
					PlayAD(null, true);

					if (Go_MsgBox_Clone != null)
					{
						GameObject.Destroy(Go_MsgBox_Clone);
					}
					break;
				case 2:
					StartCoroutine(RewardAndExit(false, currencyName));
					break;
				case 3:
				case 4:
					if (Go_MsgBox_Clone != null)
					{
						GameObject.Destroy(Go_MsgBox_Clone);
					}
					break;

			}
		}

	}

	private void Update()
	{
		// The shine, the reappearance and the countdown all pause while no ad is playable or the
		// cap is reached.
		if (VungleEnable && GameDataManager.GameData.ADCPlayCount < UpperLimit)
		{
			//shine旋轉動畫
			if (shine.activeSelf)
			{
				shine.transform.rotation = Quaternion.AngleAxis(ro_z, Vector3.forward);
				// Two degrees per frame, so the spin speed follows the frame rate.
				ro_z += 2f;
			}

			//ad btn Enter動畫
			if (hideTime >= 0f)
			{
				hideTime += Time.deltaTime;
				// After 30 seconds hidden, slides in with a shake, starts a 7-second countdown and
				// stops the hide timer.
				if (hideTime >= 30f)
				{
					shine.SetActive(true);
					// Matches the first countdown value: (int)(7 minus one frame) is 6.
					time.text = "6";
					transform.DOMoveX(start.position.x, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
					transform.DOShakeScale(1.25f, 0.35f, 10, 90).SetUpdate(true).OnComplete(() =>
					{
						transform.localScale = Vector3.one;
					});
					stayTime = 7;
					isstay = true;

					SendSortBtnMessage();
					hideTime = -1f;
				}
			}
			//ad btn Exit動畫
			if (isstay)
			{
				// When the countdown expires, slides out and restarts the 30-second hidden timer.
				stayTime -= Time.deltaTime;
				time.text = ((int)stayTime).ToString();
				if (stayTime < 0)
				{
					transform.DOMoveX(end.position.x, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(SendSortBtnMessage);
					isstay = false;
					hideTime = 0;
				}
			}
		}
	}

	/// <summary>
	/// Caches the "Main Camera" object on first use and asks its PlayScene to re-sort buttons after
	/// each slide.
	/// </summary>
	private void SendSortBtnMessage()
	{
		if (playScreen == null)
		{
			playScreen = GameObject.Find("Main Camera");
		}
		if (playScreen != null)
		{
			playScreen.GetComponent<PlayScene>().SortBtn();
		}
	}
}
