using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot box ("M_changjing/slot"). It slides from side to side across the machine; its place,
/// direction and enlarged time are kept per machine in GameData.SlotBoxInfo. Every coin that falls
/// into it plays one round of the slot machine: XmlConfig.Slot draws how many reels match
/// (Same1Prob/Same2Prob/Same3Prob); three alike win the prize of a SlotItem drawn by its prop
/// among levels from Same3BaseConfig up, handed to the scene's SlotReward. GameData.SlotCount
/// (the lamps, NewModelSlot) counts rounds since the last prize; at 10 the round wins for sure.
/// </summary>
public class SlotMove : MonoBehaviour
{
    /// <summary>Seconds one enlargement lasts; GardenScene shows bigTime / 15.</summary>
    public const float BigTime = 15f;

    public bool ShowTips;
    public GameObject Tips;
    public float MinX = -4f;
    public float MaxX = 4f;
    public float Speed = 1.5f;
    public float LargeScale = 1.5f;
    public float SpinTime = 1.5f;

    private GameObject mainCamera;
    private Vector3 baseScale;
    private int pending;
    private bool spinning;

    private SlotBoxInfo Info
    {
        get
        {
            GameData data = GameDataManager.GameData;
            if (data.SlotBoxInfo == null)
            {
                data.SlotBoxInfo = new SlotBoxInfo[3];
            }
            int machine = (int)VB.Init.CurrentMachine;
            if (data.SlotBoxInfo[machine] == null)
            {
                data.SlotBoxInfo[machine] = new SlotBoxInfo { position = transform.localPosition };
            }
            return data.SlotBoxInfo[machine];
        }
    }

    void Awake()
    {
        baseScale = transform.localScale;
    }

    void Start()
    {
        mainCamera = GameObject.Find("Main Camera");
        transform.localPosition = Info.position;
        if (Info.bigTime > 0)
        {
            transform.localScale = new Vector3(baseScale.x * LargeScale, baseScale.y, baseScale.z);
        }
    }

    void Update()
    {
        SlotBoxInfo info = Info;
        Vector3 p = transform.localPosition;
        p.x += (info.left ? -Speed : Speed) * Time.deltaTime;
        if (p.x <= MinX)
        {
            p.x = MinX;
            info.left = false;
        }
        else if (p.x >= MaxX)
        {
            p.x = MaxX;
            info.left = true;
        }
        transform.localPosition = p;
        info.position = p;

        if (info.bigTime > 0)
        {
            info.bigTime -= Time.deltaTime;
            if (info.bigTime <= 0)
            {
                largen(false);
            }
        }

        if (Tips != null && Tips.activeSelf != ShowTips)
        {
            Tips.SetActive(ShowTips);
        }
    }

    /// <summary>The slot-larger prop: true enlarges the box for BigTime seconds, false shrinks it back.</summary>
    public void largen(bool big)
    {
        Info.bigTime = big ? BigTime : 0f;
        transform.localScale = big ? new Vector3(baseScale.x * LargeScale, baseScale.y, baseScale.z) : baseScale;
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the game's coins and items count.
        if (SpecialManager.GetInstance().GetItemProperty(other.name.Replace("(Clone)", string.Empty)).Name != "NULL")
        {
            Enter();
        }
    }

    /// <summary>A coin in the box: one round for the machine, the quest and the goal.</summary>
    void Enter()
    {
        GameData data = GameDataManager.GameData;
        if (data.EnterSlotCount > 0)
        {
            // The guide hint stays until the first coins have gone in.
            data.EnterSlotCount--;
            if (data.EnterSlotCount == 0)
            {
                ShowTips = false;
            }
        }
        VB.Init.IsQuestCompleted(TaskType.Slot, 1);
        VB.Init.IsShowGoalEffect = true;
        VB.Init.CheckGoal(GoalTargetType.ActiveSlot);

        pending++;
        if (!spinning)
        {
            StartCoroutine(Spin());
        }
    }

    IEnumerator Spin()
    {
        spinning = true;
        while (pending > 0)
        {
            pending--;
            AudioManager.Init.PlayOneShot("spin_run");
            yield return new WaitForSeconds(SpinTime);
            SlotItem prize = Draw();
            if (NewModelSlot.Instance != null)
            {
                NewModelSlot.Instance.ShowLight();
            }
            if (prize != null)
            {
                mainCamera.SendMessage("SlotReward", new object[] { prize.Effect.ToString(), (int)prize.Effect });
            }
        }
        spinning = false;
    }

    void OnDisable()
    {
        // A coroutine ends with its object; rounds left wait for the next coin.
        spinning = false;
    }

    /// <summary>One round: the prize won, or null.</summary>
    static SlotItem Draw()
    {
        SlotBonus slot = XmlConfigManager.Init._XmlConfig.Slot;
        GameData data = GameDataManager.GameData;
        data.SlotCount = Mathf.Clamp(data.SlotCount + 1, 0, 10);

        int same = data.SlotCount >= 10 ? 3 : Pick(slot.SameProbability);
        if (same != 3)
        {
            return null;
        }
        Dictionary<int, int> levels = new Dictionary<int, int>();
        foreach (var level in slot.ItemProbability)
        {
            if (level.Key >= slot.Same3BaseConfig)
            {
                levels.Add(level.Key, level.Value);
            }
        }
        int won = Pick(levels);
        if (won < 0)
        {
            return null;
        }
        data.SlotCount = 0;
        return slot.SlotItem.FindLast(s => s.Level == won);
    }

    /// <summary>A key drawn by its weight; -1 when no weight is positive.</summary>
    private static int Pick(Dictionary<int, int> weights)
    {
        int total = 0;
        foreach (var w in weights)
        {
            total += Mathf.Max(w.Value, 0);
        }
        if (total <= 0)
        {
            return -1;
        }
        int roll = Random.Range(0, total);
        foreach (var w in weights)
        {
            roll -= Mathf.Max(w.Value, 0);
            if (roll < 0)
            {
                return w.Key;
            }
        }
        return -1;
    }
}
