namespace UnityUtilities.Models
{
    // Kinds of ad a provider may serve.
    public enum AdType
    {
        Banner,
        Fullscreen,
        Video
    }
}
