/*
 * Shows a guide card stretched over its parent with a language-specific start button. The button
 * or the back key dismisses it with a rotate-out, advancing the saved guide step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideScript : MonoBehaviour {

    public Sprite start_cn;

    public Sprite start_en;

    private Transform bg;

    private bool closing;

	// Use this for initialization
	void Start () {
        // Zero offsets stretch the card to fill its parent.
        RectTransform rt = this.GetComponent<RectTransform>();
        rt.offsetMin = new Vector2(0, 0);
        rt.offsetMax = new Vector2(0, 0);

        this.transform.localScale = Vector3.one;

        bg = this.transform.Find("bg");
        bg.localRotation = Quaternion.Euler(0, 0, 0);

        Image im = bg.Find("btn").GetComponent<Image>();
        // LanIndex 0 picks the English sprite; any other value picks the Chinese one.
        im.sprite = VB.Init.LanIndex == 0 ? start_en : start_cn;

        BackKeyManager.Init.ReceiveDelegateArgsFunc("GuideScript", BackKeyPressed);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    private void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("GuideScript");
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                // GuideIndex advances once per close and stops at 6; presses during the
                // rotate-out are ignored.
                if (closing)
                {
                    break;
                }
                closing = true;
                if (GameDataManager.GameData.GuideIndex < 6)
                {
                    GameDataManager.GameData.GuideIndex += 1;
                }
                // The rotation runs on unscaled time and destroys the card when done; OnDestroy
                // then removes the back key handler.
                bg.DORotate(new Vector3(0, 0, -90), 0.6f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate ()
                {
                    Destroy(this.gameObject);
                });
                break;
        }
    }
}
