/*
 * Plays a burst of chips and then flies a coin to the coin counter. Update releases one chip from
 * chipPrefab every intervalMin seconds until Amount runs out, and moves every chip along a falling
 * arc. Once all chips have fallen it calls EndEffect, which flies Coin to cvs_Main/cvs_UI/go_Coin,
 * pays a pending Coin150 slot reward and destroys the object. Amount also serves as the state:
 * positive while chips remain to spawn, 0 while the last ones fall, negative once the ending has
 * begun.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ChipErupt : MonoBehaviour
{
    public int Amount = 20;
    public GameObject chipPrefab;
    public GameObject Coin;
    public GameObject Effect;
    public float intervalMin;
    public float MinHeigh;
    public float MaxHeigh;

    public Rect Speed;
    private List<parabolic> chips;
    public float time;
    private float screenScale = 1;
    // Use this for initialization
    void Start()
    {
        // Gravity is tuned for a 480-pixel-high screen: at 960 pixels each frame removes 1 unit of
        // vertical speed instead of 0.5.
        screenScale = Screen.height / 480.0f;

        chips = new List<parabolic>();
    }

    // Update is called once per frame
    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0 && Amount > 0)
        {
            Amount--;
            time = intervalMin;
            GameObject go = GameObject.Instantiate(chipPrefab);
            go.transform.SetParent(transform, false);
            go.SetActive(true);
            // Each chip starts at the prefab's local position raised by a random height, with a
            // random velocity taken from the Speed rectangle.
            Vector3 pos = chipPrefab.transform.localPosition + new Vector3(0, UnityEngine.Random.Range(MinHeigh, MaxHeigh), 0);
            go.transform.localPosition = pos;
            chips.Add(new parabolic { start = pos, gameobject = go, speed = new Vector2(UnityEngine.Random.Range(Speed.xMin, Speed.xMax), UnityEngine.Random.Range(Speed.yMin, Speed.yMax)) });
        }
        for (int i = 0; i < chips.Count; i++)
        {
            parabolic chip = chips[i];
            // Speed is added per frame, not per second, so the arc depends on the frame rate.
            chip.gameobject.transform.position = chip.gameobject.transform.position + new Vector3(chip.speed.x, chip.speed.y, 0);
            chip.speed.y = chip.speed.y - 0.5f * screenScale;
            if (chip.gameobject.transform.position.y < -500)
            {
                GameObject.Destroy(chip.gameobject);
                // i is stepped back so the chip that moves into slot i is not skipped.
                chips.RemoveAt(i);
                i--;
            }

        }
        if (Effect != null)
        {
            Effect.transform.Rotate(0, 0, 4);
        }
        if (Amount == 0 && chips.Count == 0)
        {
            // Setting Amount to -1 stops this branch from running again on later frames.
            Amount = -1;
            if (Effect != null) Effect.SetActive(false);
            time = 3;
            EndEffect();
        }


    }
    void EndEffect()
    {
        GameObject moveTarget = GameObject.Find("cvs_Main/cvs_UI/go_Coin");
        if (moveTarget == null)
        {
            Destroy(this.gameObject);
            Amount = -3;
            return;
        }
        Coin.transform.DOMove(moveTarget.transform.position, .9f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() =>
        {
            if (VB.Init.AddSlotReward != null)
            {
                for (int i = 0; i < VB.Init.AddSlotReward.Count; ++i)
                {
                    SpecialEffect effect = VB.Init.AddSlotReward[i];
                    if (effect == SpecialEffect.Coin150)
                    {
                        VB.Init.AddSlotReward.RemoveAt(i);
                        // The 150 coins are paid after the coin reaches the counter, and only while
                        // still pending: a pause meanwhile has paid them through ClearCache.
                        GameDataManager.Init.CoinChange(150, "SlotReward");
                        break;
                    }
                }
            }
            Amount = -3;
            time = 0;
            Destroy(this.gameObject);
        });
    }

}

/// <summary>
/// A class, not a struct, so changing chip.speed in the loop updates the entry kept in the list.
/// </summary>
public class parabolic
{
    public Vector2 start;
    public GameObject gameobject;
    public Vector2 speed;
}
