/*
 * Animates a popup that fills its parent, spins two video icons every frame and bursts a random
 * number of stars about once a second. Each opening counts up VB.Init.BrokenTimes, and every fifth
 * one refreshes the full-screen ad. Its buttons close it, open the shop on the coins tab, or bring
 * up the ad panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BrokenScript : MonoBehaviour
{
	public List<Image> starList;
	public Transform video1;
	public Transform video2;
	// Use this for initialization
	void Start ()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(0f, 0f);
        rect.offsetMax = new Vector2(0f, 0f);
        this.transform.localScale = Vector3.one;
        for (int i=0; i < starList.Count; i++)
        {
            starList[i].transform.localScale = Vector3.zero;
        }
        VB.Init.BrokenTimes++;
        // Example: the 5th, 10th and 15th openings call RefreshFullAd(1).
        if (VB.Init.BrokenTimes % 5 == 0)
        {
            ADController.Init.RefreshFullAd(1);
        }
         BackKeyManager.Init.ReceiveDelegateArgsFunc(GetType().ToString(), BackKeyPressed);
        // This replaces the 0.5 start value, so the first burst comes more than one second after
        // Start.
        delayTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// 系统返回键事件处理
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }
    float delayTime = 0.5f;
        
    void Update ()
    {
        // Rotation is applied per frame, so the spin speed follows the frame rate.
        video1.Rotate(0,0,1);
        video2.Rotate(0,0,-2);
        if (Time.realtimeSinceStartup-delayTime>1)
        {
            delayTime = Time.realtimeSinceStartup;
            RefreshStar();
        }
    }
    void RefreshStar()
    {
        // The int Random.Range excludes its upper bound, giving 0 to Count+1, which is then
        // clamped to Count. With 3 stars, both 3 and 4 light all stars, so a full burst is twice
        // as likely as any other count.
        int count = Random.Range(0, starList.Count + 2);
        count = Mathf.Clamp(count,0, starList.Count);
        for (int i = 0; i < count; i++)
        {
            // The loop variable is copied so that each completion callback shrinks its own star.
            int index = i;
            starList[i].transform.DOScale(Vector3.one * Random.Range(1f, 2f), .4f)
                .SetUpdate(true).OnComplete(() =>
                {
                    starList[index].transform.DOScale(Vector3.zero, .55f)
                    .SetUpdate(true);
                });

            // An int angle from 0 to 354 times a factor from -2 to 1 gives -708 to 354 degrees,
            // and FastBeyond360 spins through the whole amount.
            starList[i].transform.DORotate(new Vector3(0, 0, 
                Random.Range(0, 355) * Random.Range(-2, 2)), .8f,RotateMode.FastBeyond360)
                .SetUpdate(true);
        }
    }
    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(GetType().ToString());
    }

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0:
                Destroy(this.gameObject);
                break;
            case 1:
                VB.Init.MallType = MallType.Coins;
                // The shop loads additively, so this scene stays underneath.
                UnityEngine.SceneManagement.SceneManager.LoadScene("ShopScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                Destroy(this.gameObject);
                break;
            case 2:
                ADScript ad = ADScript.Init;
                if (ad != null)
                {
                    if (!ad.gameObject.activeSelf)
                    {
                        ad.gameObject.SetActive(true);
                    }
                    ad.Pupup();

                }
                
                Destroy(this.gameObject);

                break;
        }
    }
}
