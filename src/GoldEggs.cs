/*
 * Runs a pick-one-of-three egg reward screen. Opening it hides the main canvas and rolls three
 * rewards: a coin stack, a skill item, and a slot that is either another item or more coins. It
 * shows them as a preview, then plays a timed intro before the eggs become clickable. Update
 * drives the preview reveal and starts the second boy animation, and the Spine completion handler
 * then enables the eggs. OnClick(0) cracks an egg and ShowItem records and reveals the reward;
 * OnClick(1) can then buy up to two more picks with diamonds, and OnClick(2) closes the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Language;

public class GoldEggs : MonoBehaviour
{

    /// <summary>
    /// Number of eggs, preview slots and rewards; every per-reward array here is sized by it.
    /// </summary>
    private const int Length = 3;

    public GameObject csv_Main;
    public GameObject cvs_GoldEggs;

    public GameObject eggs0;
    public GameObject eggs1;
    public GameObject eggs2;

    public GameObject sp_Mask;
    public GameObject messagePanel;

    private SkeletonAnimation BoyShow;

    private SkeletonAnimation EggShow0;
    private SkeletonAnimation EggShow1;
    private SkeletonAnimation EggShow2;

    private Image im_item0;
    private Image im_item1;
    private Image im_item2;

    private Text lb_item0;
    private Text lb_item1;
    private Text lb_item2;

    private Button btn_egg0;
    private Button btn_egg1;
    private Button btn_egg2;

    private float runTime;

    /// <summary>
    /// Coin amount per reward index, not per display slot; non-coin rewards hold 1.
    /// </summary>
    private int[] CoinCount = null;

    /// <summary>
    /// Extra picks bought so far: 0 on the first pick, then 1 and 2 after each purchase; it also
    /// indexes GoldEggsCost.
    /// </summary>
    private int GetCount;

    /// <summary>
    /// Reward index still to be handed out: set to the first pick's roll, then to the one reward
    /// the second pick leaves.
    /// </summary>
    private int GetIndex;

    /// <summary>
    /// True only while an egg may be cracked: set when the intro ends or a pick is bought, cleared
    /// on each crack.
    /// </summary>
    private bool IsVliad;

    private GameObject[] go_items;
    private Image[] im_items;
    private Text[] lb_items;
    private Button[] btn_eggs;
    private GameObject[] eggs;
    private Sprite[] sprites;

    private GameObject btn_again;

    private GameObject btn_stop;

    private GameObject go_msgbox;

    private Text lb_cost;

    /// <summary>
    /// Guards Update so the switch to animation_2 and its sounds happen once per opening.
    /// </summary>
    private bool IsChangeAn2;

    private bool IsFirstInit = true;

    /// <summary>
    /// False while a pick is pending, which makes the back key shake the prompt; true once a reward
    /// is shown, which makes it close the screen.
    /// </summary>
    private bool IsBack = false;

    /// <summary>
    /// 0 for a coin reward, 1 for an item reward, keyed by reward index.
    /// </summary>
    private int[] RewardType;

    private void Start()
    {
        this.Init();
    }

    public void Init()
    {
        // Already open: going on would reroll the rewards and wipe the recorded list, so nothing
        // is reset.
        if (this.cvs_GoldEggs.activeSelf)
        {
            return;
        }
        VB.Init.AchieveAddFactor(EnumAchievement.GoldEggs, 1f);
        this.csv_Main.SetActive(false);
        this.cvs_GoldEggs.SetActive(true);

        this.sp_Mask.SetActive(true);
        this.gameObject.SetActive(true);
        // Child lookups by path run only on the first opening; later openings reuse the cached
        // references.
        if (IsFirstInit)
        {
            this.im_item0 = cvs_GoldEggs.transform.Find("im_item0/item").GetComponent<Image>();
            this.im_item1 = cvs_GoldEggs.transform.Find("im_item1/item").GetComponent<Image>();
            this.im_item2 = cvs_GoldEggs.transform.Find("im_item2/item").GetComponent<Image>();
            this.im_items = new Image[] { im_item0, im_item1, im_item2 };
            this.go_items = new GameObject[]
            {
                this.im_item0.transform.parent.gameObject,
                this.im_item1.transform.parent.gameObject,
                this.im_item2.transform.parent.gameObject
            };
            this.lb_item0 = cvs_GoldEggs.transform.Find("im_item0/count").GetComponent<Text>();
            this.lb_item1 = cvs_GoldEggs.transform.Find("im_item1/count").GetComponent<Text>();
            this.lb_item2 = cvs_GoldEggs.transform.Find("im_item2/count").GetComponent<Text>();
            this.lb_items = new Text[] { lb_item0, lb_item1, lb_item2 };
            this.btn_egg0 = cvs_GoldEggs.transform.Find("btn_egg0").GetComponent<Button>();
            this.btn_egg1 = cvs_GoldEggs.transform.Find("btn_egg1").GetComponent<Button>();
            this.btn_egg2 = cvs_GoldEggs.transform.Find("btn_egg2").GetComponent<Button>();
            this.btn_eggs = new Button[] { btn_egg0, btn_egg1, btn_egg2 };
            this.eggs = new GameObject[] { eggs0, eggs1, eggs2 };
            go_msgbox = cvs_GoldEggs.transform.Find("messagebox").gameObject;
            btn_again = cvs_GoldEggs.transform.Find("btn_again").gameObject;
            btn_stop = cvs_GoldEggs.transform.Find("btn_stop").gameObject;
            lb_cost = btn_again.transform.Find("lb_cost").GetComponent<Text>();

            this.BoyShow = this.GetComponent<SkeletonAnimation>();

            this.EggShow0 = this.eggs0.GetComponent<SkeletonAnimation>();
            this.EggShow1 = this.eggs1.GetComponent<SkeletonAnimation>();
            this.EggShow2 = this.eggs2.GetComponent<SkeletonAnimation>();
        }

        // Each opening resets the spines and hides the previews, eggs, prompt and buttons, so that
        // Update and the completion handler replay the intro from the start.
        this.BoyShow.Reset();
        this.BoyShow.state.Complete += new Spine.AnimationState.CompleteDelegate(this.state_Complete);

        this.EggShow0.Reset();
        EggShow1.Reset();
        EggShow2.Reset();

        im_item0.transform.parent.gameObject.SetActive(false);
        im_item1.transform.parent.gameObject.SetActive(false);
        im_item2.transform.parent.gameObject.SetActive(false);

        btn_eggs[0].gameObject.SetActive(false);
        btn_eggs[1].gameObject.SetActive(false);
        btn_eggs[2].gameObject.SetActive(false);

        eggs0.SetActive(false);
        eggs1.SetActive(false);
        eggs2.SetActive(false);

        go_msgbox.SetActive(false);

        // The again/stop buttons start off to the sides at ±350, and ShowItem slides them in to
        // ±108.
        btn_again.transform.localPosition = new Vector3(350, -270, 0);
        btn_stop.transform.localPosition = new Vector3(-350, -270, 0);
        btn_again.SetActive(false);
        btn_stop.SetActive(false);

        CoinCount = new int[Length];
        RewardType = new int[Length];

        // Reward 1 is always a random skill item and reward 2 always coins. Reward 0 is a second
        // item or, on a coin flip, coins as well, in which case two rewards share the coin sprite.
        ItemProperty item= SpecialManager.GetInstance().RandomSkillFavo();
        Sprite itemSprite;
        Sprite itemSprite2 = Resources.Load<Sprite>(string.Format("Textures/FavScene/{0}", item.Name));
        Sprite coinSprite = Resources.Load<Sprite>("Textures/PlayScene/im_coin");
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            ItemProperty item2 = SpecialManager.GetInstance().RandomSkillFavo();
            itemSprite = Resources.Load<Sprite>(string.Format("Textures/FavScene/{0}", item2.Name));
        }
        else
        {
            itemSprite = coinSprite;
        }

        sprites = new Sprite[] { itemSprite, itemSprite2, coinSprite };

        // Reward i is previewed in slot rdmSequence[i], so the preview order can differ from the
        // reward order; CoinCount and RewardType stay keyed by i.
        int[] rdmSequence = RandomHelper.Init.GetArray(Length);

        for (int i = 0; i < im_items.Length; i++)
        {
            im_items[rdmSequence[i]].sprite = sprites[i];
            im_items[rdmSequence[i]].SetNativeSize();
            // Coins are recognised by sprite name; the int overload of Random.Range excludes its
            // upper bound, so a coin stack is 10 to 29.
            if (sprites[i].name == coinSprite.name)
            {
                CoinCount[i] = UnityEngine.Random.Range(10, 30);
                lb_items[rdmSequence[i]].gameObject.SetActive(true);
                lb_items[rdmSequence[i]].text = "X" + CoinCount[i].ToString();
                im_items[rdmSequence[i]].transform.localScale = Vector3.one;
                RewardType[i] = 0;
            }
            else
            {
                lb_items[rdmSequence[i]].gameObject.SetActive(false);
                CoinCount[i] = 1;
                RewardType[i] = 1;
                im_items[rdmSequence[i]].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
        }

        runTime = 0;
        GetCount = 0;
        IsVliad = false;

        IsBack = false;

        IsFirstInit = false;
        IsChangeAn2 = false;

        // Clears the current machine's reward list so it holds only this opening's picks; ShowItem
        // appends to it.
        switch (VB.Init.CurrentMachine)
        {
            case MachineType.House:
                GameDataManager.GameData.HouseEggsReward = new List<string>();
                break;
            case MachineType.Courtyard:
                GameDataManager.GameData.CourtyardEggsReward = new List<string>();
                break;
            case MachineType.Garden:
                GameDataManager.GameData.GradenEggsReward = new List<string>();
                break;
        }

        // Registers the back key under "Egg"; the close branch of OnClick rescinds it.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("Egg", BackKeyPressed);
    }

    /// <summary>
    /// Before any reward is shown, the back key only shakes the prompt; afterwards it closes the
    /// screen like the stop button.
    /// </summary>
    private bool BackKeyPressed(string key)
    {
        if (!IsBack)
        {
            // DOComplete returns how many tweens it finished, so 0 means no shake is running and a
            // new one may start; the callback restores the scale the shake leaves off.
            if (go_msgbox.transform.DOComplete() == 0)
            {
                go_msgbox.transform.DOShakeScale(0.5f, 0.3f).SetUpdate(true).OnComplete(delegate()
                {
                    go_msgbox.transform.localScale = Vector3.one;
                });
            }

        }
        else
        {
            this.OnClick(2);
        }
        return false;
    }
    private void Update()
    {
        // Unscaled time keeps the intro running even when Time.timeScale is zero.
        runTime += Time.unscaledDeltaTime;
        // Preview slots appear one after another at 0.4, 0.8 and 1.2 seconds after opening, and at
        // 2.1 seconds the boy switches to animation_2.
        if (runTime > 0.4f && !go_items[0].activeSelf)
        {
            go_items[0].SetActive(true);
        }
        if (runTime > 0.8f && !go_items[1].activeSelf)
        {
            go_items[1].SetActive(true);
        }
        if (runTime > 1.2f && !go_items[2].activeSelf)
        {
            go_items[2].SetActive(true);
        }
        if (runTime > 2.1000001f && !IsChangeAn2)
        {
            IsChangeAn2 = true;
            BoyShow.state.SetAnimation(0, "animation_2", false);
            StartCoroutine(PlaySound());
        }
    }

    /// <summary>
    /// Three connect sounds spaced 0.4, 0.4 and 0.3 real seconds apart, then the sort sound, played
    /// alongside animation_2.
    /// </summary>
    IEnumerator PlaySound()
    {
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/egg_connect"));
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.4f));
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/egg_connect"));
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.4f));
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/egg_connect"));
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.3f));
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/egg_sort"));
    }

    /// <summary>
    /// Only the end of animation_2 acts: it shows the egg buttons and prompt, loops animation_3,
    /// unhooks this handler and allows the first pick.
    /// </summary>
    private void state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (BoyShow.AnimationName == "animation_1")
        {

        }
        else if (BoyShow.AnimationName == "animation_2")
        {
            btn_eggs[0].gameObject.SetActive(true);
            btn_eggs[1].gameObject.SetActive(true);
            btn_eggs[2].gameObject.SetActive(true);

            go_msgbox.SetActive(true);
            BoyShow.state.SetAnimation(0, "animation_3", true);
            BoyShow.state.Complete -= new Spine.AnimationState.CompleteDelegate(this.state_Complete);

            IsVliad = true;
        }
    }

    /// <summary>
    /// index is the cracked egg, whose preview slot shows the reward; rdmindex is the reward index
    /// used for CoinCount, RewardType and sprites.
    /// </summary>
    private IEnumerator ShowItem(int index, int rdmindex)
    {
        // Only the Garden list is created here if missing; the other machines' lists come from
        // Init.
        if (GameDataManager.GameData.GradenEggsReward == null)
        {
            GameDataManager.GameData.GradenEggsReward = new List<string>();
        }
        if (RewardType[rdmindex] == 0)
        {
            im_items[index].SetNativeSize();
            im_items[index].transform.localScale = Vector3.one;
            lb_items[index].gameObject.SetActive(true);
            lb_items[index].text = "X" + CoinCount[rdmindex].ToString();

         
            // Coin rewards go into the machine's list as the amount; item rewards, below, go in as
            // the sprite name.
            switch (VB.Init.CurrentMachine)
            {
                case MachineType.House:
                    GameDataManager.GameData.HouseEggsReward.Add(CoinCount[rdmindex].ToString());
                    break;
                case MachineType.Courtyard:
                    GameDataManager.GameData.CourtyardEggsReward.Add(CoinCount[rdmindex].ToString());
                    break;
                case MachineType.Garden:
                    GameDataManager.GameData.GradenEggsReward.Add(CoinCount[rdmindex].ToString());
                    break;
            }
        }
        else
        {
            im_items[index].SetNativeSize();
            im_items[index].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            lb_items[index].gameObject.SetActive(false);

            switch (VB.Init.CurrentMachine)
            {
                case MachineType.House:
                    GameDataManager.GameData.HouseEggsReward.Add(sprites[rdmindex].name);
                    break;
                case MachineType.Courtyard:
                    GameDataManager.GameData.CourtyardEggsReward.Add(sprites[rdmindex].name);
                    break;
                case MachineType.Garden:
                    GameDataManager.GameData.GradenEggsReward.Add(sprites[rdmindex].name);
                    break;
            }
        }
        // Waits 0.9 s before the hammer sound, 0.6 s before the slot's IsShow trigger and bonus
        // sound, then 1 s before offering further input.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.9f));
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/egg_hammer"));
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.6f));
        Animator animator = go_items[index].GetComponent<Animator>();
        animator.SetTrigger("IsShow");
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/create_bonus"));
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(1f));

        IsBack = true;

        // With fewer than two purchases the again/stop buttons slide in showing the next cost;
        // after the third pick the screen closes itself one second later.
        if (GetCount < 2)
        {
            btn_again.SetActive(true);
            btn_stop.SetActive(true);

            btn_again.transform.DOLocalMoveX(108, 0.5f).SetUpdate(true);
            btn_stop.transform.DOLocalMoveX(-108, 0.5f).SetUpdate(true);
            lb_cost.text = XmlConfigManager.Init._XmlConfig.Common.GoldEggsCost[GetCount].ToString();
        }
        else
        {
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(1f));
            this.OnClick(2);
        }
    }

    /// <summary>
    /// 0 cracks the selected egg, 1 buys another pick, 2 closes the screen; ShowItem and the back
    /// key call it with 2.
    /// </summary>
    public void OnClick(int i)
    {
        // The click sound plays only when the event system has a selected object, as it does after
        // a button press.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            AudioManager.Init.PlayBtnClick();
        }
        switch (i)
        {
            case 0:
                // Outside a pick window, pressing an egg shakes the again button instead.
                if (!IsVliad)
                {
                    if (btn_again.transform.DOComplete() == 0)
                        btn_again.transform.DOShakeScale(0.5f, 0.3f).SetUpdate(true).OnComplete(delegate ()
                        {
                            btn_again.transform.localScale = Vector3.one;
                        });
                    return;
                }
                IsVliad = false;

                VB.Init.AchieveAddFactor(EnumAchievement.Egg, 1f);
                VB.Init.IsQuestCompleted(TaskType.Egg, 1);

                // The egg number comes from the pressed button's name, e.g. btn_egg2 gives 2, so
                // the buttons must keep that naming.
                string name = EventSystem.current.currentSelectedGameObject.name;
                int index = int.Parse(name.Replace("btn_egg", string.Empty));
                eggs[index].SetActive(true);
                btn_eggs[index].gameObject.SetActive(false);

                go_msgbox.SetActive(false);

                if (GetCount == 0)
                {
                    // First pick: roll 0 to 99 and take the first k whose GoldEggsPby value
                    // exceeds the roll; if none does, reward 0 is given.
                    int rdm = UnityEngine.Random.Range(0, 100);
                    int j = 0;
                    for (int k = 0; k < Length; k++)
                    {
                        int sum = ExtensionHelper.Init.Sum(XmlConfigManager.Init._XmlConfig.Common.GoldEggsPby, k);
                        if (rdm < sum)
                        {
                            j = k;
                            break;
                        }
                    }
                    im_items[index].sprite = sprites[j];
                    GetIndex = j;
                    StartCoroutine(ShowItem(index, j));
                }
                else if (GetCount == 1)
                {
                    // Second pick: one of the two rewards not yet given, chosen at random, with
                    // GetIndex left on the last one. For example, after reward 0, m is 1 or 2 and
                    // GetIndex becomes the other.
                    int m = 0;
                    switch (GetIndex)
                    {
                        case 0:
                            m = RandomHelper.Init.GetBool() ? 1 : 2;
                            GetIndex = m == 1 ? 2 : 1;
                            break;
                        case 1:
                            m = RandomHelper.Init.GetBool() ? 0 : 2;
                            GetIndex = m == 0 ? 2 : 0;
                            break;
                        case 2:
                            m = RandomHelper.Init.GetBool() ? 1 : 0;
                            GetIndex = m == 0 ? 1 : 0;
                            break;
                    }
                    im_items[index].sprite = sprites[m];
                    StartCoroutine(ShowItem(index, m));
                }
                else if (GetCount == 2)
                {
                    // The third pick hands out the one remaining reward, so three picks give every
                    // reward exactly once.
                    im_items[index].sprite = sprites[GetIndex];
                    StartCoroutine(ShowItem(index, GetIndex));
                }
                break;
            case 1:
                // Buying works only between picks; the price is GoldEggsCost[GetCount] diamonds,
                // so the first purchase costs entry 0.
                if (!IsVliad)
                {
                    if (GameDataManager.GameData.PlayerDiamond >= XmlConfigManager.Init._XmlConfig.Common.GoldEggsCost[GetCount])
                    {
                        GameDataManager.Init.DiamondChange(-XmlConfigManager.Init._XmlConfig.Common.GoldEggsCost[GetCount], "Again,Egg");
                        btn_again.transform.DOLocalMoveX(350, 0.5f).SetUpdate(true);
                        btn_stop.transform.DOLocalMoveX(-350, 0.5f).SetUpdate(true);
                        // GetCount rises after the cost lookup, so the next ShowItem shows the
                        // following entry as the price.
                        GetCount++;
                        go_msgbox.SetActive(true);
                        IsVliad = true;
                        IsBack = false;
                    }
                    else
                    {
                        // With too few diamonds, a message panel offers to open the gem shop scene
                        // additively.
                        GameObject panel = Instantiate(messagePanel);
                        MessagePanel mp = panel.GetComponent<MessagePanel>();
                        mp.transform.SetParent(cvs_GoldEggs.transform);
                        string content = LanguageService.Instance.GetFromFile("Common", "NOGEM_CONTENT");
                        string buttonText = LanguageService.Instance.GetFromFile("Common", "GO");
                        Action openShop = () =>
                        {
                            VB.Init.MallType = MallType.Gems;
                            SceneManager.LoadScene("ShopScene", LoadSceneMode.Additive);
                        };
                        mp.Init(content, buttonText, openShop);
                    }
                }
                break;
            case 2:
                // Restores the main canvas, hides this screen and its eggs, and unregisters the
                // back key.
                csv_Main.SetActive(true);
                cvs_GoldEggs.SetActive(false);

                sp_Mask.SetActive(false);
                this.gameObject.SetActive(false);


                for (int i2 = 0; i2 < Length; i2++)
                {
                    this.eggs[i2].SetActive(false);
                }
                VB.Init.IsShowGoalEffect = true;

                BackKeyManager.Init.RescindDelegate("Egg");  
                break;
        }
    }
}
