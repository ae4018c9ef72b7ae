using System.Collections.Generic;
using Language;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Achievement list (GardenScene OnClick 18), built like SkillPanel: one row per AItem in config
/// order, each showing its name, tier and progress toward the current tier's target. Rewards
/// are claimed in AchieveAlterPanel when a tier is reached.
/// </summary>
public class AchievePanel : MonoBehaviour
{
    /// <summary>Set in Awake: GardenScene calls Init right after instantiating the panel.</summary>
    public static AchievePanel Instance = null;
    public GridLayoutGroup Grid;
    public GameObject AchieveItemPrefab;
    public float ItemHeight = 148f;

    private List<Transform> items;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        GameObject.Find("Main Camera").SendMessage("HideUI");
        items = new List<Transform>();
        List<AItem> list = XmlConfigManager.Init._XmlConfig.AchievementList.AItem;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(AchieveItemPrefab);
            go.name = list[i].Id.ToString();
            go.transform.SetParent(Grid.transform);
            go.transform.localScale = Vector3.one;
            items.Add(go.transform);
        }
        Show();
        ADController.Init.LoadLevelCheck(false);
    }

    public void Show()
    {
        BackKeyManager.Init.ReceiveDelegateArgsFunc("AchievePanel", BackKeyPressed);
        ADController.Init.RefreshFullAd(1);
        Refresh();
    }

    public void Refresh()
    {
        if (items == null)
        {
            return;
        }
        List<AItem> list = XmlConfigManager.Init._XmlConfig.AchievementList.AItem;
        PlayerAchieve achieve = GameDataManager.GameData.PlayerAchieve;
        for (int i = 0; i < items.Count; i++)
        {
            int id = list[i].Id;
            int tiers = list[i].RewardInfo.Length;
            int level = achieve.AchieveLevels[id];
            int target = list[i].TargetCount[Mathf.Min(level, tiers - 1)];
            // Slots 4 and 5 count seconds against targets in minutes and hours (VB.CheckAchieve).
            float unit = id == 4 ? 60f : id == 5 ? 3600f : 1f;
            float current = Mathf.Min(achieve.AchieveCurrentCount[id] / unit, target);
            bool done = level >= tiers;

            Transform item = items[i];
            item.Find("lb_name").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("UI", "Achieve" + id, string.Empty, target);
            item.Find("lb_level").GetComponent<Text>().text = level + "/" + tiers;
            item.Find("lb_progress").GetComponent<Text>().text = done
                ? LanguageService.Instance.GetFromFile("Common", "COMPLETED")
                : (int)current + "/" + target;
            item.Find("im_pgs").GetComponent<Image>().fillAmount = done || target <= 0 ? 1f : current / target;
        }
    }

    /// <summary>Scrolls the list so that row index is at the top.</summary>
    public void SetIndex(int index)
    {
        if (items == null || items.Count <= 0)
        {
            return;
        }
        index = Mathf.Clamp(index, 0, items.Count - 1);
        Grid.transform.localPosition = new Vector3(Grid.transform.localPosition.x, index * ItemHeight, Grid.transform.localPosition.z);
    }

    bool BackKeyPressed(string key)
    {
        OnBackClick();
        return false;
    }

    public void OnBackClick()
    {
        GameObject.Find("Main Camera").SendMessage("ShowUI");
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        ADController.Init.LoadLevelCheck(true);
        BackKeyManager.Init.RescindDelegate("AchievePanel");
    }
}
