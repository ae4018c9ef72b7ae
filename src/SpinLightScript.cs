/*
 * Animates lamps around a wheel rim in one of three modes chosen by Flash. Mode 0 lights every
 * other lamp once, mode 1 runs a chasing band of lit lamps, and mode 2 blinks every lamp on and
 * off together. Start selects mode 1, and Update advances modes 1 and 2 on unscaled time, so they
 * keep moving while time is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 转盘闪灯
/// </summary>
public class SpinLightScript : MonoBehaviour
{
    public GameObject LightPrefab;
    public int SectorCount = 18;
    public float Radius = 150;
    public Sprite strong;
    private int style = 0;
    public List<Image> lightList;
    private float lightTimer;
    private int header;
    private int tail;
    private bool strongTag;

    private void Start()
    {
        Flash(1);
    }

    public void Flash(int style)
    {
        this.style = style;
        switch (style)
        {
            case 0:
                for (var i = 0; i < lightList.Count; i++)
                {
                    lightList[i].gameObject.SetActive(i % 2 == 0);
                }
                break;
            case 1:
                // Resets only the indices; lamps that are already lit stay on until the tail
                // reaches them.
                header = tail = 0;
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        if (style == 1)
        {
            lightTimer -= Time.unscaledDeltaTime;
            if (lightTimer <= 0)
            {
                // The head advances by one lamp every 0.067 s.
                lightTimer = 0.067f;
                lightList[header].sprite = strong;
                lightList[header].gameObject.SetActive(true);
                // The tail waits until the head is seven lamps ahead, then follows one step behind
                // on each tick, so seven lamps stay lit. Once tail leaves 0, it advances on every
                // tick. Example: heads 0 to 6 light lamps 0 to 6, and at head 7 lamp 0 goes out.
                if (header - tail > 6 || tail != 0)
                {
                    lightList[tail].gameObject.SetActive(false);
                    tail++;
                    if (tail >= lightList.Count)
                        tail = 0;
                }
                header++;
                if (header >= lightList.Count)
                    header = 0;
            }
        }
        else if (style == 2)
        {
            lightTimer -= Time.unscaledDeltaTime;
            if (lightTimer <= 0)
            {
                // strongTag alternates, so all lamps switch on or off together every 0.3 s.
                lightTimer = 0.3f;
                if (!strongTag)
                {
                    strongTag = true;
                    for (var i = 0; i < lightList.Count; i++)
                    {
                        lightList[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    strongTag = false;
                    for (var i = 0; i < lightList.Count; i++)
                    {
                        lightList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
