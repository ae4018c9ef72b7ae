/*
 * Shows a dialog that lets the player choose between a save fetched from the web (WebData and
 * WebTime, which the caller sets before Start runs) and the local GameDataManager.GameData. Start
 * slides the title and both panels into view. It fills each panel with level, experience
 * percentage, coins and diamonds, then registers a back-key handler. OnClick 0 or 1 records the
 * pick and opens the confirm panel, 2 cancels it, and 3 applies the pick: the web save replaces
 * local data and game systems are reset, or the local save is kept and Facebook is signed out.
 * Either way the data is saved, the dialog hides and the back-key handler is removed.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Language;
using MiniJSON;

public class ChooseDataScript : MonoBehaviour {
	/// <summary>
	/// Read in Start only, so it must be assigned before Start runs; it is formatted into the
	/// web-save time label.
	/// </summary>
	public DateTime WebTime;
	/// <summary>
	/// Same timing as WebTime: Start reads its level, experience, coins and diamonds. OnClick case
	/// 3 installs it as the live data when the web save is chosen.
	/// </summary>
	public GameData WebData;

	Transform lb_title;
	Transform web;
	Transform local;
	Transform comfrim;

	Text lb_websavetime;
	Text web_level;
	Text web_percent;
	Text web_coin;
	Text web_gem;
	Text local_level;
	Text local_percent;
	Text local_coin;
	Text local_gem;
	Image web_bar;
	Image local_bar;

	/// <summary>
	/// -1 means nothing is chosen, 0 is the web save and 1 the local save. Only OnClick case 3 acts
	/// on it.
	/// </summary>
	int chooseIndex = -1;

	// Use this for initialization
	void Start () {
		Transform mask = this.transform.Find ("mask");
		this.comfrim = this.transform.Find ("comfrim");
		this.comfrim.gameObject.SetActive (false);

		this.lb_title = mask.Find ("title");
		// Each element starts off-screen and tweens to its resting Y. SetUpdate(true) runs the
		// tweens on unscaled time, so they still play while Time.timeScale is 0.
		this.lb_title.localPosition = new Vector3 (0f, 450f, 0f);
		this.lb_title.DOLocalMoveY (310, 0.4f).SetUpdate (true);
		this.web = mask.Find ("web");
		this.web.localPosition = new Vector3 (0f, 550f, 0f);
		this.web.DOLocalMoveY (140, 0.3f).SetUpdate (true);
		this.local = mask.Find ("local");
		this.local.localPosition = new Vector3 (0f, -550f, 0f);
		this.local.DOLocalMoveY (-140, 0.3f).SetUpdate (true);

		this.lb_websavetime = mask.Find ("web/time").GetComponent<Text> ();
		this.lb_websavetime.text = LanguageService.Instance.GetFromFile ("UI", "FB.Web1", string.Empty, WebTime);
		this.web_level = web.Find ("Image/Level/level").GetComponent<Text> ();
		this.web_percent = web.Find ("Image/Level/percent").GetComponent<Text> ();
		this.web_bar = web.Find ("Image/Level/bar").GetComponent<Image> ();
		this.web_coin = web.Find("Image/Coin/Text").GetComponent<Text>();
		this.web_gem = web.Find("Image/Diamond/Text").GetComponent<Text>();

		this.local_level = local.Find ("Image/Level/level").GetComponent<Text> ();
		this.local_percent = local.Find ("Image/Level/percent").GetComponent<Text> ();
		this.local_bar = local.Find ("Image/Level/bar").GetComponent<Image> ();
		this.local_coin = local.Find ("Image/Coin/Text").GetComponent<Text>();
		this.local_gem = local.Find ("Image/Diamond/Text").GetComponent<Text>();

		// Fraction of the current level's experience. For example, 250 of 1000 gives 0.25, shown
		// as "25.00%" and as a quarter-filled bar.
		float percent = this.WebData.PlayerLevelExp / VB.Init.GetLevelExp(this.WebData.PlayerLevel);
		this.web_level.text = this.WebData.PlayerLevel.ToString();
		this.web_percent.text = string.Format("{0}%", (percent * 100f).ToString("0.00"));
		this.web_bar.fillAmount = percent;
		this.web_coin.text = this.WebData.PlayerCoins.ToString ();
		this.web_gem.text = this.WebData.PlayerDiamond.ToString ();

		percent = GameDataManager.GameData.PlayerLevelExp / VB.Init.GetLevelExp(GameDataManager.GameData.PlayerLevel);
		this.local_level.text = GameDataManager.GameData.PlayerLevel.ToString();
		this.local_percent.text = string.Format("{0}%", (percent * 100f).ToString("0.00"));
		this.local_bar.fillAmount = percent;
		this.local_coin.text = GameDataManager.GameData.PlayerCoins.ToString ();
		this.local_gem.text = GameDataManager.GameData.PlayerDiamond.ToString ();

		this.chooseIndex = -1;

		// Registered under the key "ChooseDataScript"; OnClick case 3 rescinds it with the same
		// key.
		BackKeyManager.Init.ReceiveDelegateArgsFunc ("ChooseDataScript", this.BackKeyPressed, true,0f);
	}

	/// <summary>
	/// Back-key handler registered in Start; it takes no action.
	/// </summary>
	bool BackKeyPressed (string key)
	{
		return false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The index comes from the dialog's buttons: 0 and 1 pick a save and show the confirm panel, 2
	/// hides the panel and clears the pick, and 3 confirms.
	/// </summary>
	public void OnClick (int index) {
		switch (index) {
		case 0:
			this.PopupAYS (index, true);
			break;
		case 1:
			this.PopupAYS (index, true);
			break;
		case 2:
			PopupAYS(-1, false);
			break;
		case 3:
			// If chooseIndex is still -1, neither branch runs, but the save, festival check and
			// close below still happen.
			if (this.chooseIndex == 0)
			{
				// The web save becomes the live data before the reload calls that follow, so those
				// calls work from it.
				GameDataManager.GameData = this.WebData;
				GameDataManager.Init.IsCheckBind = true;
				GameDataManager.Init.CoverDataFromUpdate(); // 清除本地的关卡数据
				VB.ReloadData(); // 重置楼层
				VB.Init.GetDailyQuest(true); // 重置每日任务
				VB.Init.ResetAction();
				VB.Init.CheckCoin();

				SocialManager.Log("#### 所选的是联网数据，替换本地重新加载");
			}
			else if(this.chooseIndex == 1)
			{
				SocialManager.Init.LoginOut(Provider.Facebook);
				SocialManager.Log("#### 所选的是九宫数据，退出FB重新加载");
			}
			// Saves whichever data is now current, after the branch above.
			GameDataManager.Init.SaveData (true);
			FestivalConfigManager.Init.CheckFestival (true); // 判断是否在活动周期
			PopupAYS(-1, false);
			this.gameObject.SetActive (false);

			BackKeyManager.Init.RescindDelegate("ChooseDataScript");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Stores the pending pick and shows or hides the confirm panel in one step.
	/// </summary>
	void PopupAYS(int index, bool isactive) {
		this.chooseIndex = index;
		this.comfrim.gameObject.SetActive (isactive);
	}
}
