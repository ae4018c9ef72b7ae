/*
 * Assigns a font to the UI Text on the same GameObject. Normal style always gets one fixed font.
 * Any other style picks a font by CurrentLanguage.Language: "Chinese", "Traditional" or a default.
 * Loaded fonts are cached in a static dictionary keyed by resource path and shared by every
 * instance. Start calls Init and then Refresh, and CurrentLanguage.SetLanguage also calls Refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Language;

namespace Style
{
    public class FontHelper : MonoBehaviour
    {
        /// <summary>
        /// Because this lives for the whole app, each path is loaded once. A path whose Load
        /// returns null is cached as null and is not retried.
        /// </summary>
        private static Dictionary<string, Font> FontDic = new Dictionary<string, Font>();

        public TextStyle style;
        private Text label;

        void Start()
        {
            Init();
            Refresh();
        }

        void Init()
        {
            // The Text is looked up lazily, so Refresh still works when SetLanguage calls it
            // before this component's Start has run.
            if (label == null)
            {
                label = GetComponent<Text>();
            }
        }

        static Dictionary<string, int> lp;

        public void Refresh()
        {
            Init();
            // Normal style ignores the language entirely.
            if (style == TextStyle.Normal)
            {
                if (!FontDic.ContainsKey("Fonts/ARLRDBD"))
                {
                    FontDic["Fonts/ARLRDBD"] = Resources.Load<Font>("Fonts/ARLRDBD");
                }
                label.font = FontDic["Fonts/ARLRDBD"];
            }
            else
            {
                // For example, "Traditional" selects the traditional-script font, while "English"
                // or any other unlisted name falls through to the default font.
                switch (CurrentLanguage.Language)
                {
                    case "Chinese":
                        if (!FontDic.ContainsKey("Fonts/华康海报体W12"))
                        {
                            FontDic["Fonts/华康海报体W12"] = Resources.Load<Font>("Fonts/华康海报体W12");
                        }
                        label.font = FontDic["Fonts/华康海报体W12"];
                        break;
                    case "Traditional":
                        if (!FontDic.ContainsKey("Fonts/華康海報體W12"))
                        {
                            FontDic["Fonts/華康海報體W12"] = Resources.Load<Font>("Fonts/華康海報體W12");
                        }
                        label.font = FontDic["Fonts/華康海報體W12"];
                        break;
                    default:
                        if (!FontDic.ContainsKey("Fonts/ROCKOULTRAFLF_2"))
                        {
                            FontDic["Fonts/ROCKOULTRAFLF_2"] = Resources.Load<Font>("Fonts/ROCKOULTRAFLF_2");
                        }
                        label.font = FontDic["Fonts/ROCKOULTRAFLF_2"];
                        break;
                }
            }
        }
    }
}
