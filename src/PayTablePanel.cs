/*
 * Builds a vertical pay-table list and scrolls it by hand from drag gestures. Start creates one
 * PayTableDetails row per pay-table config entry, spaced 116 units apart with the first row
 * resting at y 222, and slides the first six rows in from below. Dragging shifts every row by the
 * same amount within an overscroll band. Releasing flings the rows by a multiple of the recent
 * drag speed, then springs them back if the list ended past either end. The back key and the close
 * button destroy the panel.
 */
using DG.Tweening;
using Language;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


public class PayTablePanel : MonoBehaviour
{
    public GameObject payTableDetails;

    GameObject Panel;

    System.DateTime initTime;

    bool pressed = false;

    float offset = 0;

    Transform firstChild;

    List<float> move = new List<float>();

    void Start()
    {
        var drag = GetComponent<DragRecognizer>();

        drag.OnGesture += drag_OnGesture;

        initTime = TimeManager.Init.Now();

        Panel = transform.Find("Panel").gameObject;


        // Example: row 0 starts at 222 - 6*116 = -474 and tweens up to 222; row 5 starts 0.4 s
        // later, so its tween ends at 0.9 s. SetUpdate(true) makes these tweens run independently
        // of Time.timeScale.
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.PayTable.List.Count; i++)
        {
            var go = Instantiate(payTableDetails);
            go.transform.SetParent(Panel.transform, false);

            if (i < 6)
            {
                go.transform.localPosition = new Vector3(0, 222 - (i + 6) * 116);

                Tweener tweener = go.transform.DOLocalMoveY(222 - i * 116, 0.5f, false);

                tweener.SetEase(Ease.OutQuart);

                tweener.SetDelay(0.08f * i);

                tweener.SetUpdate(true);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 222 - i * 116);
            }

            PayTableDetails pdet = go.GetComponent<PayTableDetails>();

            // The icon path from config is loaded from Resources, and the same sprite fills all
            // three icons; the description key is "paytable" followed by the entry ID.
            Sprite icon = Resources.Load<Sprite>(XmlConfigManager.Init._XmlConfig.PayTable.List[i].icon);

