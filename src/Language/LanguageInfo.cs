namespace Language
{
    /// <summary>
    /// A language by the name its tables use: "Chinese", "Traditional" or a system language name
    /// such as "English".
    /// </summary>
    public class LanguageInfo
    {
        public LanguageInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
