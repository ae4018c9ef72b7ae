/*
 * Drives one day's reward slot. Today swaps the background sprite according to the day and starts
 * a looping bounce of the reward icon. Reward ends that loop and shows the tick, while
 * AlreadyReceive shows the tick alone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class DailyRewardScript : MonoBehaviour
{
    private bool today;

    private Vector3 pos;

    private GameObject icon;

    private void Start()
    {
        
    }

    public void SetAmount(int amount)
    {
        var lb_count = transform.Find("lb_count").GetComponent<Text>();
        lb_count.text = amount.ToString();
    }

    public void Today(int day)
    {
        icon = transform.Find("im_reward").gameObject;
        pos = icon.transform.localPosition;
        today = true;
        // Days up to 4 use btn_on, days 5 and 6 use btn_m, and day 7 or later uses btin_big; for
        // example, day 5 gets btn_m.
        if (day <= 4)
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/DailyReward/btn_on");
        }
        else if (day <= 6)
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/DailyReward/btn_m");
        }
        else
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/DailyReward/btin_big");
        }
       
        StartCoroutine(bounce());
    }

    private IEnumerator bounce()
    {
        // The loop checks today again after each 3 s real-time wait, so Reward stops it on the
        // next pass; it depends on Today having set icon and pos.
        while (today)
        {
            // Each jump brings the icon back to pos with three hops 10 units high over 1.5 s,
            // ignoring the timescale.
            icon.transform.DOLocalJump(pos, 10f, 3, 1.5f).SetEase(Ease.InSine).SetUpdate(true);
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(3f));
            // DOComplete moves any unfinished tween straight to its end before the next jump
            // starts.
            icon.transform.DOComplete();
            icon.transform.DOLocalJump(pos, 10f, 3, 1.5f).SetEase(Ease.InSine).SetUpdate(true);
        }
    }

    public void Reward()
    {
        today = false;
        var im_tick = transform.Find("im_tick").gameObject;
        im_tick.SetActive(true);
    }

    public void AlreadyReceive()
    {
        var im_tick = transform.Find("im_tick").gameObject;
        im_tick.SetActive(true);
    }

    void Update()
    {

    }

    private void OnDestroy()
    {
    }
}
