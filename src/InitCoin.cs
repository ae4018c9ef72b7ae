/*
 * Fills a coin-pusher machine scene with physical coins and special "Favo" items, and drives the
 * guide arrows and the reward payouts. The first time a machine is entered, Start lays out a fixed
 * grid of default coins; on later visits it rebuilds the saved objects from GameData. Start then
 * settles the guide step and the daily and level rewards, and clears that machine's first-time
 * flag. Every spawn ends in AddList, which appends the object to the list for the current machine
 * that FindFirstFavo searches. Favo drops are serialized through lockFavo: while it is set,
 * AddFavo refuses and can queue the item name instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QH_Platfrom_SDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random=UnityEngine.Random;

public class InitCoin : MonoBehaviour
{
    /// <summary>
    /// Default coin prefab name: it is used by the initial layout and by the coin rain, and
    /// CreatCoin counts every prefab whose name contains it into VB.Init.PutInCoins.
    /// </summary>
    const string coin_def_name = "Coin_Def";
    /// <summary>
    /// Resources folder prefix for CreatCoin's name lookups; Favo prefabs load from Prefabs/Favo
    /// instead.
    /// </summary>
    const string modelPath = "Prefabs/Models/";
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one exposed.
    /// </summary>
    public static InitCoin Instance;
    public GameObject BoySpine;
    public GameObject Arrows;

    /// <summary>
    /// While true, AddFavo drops nothing. AddFavo sets it, AddFavoDelay clears it 2 s after
    /// spawning, Update forces it true every frame while GuideIndex is below 4, and the step-4
    /// arrow clears it.
    /// </summary>
    private bool lockFavo = false;
    /// <summary>
    /// Fallback drop point for callers passing Vector3.zero; randomized drops spread from it by ±15
    /// on x, +0..10 on y and -20..0 on z.
    /// </summary>
    public Vector3 DefaultPutPos = new Vector3(0, 50, 35);
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Object the next guide arrow points at: the spider coin for step 2, a Favo for step 4.
    /// </summary>
    private GameObject go_Guide;
    /// <summary>
    /// One-shot flags that Update consumes when it spawns the step-2 and step-4 arrows; delayShow
    /// counts the seconds before the step-4 arrow appears.
    /// </summary>
    private bool checkArrow = false;
    private bool checkFavoArrow = false;
    private float delayShow = 0f;

    private GameObject cvs_Main;
    void Start ()
    {
        // Parent canvas for the arrows that Update instantiates.
        cvs_Main =GameObject.Find("cvs_Main/cvs_UI");
        bool isFirst = false;
        // Machine types not listed keep isFirst false and take the reload branch.
        switch (VB.Init.CurrentMachine)
        {
            case MachineType.House:
                isFirst = GameDataManager.GameData.FirstHouse;
                break;
            case MachineType.Courtyard:
                isFirst = GameDataManager.GameData.FirstCourtyard;
                break;
            case MachineType.Garden:
                isFirst = GameDataManager.GameData.FirstGarden;
                break;
            default:
                break;
        }
        
        if (isFirst)
        {
            for (int column = 0; column < 6; column++)
            {
                for (int row = 0; row < 5; row++)
                {
                    // A 6 by 5 grid: x from -27.5 to 27.5 and z from -5 to -49 in steps of 11.
                    // Garden's column 2, row 4 slot is (-5.5, 1.5, -49), the same spot the reload path
                    // uses for the spider.
                    Vector3 pos = new Vector3(-27.5f + column*11, 1.5f, -5 - row*11);
                    // Only Garden's first layout swaps this slot for the spider coin and arms
                    // checkArrow, so Update can point at it once GuideIndex is 2.
                    if (row == 4 && column == 2 && VB.Init.CurrentMachine ==MachineType.Garden)
                    {
                        go_Guide =CreatCoin("Coin_Spider", pos, Quaternion.Euler(0, 0, 0));
                        checkArrow = true;
                    }
                    else
                    {
                        AddInitialCoins(pos);
                    }
                }
            }

            // Two staggered rows in front of the grid: 5 coins at z 6 from x -22 to 22, then 4 at
            // z 17 from x -16.5 to 16.5, each row offset by half a step. The first layout totals
            // 39 objects.
            for (int column = 0; column < 5; column++)
            {
                Vector3 pos = new Vector3(-22 + column*11f, 1.5f, 6);
                AddInitialCoins(pos);
            }

            for (int column = 0; column < 4; column++)
            {
                Vector3 pos = new Vector3(-16.5f + column*11f, 1.5f, 17);
                AddInitialCoins(pos);
            }
        }
        else //Reload
        {
            // 【1】上一次准备的特殊道具，在宰相屋的大门边。；
            if (!string.IsNullOrEmpty(GameDataManager.GameData.PreparedFavo[(int)VB.Init.CurrentMachine]))
            {
                ItemProperty item = new ItemProperty()
                {
                    Name = GameDataManager.GameData.PreparedFavo[(int)VB.Init.CurrentMachine],
                    Effect = SpecialEffect.NULL,
                    Group = ItemGroup.Favo
                };
                // Placed at DefaultPutPos with no spread; this call takes lockFavo, so a Favo that
                // ResetCoin re-drops later in Start is queued to WaitPutInFavo instead.
                AddFavo(item, DefaultPutPos, 0, false);
            }

            // 【2】根据存档，在宰相屋的垂直下方，还原硬币或者特殊道具。
            switch (VB.Init.CurrentMachine)
            {
                case MachineType.House:
                    foreach (var coinValue in GameDataManager.GameData.HouseCoins)
                    {
                        ResetCoin(coinValue);
                    }
                    break;
                case MachineType.Courtyard:
                    foreach (var coinValue in GameDataManager.GameData.CourtyardCoins)
                    {
                        ResetCoin(coinValue);
                    }
                    break;
                case MachineType.Garden:
                    // GardenCoins can be null, and then nothing is restored for Garden.
                    if (GameDataManager.GameData.GardenCoins != null)
                    {
                        foreach (var coinValue in GameDataManager.GameData.GardenCoins)
                        {
                            ResetCoin(coinValue);
                        }
                    }
                    
                    break;
                default:
                    break;
            }

            // 【3】：种蜘蛛引导
            if (GameDataManager.GameData.GuideIndex <= 2)
            {

                // Finds a spider that ResetCoin restored just above, so the restore has to run
                // before this lookup.
                go_Guide = GameObject.Find("Coin_Spider(Clone)");
                if (go_Guide != null)
                {
                    checkArrow = true;
                }
                else if(GameDataManager.GameData.PlayerSpider > 0)
                {
                    // A player who already owns a spider skips straight to step 3.
                    GameDataManager.GameData.GuideIndex = 3;
                    CheckGuide3();
                }
                else
                {
                   
                    // Spawns the spider again at the same slot the Garden first layout uses.
                    Vector3 pos = new Vector3(-5.5f,1.5f,-49);
                    go_Guide = CreatCoin("Coin_Spider", pos);
                    checkArrow = true;
                }
            }
            else if (GameDataManager.GameData.GuideIndex <= 4)
            {
                    // Covers GuideIndex 3 and 4.
                    CheckGuide3();
            }
            else if (GameDataManager.GameData.GuideIndex >= 6 && GameDataManager.GameData.EnterSlotCount > 0)
            {
                SendMessage("GuideSlotCube");
            }
        }
        
        if (TimeManager.Init.Sync)
        {
            DailyQuest quest = GameDataManager.GameData.DailyQuestPro;
            if (quest != null)
            {
                // Scans the daily rewards. The first entry that is completed and checked but
                // unpaid sends BaseClick 2 and stops. The first entry not both completed and
                // checked sends BaseClick 3 and stops. BaseClick 4 is sent only when every entry
                // is completed, checked and given; for example, three paid entries make givenCount
                // reach 3 on the last one. An empty list sends nothing.
                int givenCount = 0;
                for (int i = 0; i < quest.DailyReward.Count; i++)
                {
                    if (quest.DailyReward[i].IsCompeted && quest.DailyReward[i].IsChecked &&
                        !quest.DailyReward[i].IsGiven)
                    {
                        SendMessage("BaseClick", 2);
                        break;
                    }
                    else if (quest.DailyReward[i].IsCompeted && quest.DailyReward[i].IsChecked &&
                             quest.DailyReward[i].IsGiven)
                    {
                        givenCount++;
                        if (givenCount == quest.DailyReward.Count)
                        {
                            SendMessage("BaseClick", 4);
                        }
                    }
                    else
                    {
                        SendMessage("BaseClick", 3);
                        break;
                    }
                }
            }


        }

        // A reward saved unpaid stays flagged in LevelReward, so Update's payout branch pays it.
        if (GameDataManager.GameData.LevelReward.IsLevelUp&&!GameDataManager.GameData.LevelReward.IsGiven)
        {//【4】：升级奖励
            // Only the effect message is sent here; the payout itself happens in Update's
            // level-reward branch on the first frame.
            VB.Init.IsLevelUp = false;
            SendMessage("ProductLevelUpEffect");
        }

        // Clears the first-time flag after the layout, so the next load of this machine takes the
        // reload branch.
        switch (VB.Init.CurrentMachine)
        {
            case MachineType.House:
                if (GameDataManager.GameData.FirstHouse)
                {
                    GameDataManager.GameData.FirstHouse = false;
                }
                break;
            case MachineType.Courtyard:
                if (GameDataManager.GameData.FirstCourtyard)
                {
                    GameDataManager.GameData.FirstCourtyard= false;
                }
                break;
            case MachineType.Garden:
                if (GameDataManager.GameData.FirstGarden)
                {
                    GameDataManager.GameData.FirstGarden= false;
                }
                break;
            default:
                break;
        }
        VB.Init.Playing = true;
    }

    /// <summary>
    /// Resolves the step-3/4 guide target. It first looks up the saved ArrowFavo object by name,
    /// then the first Favo in the machine list. Failing both, it spawns a random Favo after 1 s,
    /// and AddFavoNoBoyQuik makes that Favo the target while GuideIndex is 2 to 4. The drop z is
    /// -75 when PlayerSpider is 2 and -10 otherwise. A found named target with PlayerSpider 2 is
    /// moved to (0, 20, -75) and GuideIndex is advanced by one.
    /// </summary>
    private void CheckGuide3()
    {
        go_Guide = GameObject.Find(GameDataManager.GameData.ArrowFavo);
        if (go_Guide == null)
        {
            GameObject go = FindFirstFavo();
            if (go == null)
            {
                ItemProperty prop = SpecialManager.GetInstance().RamdomFavo();
                StartCoroutine(AddFavoNoBoy(prop, 1f,
                    GameDataManager.GameData.PlayerSpider == 2
                        ? new Vector3(0, 20f, -75)
                        : new Vector3(0, 20f, -10)));
            }
            else
            {
                GameDataManager.GameData.ArrowFavo = go.name;
                go_Guide = go;
            }
        }
        else if (GameDataManager.GameData.PlayerSpider == 2)
        {
            go_Guide.transform.localPosition = new Vector3(0f, 20f, -75f);
            GameDataManager.GameData.GuideIndex++;
        }

        checkFavoArrow = true;
    }

    /// <summary>
    /// Coin-rain backlog and the countdown to the next drop.
    /// </summary>
    int count = 0;
    float time = 0f;
    void Update()
    {
        if (count > 0)
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                // Because time starts at 0, the first rain coin drops on the next frame; later
                // ones come at least 0.05 s apart, at most one per frame. The int Random.Range
                // gives x from -13 to 12 and z from 16 to 40, and y 70 is then scaled by the
                // prefab's y scale in CreatCoin.
                CreatCoin(coin_def_name, new Vector3(Random.Range(-13, 13), 70, 40 - Random.Range(0, 25)), Quaternion.identity);
                count--;
                time = 0.05f;
            }
        }

        if (TimeManager.Init.Sync)
        {//【5】：每日奖励，完成并且过0点领取奖励
            DailyQuest quest = GameDataManager.GameData.DailyQuestPro;
            if (quest != null)
            {
                for (int i = 0; i < quest.DailyReward.Count; i++)
                {
                    // Marks at most one newly completed entry as checked per frame and sends
                    // BaseClick 2 for it.
                    if (quest.DailyReward[i].IsCompeted && !quest.DailyReward[i].IsChecked)
                    {
                        quest.DailyReward[i].IsChecked = true;
                        SendMessage("BaseClick", 2);
                        break;
                    }
                }
            }
        }

        if (GameDataManager.GameData.LevelReward.IsLevelUp && !GameDataManager.GameData.LevelReward.IsGiven)
        {
            VB.Init.IsLevelUp = false;
            // Set before paying, so this branch pays out on one frame only.
            GameDataManager.GameData.LevelReward.IsGiven = true;
            Item coin = null;
            // Coin and Diamond look up a config item and drop Reward copies of it. Push forwards
            // Reward; Shake and Wall ignore it. If the config lookup finds nothing, coin stays
            // null and nothing drops.
            switch (GameDataManager.GameData.LevelReward.Type)
            {
                case LevelRewardType.Coin:
                    coin = XmlConfigManager.Init._XmlConfig.CoinList.Item.Find(i => i.Name == coin_def_name);
                    break;
                case LevelRewardType.Diamond:
                    coin = XmlConfigManager.Init._XmlConfig.CoinList.Item.Find(i => i.Name == "Diamond"); // 得到配置信息
                    break;
                case LevelRewardType.Push:
                    SendMessage("AddSliderPush", GameDataManager.GameData.LevelReward.Reward);
                    break;
                case LevelRewardType.Shake:
                    SendMessage("ShakePlatform");
                    break;
                case LevelRewardType.Wall:
                    SendMessage("RiseWall");
                    break;
                default:
                    break;
            }
            
            if (coin != null)
            {
                for (int i = 0; i < GameDataManager.GameData.LevelReward.Reward; i++)
                {
                    // Each copy goes in at Vector3.zero with isrdm set, so it lands at a random
                    // spot around DefaultPutPos.
                    AddCoins(new ItemProperty()
                    {
                        Name = coin.Name,
                        Effect = coin.effect,
                        exp = coin.exp,
                        Group = ItemGroup.Coin,
                        value = coin.value,
                    },Vector3.zero, true);
                }
            }

            // The diamond bonus is granted on every level-up, whatever the reward Type.
            GameDataManager.Init.DiamondChange(XmlConfigManager.Init._XmlConfig.Common.LevelUpDiamondBonus,"LevelUp");
            SendMessage("ProductLevelUp");

        }

        // 引导箭头
        if (GameDataManager.GameData.GuideIndex == 2 && checkArrow)
        {
            // Hides the "in" child and shows "get"; SetAsFirstSibling puts the arrow first among
            // cvs_Main's children, so the canvas draws it before its siblings.
            GameObject arrow = Instantiate(Arrows);
            arrow.transform.SetParent(cvs_Main.transform, false);
            arrow.GetComponent<ArrowScript>().SetTarget(go_Guide);
            arrow.transform.Find("in").gameObject.SetActive(false);
            arrow.transform.Find("get").gameObject.SetActive(true);
            arrow.transform.SetAsFirstSibling();
            checkArrow = false;
        }

        if (GameDataManager.GameData.GuideIndex == 4 && checkFavoArrow )
        {
            // If the guide Favo is gone (a destroyed Unity object compares equal to null), a new
            // one is spawned at once, and since GuideIndex is 4 it becomes the new go_Guide.
            if (go_Guide == null)
            {
                ItemProperty prop = SpecialManager.GetInstance().RamdomFavo();
                AddFavoNoBoyQuik(prop,GameDataManager.GameData.PlayerSpider==2?new Vector3(0,20f,-75):new Vector3(0,20f,-10));
            }
            
            delayShow += Time.deltaTime;
            // The arrow appears once more than 1 s has accumulated at step 4; spawning it also
            // releases lockFavo.
            if (delayShow > 1)
            {
                GameObject arrow = Instantiate(Arrows);
                arrow.transform.SetParent(cvs_Main.transform, false);
                arrow.GetComponent<ArrowScript>().SetTarget(go_Guide);
                arrow.transform.Find("in").gameObject.SetActive(false);
                arrow.transform.Find("get").gameObject.SetActive(true);
                arrow.transform.SetAsFirstSibling();
                lockFavo = false;
                checkFavoArrow = false;
            }
        }

        if (GameDataManager.GameData.GuideIndex < 4)
        {
            lockFavo = true;
        }
    }
    /// <summary>
    /// Rebuilds one saved object from its name with "(Clone)" stripped. A Favo loads from
    /// Prefabs/Favo. A festival item needs its assets already loaded, otherwise it is skipped.
    /// Anything else goes through CreatCoin and is skipped when its prefab is missing.
    /// </summary>
    public void ResetCoin(Stuff value)
    {
        if (value == null)
        {
            return;
        }
        string coinName = value.name.Replace("(Clone)", string.Empty);
        
        // 添加特殊道具
        if (coinName.Contains("Favo"))
        {
            // A Favo saved at z beyond 35, the DefaultPutPos depth, goes back through AddFavo at
            // DefaultPutPos instead of its saved pose, so it is subject to lockFavo.
            if (value.position.z > 35f)
            {
                ItemProperty prop = new ItemProperty();
                prop.Name = coinName;
                prop.Effect = SpecialEffect.NULL;
                prop.Group = ItemGroup.Favo;
                AddFavo(prop, DefaultPutPos, 0, false);
            }
            else
            {
                var prefab = Resources.Load<GameObject>(string.Format("Prefabs/Favo/{0}", coinName));
                if (prefab != null)
                {
                    // Instantiated directly rather than through CreatCoin, so it gets no downward
                    // velocity and is not counted in PutInCoins.
                    GameObject instance = Instantiate(prefab, value.position, value.rotation) as GameObject;
                    AddList(instance);
                }
            }
        }
        else if(!string.IsNullOrEmpty(FestivalConfigManager.Init.FestName)&&coinName.Contains(FestivalConfigManager.Init.FestName)){
            if (FestivalConfigManager.Init.IsGetAsset)
            {
                // The shaders come from Shader.Find on the first AsItem entry of the festival
                // config; the optional FestivalDrop child gets the particle shader.
                GameObject instance = (GameObject) Instantiate(FestivalConfigManager.Init.Assets[FestivalConfigManager.Init.FestName], value.position, value.rotation);
                instance.GetComponent<Renderer>().material.shader = Shader.Find(FestivalConfigManager.Init.Festival.Asset.AsItem[0].Shader);
                Transform drop = instance.transform.Find("FestivalDrop");
                if(drop!=null){
                drop.GetComponent<Renderer>().material.shader  = Shader.Find(FestivalConfigManager.Init.Festival.Asset.AsItem[0].ParticleShader);
                }
                AddList(instance);
            }
            
        }
        else
        {
            GameObject instance = CreatCoin(coinName, value.position, value.rotation);
            if (instance == null)
            {
                return;
            }
            if (coinName == "Bomb")
            {
                int bombTime = XmlConfigManager.Init._XmlConfig.Common.BombTime;
                int parsedTime;
                // A numeric args value overrides the configured BombTime: for example "12" gives
                // 12, while an empty or non-numeric value keeps the config value.
                if (Int32.TryParse(value.args, out parsedTime))
                {
                    bombTime = parsedTime;
                }
                instance.GetComponent<BombBase>().LastTime = bombTime;
            }
        }
    }

    /// <summary>
    /// Only adds to the backlog; Update drops the coins one at a time.
    /// </summary>
    public void CoinRain(int count)
    {
        this.count += count;
    }

    /// <summary>
    /// Handed to SpecialManager.PutIn by AddCoins(Vector3) and forwards to AddAssetCoroutine.
    /// </summary>
    void AddCoinsCallback(ItemProperty prop, Vector3 pos,float wait)
    {
        StartCoroutine(AddAssetCoroutine(prop, pos, wait));
    }

    public void AddRandomFavo()
    {
        ItemProperty prop = SpecialManager.GetInstance().RamdomFavo();
        // The int Random.Range gives an x from -5 to 4.
        StartCoroutine(AddAssetCoroutine(prop,new Vector3(Random.Range(0, 10) - 5, 20, 63),0));
    }

    /// <summary>
    /// After the wait, plays a warning sound for a Bomb. A Favo-group item goes to AddFavo at the
    /// fixed point (0, 20, 63), which can refuse it and queue it, followed by an immediate data
    /// upload. Anything else goes to AddCoins at pos.
    /// </summary>
    IEnumerator AddAssetCoroutine(ItemProperty prop, Vector3 pos, float wait)
    {
        yield return new WaitForSeconds(wait);
        if (prop.Name == "Bomb")
        {
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/bomb_warning"));
        }

        if (prop.Group == ItemGroup.Favo)
        {
            AddFavo(prop, new Vector3(0,20f,63), pos.x);
            GameDataManager.Init.UploadDataImmediately(false);
        }
        else
        {
            AddCoins(prop, pos);
        }
        
    }

    public void AddCoins(Vector3 pos)
    {
        SpecialManager.GetInstance().PutIn(pos,AddCoinsCallback);
    }

    public void AddCoins(ItemProperty item)
    {
        AddCoins(item, DefaultPutPos);
    }

    public void AddRewardCoins(ItemProperty item)
    {
        AddCoins(item, Vector3.zero, true);
    }

    /// <summary>
    /// Vector3.zero stands for DefaultPutPos, and isrdm spreads the point around it. Then 15 is
    /// taken off y: with the default and no spread, the coin is created at (0, 35, 35) before
    /// CreatCoin scales y. An identity rotation is later replaced with a small random tilt.
    /// </summary>
    public void AddCoins(ItemProperty item, Vector3 pos ,bool isrdm = false)
    {
        if (pos == Vector3.zero)
        {
            pos = DefaultPutPos;
        }
        if (isrdm)
        {
            pos = new Vector3(Random.Range(pos.x - 15, pos.x + 15), Random.Range(pos.y, pos.y + 10),
                Random.Range(pos.z - 20, pos.z));
        }
        

        if (item.Name.Contains("Coin"))
        {
            // Every name containing "Coin" counts here, Coin_Big and Coin_Box included.
            VB.Init.AchieveAddFactor(8, 1.0f); // 【成就】放入N枚硬币。
        }
        pos = pos + new Vector3(0,-15,0);
        Quaternion rotation = Quaternion.identity;
        if (item.Name.Contains("Coin_Big"))
        {
            rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        }
        else if (item.Name.Contains("Coin_Box"))
        {
            rotation = Quaternion.Euler(new Vector3(270, 180, 0));
        }

        CreatCoin(item.Name, pos, rotation);
        
        
    }

    public IEnumerator AddFavoNoBoy(ItemProperty item,float time,Vector3 pos = new Vector3())
    {
        yield return new WaitForSeconds(time);
        AddFavoNoBoyQuik(item,pos);
    }

    /// <summary>
    /// Bypasses lockFavo and PreparedFavo. A zero pos becomes a random point around DefaultPutPos.
    /// While GuideIndex is 2 to 4, the new object becomes the guide target and its clone name is
    /// saved to ArrowFavo, which CheckGuide3 later finds by name. A missing prefab spawns nothing.
    /// </summary>
    public void AddFavoNoBoyQuik(ItemProperty item, Vector3 pos = new Vector3())
    {
        var prefab = Resources.Load<GameObject>(string.Format("Prefabs/Favo/{0}", item.Name));
        if (pos == new Vector3())
        {
            pos = new Vector3(Random.Range(DefaultPutPos.x - 15, DefaultPutPos.x + 15),
                Random.Range(DefaultPutPos.y, DefaultPutPos.y + 10), Random.Range(DefaultPutPos.z - 20, DefaultPutPos.z));
        }
        if (prefab != null)
        {
            GameObject instance = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
            instance.transform.localRotation = Quaternion.Euler(new Vector3(270, 180, 0));
            if (GameDataManager.GameData.GuideIndex == 2 || GameDataManager.GameData.GuideIndex == 3 || GameDataManager.GameData.GuideIndex == 4)
            {
                go_Guide = instance;
                GameDataManager.GameData.ArrowFavo = instance.name;
                checkFavoArrow = true;
            }
            
            AddList(instance);
        }
    }

    public void AddReissueFavo(ItemProperty item)
    {
        AddFavo(item);
    }



    /// <summary>
    /// Returns false while locked, queueing the name only when autoAddWaitQueue is set. Otherwise
    /// it takes the lock, defaults a zero pos to (0, 20, 63) and records the name in PreparedFavo
    /// for this machine. AddFavoDelay clears that entry again before its first wait.
    /// </summary>
    public bool AddFavo(ItemProperty item, Vector3 pos =new Vector3(), float posX =0, bool isrdm = false,bool autoAddWaitQueue = true)
    {
        if (lockFavo)
        {
            if(autoAddWaitQueue)
                GameDataManager.GameData.WaitPutInFavo.Add(item.Name);
            return false;
        }
        lockFavo = true;
        if (pos == new Vector3())
        {
            pos = new Vector3(0,20f,63);
        }
        GameDataManager.GameData.PreparedFavo[(int)VB.Init.CurrentMachine] = item.Name;
        StartCoroutine(AddFavoDelay(item, pos, posX, isrdm));
        return true;
    }

    /// <summary>
    /// The spawn happens at once; only the release of lockFavo waits 2 s. A missing prefab still
    /// holds the lock for those 2 s. Favo_tuoxie gets its own rotation, and every other Favo gets
    /// (270, 180, 0).
    /// </summary>
    private IEnumerator AddFavoDelay(ItemProperty item, Vector3 pos,float posX,bool isrdm = false)
    {
        if (pos == Vector3.zero)
        {
            pos = DefaultPutPos;
        }
        if (isrdm)
        {
            pos = new Vector3(Random.Range(pos.x - 15, pos.x + 15), Random.Range(pos.y, pos.y + 10),
                Random.Range(pos.z - 20, pos.z));
        }
        var prefab = Resources.Load<GameObject>(string.Format("Prefabs/Favo/{0}", item.Name));
        if (prefab != null)
        {
            GameObject instance = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
            
            if (item.Name.Contains("Favo_tuoxie"))
            {
                instance.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 180));
            }
            else
            {
                instance.transform.localRotation = Quaternion.Euler(new Vector3(270, 180, 0));
            }
            AddList(instance);
        }
        GameDataManager.GameData.PreparedFavo[(int) VB.Init.CurrentMachine] = null;
        yield return new WaitForSeconds(2f);
        lockFavo = false;
    }

    /// <summary>
    /// Runs only when festival assets are loaded and a name is set. It drops the asset at a random
    /// point around DefaultPutPos with a downward speed of 50 and applies the configured shaders.
    /// </summary>
    public void AddFestival(){
    if (FestivalConfigManager.Init.IsGetAsset&&!string.IsNullOrEmpty(FestivalConfigManager.Init.FestName))
    {
        GameObject go = (GameObject)Instantiate(FestivalConfigManager.Init.Assets[FestivalConfigManager.Init.FestName]);
        go.GetComponent<Rigidbody>().velocity = new Vector3(0f, -50f, 0f);
        go.GetComponent<Renderer>().material.shader = Shader.Find(FestivalConfigManager.Init.Festival.Asset.AsItem[0].Shader);
        go.transform.position = new Vector3(Random.Range(DefaultPutPos.x - 15, DefaultPutPos.x + 15), Random.Range(DefaultPutPos.y, DefaultPutPos.y + 10), Random.Range(DefaultPutPos.z - 20, DefaultPutPos.z));
        Transform drop = go.transform.Find("FestivalDrop");
        if (drop != null)
        {
            drop.GetComponent<Renderer>().material.shader = Shader.Find(FestivalConfigManager.Init.Festival.Asset.AsItem[0].ParticleShader);
        }
        AddList(go);
        }
   }


    public void AddInitialCoins(Vector3 pos)
    {
        CreatCoin(coin_def_name, pos);
    }
    /// <summary>
    /// 创建对象
    /// </summary>
    /// <param name="name">对象名</param>
    /// <param name="pos">位置</param>
    /// <returns></returns>
    GameObject CreatCoin(string name, Vector3 pos)
    {
        return CreatCoin(name, pos, Quaternion.identity);
    }

    /// <summary>
    /// Returns null when no prefab exists under modelPath, and callers then skip the object.
    /// </summary>
    GameObject CreatCoin(string name, Vector3 pos, Quaternion rotation)
    {
        GameObject prefab = Resources.Load<GameObject>(modelPath + name);
        if (prefab == null)
        {
            return null;
        }
        return CreatCoin(prefab, pos, rotation);
    }

    /// <summary>
    /// An identity rotation is replaced with a random tilt of 1.5 to 2 degrees per axis, so an
    /// exact identity rotation can't be requested. The spawn y is multiplied by the prefab's y
    /// scale, so y 1.5 with scale 2 spawns at 3. Each object starts falling at 30 units per second.
    /// </summary>
    GameObject CreatCoin(GameObject prefab, Vector3 pos, Quaternion rotation)
    {
        if (rotation == Quaternion.identity)
        {
            rotation = Quaternion.Euler(new Vector3(Random.Range(1.5f, 2), Random.Range(1.5f, 2), Random.Range(1.5f, 2)));
        }
        GameObject go = Instantiate(prefab, new Vector3(pos.x, pos.y * prefab.transform.localScale.y, pos.z), rotation) as GameObject;
        go.GetComponent<Rigidbody>().velocity = new Vector3(0, -30f, 0f);
        if (prefab.name.Contains(coin_def_name))
        {
            VB.Init.PutInCoins += 1;
        }
        AddList(go);
        return go;
    }

    /// <summary>
    /// Creates the list for the current machine on first use; objects spawned under other machine
    /// types are not tracked.
    /// </summary>
    void AddList(GameObject go)
    {
        switch (VB.Init.CurrentMachine) //获得当前机型
        {
            case MachineType.House:
                if (VB.Init.HouseCoinList == null)
                {
                    VB.Init.HouseCoinList = new List<GameObject>();
                }
                VB.Init.HouseCoinList.Add(go);
                break;
            case MachineType.Courtyard:
                if (VB.Init.CourtyardCoinList == null)
                {
                    VB.Init.CourtyardCoinList = new List<GameObject>();
                }
                VB.Init.CourtyardCoinList.Add(go);
                break;
            case MachineType.Garden:
                if (VB.Init.GardenCoinList == null)
                {
                    VB.Init.GardenCoinList = new List<GameObject>();
                }
                VB.Init.GardenCoinList.Add(go);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the first non-null entry, in insertion order, whose name contains "Favo". It returns
    /// null when the list is missing, has no match, or the machine type is unlisted.
    /// </summary>
    GameObject FindFirstFavo()
    {
        switch (VB.Init.CurrentMachine) //获得当前机型
        {
            case MachineType.House:
                if (VB.Init.HouseCoinList == null)
                {
                    return null;
                }
                for (int i = 0; i < VB.Init.HouseCoinList.Count; i++)
                {
                    if (VB.Init.HouseCoinList[i] != null && VB.Init.HouseCoinList[i].name.Contains("Favo"))
                    {
                        return VB.Init.HouseCoinList[i];
                    }
                }
                break;
            case MachineType.Courtyard:
                if (VB.Init.CourtyardCoinList == null)
                {
                    return null;
                }
                for (int i = 0; i < VB.Init.CourtyardCoinList.Count; i++)
                {
                    if (VB.Init.CourtyardCoinList[i] != null && VB.Init.CourtyardCoinList[i].name.Contains("Favo"))
                    {
                        return VB.Init.CourtyardCoinList[i];
                    }
                }
                break;
            case MachineType.Garden:
                if (VB.Init.GardenCoinList == null)
                {
                    return null;
                }
                for (int i = 0; i < VB.Init.GardenCoinList.Count; i++)
                {
                    if (VB.Init.GardenCoinList[i] != null && VB.Init.GardenCoinList[i].name.Contains("Favo"))
                    {
                        return VB.Init.GardenCoinList[i];
                    }
                }
                break;
        }
        return null;
    }


}
