/*
 * Sets up the splash screen. Start restores the saved language, picks one of four background
 * colours at random, starts a tip that changes every 1.5 seconds and makes the back key quit. The
 * static isfirst flag lasts across scene reloads, so the ad level check runs only when the splash
 * is shown again in the same run.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SplashScene : MonoBehaviour
{
    static bool isfirst = true;
    private Text tips;
    void Start()
    {
        if (CryptoPrefs.HasKey("Language"))
        {
            string str = CryptoPrefs.GetString("Language", string.Empty);
            // An empty saved value keeps the current language.
            if (!(string.IsNullOrEmpty(str)))
            {
                Language.LanguageService.Instance.Language = new Language.LanguageInfo(str);
                CurrentLanguage.SetLanguage(Language.LanguageService.Instance.Language.Name);
            }
        }
        if (!isfirst)
        {
            ADController.Init.LoadLevelCheck(false);
        }
        isfirst = false;
        Camera c = GameObject.Find("Main Camera").GetComponent<Camera>();
        // The int overload excludes 5, so i is 1 to 4 and the default branch handles 4.
        int i = UnityEngine.Random.Range(1, 5);
        switch (i)
        {
            case 1:
                c.backgroundColor = new Color(0.11372549F, 0.75686276F, 0.5176471F);//lanse
                break;
            case 2:
                c.backgroundColor = new Color(0.47058824F, 0.2784314F, 0.9607843F);//zise
                break;
            case 3:
                c.backgroundColor = new Color(0.9607843F, 0.5372549F, 0.2784314F);//ju
                break;
            default:
                c.backgroundColor = new Color(0.9607843F, 0.2784314F, 0.3137255F);//fen
                break;
        }
        tips = GameObject.Find("tips").GetComponent<Text>();
        InvokeRepeating("RdmTips", 0f, 1.5f);
        SocialManager.Init.Refresh();
        // Registered under a fixed name, which OnDestroy uses to withdraw it.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("SplashScene", BackKeyPressed, false, 1f);

    }
    bool BackKeyPressed(string key)
    {
        Application.Quit();
        return false;
    }
    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("SplashScene");
    }
    float deltatime;
    // Update is called once per frame
    void Update()
    {

        deltatime = Time.unscaledDeltaTime;
        if (deltatime >= 0.05f)
        {
            deltatime = 0.05f;
        }
    }


    public void RdmTips()
    {
        // The int range excludes 10, so the tip keys run from tips0 to tips9.
        tips.text = Language.LanguageService.Instance.GetFromFile("Help", "tips" + UnityEngine.Random.Range(0, 10));
    }
}
