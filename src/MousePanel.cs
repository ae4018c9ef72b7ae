/*
 * A reward popup that offers a rewarded video. Pressing play shows a Vungle ad if one is ready;
 * otherwise the popup closes. When the ad-finished event reports success, the player is credited
 * one slot through the PlayScene on the main camera and the mouse show counter goes up. The panel
 * then destroys itself whether or not the ad succeeded.
 */
using AudienceNetwork;
using Language;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MousePanel : MonoBehaviour
{
    public UnityEngine.UI.Text countText;

    public GameObject Trail;

    bool reward = false;

    AudienceNetwork.InterstitialAd FullAd;

    void Start()
    {
        countText.text = "+" + 1;

        BackKeyManager.Init.ReceiveDelegateArgsFunc("MousePanel", BackKeyPressed, true);

        VungleScript.Init.onAdFinishedEvent += Vungle_onAdFinishedEvent;
    }

    private void Vungle_onAdFinishedEvent(object sender, ADEventArgs e)
    {
        FullAdCallback(e.Result);
    }

    bool BackKeyPressed(string key)
    {
        OnClick(0);

        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("MousePanel");
        VungleScript.Init.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                // Unsubscribing again in OnDestroy does no harm, since removing a handler that is
                // not attached to an event does nothing.
                VungleScript.Init.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
                Destroy(gameObject);
                break;
            case 1:
                AudioManager.Init.PlayBtnClick();
                if (VungleScript.Init.Playable)
                {
                    VungleScript.Init.PlayAd(new Dictionary<string, System.Object>
                        {
                            {"orientation", 1}
                    });
                }
                else
                {
                    OnClick(0);
                }
                break;   
        }
    }

    void FullAdCallback(bool success)
    {
        if (success)
        {
            
            // Guards against a repeated finished event granting the reward twice.
            if (!reward)
            {
                reward = true;

                var playScene = GameObject.Find("Main Camera").GetComponent<PlayScene>();


                playScene.CollectSlotCount(1, Trail);

                GameDataManager.GameData.MouseShowCount++;
            }
        }

        OnClick(0);
    }
}
