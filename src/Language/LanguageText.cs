using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    /// <summary>
    /// A Text drawn from the language tables. It keeps File, Key and param so that
    /// CurrentLanguage.SetLanguage can draw it again in a new language.
    /// </summary>
    public class LanguageText : MonoBehaviour
    {
        public string File;
        public string Key;
        public object[] param;
        public Text Text;

        void Awake()
        {
            if (Text == null)
            {
                Text = GetComponent<Text>();
            }
        }

        void Start()
        {
            // A File and Key set on the object in the scene are drawn when it starts.
            if (!string.IsNullOrEmpty(File) && !string.IsNullOrEmpty(Key))
            {
                SetText(File, Key, param);
            }
        }

        public void SetText(string file, string key, params object[] args)
        {
            SetText(file, key, string.Empty, args);
        }

        public void SetText(string file, string key, string defaultValue, params object[] args)
        {
            // A text that never had a key (set directly through Text) is left as it is.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            File = file;
            Key = key;
            param = args;
            if (Text == null)
            {
                Text = GetComponent<Text>();
            }
            Text.text = LanguageService.Instance.GetFromFile(file, key, defaultValue, args);
        }
    }
}
