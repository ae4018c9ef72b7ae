/*
 * Builds the daily quest progress panel from GameDataManager.GameData.DailyQuestPro. Start
 * stretches the panel to its parent and picks a goal icon by task type. It then labels the three
 * reward steps, fills the progress bar for the first unfinished step and sets the next-target
 * text. Update counts down to the quest's end time each frame. The back key and OnClick(0) both
 * destroy the panel, and OnDestroy removes the back-key handler registered in Start.
 */
using Language;
using MiniJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestProBase : MonoBehaviour
{
	public Sprite sp_spider;
	public Sprite sp_wall;
	public Sprite sp_plate;
	public Sprite sp_coin;
	public Sprite sp_letter;
	public Sprite sp_slot;
	public Sprite sp_turntable;
	public Sprite sp_egg;
	public Sprite sp_favo;
	public Sprite sp_ice;
	public Sprite sp_slotlarger;
	public Sprite sp_usecoin;

	Image im_goal;
	Image im_pgs;
	Image im_step1;
	
	Text lb_lastTime;
	Text lb_Desc;
	Text lb_next;
	Text lb_current;
	Text[] lb_step;
	
	string lasttime;
	string next;
	TimeSpan ts;
	DailyQuest quest;

	void Start ()
	{
		RectTransform rect = this.GetComponent<RectTransform> ();
		// Zero offsets make the rect's edges match its anchors, filling the anchored area of the
		// parent.
		rect.offsetMin = new Vector2 (0, 0);
		rect.offsetMax = new Vector2 (0, 0);
		this.transform.localScale = Vector3.one;

		this.im_goal = this.transform.Find ("im_bg/im_goal").GetComponent<Image> ();
		this.lb_lastTime = this.transform.Find ("im_bg/lb_time").GetComponent<Text> ();
		this.lb_Desc = this.transform.Find ("im_bg/lb_desc").GetComponent<Text> ();
		this.lb_next = this.transform.Find ("im_bg/lb_next").GetComponent<Text> ();
		
		Transform t = this.transform.Find ("im_bg/im_pgs_bg");
		this.im_pgs = t.Find ("im_pgs").GetComponent<Image> ();
		this.im_step1 = t.Find ("step1/im").GetComponent<Image> ();
		this.lb_current = t.Find ("current").GetComponent<Text> ();
		// Exactly three step labels, found as step0/lb through step2/lb.
		this.lb_step = new Text[3];
		int i = 0;
		while (i < this.lb_step.Length) {
			this.lb_step[i] = t.Find (string.Format("step{0}/lb", i)).GetComponent<Text> ();
			i++;
		}
		
		this.lasttime = LanguageService.Instance.GetFromFile ("Common", "TimeLeft", string.Empty);
		this.next = LanguageService.Instance.GetFromFile ("UI", "DQP.Next", string.Empty);
		// Cached here and read every frame by Update.
		quest = GameDataManager.GameData.DailyQuestPro;

		switch (quest.TaskType) {
		case TaskType.CollectCoin:
			this.im_goal.sprite = this.sp_coin;
			break;
		case TaskType.CollectWord:
			this.im_goal.sprite = this.sp_letter;
			this.im_goal.transform.localPosition += new Vector3(25,0,0);
			break;
		case TaskType.Slot:
			this.im_goal.sprite = this.sp_slot;
			break;
		case TaskType.UseCoin:
			this.im_goal.sprite = this.sp_usecoin;
			break;
		case TaskType.Turntable:
			this.im_goal.sprite = this.sp_turntable;
			this.im_goal.transform.localPosition += new Vector3(10,0,0);
			break;
		case TaskType.Egg:
			this.im_goal.sprite = this.sp_egg;
			this.im_goal.transform.localPosition += new Vector3(10,0,0);
			break;
		case TaskType.Favo:
			this.im_goal.sprite = this.sp_favo;
			break;
		case TaskType.Ice:
			this.im_goal.sprite = this.sp_ice;
			this.im_goal.transform.localPosition += new Vector3(10,0,0);
			break;
		default:
			break;
		}
		this.im_goal.SetNativeSize();
		// The description key is built from the enum name, for example "DQP.CollectCoin".
		this.lb_Desc.text = LanguageService.Instance.GetFromFile ("UI", string.Format("DQP.{0}", quest.TaskType.ToString ()), string.Empty);

		// The bar is split into thirds, one per step, and only the first step not yet completed
		// sets it. Its offset is 0, 0.3333 or 0.6666, plus the step's progress scaled to a third;
		// a step's span is its target minus the previous step's target. For step 1 with previous
		// target 10, target 30 and Current 5, the fill is 0.3333 + 5/20 × 0.3333 ≈ 0.417.
		bool progressIsSet = false;
		for (int step = 0; step < quest.DailyReward.Count; step++) {
			this.lb_step [step].text = string.Format("x{0}", quest.DailyReward [step].Reward);
			float unit = 0;
			int previousTarget = 0;
			if (!quest.DailyReward [step].IsCompeted && !progressIsSet) {
				if (step == 1) {
					unit = 0.3333f;
				}
				else if (step == 2) {
					unit = 0.6666f;
				}
				if (step > 0) {
					previousTarget = quest.DailyReward [step - 1].Target;
				}
				this.im_pgs.fillAmount = unit + ( (float)quest.DailyReward [step].Current / (float)(quest.DailyReward [step].Target - previousTarget) ) * 0.3333f;
				this.lb_next.text = string.Format(next, quest.DailyReward [step].Target);
				progressIsSet = true;
			}
		}
		// A completed quest overrides whatever next-target text the loop set.
		if (quest.IsCompeted) {
			this.lb_next.text = LanguageService.Instance.GetFromFile ("Common", "COMPLETED", string.Empty); //目标已完成
		}
		this.lb_current.text = quest.Current.ToString();

		// Step 1's icon depends on its reward type; other types keep the prefab sprite.
		if (quest.DailyReward [1].RewardType == TaskRewardType.PlateCoin) {
			this.im_step1.sprite = this.sp_plate;
		}
		else if (quest.DailyReward [1].RewardType == TaskRewardType.SpiderCoin) {
			this.im_step1.sprite = this.sp_spider;
		}
		else if (quest.DailyReward [1].RewardType == TaskRewardType.Wall) {
			this.im_step1.sprite = this.sp_wall;
		}
		else if (quest.DailyReward [1].RewardType == TaskRewardType.SlotLarger) {
			this.im_step1.sprite = this.sp_slotlarger;
		}

		// Rescinded with the same key in OnDestroy.
		BackKeyManager.Init.ReceiveDelegateArgsFunc ("DailyQuestBase", this.BackKeyPressed, true,0f);
	}

	bool BackKeyPressed (string key)
	{
		//根据主页面处理返回逻辑。
		this.OnClick(0);
		return false;
	}

	void OnDestroy() {
		BackKeyManager.Init.RescindDelegate ("DailyQuestBase");
	}
	
	void Update ()
	{
		// Only the hours, minutes and seconds parts are shown, so whole days drop out: 1 day 2 h
		// remaining displays 02:00:00.
		this.ts = quest.EndTime - TimeManager.Init.Now ();
		this.lb_lastTime.text = string.Format(lasttime,
		                                      string.Format ("{0:D2}:{1:D2}:{2:D2}", this.ts.Hours, this.ts.Minutes, this.ts.Seconds));
	}

	/// <summary>
	/// Case 0 destroys the panel, and OnDestroy then removes the back-key handler.
	/// </summary>
	public void OnClick (int i)
	{
		AudioManager.Init.PlayBtnClick();
		switch (i) {
		case 0:
			Destroy (this.gameObject);
			break;
		default:
			break;
		}
	}
}
