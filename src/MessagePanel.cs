using System;
using Language;
using UnityEngine;

/// <summary>
/// One-button message box. Init() readies a panel that its host canvas keeps and hides
/// (IAPInterface, FestivalConfigManager); Init(content, button, action) shows a copy made for one
/// message, which its button or the back key closes and destroys. Only the button runs the action.
/// </summary>
public class MessagePanel : MonoBehaviour
{
    public LanguageText Content;
    public LanguageText ButtonText;

    private Action onAction;
    private bool keep;
    private string backKey;

    public void Init()
    {
        keep = true;
        onAction = null;
    }

    public void Init(string content, string buttonText, Action onAction)
    {
        keep = false;
        this.onAction = onAction;
        Content.Text.text = content;
        ButtonText.Text.text = buttonText;

        // Callers parent the copy first; it then fills its parent.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }
        gameObject.SetActive(true);
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, true);
    }

    /// <summary>
    /// 2 closes without the action; any other index is the button: the action runs, then the panel closes.
    /// </summary>
    public void OnClick(int index)
    {
        Action action = onAction;
        onAction = null;
        Close();
        if (index != 2 && action != null)
        {
            action();
        }
    }

    bool BackKeyPressed(string key)
    {
        OnClick(2);
        return false;
    }

    private void Close()
    {
        if (backKey != null)
        {
            BackKeyManager.Init.RescindDelegate(backKey);
            backKey = null;
        }
        if (!keep)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (backKey != null && BackKeyManager.Init != null)
        {
            BackKeyManager.Init.RescindDelegate(backKey);
        }
    }
}
