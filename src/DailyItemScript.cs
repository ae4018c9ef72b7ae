/*
 * A tile in the daily reward row that the caller sets up in steps. Init binds it to an entry of
 * the Continuous config list and sets the count and icon. SetPreStatus then shows the mask when
 * hasReward is false and the reward flag when it is true. SetCurrentReward instead swaps in the
 * highlighted background, enlarges the tile slightly and starts a light that Update spins.
 */
using Language;
using MiniJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyItemScript : MonoBehaviour
{
	public Text countText;
	public int Index;
	private CItem item;
	public Image rewardFlag;
	public Image bgImage;
	public Image maskImage;
	public Image iconImage;
	public Image lightImage;
	bool rotate;

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init(int index)
	{
		// index must be a valid position in the Continuous CItemList; it is kept in Index and
		// picks the reward shown.
		this.Index = index;
		this.item = XmlConfigManager.Init._XmlConfig.Continuous.CItemList[index];
		this.countText.text = this.item.Reward.ToString();

		// The icon matches the reward type; unlisted types keep the prefab's sprite, and every
		// icon except the coin is scaled to 0.8.
		switch (this.item.RewardType) {
		case TaskRewardType.Coin:
			this.iconImage.sprite = DailyRewardPage.Instance.coin;
			this.iconImage.SetNativeSize();
			this.iconImage.transform.localScale = Vector3.one;
			break;
		case TaskRewardType.Diamond:
			this.iconImage.sprite = DailyRewardPage.Instance.diamond;
			this.iconImage.SetNativeSize();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		case TaskRewardType.Plate:
			this.iconImage.sprite = DailyRewardPage.Instance.push;
			this.iconImage.SetNativeSize();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		case TaskRewardType.Spider:
			this.iconImage.sprite = DailyRewardPage.Instance.spider;
			this.iconImage.SetNativeSize();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		case TaskRewardType.Wall:
			this.iconImage.sprite = DailyRewardPage.Instance.wall;
			this.iconImage.SetNativeSize();
			this.iconImage.transform.localScale = Vector3.one * 0.8f;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Sets the state of the pre.
	/// </summary>
	public void SetPreStatus(bool hasReward)
	{
		if (!hasReward) {
			// maskImage may be unassigned, so it is null-checked; rewardFlag is used without a
			// check.
			if (this.maskImage != null) {
				this.maskImage.gameObject.SetActive(true);
			}
		}
		else {
			this.rewardFlag.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Sets the state of the current.
	/// </summary>
	public void SetCurrentReward()
	{
		this.bgImage.sprite = DailyRewardPage.Instance.bg_on;
		// Slight non-uniform scale-up that sets the current tile apart from its neighbours.
		this.bgImage.transform.localScale = new Vector3 (1.08f, 1.1f, 1f);
		this.lightImage.gameObject.SetActive(true);
		this.rotate = true;
	}

	void Update() {
		if (this.rotate) {
			// Turns 1 degree per frame once SetCurrentReward has run.
			this.lightImage.transform.Rotate (0f, 0f, 1f);
		}
	}

}