            pdet.icon1.sprite = icon;
            pdet.icon3.sprite = icon;
            pdet.icon2.sprite = icon;
            pdet.DescText.text = Language.LanguageService.Instance.GetFromFile("Help", "paytable" + XmlConfigManager.Init._XmlConfig.PayTable.List[i].ID.ToString(), string.Empty);
        }

        BackKeyManager.Init.ReceiveDelegateArgsFunc("PayTablePanel", BackKeyPressed, true);
    }

    void drag_OnGesture(DragGesture gesture)
    {
        // Gestures are ignored for the first second, which covers the intro slide that ends at 0.9
        // s.
        if (TimeManager.Init.Now() - initTime <= System.TimeSpan.FromSeconds(1))
        {
            return;
        }

        switch (gesture.State)
        {

            case GestureRecognitionState.Started:

                move.Clear();

                for (int i = 0; i < Panel.transform.childCount; i++)
                {
                    var row = Panel.transform.GetChild(i);

                    // Killing running tweens lets the finger take over from a fling or spring-back
                    // that is still in progress.
                    row.transform.DOKill();
                }

                break;

            case GestureRecognitionState.InProgress:

                if (firstChild == null && Panel.transform.childCount > 0)
                {
                    firstChild = Panel.transform.GetChild(0);
                }

                // Offset is how far the first row sits above its rest position; 0 means the list
                // is at its start, and negative means it is pulled past it.
                offset = firstChild.localPosition.y - 222;
                //此处换算比例是 1280*800和设计分辨率的比例。
                var deltaMove = gesture.DeltaMove.y * (800f / Screen.height);

                // The history restarts on a change of direction and keeps only the last four
                // deltas, so the fling uses only the latest motion in one direction.
                if (move.Count > 0)
                {
                    if ((move[move.Count - 1] > 0 && deltaMove < 0) || (move[move.Count - 1] < 0 && deltaMove > 0))
                    {
                        move.Clear();
                    }
                }

                move.Add(deltaMove);

                if (move.Count > 4)
                {
                    move.RemoveAt(0);
                }

                // Negative moves may pull the list to offset -150 at most; positive moves stop at
                // 150 beyond maxOffset, the scroll range past the first five rows. Example: 8 rows
                // give maxOffset 348, so offset may reach 498.
                if (deltaMove < 0)
                {
                    float up = offset + deltaMove;

                    if (up < -150)
                    {
                        up = -150;
                    }

                    deltaMove = up - offset;

                }
                else
                {
                    int maxOffset = (Panel.transform.childCount - 5) * 116;

                    if (maxOffset < 0)
                    {
                        maxOffset = 0;
                    }

                    float down = offset + deltaMove;

                    if (down > 150 + maxOffset)
                    {
                        down = 150 + maxOffset;
                    }

                    deltaMove = down - offset;
                }

                // All rows move by the same clamped delta, so their spacing never changes.
                for (int i = 0; i < Panel.transform.childCount; i++)
                {
                    Panel.transform.GetChild(i).transform.localPosition += new Vector3(0, deltaMove, 0);
                }

                break;

            case GestureRecognitionState.Ended:

                if (firstChild == null && Panel.transform.childCount > 0)
                {
                    firstChild = Panel.transform.GetChild(0);
                }

                offset = firstChild.localPosition.y - 222;
                //此处换算比例是 1280*800和设计分辨率的比例。
                move.Add(gesture.DeltaMove.y * (800f / Screen.height));

                float sum = 0;

                for (int i = 0; i < move.Count; i++)
                {
                    sum += move[i];
                }

                float avg = sum / move.Count;

                int flingMaxOffset = (Panel.transform.childCount - 5) * 116;

                if (flingMaxOffset < 0)
                {
                    flingMaxOffset = 0;
                }

                // The fling travels 23 times the average delta and is clamped to the same band.
                // Example: offset 40 and average -10 give 40 - 230 = -190, clamped to -150, so the
                // average becomes (-150 - 40) / 23, about -8.26.
                int flingFactor = 23;

                if (avg < 0)
                {
                    float up = offset + avg * flingFactor;

                    if (up < -150)
                    {
                        up = -150;
                    }

                    avg = (up - offset) / flingFactor;
                }
                else
                {
                    float down = offset + avg * flingFactor;

                    if (down > 150 + flingMaxOffset)
                    {
                        down = 150 + flingMaxOffset;
                    }

                    avg = (down - offset) / flingFactor;
                }

                for (int i = 0; i < Panel.transform.childCount; i++)
                {
                    var row = Panel.transform.GetChild(i);

                    Tweener tween = row.transform.DOLocalMoveY(row.transform.localPosition.y + avg * flingFactor, 0.6f, false);

                    tween.SetEase(Ease.OutQuart);

                    tween.SetUpdate(true);
                }

                // Offset now holds where the fling ends. If that is before the start or past
                // flingMaxOffset, a 0.5 s tween delayed by 0.1 s sends the rows back to their rest
                // slots, shifted by flingMaxOffset at the far end.
                offset += avg * flingFactor;

                if (offset < 0)
                {
                    for (int i = 0; i < Panel.transform.childCount; i++)
                    {
                        var row = Panel.transform.GetChild(i);

                        Tweener tween = row.transform.DOLocalMoveY(222 - i * 116, 0.5f, false);

                        tween.SetEase(Ease.OutQuart);

                        tween.SetDelay(0.1f);

                        tween.SetUpdate(true);
                    }
                }
                else if (offset > flingMaxOffset)
                {
                    for (int i = 0; i < Panel.transform.childCount; i++)
                    {
                        var row = Panel.transform.GetChild(i);

                        Tweener tween = row.transform.DOLocalMoveY(222 - i * 116 + flingMaxOffset, 0.5f, false);

                        tween.SetEase(Ease.OutQuart);

                        tween.SetDelay(0.1f);

                        tween.SetUpdate(true);
                    }
                }


                move.Clear();

                break;
        }
    }

    bool BackKeyPressed(string key)
    {
        Destroy(gameObject);

        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("PayTablePanel");
    }

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();

        switch (index)
        {
            case 0:
                Destroy(gameObject);
                break;
        }
    }
	
	void Update () {
		
	}
}
