/*
 * Tracks skill upgrades paid for with collectible items. Held item counts live in
 * VB.Init.NewFavItemList, keyed by item id, and current skill levels live in VB.Init.SkillList,
 * keyed by skill id. Static definitions come from XmlConfigManager. A skill at level n reads its
 * gain from LevelList[n-1] and its next upgrade cost from LevelList[n]. An upgrade is first
 * checked with CheckSkillItemFinish or CheckSkillFinish, then applied with FinishSkillItem, which
 * deducts the items and raises the level.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class SkillManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static SkillManager Instance;

    private bool init;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Resolves the item name to its config id through the first matching NewFavItems entry;
    /// unknown names are ignored with no error.
    /// </summary>
    public void GetNewFavItem(string objname, int count=1)
    {
        var favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.FirstOrDefault(c => c.Name == objname);
        if (favItem == null) return;
        GetNewFavItem(favItem.Id, count);
    }

    /// <summary>
    /// Creates the entry on first gain and adds to it afterwards; count is added as given, so a
    /// negative value lowers the held amount.
    /// </summary>
    private void GetNewFavItem(int id, int count=1)
    {
        if (!VB.Init.NewFavItemList.ContainsKey(id))
        {
            VB.Init.NewFavItemList[id] = count;
        }
        else
        {
            VB.Init.NewFavItemList[id] += count;
        }  
    }
    
    /// <summary>
    /// 获取技能增益
    /// </summary>
    public float GetSkillGain(SkillType type)
    {
        int skillId = (int)type;  
        return GetSkillGain(skillId);
    }

    /// <summary>
    /// Returns 0 when the save data is not loaded, the skill is absent, its level is 0 or below, or
    /// no config exists. Otherwise level n reads LevelList[n-1], so level 3 returns
    /// LevelList[2].GainValue.
    /// </summary>
    public float GetSkillGain(int skillId)
    {
        if (VB.Init.SkillList == null)
        {
            Debug.LogError("数据暂未初始化完成 - 暂不修改，可接着运行");
            return 0f;
        }
        if (!VB.Init.SkillList.ContainsKey(skillId))
        {
            return 0f;
        }
        int level = VB.Init.SkillList[skillId];
        if (level <= 0) return 0f;
        var skillDetail = XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.FirstOrDefault(c => c.Id == skillId);
        if (skillDetail == null) return 0f;
        return skillDetail.LevelList[level - 1].GainValue;
    }

    /// <summary>
    /// Walks skills in config order and returns the id of the first one whose next level is
    /// affordable, or -1; when several qualify, only the first is reported.
    /// </summary>
    public int CheckSkillFinish()
    {
        int result = -1;
        for (int index = 0; index < XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.Count; index++)
        {
            var skillItemCheck = CheckSkillItemFinish(XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[index]);
            if (skillItemCheck)
            {
                result = XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[index].Id;
                break;
            }
        }
        Debug.Log("技能是否完成:" + (result != -1 ? "是，完成Id:" + result : "否"));
        return result;

    }

    public void CheckSkillFinishAndShow()
    {
        int skillId = CheckSkillFinish();
        if (skillId != -1)
        {
            if (SkillPanel.Instance == null)
            {
                // SkillPanel.Instance must be assigned while the prefab is instantiated, because
                // Init is called on it right after.
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/SkillPanel"));
                SkillPanel.Instance.Init();
            }
            else
            {
                SkillPanel.Instance.Show();
            }
            SkillPanel.Instance.SetIndex(skillId, true, false);
        }
    }

    public bool CheckSkillItemFinish(int id)
    {
        var skillDetail = XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.FirstOrDefault(c => c.Id == id);
        if (skillDetail == null)
        {
            return false;
        }
        return CheckSkillItemFinish(skillDetail);
    }

    public bool CheckSkillItemFinish(SkillDetail skillDetail)
    {
        // The current level doubles as the index of the next level's entry. At the top level,
        // where level equals LevelList.Count, no upgrade exists and false is returned.
        int level = VB.Init.SkillList[skillDetail.Id];
        if (level >= skillDetail.LevelList.Count)
        {
            return false;
        }
        var skillLevel = skillDetail.LevelList[level];
        var result = true;
        // Every required item must be held in at least the listed amount; one shortfall is enough
        // to fail.
        foreach (var pair in skillLevel.RequireItems)
        {
            if (pair.Value > VB.Init.NewFavItemList[pair.Key])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public void FinishSkillItem(int id)
    {
        var skillDetail = XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.FirstOrDefault(c => c.Id == id);
        if (skillDetail == null)
        {
            return;
        }
        FinishSkillItem(skillDetail);
    }

    /// <summary>
    /// Does nothing at the top level. Otherwise it requires the same item amounts as
    /// CheckSkillItemFinish, deducts them, raises the level by one, adds 1 to achievement factor 16
    /// and reports the new level.
    /// </summary>
    public void FinishSkillItem(SkillDetail skillDetail)
    {
        int level = VB.Init.SkillList[skillDetail.Id];
        if (level >= skillDetail.LevelList.Count)
        {
            return;
        }
        var skillLevel = skillDetail.LevelList[level];
        // All requirements are checked before anything is deducted, so a shortfall throws with the
        // stock untouched rather than partly spent.
        foreach (var pair in skillLevel.RequireItems)
        {
            if (pair.Value > VB.Init.NewFavItemList[pair.Key])
            {
                throw new Exception("升级技能失败,缺少收藏品Id:" + pair.Key + ",该技能需要 " + pair.Value + ",当前有:" + VB.Init.NewFavItemList[pair.Key]);
            }
        }
        foreach (var pair in skillLevel.RequireItems)
        {
            VB.Init.NewFavItemList[pair.Key] -= pair.Value;
        }
        VB.Init.SkillList[skillDetail.Id] = VB.Init.SkillList[skillDetail.Id] + 1;
        VB.Init.AchieveAddFactor(16, 1);
        ReportScript.Init.FinishSkill(skillDetail.Id.ToString(), VB.Init.SkillList[skillDetail.Id]);
    }
}
