using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Achievement reached" pop-up (PlayScene.AchieveShow). Closing it, by its button or the back
/// key, claims the tier just reached through VB.AchieveGetReward; the coins and gems then fly to
/// the counters and are paid when they land. Until a tier is claimed VB.CheckAchieve holds that
/// achievement, so every close claims.
/// </summary>
public class AchieveAlterPanel : MonoBehaviour
{
    public Text CoinText;
    public Text GemText;

    private int achieveIndex;
    private int coin;
    private int diamond;
    private Action onClosed;
    private string backKey;
    private bool claimed;

    public void Init(int achieveIndex, Action onClosed)
    {
        this.achieveIndex = achieveIndex;
        this.onClosed = onClosed;

        // The tier just reached is the one before the current level; its reward reads "coins,gems".
        AItem item = XmlConfigManager.Init._XmlConfig.AchievementList.AItem[achieveIndex];
        int tier = Mathf.Clamp(GameDataManager.GameData.PlayerAchieve.AchieveLevels[achieveIndex] - 1, 0, item.RewardInfo.Length - 1);
        string[] reward = item.RewardInfo[tier].Split(',');
        int.TryParse(reward[0], out coin);
        if (reward.Length > 1)
        {
            int.TryParse(reward[1], out diamond);
        }

        CoinText.text = coin.ToString();
        GemText.text = diamond.ToString();

        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, true);
    }

    public void OnClick(int index)
    {
        if (claimed)
        {
            return;
        }
        claimed = true;
        AudioManager.Init.PlayBtnClick();

        VB.Init.AchieveGetReward(achieveIndex, coin, diamond);
        // AchieveGetReward queues the reward under "Collect"; the collect effect pays that queue
        // when it reaches the counter.
        GameObject mainCamera = GameObject.Find("Main Camera");
        PlayScene playScene = mainCamera != null ? mainCamera.GetComponent<PlayScene>() : null;
        if (playScene != null)
        {
            if (coin > 0)
            {
                playScene.CollectCoin(0, coin, transform.position, TaskRewardType.Coin);
            }
            if (diamond > 0)
            {
                playScene.CollectCoin(0, diamond, transform.position, TaskRewardType.Diamond);
            }
        }

        BackKeyManager.Init.RescindDelegate(backKey);
        Destroy(gameObject);
        if (onClosed != null)
        {
            onClosed();
        }
    }

    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }
}
