/*
 * Lays out and drives a prize wheel. Start reads the shared XML config and builds the coin wheel,
 * placing one icon and one value label for each Spin_1 item around the rim. OnClick can rebuild
 * that layout or relabel the same label objects with Spin_2 multipliers. OnCoinStart picks a
 * Spin_1 item by weight, turns the wheel so that item ends at the top, then pays it out. Spin is a
 * separate turn to a given angle, with looping run and slow sounds and a callback, and the spining
 * flag makes a call during a turn measure its time from 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewSpinScript : MonoBehaviour
{
    /// <summary>
    /// Starting angle in degrees about the z axis, applied in Start after the layout; Spin measures
    /// its duration from it and zeroes it when called during a turn.
    /// </summary>
    public float rotation;
    public GameObject reward;
    public Text reward_text;
    public Sprite Coin;
    public Sprite Diamond;
    private XmlConfig _XmlConfig;
    public int SectorCount = 20;
    /// <summary>
    /// Rim distance of the icons; the labels sit at a fraction of it.
    /// </summary>
    private float Radius = 110;
    public List<Text> TextList;
    public List<Image> ImageList;
    /// <summary>
    /// Set by Spin and cleared at the end of Begin.
    /// </summary>
    private bool spining;

    private void Start()
    {
        _XmlConfig = XmlConfigManager.Init._XmlConfig;
        TextList = new List<Text>();
        ImageList = new List<Image>();
        CoinSpinInit();
        // CoinSpinInit zeroes the local rotation first, so this sets the only starting offset.
        transform.rotation = Quaternion.AngleAxis(rotation, Vector3.forward);
    }

    private void CoinSpinInit()//初始化钱转盘
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        var sumSite = 0f;
        for (var i = 0; i < _XmlConfig.Spin.Spin_1.ItemList.Count; i++)
        {
            var item = _XmlConfig.Spin.Spin_1.ItemList[i];
            // Each unit of site spans 20 degrees, and item 0 is centred at 90 degrees, the top.
            // sumSite holds half of item 0's site plus the full sites of items 1 to i-1, so this
            // is item i's centre. Example: sites 1 and 2 put item 0 over 80–100 and item 1 at 20·1
            // + 20·0.5 + 90 = 120, the middle of 100–140.
            var angle = 20 * (0.5f * item.site) + 20 * sumSite + 90;
            if (i == 0)
            {
                angle = 90;
                sumSite = item.site * 0.5f;
            }
            else
                sumSite += item.site;
            var x = Radius * Mathf.Cos(angle * Mathf.PI / 180);
            var y = Radius * Mathf.Sin(angle * Mathf.PI / 180);
            // Objects are created only when the list is shorter than the item list. Existing ones
            // are moved, rotated and rescaled in place and keep their sprite and size.
            if (i >= ImageList.Count)
            {
                var go = Instantiate(reward);
                go.transform.SetParent(transform);
                go.transform.localPosition = new Vector3(x, y, 0);
                go.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                go.transform.localScale = Vector3.one;
                var image = go.GetComponent<Image>();
                if (item.RewardType == TaskRewardType.Coin)
                {
                    image.sprite = Coin;
                    image.rectTransform.sizeDelta = new Vector2(25, 25);
                }
                else
                {
                    image.sprite = Diamond;
                    image.rectTransform.sizeDelta = new Vector2(25, 28);
                }
                ImageList.Add(image);
            }
            else
            {
                ImageList[i].transform.localPosition = new Vector3(x, y, 0);
                ImageList[i].transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                ImageList[i].transform.localScale = Vector3.one;
            }
            if (i >= TextList.Count)
            {
                var label = Instantiate(reward_text);
                label.transform.SetParent(transform);
                // Labels for values of 100 or more sit at 65% of the radius. Smaller values sit at
                // 70%.
                label.transform.localPosition = new Vector3(x, y, 0) * (item.value >= 100 ? 0.65f : 0.7f);
                label.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                label.transform.localScale = Vector3.one;
                label.text = item.value.ToString();
                TextList.Add(label);
            }
            else
            {
                TextList[i].text = item.value.ToString();
                TextList[i].transform.localPosition = new Vector3(x, y, 0) * (item.value >= 100 ? 0.65f : 0.7f);
                TextList[i].transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
        }
    }

    private void MultipleSpinInit()//初始化倍数转盘
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        for (var j = 0; j < ImageList.Count; j++)
            ImageList[j].gameObject.transform.DOScale(Vector3.zero, .3f).SetUpdate(true);
        var sumSite = 0f;
        // Uses the same angle rule as CoinSpinInit but only writes into existing TextList entries,
        // so TextList must already hold at least as many labels as Spin_2 has items.
        for (var i = 0; i < _XmlConfig.Spin.Spin_2.ItemList.Count; i++)
        {
            var item = _XmlConfig.Spin.Spin_2.ItemList[i];
            var angle = 20 * (0.5f * item.site) + 20 * sumSite + 90;
            if (i == 0)
            {
                angle = 90;
                sumSite = item.site * 0.5f;
            }
            else
                sumSite += item.site;
            var x = Radius * Mathf.Cos(angle * Mathf.PI / 180);
            var y = Radius * Mathf.Sin(angle * Mathf.PI / 180);
            // This copy is made once per iteration, so each OnComplete callback indexes its own
            // label. All closures of the loop share the single loop variable i.
            var itemIndex = i;
            TextList[itemIndex].text = "X " + item.value;
            TextList[itemIndex].transform.localPosition = new Vector3(x, y, 0) * 0.8f;
            TextList[itemIndex].transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            // Each label shrinks to zero in 0.1 s and then grows back to full size in 0.3 s.
            TextList[i].gameObject.transform.DOScale(Vector3.zero, .1f).SetUpdate(true).OnComplete(() =>
            {
                TextList[itemIndex].gameObject.transform.DOScale(Vector3.one, .3f).SetUpdate(true);
            });
        }
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            // 金币转盘
            case 0:
                OnCoinStart();
                break;
            // 钱转盘
            case 1:
                CoinSpinInit();
                break;
            // 倍数转盘
            case 2:
                MultipleSpinInit();
                break;
        }
    }

    public void OnCoinStart()
    {
        var sumProb = _XmlConfig.Spin.Spin_1.ItemList.Sum(c => c.prop);
        // For a weighted pick, judgementProb is drawn between 0 and the total prop. Subtracting
        // each item's prop in order stops at the first item that drives it below zero, so each
        // item wins in proportion to its prop.
        var judgementProb = UnityEngine.Random.Range(0, sumProb);
        var resultIndex = 0;
        // Built with the same rule as the layout, so at the break it holds (centre angle − 90) /
        // 20 for the picked item.
        var sumSite = 0f;
        for (var index = 0; index < _XmlConfig.Spin.Spin_1.ItemList.Count; index++)
        {
            judgementProb -= _XmlConfig.Spin.Spin_1.ItemList[index].prop;
            if (judgementProb < 0)
            {
                resultIndex = index;
                sumSite += _XmlConfig.Spin.Spin_1.ItemList[index].site * 0.5f;
                break;
            }
            if (index == 0)
                sumSite += _XmlConfig.Spin.Spin_1.ItemList[0].site * 0.5f;
            else
                sumSite += _XmlConfig.Spin.Spin_1.ItemList[index].site;
        }
        // Item 0 is centred at 90 degrees and needs no turn. The reset also covers the case where
        // no item drives judgementProb below zero and resultIndex stays 0. Example: sites 1 and 2
        // with item 1 picked give sumSite 0.5 + 1 = 1.5, so the target is −30 degrees, which moves
        // the item's 120-degree centre to 90.
        if (resultIndex == 0)
            sumSite = 0;
        sumSite = -sumSite * 20;
        Debug.Log("resultIndex:" + resultIndex + ",旋转:" + sumSite + ",中奖信息:" + _XmlConfig.Spin.Spin_1.ItemList[resultIndex].RewardType + "," + _XmlConfig.Spin.Spin_1.ItemList[resultIndex].value);
        // Turning by the negative offset brings the picked sector to the top. SetUpdate(true)
        // keeps the tween running while Time.timeScale is 0. The sector's prize is then collected
        // and the Turntable quest counts the spin.
        transform.DORotate(new Vector3(0, 0, sumSite), 6, RotateMode.FastBeyond360).SetEase(Ease.OutQuint).SetUpdate(true).OnComplete(() =>
        {
            GameObject.Find("Main Camera").GetComponent<PlayScene>().Collect(_XmlConfig.Spin.Spin_1.ItemList[resultIndex].value, transform.position, _XmlConfig.Spin.Spin_1.ItemList[resultIndex].RewardType);
            VB.Init.IsQuestCompleted(TaskType.Turntable, 1);
        });
    }

    public void Spin(float target, Action<GameObject, float> callback, bool auto)
    {
        // A call made while a turn is running measures the new turn from 0 rather than from
        // rotation.
        if (spining) rotation = 0;
        // Duration adds one second per 600 degrees to a 2.5 s base; for example, target 1800 from
        // rotation 0 gives 5.5 s.
        var spinTime = Mathf.Abs(target - rotation) / 600f + 2.5f;
        spining = true;
        StartCoroutine(Begin(target, spinTime, callback, auto));
        var runClip = Resources.Load<AudioClip>("Audios/spin_run");
        // The run clip repeats as many whole times as fit in spinTime. The slow clip fills the
        // remainder in whole plays and starts slowCount clip lengths before spinTime, so it ends
        // with the turn.
        var runCount = (int)(spinTime / runClip.length);
        StartCoroutine(AudioManager.Init.PlayShot(runClip, runCount));
        var slowClip = Resources.Load<AudioClip>("Audios/spin_slow");
        var slowCount = (int)((spinTime - runClip.length * runCount) / slowClip.length);
        StartCoroutine(PlaySpinSlow(slowClip, spinTime - slowClip.length * slowCount, slowCount));
    }

    private IEnumerator PlaySpinSlow(AudioClip clip, float wait, int count)
    {
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(wait));
        StartCoroutine(AudioManager.Init.PlayShot(clip, count));
    }

    private IEnumerator Begin(float target, float spinTime, Action<GameObject, float> callback, bool auto)
    {
        // Auto turns use InOutQuad; others use InOutBack, which overshoots the target and settles
        // back.
        if (auto)
            transform.DORotate(new Vector3(0, 0, target), spinTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad).SetUpdate(true);
        else
            transform.DORotate(new Vector3(0, 0, target), spinTime, RotateMode.FastBeyond360).SetEase(Ease.InOutBack).SetUpdate(true);
        // Waits in real time for the tween's duration. The callback receives this wheel and the
        // target angle, and spining is cleared only after the bonus sound starts.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(spinTime));
        if (callback != null)
            callback.Invoke(gameObject, target);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/create_bonus"));
        spining = false;
    }
}
