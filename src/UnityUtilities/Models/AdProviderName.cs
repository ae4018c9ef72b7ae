namespace UnityUtilities.Models
{
    // Ad networks AdManager knows; key of AdSettings.Providers.
    public enum AdProviderName
    {
        Admob,
        Unity
    }
}
