/*
 * Drives one skill card in the skill panel. Init binds a SkillDetail, and Refresh redraws the
 * stars, the description and the item slots from the player's stored skill level and item counts.
 * When the next level's items are all owned, CollectEffect runs a timed animation that spends them
 * and plays a star effect. It then asks SkillManager for another finishable skill, so upgrades can
 * chain across cards through SkillPanel.SetIndex. Clicking a slot opens a source panel whose
 * callback buys the missing items with diamonds or sells owned items for coins.
 */
using DG.Tweening;
using Language;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static VB;

public class SkillCard : MonoBehaviour
{
    #region Variable declaration
    public Image SkillIcon;
    public Text SkillLevel;
    public Text LevelDesc;
    public Text SkillDesc;
    public Sprite StarSprite;
    /// <summary>
    /// Star images in order; star i shows StarSprite once the skill level exceeds i.
    /// </summary>
    public List<Image> StarList;
    public List<Image> FavItemImageList;
    public List<Text> FavItemCountList;
    public List<Image> FavItemReadyList;
    public List<GameObject> FavItemObjects;
    public GameObject limitMask;
    /// <summary>
    /// Id of the bound skill and the key into VB.Init.SkillList, whose value is the number of
    /// levels reached (0 means none).
    /// </summary>
    public int SkillId = 0;
    private SkillDetail xmlData;
    /// <summary>
    /// Rest positions of FavItemObjects, captured in Init; EndItemEffect snaps slots back to them
    /// after the fly-away animation.
    /// </summary>
    private List<Vector3> FavItemPosList;
    /// <summary>
    /// Requirements for the next level, or for the last level once maxed; set only by the unlocked
    /// branch of Refresh.
    /// </summary>
    private SkillLevel upSkillLevel;
    /// <summary>
    /// Item id picked by the last FavItemClick, or -1 when none matched; the buy and sell callbacks
    /// act on it.
    /// </summary>
    private int favId;
    #endregion

    #region Initialization

    /// <summary>
    /// Must run before any animation, because EndItemEffect relies on the positions recorded at the
    /// end of this method.
    /// </summary>
    public void Init(SkillDetail data)
    {
        xmlData = data;
        SkillId = xmlData.Id;
        // Seeds level 0 for skills with no saved entry, so the later indexer reads on SkillList
        // cannot miss this key.
        if (!VB.Init.SkillList.ContainsKey(SkillId))
            VB.Init.SkillList[SkillId] = 0;
        SkillIcon.sprite = SkillPanel.Instance.GetSpriteByName(xmlData.IconPath);
        Refresh();
        FavItemPosList = new List<Vector3>();
        for (int i = 0; i < FavItemObjects.Count; i++)
        {
            FavItemPosList.Add(FavItemObjects[i].transform.localPosition);
        }
    }

    #endregion

    #region Refresh

