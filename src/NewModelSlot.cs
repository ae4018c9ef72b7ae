using UnityEngine;

/// <summary>
/// The slot machine's ten lamps: as many are lit as GameData.SlotCount, the rounds played since
/// the last prize (a full row makes the next round win, SlotMove.Draw).
/// </summary>
public class NewModelSlot : MonoBehaviour
{
    public static NewModelSlot Instance;

    public GameObject[] Lights;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ShowLight();
    }

    void Update()
    {
        // GardenScene raises SlotCountChange when it starts, for a redraw.
        if (GameDataManager.GameData != null && GameDataManager.GameData.SlotCountChange)
        {
            GameDataManager.GameData.SlotCountChange = false;
            ShowLight();
        }
    }

    public void ShowLight()
    {
        int count = Mathf.Clamp(GameDataManager.GameData.SlotCount, 0, 10);
        for (int i = 0; i < Lights.Length; i++)
        {
            Lights[i].SetActive(i < count);
        }
    }
}
