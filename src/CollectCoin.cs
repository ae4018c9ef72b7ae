/*
 * Handles items that hit this trigger collider during play. It identifies each item by its name
 * without "(Clone)" and awards festival counts, coins, experience, diamonds, collectibles, letters
 * or power-up items. It also fires quest, goal and achievement updates and spawns effects through
 * the PlayScene found on the main camera. After a pickup it tracks combo timing; when enough
 * pickups fall inside the configured window, it drops a random reward from RewardList. The
 * collided object is then removed from the current machine's coin list and destroyed half a second
 * later. Update separately flushes a per-window pickup count to achievement 6.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectCoin : MonoBehaviour {
	public static CollectCoin Instance;
	GameObject mainCamera;
	PlayScene playScene;
	public AudioClip coin_get;
	public AudioClip collection_get;
	

	void Awake() {
		// Static handle to the most recently awakened instance.
		Instance = this;
	}
	
	/// <summary>
	/// Item names the combo reward picks from, each with equal chance.
	/// </summary>
	List<string> RewardList = new List<string>{
		"Coin_Ice",
		"Bomb",
		"Coin_2",
		"Coin_3",
		"Coin_4",
		"Coin_5",
		"Coin_CallBig",
		"Coin_Larger"
	};
	
	void Start () {
		mainCamera = GameObject.Find("Main Camera");
		playScene = mainCamera.GetComponent<PlayScene>();
	}

	/// <summary>
	/// Timestamps of recent pickups, trimmed to at most Combo_Count entries.
	/// </summary>
	readonly List<float> lastCollectTime = new List<float>();

	public void OnTriggerEnter(Collider other) {
		// These two named colliders are ignored entirely.
		if(other.name == "M_detectcoin" || other.name == "M_portectwall")
			return;
		other.isTrigger = true;

		int exp = 0;
		int value = 0;
		int isDia = 0;
		string itemName = other.name.Replace ("(Clone)", string.Empty);
		Vector3 screenPos = mainCamera.GetComponent<Camera>().WorldToScreenPoint(other.transform.position);
		// Festival items skip the item table and only raise the festival count and play their
		// effect.
		if (itemName == FestivalConfigManager.Init.FestName) {
			GameDataManager.GameData.Festival.ItemCount++;
			playScene.ProductFestivalEffect(screenPos);
		}
		else {
			ItemProperty item = SpecialManager.GetInstance().GetItemProperty(itemName);

			// Names missing from the item table come back as an entry named "NULL". The early
			// return means no combo tracking and no destruction happen for them.
			if (item.Name == "NULL")
			{
				return;
			}

			if (item.Name == "Diamond")
			{
				isDia = 1;
			}
			else if (item.Name == "Coin_Def")
			{
				VB.Init.IsQuestCompleted(TaskType.CollectCoin, 1);
				VB.Init.CollectCoins++;
			}
			else if (item.Name == "Coin_CallBig")
			{
				VB.Init.IsShowGoalEffect = true;
				VB.Init.CheckGoal(GoalTargetType.GetBig);
			}
			else if (item.Name == "Bomb")
			{
				VB.Init.IsShowGoalEffect = true;
				VB.Init.CheckGoal(GoalTargetType.PushBomb);
			}

			exp += item.exp;
			value += item.value;
			// Reported with kind 2 for the diamond flag, 1 for value and 3 for experience. Each
			// call is made even when its amount is 0.
			VB.Init.PlayerAssetChange ("Collect", isDia, 2);
			if (item.Group != ItemGroup.Favo) {
				VB.Init.PlayerAssetChange ("Collect", value, 1);
			}
			// 处理金币、经验
			if (item.Cate == CoinCategory.Exp){
				GameDataManager.Init.CoinChange(value , "Collect", true);
				VB.Init.PlayerAssetChange ("Collect", exp, 3);
			}
			else {
				GameDataManager.GameData.PlayerExp += exp;
				GameDataManager.GameData.PlayerLevelExp += exp;
			}
			
			// 如果是金币，播放特效并增加数值
			if (item.Group == ItemGroup.Coin) {
				if (item.Cate == CoinCategory.Diamond)
				{
					StartCoroutine(playScene.ProductCoinCollectEffect(isDia, screenPos, item));
				}
				else if (item.Cate == CoinCategory.Exp)
				{
					StartCoroutine(playScene.ProductCoinCollectEffect(exp, screenPos, item));
				}
				else if (value > 0)
				{
					VB.Init.AchieveAddFactor(10, value);
					StartCoroutine(playScene.ProductCoinCollectEffect(value, screenPos, item));
				}
				AudioManager.Init.PlayOneShot(this.coin_get);
			}
			if (item.Group == ItemGroup.Favo) {
				VB.Init.AchieveAddFactor(15, 1f);
				// 检测公用栏图片是否要隐藏，是否要产生滑动特效
				bool HasNew = VB.Init.IsNewFavo (VB.Init.CurrentMachine, item.Name);
				SkillManager.Instance.GetNewFavItem(item.Name, 1);
				playScene.SkillShowNew(false);
					
				// 产生动画特效
				StartCoroutine(playScene.ProductFavoCollectEffect(item, screenPos, HasNew));
				GameDataManager.Init.UploadDataImmediately(false);
				if (GameDataManager.GameData.FavoReissueName.Contains(itemName))
				{
					GameDataManager.GameData.FavoReissueName.Remove(itemName);
				}
				GameDataManager.GameData.DailyFavoCount++;
				// The review prompt is offered only on the first collectible of the day. The
				// first-show flag must be set, the popup index must not exceed the configured
				// count, and no review type may be recorded yet.
				if (GameDataManager.GameData.DailyFavoCount == 1 && GameDataManager.GameData.RateUsFirstShow && GameDataManager.GameData.ReviewPopupIndex <= XmlConfigManager.Init._XmlConfig.Common.ReviewPopupCount
				    && GameDataManager.GameData.ReviewType == ReviewType.No)
				{
					playScene.ShowReview(ReviewType.Favo);
				}
				AudioManager.Init.PlayOneShot(this.collection_get); // 收集到favo检测是否提示评价
				GameDataManager.GameData.ShakeEnergy += 15;
				// Each collectible adds 15 shake energy, capped at the third configured limit.
				// With a cap of 100, 90 becomes 100, not 105.
				GameDataManager.GameData.ShakeEnergy = Mathf.Clamp(GameDataManager.GameData.ShakeEnergy, 0, XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[2]);
				if (GameDataManager.GameData.GuideIndex == 5)
				{
					this.playScene.ShowWelldone();
				}
			}
			else if (item.Group == ItemGroup.Letter) {
				VB.Init.IsQuestCompleted(TaskType.CollectWord, 1);
				AudioManager.Init.PlayOneShot(this.collection_get);
				VB.Init.GainLetter(item.Name, LetterReward);
				playScene.CollectSpecial(item, screenPos);
				GameDataManager.Init.UploadDataImmediately(false);
			}
			else if (item.Effect != SpecialEffect.NULL) {
				switch (item.Effect) {
				case SpecialEffect.Wall:
					GameDataManager.Init.ItemChange("Wall", 1, "Collect");
					break;
				case SpecialEffect.Push:
					GameDataManager.Init.ItemChange("Push", 1, "Collect");
					break;
				case SpecialEffect.Spider:
					GameDataManager.Init.ItemChange("Spider", 1, "Collect");
					VB.Init.IsShowGoalEffect = true;
					VB.Init.CheckGoal(GoalTargetType.GetSpider);
					break;
				case SpecialEffect.Ice:
					break;
				case SpecialEffect.BigSlotBox:
					VB.Init.IsShowGoalEffect = true;
					VB.Init.CheckGoal(GoalTargetType.GetSlot);
					GameDataManager.Init.ItemChange("SlotLarger", 1, "Collect");
					break;
				case SpecialEffect.CallBig:
					break;
				case SpecialEffect.Shake:
					break;
				default:
					break;
				}
				playScene.CollectSpecial(item, screenPos);
			}
			// 检测升级
			playScene.ProductLevelUpEffect();
		}

		// 这里是监控连击
		this.achieve6Count++;
		// For 5 s after a combo reward, pickups are not recorded, so a new combo cannot start at
		// once.
		if (Time.time - lastComboRewardTime > 5f) {
			this.lastCollectTime.Add (Time.time);
		}
		while (this.lastCollectTime.Count > XmlConfigManager.Init._XmlConfig.Common.Combo_Count) {
			this.lastCollectTime.RemoveAt (0);
		}
		// A combo fires when the list is full and the first-to-last spacing is under Combo_Time,
		// given in milliseconds. With Combo_Count 5 and Combo_Time 2000, pickups at 10.0, 10.4,
		// 10.9, 11.3 and 11.8 s span 1.8 s, so a reward spawns and the list clears.
		if (this.lastCollectTime.Count == XmlConfigManager.Init._XmlConfig.Common.Combo_Count  &&
		    this.lastCollectTime [XmlConfigManager.Init._XmlConfig.Common.Combo_Count - 1] - this.lastCollectTime [0] < XmlConfigManager.Init._XmlConfig.Common.Combo_Time / 1000f) {
			string rewardName = this.RewardList [Random.Range (0, this.RewardList.Count)];
			ItemProperty rewardItem = SpecialManager.GetInstance ().GetItemProperty (rewardName);
			InitCoin.Instance.AddCoins (rewardItem);
			this.lastCollectTime.Clear ();
			this.lastComboRewardTime = Time.time;
		}

		// For the three listed machines, the object is destroyed only if it was still in that
		// machine's coin list, so a repeat trigger on a removed coin schedules no second destroy.
		// Other machine types always destroy.
		switch (VB.Init.CurrentMachine) {
		case MachineType.House:
			if(VB.Init.HouseCoinList.Remove(other.gameObject)){
				StartCoroutine(DestoryCoin(other));
			}
			break;
		case MachineType.Courtyard:
			if(VB.Init.CourtyardCoinList.Remove(other.gameObject)){
				StartCoroutine(DestoryCoin(other));
			}
			break;
		case MachineType.Garden:
			if(VB.Init.GardenCoinList.Remove(other.gameObject)){
				StartCoroutine(DestoryCoin(other));
			}
			break;
		default:
			StartCoroutine(DestoryCoin(other));
			break;
		}
	}

	/// <summary>
	/// Disables the collider at once so it stops firing triggers, then destroys the object after
	/// 0.5 s. The null checks cover objects destroyed in the meantime.
	/// </summary>
	IEnumerator DestoryCoin(Collider other) {
		if (other != null) {
			other.isTrigger = true;
			other.enabled = false;
		}
		yield return new WaitForSeconds(0.5f);
		if (other != null) {
			GameObject.Destroy (other.gameObject);
		}
	}

	/// <summary>
	/// Letters the reward.
	/// </summary>
	/// <param name="e">E.</param>
	private void LetterReward(LetterRewardType e)
	{
		GameDataManager.GameData.UnclaimedWordsReward = e;
		this.playScene.GetComponent<PlayScene>().CollectWords(e, 2.75f);
	}

	void Update () {
		// Every Combo_Time milliseconds, the pickups counted since the last flush are reported to
		// achievement 6 and the count resets. With 2000, this happens on the first frame after
		// each 2 s span.
		if (Time.time - achieve6Time > XmlConfigManager.Init._XmlConfig.Common.Combo_Time * 0.001f) {
			VB.Init.AchieveModify(6, achieve6Count);
			achieve6Count = 0;
			achieve6Time = Time.time;
		}
	}

	int achieve6Count;
	float achieve6Time;
	float lastComboRewardTime;
}
