/*
 * Sets up one tile of the consecutive-login reward row. It compares the player's daily-reward day
 * counter with dayExpect: the tile is either highlighted as the next day, with a spinning light,
 * or flagged as reached. It then shows the reward amount, a localized day label and an icon taken
 * from the sprites on DailyRewardPage.Instance. dayExpect and index come from the inspector, and
 * index selects the ContinuousDays config entry.
 */
using Language;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class DailyDayScript : MonoBehaviour
{
	public int dayExpect;
	public int index;
	public Image iconImage;
	public Image lightImage;
	public Text DescText;
	public Text CountText;
	public GameObject flag;
	bool rotate;
	
	void Start ()
	{
		// With dayExpect 3, a counter of 2 marks this tile as next, while 3 or more shows the
		// flag. Below 2, neither shows.
		if (GameDataManager.GameData.DailylReward_DayCounter == this.dayExpect - 1)
		{
			this.lightImage.gameObject.SetActive(true);
			this.rotate = true;
		}
		else if (GameDataManager.GameData.DailylReward_DayCounter >= this.dayExpect)
		{
			this.flag.SetActive(true);
		}
		CItem citem = XmlConfigManager.Init._XmlConfig.ContinuousDays.CItemList[this.index];
		this.CountText.text = citem.Reward.ToString();
		this.DescText.text = LanguageService.Instance.GetFromFile ("Common", "DailyRewardDays", string.Empty, this.dayExpect); // 赠送 日登录奖 
		
		// Unlisted reward types keep the prefab's icon.
		switch (citem.RewardType) {
		case TaskRewardType.Coin:
			this.iconImage.sprite = DailyRewardPage.Instance.coin;
			this.iconImage.SetNativeSize ();
			this.iconImage.transform.localScale = Vector3.one;
			break;
		case TaskRewardType.Diamond:
			this.iconImage.sprite = DailyRewardPage.Instance.diamond;
			this.iconImage.SetNativeSize ();
			// Every icon except the coin is scaled to 0.8 after SetNativeSize.
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		case TaskRewardType.Plate:
			this.iconImage.sprite = DailyRewardPage.Instance.push;
			this.iconImage.SetNativeSize ();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		case TaskRewardType.Spider:
			this.iconImage.sprite = DailyRewardPage.Instance.spider;
			this.iconImage.SetNativeSize ();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		case TaskRewardType.Wall:
			this.iconImage.sprite = DailyRewardPage.Instance.wall;
			this.iconImage.SetNativeSize ();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		default:
			break;
		}
	}

	void Update() {
		if (this.rotate) {
			// Turns 1 degree per frame, so the speed follows the frame rate.
			this.lightImage.transform.Rotate (0f, 0f, 1f);
		}
	}
}
