namespace Style
{
    // Font style of a FontHelper label: Normal keeps the fixed Latin font, Localized follows the language.
    public enum TextStyle
    {
        Normal,
        Localized
    }
}
