/*
 * Resolves the active language name and pushes language changes out to the scene. A non-empty
 * language saved in GameDataManager.GameData takes priority; otherwise a static value seeded from
 * the system language is used. SetLanguage stores a new value in that static field, then
 * re-applies text on every LanguageText and font on every FontHelper found in the scene.
 */
using Language;
using UnityEngine;

public class CurrentLanguage
{
    static string language;
    public static string Language
    {
        get
        {
            if (GameDataManager.GameData == null || string.IsNullOrEmpty(GameDataManager.GameData.Language))
            {
                // The system language is read only while the cached value is empty, so a value
                // from SetLanguage is not overwritten.
                if (string.IsNullOrEmpty(language)) language = Application.systemLanguage.ToString();
                // Chinese system language names are remapped to the names FontHelper switches on;
                // a language set by SetLanguage stays.
                if (language == SystemLanguage.Chinese.ToString())
                {
                    language = "Chinese";
                }
                else if (language == SystemLanguage.ChineseTraditional.ToString())
                {
                    language = "Traditional";
                }
                return language;
            }
            else
            {
                return GameDataManager.GameData.Language;
            }
        }
    }

    public static void SetLanguage(string value)
    {
        // This must be assigned before the refreshes below, because FontHelper.Refresh reads the
        // language back through the Language property.
        language = value;
        var languageTexts = GameObject.FindObjectsOfType<LanguageText>();
        if (languageTexts == null) return;
        for (int i = 0; i < languageTexts.Length; i++)
        {
            languageTexts[i].SetText(languageTexts[i].File,languageTexts[i].Key,string.Empty,languageTexts[i].param);    
        }
        // Fonts are refreshed after texts, and only if the LanguageText lookup did not return
        // early.
        var fontHelpers = GameObject.FindObjectsOfType<Style.FontHelper>();
        if (fontHelpers == null) return;
        for (int i = 0; i < fontHelpers.Length; i++)
        {
            fontHelpers[i].Refresh();
        }
    }
}
