/*
 * Pages through a list of tutorial panels with previous and next buttons. The incoming page slides
 * to x 0 and the outgoing one 449 units aside. The close button or the back key destroys the
 * object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpScript : MonoBehaviour
{

    /// <summary>
    /// Points at the most recently awakened instance.
    /// </summary>
    public static HelpScript Instance;

    public List<GameObject> TutorialList;

    public Button preBtn;

    public Button proBtn;

    private int currentIndex;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        BackKeyManager.Init.ReceiveDelegateArgsFunc("Help", BackKeyPressed);

        currentIndex = 0;
        
        InitBtn();
    }

    private bool BackKeyPressed(string key)
    {
        Destroy(this.gameObject);
        return false;
    }

    private void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("Help");
    }

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            //close
            case 0:
                Destroy(this.gameObject);
                break;
            //pre
            case 1:
                if (currentIndex <= 0)
                {
                    return;
                }
                // Completes any running slides first, so pages sit at their final positions before
                // the new tweens start.
                InitTutorial();
                currentIndex--;
                InitBtn();
                TutorialList[currentIndex].transform.DOLocalMoveX(0, 0.55f).SetUpdate(true);
                // Going back, the page that was shown slides right to 449; going forward, it
                // slides left to -449.
                TutorialList[currentIndex + 1].transform.DOLocalMoveX(449, 0.5f).SetUpdate(true);
                break;
            //next
            case 2:
                if (currentIndex >= TutorialList.Count - 1)
                {
                    return;
                }
                InitTutorial();
                currentIndex++;
                InitBtn();
                TutorialList[currentIndex].transform.DOLocalMoveX(0, 0.55f).SetUpdate(true);
                TutorialList[currentIndex - 1].transform.DOLocalMoveX(-449, 0.5f).SetUpdate(true);
                break;
        }
    }

    void InitTutorial()
    {
        for (int i = 0; i < TutorialList.Count; i++)
        {
            TutorialList[i].transform.DOKill(true);
        }
    }

    void InitBtn()
    {
        // The buttons are disabled at the ends of the list; with a single page both are off.
        preBtn.interactable = (currentIndex != 0);
        proBtn.interactable = (currentIndex != TutorialList.Count - 1);
    }
}