    public void Refresh()
    {
        // Skill 7 resets the slider's OutLength to the configured distance unless LongPush is set.
        if (!GameDataManager.GameData.SliderInfo.LongPush && SkillId == 7)
        {
            GameDataManager.GameData.SliderInfo.OutLength = VB.Init.SilderPushDistance;
        }
        RefreshStar();
        if (VB.Init.SkillList[SkillId] == 0)
        {
            // At level 0 the description is filled with "0", because no LevelList entry applies
            // yet.
            SkillDesc.text = LanguageService.Instance.GetFromFile("Favo", "SkillDetail_" + xmlData.Id + "_D", string.Empty, "0");
        }
        else
        {
            // Level n shows the ShowValue of LevelList[n-1], the level already reached; for
            // example, level 2 uses LevelList[1].
            SkillDesc.text = LanguageService.Instance.GetFromFile("Favo", "SkillDetail_" + xmlData.Id + "_D", string.Empty, xmlData.LevelList[VB.Init.SkillList[SkillId] - 1].ShowValue.ToString());
        }
        // Slots are laid out in the key order of the last level's RequireItems; the click handlers
        // and StartEffect walk the same order to map a slot back to an item.
        Dictionary<int, int> LastRequireItems = xmlData.LevelList[xmlData.LevelList.Count - 1].RequireItems;
        // The skill stays locked until the player reaches the first level's LimitLevel; until then
        // slots show icons only and the method returns early.
        if (GameDataManager.GameData.PlayerLevel < xmlData.LevelList[0].LimitLevel)//skillgroup解锁级别
        {
            limitMask.SetActive(true);
            SkillLevel.text = xmlData.LevelList[0].LimitLevel.ToString();
            LevelDesc.text = LanguageService.Instance.GetFromFile("Favo", "LevelLimitDesc", string.Empty, xmlData.LevelList[0].LimitLevel.ToString());
            int index = 1;
            foreach (var item in LastRequireItems)
            {
                if (index > FavItemImageList.Count)
                    break;
                // Ids with no NewFavItem entry are skipped without using up a slot, so later items
                // shift left.
                NewFavItem favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.Find(c => c.Id == item.Key);
                if (favItem == null)
                    continue;
                FavItemImageList[index - 1].sprite = SkillPanel.Instance.GetSpriteByName(favItem.Name);
                FavItemCountList[index - 1].text = string.Empty;
                FavItemReadyList[index - 1].gameObject.SetActive(false);
                index++;
            }
            return;
        }
        limitMask.SetActive(false);
        SkillLevel.transform.parent.gameObject.SetActive(false);
        int level = VB.Init.SkillList[SkillId];
        // Reaching level n means the next requirements are LevelList[n]; at max level (n equals
        // the count) the last entry is reused instead. With three levels, level 2 uses
        // LevelList[2] and level 3 uses LevelList[2].
        if (level >= xmlData.LevelList.Count)
            level--;
        level = Mathf.Clamp(level, 0, xmlData.LevelList.Count - 1);
        upSkillLevel = xmlData.LevelList[level];
        int i = 1;
        foreach (var item in LastRequireItems)
        {
            if (i > FavItemImageList.Count)
                break;
            NewFavItem favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.Find(c => c.Id == item.Key);
            if (favItem == null)
                continue;
            FavItemImageList[i - 1].sprite = SkillPanel.Instance.GetSpriteByName(favItem.Name);
            if (!upSkillLevel.RequireItems.ContainsKey(item.Key))
            {
                // Items the next level does not need are tinted grey at 142/255 (about 0.56) and
                // show no count.
                FavItemImageList[i - 1].color = new Color(142, 142, 142, 255) / 255;
                FavItemCountList[i - 1].text = string.Empty;
                FavItemReadyList[i - 1].gameObject.SetActive(false);
            }
            else
            {
                FavItemImageList[i - 1].color = new Color(1, 1, 1, 1);
                // At max level only the owned count is shown, with no target and no ready mark.
                if (VB.Init.SkillList[SkillId] >= xmlData.LevelList.Count)
                {
                    FavItemCountList[i - 1].text = VB.Init.NewFavItemList[item.Key].ToString();
                    FavItemReadyList[i - 1].gameObject.SetActive(false);
                }
                else
                {
                    if (VB.Init.NewFavItemList[item.Key] < upSkillLevel.RequireItems[item.Key])
                    {
                        // A shortfall shows the owned count in red, for example 2 / 5; a slot that
                        // meets its target instead shows its ready mark.
                        FavItemCountList[i - 1].text = "<color=#ff0000ff>" + VB.Init.NewFavItemList[item.Key] + "</color>" + " / " + upSkillLevel.RequireItems[item.Key];
                    }
                    else
                    {
                        FavItemCountList[i - 1].text = VB.Init.NewFavItemList[item.Key] + " / " + upSkillLevel.RequireItems[item.Key];
                    }
                    if (VB.Init.NewFavItemList[item.Key] >= upSkillLevel.RequireItems[item.Key])
                        FavItemReadyList[i - 1].gameObject.SetActive(true);
                    else
                        FavItemReadyList[i - 1].gameObject.SetActive(false);
                }
            }
            i++;
        }
    }

    private void RefreshStar()
    {
        for (int i = 0; i < StarList.Count; i++)
        {
            // Only sets stars that have been reached and never resets the others.
            if (i < VB.Init.SkillList[SkillId])
                StarList[i].sprite = StarSprite;
        }
    }



    #endregion



    #region Animation

    /// <summary>
    /// Does nothing at max level or while some required item is still short; delaytime is not read
    /// here.
    /// </summary>
    public void CollectEffect(float delaytime)
    {
        if (VB.Init.SkillList[SkillId] >= xmlData.LevelList.Count)
            return;
        if (!SkillManager.Instance.CheckSkillItemFinish(SkillId))
            return;
        StartCoroutine(StartEffect());
    }

