using Language;
using UnityEngine;

public class CurrentLanguage
{
    static string language;
    public static string Language
    {
        get
        {
            // A saved language always wins; the system language is only a fallback.
            if (GameDataManager.GameData == null || string.IsNullOrEmpty(GameDataManager.GameData.Language))
            {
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
        language = value;
        // Texts refresh before fonts, as FontHelper picks its font from Language. Only active
        // objects are found.
        var languags = GameObject.FindObjectsOfType<LanguageText>();
        if (languags == null) return;
        for (int i = 0; i < languags.Length; i++)
        {
            languags[i].SetText(languags[i].File,languags[i].Key,string.Empty,languags[i].param);    
        }
        var fonthelpers = GameObject.FindObjectsOfType<Style.FontHelper>();
        if (fonthelpers == null) return;
        for (int i = 0; i < fonthelpers.Length; i++)
        {
            fonthelpers[i].Refresh();
        }
    }
}
