/*
 * Shows a localized rename message built from Name, and closes through OnClick(0) or the back key
 * by hiding itself.
 */
using Language;
using UnityEngine;
using UnityEngine.UI;

public class SocialPanel : MonoBehaviour
{
    public string Name { set; get; }

    private void OnEnable()
    {
        var content = transform.Find("panel/bg/content").GetComponent<Text>();
        // Name must be set before the panel is enabled, since the text is built from it here.
        content.text = LanguageService.Instance.GetFromFile("UI", "FB.Rename", string.Empty, Name);
        // Registered under a fixed key each time the panel is shown, which OnClick(0) and OnDisable rescind.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("SocialPanel", BackKeyPressed);
    }

    private void OnDisable()
    {
        BackKeyManager.Init.RescindDelegate("SocialPanel");
    }

    private bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    private void Update()
    {
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                gameObject.SetActive(false);
                BackKeyManager.Init.RescindDelegate("SocialPanel");
                break;
        }
    }
}
