/*
 * Hosts the skill screen. Init builds one SkillCard per configured SkillDetail, registers the back
 * key and refreshes every card. SkillCard reaches it through the static Instance to load sprites,
 * to parent its popups and, via SetIndex, to scroll to another card and start that card's collect
 * effect. Closing goes through OnBackClick, which may show a rating prompt, restores the main UI
 * and destroys the panel.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static VB;
public class SkillPanel : MonoBehaviour
{
    #region Variable declaration
    /// <summary>
    /// Set in Awake and never cleared here; SkillCard reads it for sprites, popup prefabs and
    /// SetIndex.
    /// </summary>
    public static SkillPanel Instance = null;
    public ScrollRect ScrollView;
    public GridLayoutGroup Grid;
    public Text Title;
    public GameObject ImageListPrefab;
    public GameObject SkillItemPrefab;
    private List<SkillCard> SkillItemList = null;

    public GameObject messagePanel;
    public GameObject modifyCountPanel;
    public GameObject favSourcePanel;

    public Text lb_totalcoin;
    public Text lb_totalgem;
    #endregion

    #region Initialization and Release
    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        GameObject MainCamera = GameObject.Find("Main Camera");
        // Hides the main scene UI while the panel is open; OnBackClick sends ShowUI to undo this.
        MainCamera.SendMessage("HideUI");
        SkillItemList = new List<SkillCard>();
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails.Count; i++)
        {
            GameObject go = Instantiate(SkillItemPrefab);
            go.transform.SetParent(Grid.transform);
            go.transform.localScale = Vector3.one;
            SkillCard sc = go.GetComponent<SkillCard>();
            sc.Init(XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[i]);
            SkillItemList.Add(sc);
        }
        Show();
        ADController.Init.LoadLevelCheck(false);
    }

    public void Show()
    {
        if (GameDataManager.GameData.NewSkillShow)
        {
            GameDataManager.GameData.NewSkillShow = false;
        }
        // Routes the back key to BackKeyPressed under the "SkillPanel" key, which OnDestroy
        // removes.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("SkillPanel", BackKeyPressed);
        ADController.Init.RefreshFullAd(1);
        Refresh();
    }

    public void Hide()
    {
        OnBackClick();
    }

    #endregion

    #region Refresh

    public void Refresh()
    {
        if (SkillItemList == null || SkillItemList.Count <= 0)
            return;
        for (int i = 0; i < SkillItemList.Count; i++)
        {
            SkillItemList[i].Refresh();
        }
    }

    #endregion

    #region Input

    bool BackKeyPressed(string key)
    {
        OnBackClick();
        // Returns false after closing.
        return false;
    }
    void OnDestroy()
    {
        // Reverses the LoadLevelCheck(false) call made in Init.
        ADController.Init.LoadLevelCheck(true);
        BackKeyManager.Init.RescindDelegate("SkillPanel");
        ImageListPrefab = null;
    }

    public void SetIndex(int index, bool refresh = false, bool immediately = true)
    {
        if (SkillItemList == null || SkillItemList.Count <= 0)
            return;
        int newindex = index;
        // Clamps the scroll row to the range from 4 up to Count-3; the lower bound wins when the
        // list is short. With 12 cards, index 10 becomes 9 and gives an offset of -10 + 5*148 =
        // 730.
        if (newindex >= SkillItemList.Count - 3)
            newindex = SkillItemList.Count - 3;
        if (newindex < 4)
            newindex = 4;
        int offset = -10 + (newindex - 4) * 148;
        float delay = immediately ? 0.1f : 0.5f;
        Grid.transform.localPosition = new Vector3(Grid.transform.localPosition.x, offset, Grid.transform.localPosition.z);
        if (refresh == true)
        {
            for (int i = 1; i <= SkillItemList.Count; i++)
            {
                // Cards are matched by SkillId, not by list position, even though the same index
                // drives the scroll.
                if (index == SkillItemList[i - 1].SkillId)
                {
                    SkillItemList[i - 1].CollectEffect(delay);
                    break;
                }
            }
        }
    }

    public void OnBackClick()
    {
        GameObject MainCamera = GameObject.Find("Main Camera");
        if (GameDataManager.GameData.ReviewType == ReviewType.No || GameDataManager.GameData.ReviewType == 0)
        {
            if (VB.Init.SkillList != null)
            {
                int total = VB.Init.SkillList.Sum(c => c.Value);
                // The rating prompt shows only when the sum of all skill levels is exactly 1, at
                // most once, and only if no review type has been recorded.
                if (total == 1)
                {
                    if (GameDataManager.GameData.RateUsFirstShow == false)
                    {
                        GameDataManager.GameData.RateUsFirstShow = true;
                        GameDataManager.GameData.RateUsTodayShow = true;
                        //rate
                        PlayScene ps = MainCamera.GetComponent<PlayScene>();
                        if (ps != null)
                            ps.ShowReview(ReviewType.Achieve);
                    }
                }
            }
        }
        MainCamera.SendMessage("ShowUI");
        // Destroying the panel runs OnDestroy, which clears the back-key and ad hooks.
        GameObject.Destroy(this.gameObject);
    }

    public Sprite GetSpriteByName(string spriteName)
    {
        try
        {
            // Looks up a child of ImageListPrefab by name; any failure, such as a missing child,
            // is logged and returns null.
            return this.ImageListPrefab.transform.Find(spriteName).gameObject.GetComponent<Image>().sprite;
        }
        catch
        {
            Debug.LogError("##### 图片缺失:" + spriteName);
            return null;
        }
    }

    private void Update()
    {
        // Copies the coin and gem totals every frame, so purchases and sales on the cards show at
        // once.
        lb_totalcoin.text = GameDataManager.GameData.PlayerCoins.ToString();
        lb_totalgem.text = GameDataManager.GameData.PlayerDiamond.ToString();
    }

    #endregion
}
