/*
 * Shows the shake energy stored in game data as a radial fill. While the energy is at or above the
 * first ShakeEnergyLimit threshold, it keeps three groups of star images bursting from the centre.
 * Update polls the energy each frame, retweens the fill when it changes, and runs three countdowns
 * that launch the groups half a second apart; each group relaunches as soon as its previous burst
 * finishes. Clicking sends a shake level chosen from the thresholds to the main camera. Falling
 * below the first threshold hides all stars.
 */
using DG.Tweening;
using Language;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShakeScript : MonoBehaviour
{

    public static ShakeScript Instance = null;

    /// <summary>
    /// Countdowns for the three star groups. They start 0.5 s apart and are never reset, so after
    /// the first launch each stays at or below zero and only the group's start flag paces it.
    /// </summary>
    float effect1 = 0;
    float effect2 = 0.5f;
    float effect3 = 1;

    /// <summary>
    /// Each flag is set while its group's burst runs and is cleared when the fade of star 0
    /// completes 1.4 s later.
    /// </summary>
    bool effect1_start = false;
    bool effect2_start = false;
    bool effect3_start = false;

    public List<Image> EffectStar;
    public List<Image> EffectStar1;
    public List<Image> EffectStar2;

    int energy = 0;

    /// <summary>
    /// Half the preferred size of shakeRound, the extent within which stars are sent.
    /// </summary>
    float width;
    float hight;

    public Image shakeRound;

    void Start()
    {
        width = shakeRound.preferredWidth * 0.5f;
        hight = shakeRound.preferredHeight * 0.5f;
    }

    void StartEffect()
    {
        if (effect1_start)
        {
            return;
        }

        effect1_start = true;

        if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[0])
        {
            // Random.Range with ints excludes the maximum, so count lies in [5, Count - 1] and the
            // inclusive loop animates count + 1 stars; with 10 stars that is 6 to 10.
            var count = UnityEngine.Random.Range(5, EffectStar.Count);

            for (int i = 0; i <= count; i++)
            {
                // Each star restarts near the centre, fully opaque and with a random scale. Over
                // 1.4 s it then moves to a random point inside the half extents, turns by up to
                // 200 degrees and fades out.
                EffectStar[i].gameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f));
                EffectStar[i].color = Color.white;
                if (!EffectStar[i].gameObject.activeSelf)
                {
                    EffectStar[i].gameObject.SetActive(true);
                }
                EffectStar[i].transform.localScale = new Vector3(UnityEngine.Random.Range(0.8f, 1.5f), UnityEngine.Random.Range(0.9f, 1.5f));
                EffectStar[i].transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-width, width),UnityEngine.Random.Range(-hight,hight), 0), 1.4f);
                EffectStar[i].transform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 200f)), 1.4f, RotateMode.FastBeyond360);

                // Only star 0 carries the completion callback, so the group reopens once, when its
                // first star's fade ends; all fades share the 1.4 s length.
                if (i == 0)
                {
                    EffectStar[i].DOFade(0, 1.4f).OnComplete(() =>
                    {
                        effect1_start = false;
                    });
                }
                else
                {
                    EffectStar[i].DOFade(0, 1.4f);
                }

            }
        }
        else
        {
            // Below the threshold the group is hidden instead of launched.
            for (int i = 0; i < EffectStar.Count; i++)
            {
                EffectStar[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same burst as StartEffect, driven by the second timer, flag and star list.
    /// </summary>
    void StartEffect1()
    {
        if (effect2_start)
        {
            return;
        }

        effect2_start = true;

        if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[0])
        {
            var count = UnityEngine.Random.Range(5, EffectStar1.Count);

            for (int i = 0; i <= count; i++)
            {
                EffectStar1[i].gameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f));
                EffectStar1[i].color = Color.white;
                if (!EffectStar1[i].gameObject.activeSelf)
                {
                    EffectStar1[i].gameObject.SetActive(true);
                }
                EffectStar1[i].transform.localScale = new Vector3(UnityEngine.Random.Range(0.8f, 1.5f), UnityEngine.Random.Range(0.9f, 1.5f));
                EffectStar1[i].transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-width, width), UnityEngine.Random.Range(-hight, hight), 0), 1.4f);
                EffectStar1[i].transform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 200f)), 1.4f, RotateMode.FastBeyond360);

                if (i == 0)
                {
                    EffectStar1[i].DOFade(0, 1.4f).OnComplete(() =>
                    {
                        effect2_start = false;
                    });
                }
                else
                {
                    EffectStar1[i].DOFade(0, 1.4f);
                }
            }
        }
        else
        {
            for (int i = 0; i < EffectStar1.Count; i++)
            {
                EffectStar1[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same burst again, for the third group.
    /// </summary>
    void StartEffect2()
    {
        if (effect3_start)
        {
            return;
        }

        effect3_start = true;

        if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[0])
        {
            var count = UnityEngine.Random.Range(5, EffectStar2.Count);

            for (int i = 0; i <= count; i++)
            {
                EffectStar2[i].color = Color.white;
                EffectStar2[i].gameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f));
                if (!EffectStar2[i].gameObject.activeSelf)
                {
                    EffectStar2[i].gameObject.SetActive(true);
                }
                EffectStar2[i].transform.localScale = new Vector3(UnityEngine.Random.Range(0.8f, 1.5f), UnityEngine.Random.Range(0.9f, 1.5f));
                EffectStar2[i].transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-width, width), UnityEngine.Random.Range(-hight, hight), 0), 1.4f);
                EffectStar2[i].transform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 200f)), 1.4f, RotateMode.FastBeyond360);

                if (i == 0)
                {
                    EffectStar2[i].DOFade(0, 1.4f).OnComplete(() =>
                    {
                        effect3_start = false;
                    });
                }
                else
                {
                    EffectStar2[i].DOFade(0, 1.4f);
                }
            }
        }
        else
        {
            for (int i = 0; i < EffectStar2.Count; i++)
            {
                EffectStar2[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing below the first threshold. Otherwise the highest threshold reached picks the
    /// level: ShakeEnergyLimit[2] or more gives 1, [1] gives 0.75 and [0] gives 0.5. Energy is not
    /// spent here.
    /// </summary>
    public void OnClick()
    {
        if (GameDataManager.GameData.ShakeEnergy < XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[0])
        {
            return;
        }

        float level = 0;

        if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[2])
        {
            level = 1;
        }
        else if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[1])
        {
            level = 0.75f;
        }
        else if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[0])
        {
            level = 0.5f;
        }

        // SendMessage calls a method named ShakePlatformByLevel on any component of the main
        // camera's object and passes it the level.
        Camera.main.gameObject.SendMessage("ShakePlatformByLevel", level);
    }

    /// <summary>
    /// Clamps the stored energy to [0, ShakeEnergyLimit[2]], writes it back, and tweens the fill to
    /// energy divided by the top limit over 0.3 s. Example: a top limit of 100 with energy 130
    /// stores 100 and fills to 1; energy 40 fills to 0.4.
    /// </summary>
    void ChangeEnergy()
    {
        GameDataManager.GameData.ShakeEnergy = Mathf.Clamp(GameDataManager.GameData.ShakeEnergy, 0, XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[2]);
        shakeRound.DOFillAmount((float)GameDataManager.GameData.ShakeEnergy / (float)XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[2], 0.3f);

        // Caching the clamped value stops Update from calling this again until the energy changes.
        energy = GameDataManager.GameData.ShakeEnergy;
    }

    void Update()
    {
        // Because of this polling, any code that changes ShakeEnergy shows here on the next frame.
        if (energy != GameDataManager.GameData.ShakeEnergy)
        {
            ChangeEnergy();
        }

        if (GameDataManager.GameData.ShakeEnergy >= XmlConfigManager.Init._XmlConfig.Common.ShakeEnergyLimit[0])
        {
            effect1 -= Time.deltaTime;

            if (effect1 <= 0)
            {
                StartEffect();
            }

            effect2 -= Time.deltaTime;

            if (effect2 <= 0)
            {
                StartEffect1();
            }

            effect3 -= Time.deltaTime;

            if (effect3 <= 0)
            {
                StartEffect2();
            }
        }
        else
        {
            // Only active stars are touched, so repeated frames below the threshold do no extra
            // work.
            for (int i = 0; i < EffectStar.Count; i++)
            {
                if (EffectStar[i].gameObject.activeSelf)
                {
                    EffectStar[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < EffectStar1.Count; i++)
            {
                if (EffectStar1[i].gameObject.activeSelf)
                {
                    EffectStar1[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < EffectStar2.Count; i++)
            {
                if (EffectStar2[i].gameObject.activeSelf)
                {
                    EffectStar2[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
