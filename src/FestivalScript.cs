/*
 * Drives a festival puzzle panel: a board of Count puzzle tiles that each hide a reward, a strip
 * of up to topCount headline rewards, and a report page. Start builds every view reference once
 * from the child hierarchy and the FestivalConfigManager config, and Init may call it early so the
 * references exist before the panel is shown. Init then either opens the report alone or animates
 * the board in and lets DelayInit restore or first-time reveal the tiles. OnClick handles all
 * buttons: unlocking a tile spends ItemCount, grants the tile's reward and can start DelayRdm.
 * While DelayRdm runs, Festival.IsRdmItems blocks further tile clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static VB;

public class FestivalScript : MonoBehaviour {

    /// <summary>
    /// Number of puzzle tiles on the board; the item, puzzle and image arrays are all sized by it,
    /// and children are looked up as item0..item5 and puzzle0..puzzle5.
    /// </summary>
    public const int Count = 6;
    /// <summary>
    /// Maximum number of headline rewards shown, matching the reward0..reward2 children.
    /// </summary>
    public const int topCount = 3;
    /// <summary>
    /// Title sprites per language, indexed by VB.Init.LanIndex.
    /// </summary>
    public Sprite[] sp_title;
    public Sprite[] sp_reporttitle;
    public Sprite sp_Unknown;


    private Text lb_count;
    private Text lb_content;
    private Text lb_rdmcontent;
    private Text lb_timeleft;
    private Text rp_content;

    private Transform bg;
    private Transform border;
    private Transform report;
    private Transform[] puzzles;
    private Transform[] trans_items;


    private Text[] lb_items;

    private Image im_title;
    private Image im_count;
    private Image im_scount;

    private Image rp_title;
    private Image rp_logo;
    private Image[] im_tops;
    private Image[] im_items;
    private Text[] lb_tops;
    /// <summary>
    /// Maps each reward type to its icon; both the headline rewards and the revealed tiles take
    /// their sprite from here.
    /// </summary>
    private Dictionary<TaskRewardType, Sprite> res_sprite;


    /// <summary>
    /// Guards Start so it runs once, because Init calls Start directly when the references are
    /// still null, and Unity calls it too.
    /// </summary>
    private bool isinit;
    private void Start()
    {
        if (isinit)
            return;
        isinit = true;
        res_sprite = new Dictionary<TaskRewardType, Sprite>
        {
            {TaskRewardType.Wall,Resources.Load<Sprite>("Textures/PlayScene/Coin_Wall")},
            {TaskRewardType.Plate,Resources.Load<Sprite>("Textures/PlayScene/Coin_Push")},
            {TaskRewardType.Spider,Resources.Load<Sprite>("Textures/PlayScene/Coin_Spider")},
            {TaskRewardType.Coin,Resources.Load<Sprite>("Textures/PlayScene/im_coin")},
            {TaskRewardType.Diamond,Resources.Load<Sprite>("Textures/PlayScene/im_jew")}
        };

        bg = transform.Find("bg");
        report = transform.Find("report");
        border = bg.transform.Find("border");
        im_title = bg.Find("title").GetComponent<Image>();
        im_title.sprite = sp_title[VB.Init.LanIndex];
        im_title.SetNativeSize();

        im_count = bg.Find("im_count/im").GetComponent<Image>();
        im_count.sprite = GameHelper.Init.CreateSprite(FestivalConfigManager.Init.Assets["sp_count"]);
        im_count.SetNativeSize();
        lb_count = bg.Find("im_count/count").GetComponent<Text>();
        lb_count.text = GameDataManager.GameData.Festival.ItemCount.ToString();

        lb_content = bg.Find("content").GetComponent<Text>();
        lb_content.text = string.Format(VB.Init.GetLocalString(FestivalConfigManager.Init.Festival.Content), FestivalConfigManager.Init.Festival.UnlockPuzzleCount);
        lb_rdmcontent = bg.Find("rdmcontent").GetComponent<Text>();
        lb_rdmcontent.text = string.Format(VB.Init.GetLocalString(FestivalConfigManager.Init.Festival.RdmContent), FestivalConfigManager.Init.Festival.RdmPuzzleCount);
        lb_timeleft = bg.Find("info/timeleft").GetComponent<Text>();
        im_scount = lb_content.transform.Find("item").GetComponent<Image>();
        im_scount.sprite = GameHelper.Init.CreateSprite(FestivalConfigManager.Init.Assets["sp_count"]);
        im_scount.SetNativeSize();
        // The icon's x offset inside the content text is read from a localized string, so each
        // language can place it after its own wording.
        im_scount.transform.localPosition = new Vector3(float.Parse(VB.Init.GetLocalString(FestivalConfigManager.Init.Festival.ContentItemPos)), 0, 0);
        trans_items = new Transform[Count];
        puzzles = new Transform[Count];
        im_items = new Image[Count];
        lb_items = new Text[Count];
        for (int i = 0; i < Count; i++)
        {
            trans_items[i] = border.Find(string.Format("item{0}", i));
            trans_items[i].gameObject.SetActive(true);
            // Tiles 0 to 2 form the upper row; they sit at y = 50 while hidden and are raised to y
            // = 70 once a reward with its count label is shown.
            if(0 <= i && i <= 2)
            {
                trans_items[i].localPosition = new Vector3(trans_items[i].localPosition.x, 50, 0);
            }
            im_items[i] = trans_items[i].Find("img").GetComponent<Image>();
            im_items[i].gameObject.SetActive(true);
            lb_items[i] = trans_items[i].transform.Find("count").GetComponent<Text>();
            // Count labels stay hidden until a tile is unlocked, and puzzle covers stay hidden
            // until DelayInit shows them.
            lb_items[i].gameObject.SetActive(false);
            puzzles[i] = border.Find(string.Format("puzzle{0}", i));
            puzzles[i].gameObject.SetActive(false);
            var im_puzzle = puzzles[i].GetComponent<Image>();
            im_puzzle.sprite =
                GameHelper.Init.CreateSprite(FestivalConfigManager.Init.Assets[string.Format("puzzle_{0}", i)]);
            im_puzzle.SetNativeSize();
        }

        // Takes the first topCount gift box items flagged Top in config order and stops there,
        // then sorts only those by Order. For example, with Top items at positions 1, 4, 6 and 9,
        // only 1, 4 and 6 are kept and then reordered.
        var tops =new List<GbItem>();
        var itemsCount = FestivalConfigManager.Init.Festival.GiftBox.GbItem.Count;
        for (int i = 0; i < itemsCount; i++)
        {
            if (FestivalConfigManager.Init.Festival.GiftBox.GbItem[i].Top)
            {
                if (tops.Count < topCount)
                {
                    tops.Add(FestivalConfigManager.Init.Festival.GiftBox.GbItem[i]);
                }
                else
                    break;
            }
        }
        tops = tops.OrderBy(item => item.Order).ToList();
        im_tops = new Image[topCount];
        lb_tops = new Text[topCount];
        for (int i = 0; i < topCount; i++)
        {
            im_tops[i] = bg.Find(string.Format("reward{0}/item",i)).GetComponent<Image>();
            lb_tops[i] = bg.Find(string.Format("reward{0}/count", i)).GetComponent<Text>();
            // Slots beyond the number of Top items found are hidden, so fewer than three flagged
            // items leave empty slots invisible.
            if (tops.Count > i)
            {
                im_tops[i].sprite = res_sprite[tops[i].Type];
                // Wall, Spider and Plate icons are drawn at 0.7 scale and all other types at 1.
                // The same rule is repeated wherever a reward icon is set.
                if (tops[i].Type == TaskRewardType.Wall || tops[i].Type == TaskRewardType.Spider ||
                    tops[i].Type == TaskRewardType.Plate)
                {
                    im_tops[i].transform.localScale = Vector3.one*0.7f;
                }
                else
                {
                    im_tops[i].transform.localScale = Vector3.one;
                }
                im_tops[i].SetNativeSize();
                lb_tops[i].text = string.Format("X{0}", tops[i].Value);
            }
            else
            {
                im_tops[i].gameObject.SetActive(false);
                lb_tops[i].gameObject.SetActive(false);
            }
        }

        rp_title = report.Find("title").GetComponent<Image>();
        rp_title.sprite = sp_reporttitle[VB.Init.LanIndex];
        rp_title.SetNativeSize();
        rp_logo = report.Find("logo").GetComponent<Image>();
        rp_logo.sprite = GameHelper.Init.CreateSprite(FestivalConfigManager.Init.Assets["logo"]);
        rp_content = report.Find("content").GetComponent<Text>();
        // The localized description stores line breaks as a literal backslash-n, turned into real
        // newlines here.
        rp_content.text =
            VB.Init.GetLocalString(FestivalConfigManager.Init.Festival.Report.Desc)
                .Replace("\\n", "\n");
    }

    /// <summary>
    /// Shows the panel in one of two modes. With isShowReport, only the report page is opened
    /// through OnClick(2). Otherwise the board pops in from zero scale over 0.4 s, and DelayInit
    /// runs after 0.2 s to lay out the tiles. Either way, the back key is bound to BackKeyPressed
    /// once.
    /// </summary>
    public void Init(bool isShowReport)
    {
        // Without festival data nothing is shown and no back key handler is registered.
        if (GameDataManager.GameData.Festival == null)
            return;
        if (isShowReport)
        {
            if(report==null)
                Start();
            report.gameObject.SetActive(true);
            bg.gameObject.SetActive(false);
            OnClick(2);
        }
        else
        {
            if(bg==null)
                Start();
            report.gameObject.SetActive(false);
            bg.gameObject.SetActive(true);
            bg.localScale = Vector3.zero;
            // SetUpdate(true) makes DOTween run on unscaled time, so the animation plays even when
            // Time.timeScale is zero; every tween here uses it.
            bg.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
            StartCoroutine(DelayInit(0.2f));
        }
        if (BackKeyManager.Init.GetDelegateFromKey("FestivalScript") == null)
            BackKeyManager.Init.ReceiveDelegateArgsFunc("FestivalScript", BackKeyPressed);
    }


    /// <summary>
    /// Lays out the tiles after the opening animation and clears IsRdmItems, so a shuffle
    /// interrupted by closing the panel no longer blocks clicks.
    /// </summary>
    IEnumerator DelayInit(float time)
    {
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(time));
        GameDataManager.GameData.Festival.IsRdmItems = false;
        // On the first opening, all tiles start covered. Each cover drops in from scale 5 while
        // fading in, 0.4 s apart, and each landing shakes the border and then pins it at (0, -50,
        // 0). Only after this does InitReward run and IsOld get set, so the sequence is not
        // replayed.
        if (GameDataManager.GameData.Festival.IsOld==false)
        {
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.4f));
            for (int i = 0; i < Count; i++)
            {
                yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.4f));
                puzzles[i].gameObject.SetActive(true);
                puzzles[i].localScale=new Vector3(5,5,5);
                var im_puzzle = puzzles[i].GetComponent<Image>();
                im_puzzle.color = new Color(1,1,1,0);
                im_puzzle.DOFade(1, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
                puzzles[i].DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(()=> {
                    border.DOShakePosition(0.8f, 12, 20, 90, false).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() => {
                        border.localPosition = new Vector3(0, - 50, 0);
                    });
                });
            }
            FestivalConfigManager.Init.InitReward();
            GameDataManager.GameData.Festival.IsOld = true;
        }
        else
        {
            // On later openings, the board is restored from saved state without animation:
            // unlocked tiles show their reward and count, and locked tiles show their full-size,
            // opaque cover.
            for (int i = 0; i < Count; i++)
            {
                if (GameDataManager.GameData.Festival.Items[i].IsGet)
                {
                    puzzles[i].gameObject.SetActive(false);
                    trans_items[i].gameObject.SetActive(true);
                    if (0 <= i && i <= 2)
                    {
                        trans_items[i].localPosition = new Vector3(trans_items[i].localPosition.x, 70, 0);
                    }
                    im_items[i].gameObject.SetActive(true);
                    lb_items[i].gameObject.SetActive(true);
                    im_items[i].sprite = res_sprite[GameDataManager.GameData.Festival.Items[i].Type];
                    lb_items[i].text = string.Format("X{0}", GameDataManager.GameData.Festival.Items[i].Count);
                    if (GameDataManager.GameData.Festival.Items[i].Type == TaskRewardType.Wall || GameDataManager.GameData.Festival.Items[i].Type == TaskRewardType.Spider ||
                        GameDataManager.GameData.Festival.Items[i].Type == TaskRewardType.Plate)
                    {
                        im_items[i].transform.localScale = Vector3.one * 0.7f;
                    }
                    else
                    {
                        im_items[i].transform.localScale = Vector3.one;
                    }
                    im_items[i].SetNativeSize();
                    // Moving the revealed item to the last sibling draws it above the cover
                    // pieces.
                    trans_items[i].transform.SetAsLastSibling();
                }
                else
                {
                    puzzles[i].gameObject.SetActive(true);
                    puzzles[i].localScale = Vector3.one;
                    puzzles[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    trans_items[i].gameObject.SetActive(false);
                    im_items[i].gameObject.SetActive(false);
                    lb_items[i].gameObject.SetActive(false);
                }
            }
        }
        
    }

    /// <summary>
    /// Reshuffle animation started after a successful InitReward in OnClick. It first brings back
    /// the covers of unlocked tiles one by one, 0.2 s apart, and resets every tile to a hidden,
    /// Unknown-icon state. It then flips all covers in a staggered wave and finally clears
    /// IsRdmItems to allow clicks again.
    /// </summary>
    IEnumerator DelayRdm(float time)
    {
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(time));
        for (int i = 0; i < Count; i++)
        {
            if (puzzles[i].gameObject.activeSelf==false)
            {
                yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.2f));
                puzzles[i].gameObject.SetActive(true);
                var img = puzzles[i].GetComponent<Image>();
                img.color = new Color(1, 1, 1, 0);
                img.DOFade(1, 0.5f).SetUpdate(true);
                puzzles[i].DOScale(1, 0.5f).SetUpdate(true);
            }
            puzzles[i].SetAsLastSibling();
            trans_items[i].gameObject.SetActive(true);
            if (0 <= i && i <= 2)
            {
                trans_items[i].localPosition = new Vector3(trans_items[i].localPosition.x, 50, 0);
            }
            lb_items[i].gameObject.SetActive(false);
            im_items[i].gameObject.SetActive(true);
            im_items[i].sprite = sp_Unknown;
            im_items[i].SetNativeSize();
        }
        // This wait scales with RdmPuzzleCount from the config, not with the number of covers
        // actually restored above.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.2f + 0.2f*FestivalConfigManager.Init.Festival.RdmPuzzleCount));
        var delay = 0f;
        for (int i = 0; i < Count; i++)
        {
            // Six yoyo loops of the x scale to -1 give three full flips, and an even loop count
            // leaves each cover back at scale 1.
            puzzles[i].DOScaleX(-1, 0.12f).SetDelay(delay).SetUpdate(true).SetLoops(6, LoopType.Yoyo).SetEase(Ease.Linear);
            delay += 0.2f;
        }
        // With 6 tiles, delay ends at 1.2 and the last flip starts at 1.0 s and lasts 6 × 0.12 =
        // 0.72 s, so waiting 1.2 + 0.72 = 1.92 s covers every flip.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(delay+0.12f*6));
        GameDataManager.GameData.Festival.IsRdmItems = false;
    }

    /// <summary>
    /// Deactivates the report after its 0.4 s fold-up tween, using a slightly longer 0.5 s wait.
    /// </summary>
    IEnumerator DelayHideReport(float time)
    {
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(time));
        report.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the item count and remaining time every frame. Once the festival has ended, it
    /// hides the report and closes the panel through OnClick(0), which also plays the click sound.
    /// </summary>
    private void Update()
    {
        lb_count.text = GameDataManager.GameData.Festival.ItemCount.ToString();
        lb_timeleft.text = FestivalConfigManager.Init.LastTime;

        if (FestivalConfigManager.Init.IsEndFest)
        {
            report.gameObject.SetActive(false);
            OnClick(0);
        }
    }

    private bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    /// <summary>
    /// Single entry point for the panel's buttons: 0 closes, 1 unlocks the clicked tile, 2 opens
    /// the report, 3 hides the report, and 4 does nothing.
    /// </summary>
    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0://close
                    // DOKill(true) completes the running shake of the count badge, so its
                    // OnComplete puts the badge back to its saved position before the panel goes
                    // away.
                    if (im_count.gameObject.activeSelf)
                    {
                        im_count.transform.parent.DOKill(true);
                    }
                    // When the board is visible and the report is open over it, closing only
                    // removes the report. In every other case, the back key handler is
                    // unregistered and the whole panel is deactivated.
                    if (bg.gameObject.activeSelf)
                    {
                        if (report.gameObject.activeSelf)
                        {
                            report.gameObject.SetActive(false);
                        }
                        else {
                            BackKeyManager.Init.RescindDelegate("FestivalScript");
                            gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        BackKeyManager.Init.RescindDelegate("FestivalScript");
                        gameObject.SetActive(false);
                    }
                break;
            case 1://puzzle
                // Clicks are ignored while the reshuffle animation runs.
                if (GameDataManager.GameData.Festival.IsRdmItems)
                    return;
                if (UnityEngine.EventSystems.EventSystem.current == null || UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
                    return;
                if (GameDataManager.GameData.Festival == null || GameDataManager.GameData.Festival.Items == null)
                    return;
                // The clicked tile is identified by the number in the selected object's name,
                // obtained through GetNumeric. If that text does not parse as an int, the click is
                // dropped.
                var objName = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
                int tileIndex = 0;
                try
                {
                    tileIndex = int.Parse(objName.GetNumeric());
                }
                catch
                {
                    break;
                }

                // Already unlocked tiles ignore clicks.
                if (GameDataManager.GameData.Festival.Items[tileIndex].IsGet == false)
                {
                    // Without enough items to pay the unlock cost, the count badge shakes instead.
                    // DOComplete returns 0 only when no tween was running on it, so repeated
                    // clicks do not stack shakes.
                    if (GameDataManager.GameData.Festival.ItemCount < FestivalConfigManager.Init.Festival.UnlockPuzzleCount)
                    {
                        if (im_count == null || im_count.transform.parent == null)
                            return;
                        if (im_count.transform.parent.DOComplete() == 0)
                        {
                            var position = im_count.transform.parent.position;
                            im_count.transform.parent.DOShakePosition(0.8f, 12, 20, 90, false).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() => {
                                im_count.transform.parent.position = position;
                            });
                        }
                        break;
                    }
                    // Pays the unlock cost before granting. For example, ItemCount 7 with
                    // UnlockPuzzleCount 3 leaves 4, and the tile is marked as taken in saved data.
                    GameDataManager.GameData.Festival.ItemCount -= FestivalConfigManager.Init.Festival.UnlockPuzzleCount;
                    GameDataManager.GameData.Festival.Items[tileIndex].IsGet = true;

                    puzzles[tileIndex].DOScale(1.5f, 0.4f).SetUpdate(true);
                    // The cover grows to 1.5 over 0.4 s and fades out over 0.8 s, and it is
                    // deactivated only when the fade finishes.
                    puzzles[tileIndex].GetComponent<Image>().DOFade(0, 0.8f).SetUpdate(true).OnComplete(() => {
                        puzzles[tileIndex].gameObject.SetActive(false);
                    });
                    trans_items[tileIndex].gameObject.SetActive(true);
                    if (0 <= tileIndex && tileIndex <= 2)
                    {
                        trans_items[tileIndex].localPosition = new Vector3(trans_items[tileIndex].localPosition.x, 70, 0);
                    }
                    im_items[tileIndex].gameObject.SetActive(true);
                    lb_items[tileIndex].gameObject.SetActive(true);
                    im_items[tileIndex].sprite = res_sprite[GameDataManager.GameData.Festival.Items[tileIndex].Type];
                    lb_items[tileIndex].text = string.Format("X{0}", GameDataManager.GameData.Festival.Items[tileIndex].Count);
                    if (GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Wall || GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Spider ||
                        GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Plate)
                    {
                        im_items[tileIndex].transform.localScale = Vector3.one*0.7f;
                    }
                    else
                    {
                        im_items[tileIndex].transform.localScale = Vector3.one;
                    }
                    im_items[tileIndex].SetNativeSize();
                    trans_items[tileIndex].transform.SetAsLastSibling();
                    // The item's slot position is captured before it flies to the board centre, so
                    // the last tween can return it there.
                    var pos = trans_items[tileIndex].localPosition;
                    trans_items[tileIndex].DOScale(1.5f, 0.5f).SetUpdate(true);
                    trans_items[tileIndex].DOLocalMove(Vector3.zero, 0.5f).SetUpdate(true).OnComplete(() => {
                        // The jump target is read when the move finishes, which is the centre, so
                        // the item bounces in place three times before shrinking back to scale 1
                        // and returning to its slot.
                        trans_items[tileIndex].DOLocalJump(trans_items[tileIndex].localPosition, 10, 3, 1, false).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() => {
                                trans_items[tileIndex].DOScale(1f, 0.5f).SetUpdate(true);
                                trans_items[tileIndex].DOLocalMove(pos, 0.5f).SetUpdate(true);
                        });
                    });
                    // Grants the reward by type. Wall, Plate and Spider counts are added directly
                    // to player data, while coins and diamonds go through CoinChange and
                    // DiamondChange with the "Event" source.
                    if (GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Wall)
                    {
                        GameDataManager.GameData.PlayerWall += GameDataManager.GameData.Festival.Items[tileIndex].Count;
                    }
                    else if (GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Plate)
                    {
                        GameDataManager.GameData.PlayerPush += GameDataManager.GameData.Festival.Items[tileIndex].Count;
                    }
                    else if (GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Spider)
                    {
                        GameDataManager.GameData.PlayerSpider += GameDataManager.GameData.Festival.Items[tileIndex].Count;
                    }
                    else if (GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Coin)
                    {
                        GameDataManager.Init.CoinChange(GameDataManager.GameData.Festival.Items[tileIndex].Count, "Event");
                    }
                    else if (GameDataManager.GameData.Festival.Items[tileIndex].Type == TaskRewardType.Diamond)
                    {
                        GameDataManager.Init.DiamondChange(GameDataManager.GameData.Festival.Items[tileIndex].Count, "Event");
                    }

                    // When InitReward returns true, the board is reshuffled. IsRdmItems is set
                    // before the 2 s delayed DelayRdm starts, so no other tile can be clicked in
                    // between.
                    if (FestivalConfigManager.Init.InitReward())
                    {
                        GameDataManager.GameData.Festival.IsRdmItems = true;
                        StartCoroutine(DelayRdm(2f));
                    }
                }
                break;
            case 2://report
                report.gameObject.SetActive(true);
                // The report unfolds vertically from zero height over 0.4 s.
                report.localScale=new Vector3(1,0,1);
                report.DOScaleY(1, 0.4f).SetEase(Ease.OutExpo).SetUpdate(true);
                break;
            case 3://hidereport
                // When the board is behind the report, only the report folds away. When the report
                // was opened on its own, hiding it closes the whole panel.
                if (bg.gameObject.activeSelf)
                {
                    report.transform.DOScaleY(0, 0.4f).SetEase(Ease.OutCirc).SetUpdate(true);
                    StartCoroutine(DelayHideReport(0.5f));
                }
                else
                {
                    OnClick(0);
                }
                break;
            case 4:
                break;
        }
    }
}