    IEnumerator StartEffect()
    {
        // Waits half a second, then checks again, because another effect may have consumed the
        // items in the meantime.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.5f));
        // An effect started meanwhile (items landing together) may have used the items already.
        if (!SkillManager.Instance.CheckSkillItemFinish(SkillId))
            yield break;
        int level = VB.Init.SkillList[SkillId];
        if (level >= xmlData.LevelList.Count)
            level--;
        level = Mathf.Clamp(level, 0, xmlData.LevelList.Count - 1);
        // The requirement set is read before FinishSkillItem, so the slots that fly off are the
        // ones counted for this upgrade.
        SkillLevel upDetail = xmlData.LevelList[level];
        int index = 0;
        SkillManager.Instance.FinishSkillItem(SkillId);
        foreach (var item in xmlData.LevelList[xmlData.LevelList.Count - 1].RequireItems)
        {
            if (index > FavItemImageList.Count)
                break;
            // Delays grow with each slot (0.1, 0.2, 0.3 s and so on) and add up, so the slots
            // leave one after another; only slots this level needs fly off.
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.1f * index + 0.1f));
            if (upDetail.RequireItems.ContainsKey(item.Key)) StartItemEffect(index);
            index++;
        }
        // The icon shake starts 0.8 s later, roughly when the flying slots reach their end point.
        SkillIcon.transform.DOShakeScale(0.4f, new Vector3(0.3f, 0.3f, 0f), 10).SetDelay(0.8f).SetUpdate(true);
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.7f));
        StarEffect();
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(1.3f));
        // Redraws the card before the slots come back, so they reappear showing the new counts.
        Refresh();
        for (int i = 0; i < index; i++)
        {
            // Restores each slot in turn with growing pauses; index is the number of slots walked
            // above.
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.2f * i));
            EndItemEffect(i);
        }
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.2f * index));
        // May start the next card's effect through SkillPanel.SetIndex, which chains the upgrades.
        ReCheckSkillFinish();
    }

    private void StartItemEffect(object parm)
    {
        int index = (int)parm;
        // The start point comes from the slot image, but the object that moves is
        // FavItemObjects[index]. The middle point rises 50 units and moves further left for each
        // later slot (-50, -60, -70, and so on).
        Vector3 oldPos = FavItemImageList[index].transform.localPosition;
        Vector3 endPos = new Vector3(-119.3f, -14f, 0f);
        Vector3[] path = new Vector3[]{
            oldPos,
            oldPos + new Vector3(-50 - 10 * index, 50f, 0f),
            endPos
        };
        // The 1 s curved path and the 0.55 s shrink run together, and SetUpdate(true) makes both
        // ignore Time.timeScale.
        FavItemObjects[index].transform.DOLocalPath(path, 1f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutExpo).SetUpdate(true);
        FavItemObjects[index].transform.DOScale(new Vector3(0, 0, 0), 0.55f).SetUpdate(true);
    }

    private void StarEffect()
    {
        // Targets the star for the level count as it stands after the upgrade, for example star 2
        // at level 3.
        int index = VB.Init.SkillList[SkillId] - 1;
        if (index > StarList.Count)
            return;
        StarList[index].sprite = StarSprite;
        StarList[index].transform.localScale = Vector3.zero;
        StarList[index].transform.DOScale(2f, 0.5f).SetUpdate(true).OnComplete(delegate
        {
            // Spins 2 to 5 whole turns, since Random.Range with ints leaves out the upper bound 6;
            // the scale drops back from 2 to 1 after 0.6 s.
            StarList[index].transform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(2, 6) * 360), 0.5f, RotateMode.FastBeyond360).SetUpdate(true);
            StarList[index].transform.DOScale(1f, 0.15f).SetUpdate(true).SetDelay(0.6f);
        });
    }

    private void EndItemEffect(int index)
    {
        FavItemObjects[index].transform.localPosition = FavItemPosList[index];
        FavItemObjects[index].transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
    }

    private void OnDestroy()
    {
        // Finishes the tweens targeting the slot images before the card goes away.
        for (int i = 0; i < FavItemImageList.Count; i++)
        {
            FavItemImageList[i].DOComplete();
        }
    }
    #endregion

    #region Input

    public void FavItemClick(int index)
    {
        if (GameDataManager.GameData.PlayerLevel < xmlData.LevelList[0].LimitLevel)
            return;
        // index selects the n-th slot, laid out in the last level's RequireItems order. upSkillLevel
        // is set only by the unlocked branch of Refresh, which the level check above requires.
        if (index >= xmlData.LevelList[xmlData.LevelList.Count - 1].RequireItems.Count)
            return;
        // Maps the clicked slot to an item id by counting keys in the last level's RequireItems
        // order.
        int idx = 0;
        favId = -1;
        foreach (var item in xmlData.LevelList[xmlData.LevelList.Count - 1].RequireItems)
        {
            if (idx == index)
            {
                favId = item.Key;
                break;
            }
            idx++;
        }
        if (favId == -1 || !upSkillLevel.RequireItems.ContainsKey(favId))//没升级条件
            return;
        if (VB.Init.NewFavItemList[favId] < 0)
            return;
        if (SkillPanel.Instance == null)
            return;
        NewFavItem favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.FirstOrDefault(c => c.Id == favId);
        if (favItem == null)
            return;
        if (FavSourcePanel.Instance == null)
        {
            // Builds the source panel on demand and stretches it over the whole SkillPanel by
            // zeroing both offsets.
            GameObject favSourceObject = Instantiate(SkillPanel.Instance.favSourcePanel);
            favSourceObject.transform.SetParent(SkillPanel.Instance.transform);
            favSourceObject.transform.localPosition = Vector3.zero;
            favSourceObject.transform.localScale = Vector3.one;
            RectTransform rectTransform = favSourceObject.GetComponent<RectTransform>();
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
        }
        string name = LanguageService.Instance.GetFromFile("Favo", favItem.Name + "_T", string.Empty);
        string count = string.Empty;
        if (VB.Init.NewFavItemList[favId] >= upSkillLevel.RequireItems[favId])
            count = VB.Init.NewFavItemList[favId] + "/" + upSkillLevel.RequireItems[favId];
        else
            count = "<color=#ff0000ff>" + VB.Init.NewFavItemList[favId] + "</color>/" + upSkillLevel.RequireItems[favId];
        // Cost to fill the gap; for example, needing 5 and owning 2 at 10 diamonds each gives 30.
        // The value is negative when more is owned than needed.
        int diamondValue = (upSkillLevel.RequireItems[favId] - VB.Init.NewFavItemList[favId]) * favItem.BuyDiamond;
        if (VB.Init.SkillList[SkillId] >= xmlData.LevelList.Count)
        {
            diamondValue = 0;
            count = VB.Init.NewFavItemList[favId].ToString();
        }
        // The fourth-from-last argument says whether any of the item is owned;
        // FavSourcePanelCallBack gets the choice back as its index.
        FavSourcePanel.Instance.Init(name, FavItemImageList[index].sprite, count, favItem.Source, VB.Init.NewFavItemList[favId] > 0, diamondValue, FavSourcePanelCallBack);
    }

    public void FavSourcePanelCallBack(int index)
    {
        int idx = 0;
        if (favId == -1)
            return;
        // idx becomes the position of favId in the slot order, which selects the sprite for the
        // sell panel.
        foreach (var item in xmlData.LevelList[xmlData.LevelList.Count - 1].RequireItems)
        {
            if (favId == item.Key)
                break;
            idx++;
        }
        string message = string.Empty;
        string name = string.Empty;
        string btn = string.Empty;
        int value = 0;
        int total = 0;
        NewFavItem favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.FirstOrDefault(c => c.Id == favId);
        name = LanguageService.Instance.GetFromFile("Favo", favItem.Name + "_T", string.Empty);
        if (index == 1)//BUY
        {
            // The cost is recomputed from current counts, not taken from the value shown in the
            // panel; owning more than the level needs leaves nothing to buy.
            int diamond = (upSkillLevel.RequireItems[favId] - VB.Init.NewFavItemList[favId]) * favItem.BuyDiamond;
            if (diamond < 0)
                return;
            System.Action cb = null;
            // Diamonds are taken at once, but the items are granted only when the message's
            // callback runs.
            if (GameDataManager.GameData.PlayerDiamond >= diamond)
            {
                GameDataManager.Init.DiamondChange(-diamond, "BuyFavo");
                message = LanguageService.Instance.GetFromFile("Common", "BUY_CONTENT", string.Empty, name);
                btn = LanguageService.Instance.GetFromFile("Common", "OK", string.Empty);
                cb = delegate ()
                {
                    // Grants exactly the shortfall, counts it toward the TOTALFAVO achievement,
                    // and then checks whether an upgrade can now run.
                    VB.Init.AchieveAddFactor((int)AchievementEnum.TOTALFAVO, upSkillLevel.RequireItems[favId] - VB.Init.NewFavItemList[favId]);
                    VB.Init.NewFavItemList[favId] = upSkillLevel.RequireItems[favId];
                    Refresh();
                    ReCheckSkillFinish();
                };
            }
            else
            {
                message = LanguageService.Instance.GetFromFile("Common", "NOGEM_CONTENT", string.Empty);
                btn = LanguageService.Instance.GetFromFile("Common", "GO", string.Empty);
                cb = delegate ()
                {
                    VB.Init.MallType = MallType.Gems;
                    if (ShopScene.Instance == null)
                    {
                        // Opens the shop as an additive scene, or switches the tab if it is
                        // already loaded.
                        UnityEngine.SceneManagement.SceneManager.LoadScene("ShopScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                    }
                    else
                    {
                        ShopScene.Instance.ChangeTab();
                    }
                };
            }
            Notify(message, btn, cb);
        }
        else//SELL
        {
            if (VB.Init.NewFavItemList[favId] <= 0)
                return;
            btn = LanguageService.Instance.GetFromFile("Common", "SELL", string.Empty);
            value = VB.Init.NewFavItemList[favId];
            total = 1;
            message = VB.Init.NewFavItemList[favId].ToString();
            if (ModifyCountPanel.Instance == null)
            {
                GameObject modifyCountObject = Instantiate(SkillPanel.Instance.modifyCountPanel);
                modifyCountObject.transform.SetParent(SkillPanel.Instance.transform);
                modifyCountObject.transform.localPosition = Vector3.zero;
                modifyCountObject.transform.localScale = Vector3.one;
                RectTransform rectTransform = modifyCountObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = new Vector2(0, 0);
                rectTransform.offsetMax = new Vector2(0, 0);
            }
            else
            {
                ModifyCountPanel.Instance.SetParent(SkillPanel.Instance.transform);
            }
            // The owned count goes in as both the message and the value argument.
            ModifyCountPanel.Instance.Init(message, btn, favItem.SellCoin, true, FavItemImageList[idx].sprite, value, total, total, CompleteProp);
        }
    }

    public void CompleteProp(int count)
    {
        // Ignores zero or negative amounts and calls made with no item picked.
        if (count <= 0)
            return;
        if (favId == -1)
            return;
        int idx = 0;
        foreach (var item in upSkillLevel.RequireItems)
        {
            if (favId == item.Key)
                break;
            idx++;
        }
        NewFavItem favItem = XmlConfigManager.Init._XmlConfig.NewFavItemList.NewFavItems.FirstOrDefault(c => c.Id == favId);
        // Refuses to sell more than is owned and logs the mismatch instead of changing counts.
        if (VB.Init.NewFavItemList[favId] < count)
        {
            Debug.LogError("#### 卖出Id为 " + favId + " 收藏品出错,卖出个数:" + count + ",拥有数量:" + VB.Init.NewFavItemList[favId]);
            return;
        }
        VB.Init.AchieveAddFactor((int)AchievementEnum.SELLFAVO, count);
        // Coins are SellCoin times count; for example, 3 items at 20 gives 60.
        GameDataManager.Init.CoinChange(favItem.SellCoin * count, "SellFavo", false);
        VB.Init.NewFavItemList[favId] -= count;
        Refresh();
        string message = LanguageService.Instance.GetFromFile("Common", "SkillPanel.Sell", string.Empty);
        string btn = LanguageService.Instance.GetFromFile("Common", "OK", string.Empty);
        Notify(message, btn, ReCheckSkillFinish);
    }

    private void Notify(string content, string btntext, Action callback)
    {
        // Each call creates a new message panel under SkillPanel, which then runs the callback.
        GameObject go = Instantiate(SkillPanel.Instance.messagePanel);
        MessagePanel mp = go.GetComponent<MessagePanel>();
        mp.transform.SetParent(SkillPanel.Instance.transform);
        mp.Init(content, btntext, callback);
    }

    private void ReCheckSkillFinish()
    {
        // -1 means no skill is ready to upgrade; any other value is treated as a skill id and
        // passed to SetIndex.
        int skillIndex = SkillManager.Instance.CheckSkillFinish();
        if (skillIndex != -1)
            SkillPanel.Instance.SetIndex(skillIndex, true);
    }

    #endregion
}
