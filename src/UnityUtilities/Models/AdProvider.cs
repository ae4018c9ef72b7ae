/*
 * Holds one ad network's app id and unit ids for each ad format, and reports whether a given
 * format can be served based on which unit ids are filled in.
 */
namespace UnityUtilities.Models
{
    public class AdProvider
    {
        public AdProviderName Name;
        public string AppId;
        public string BannerUnitId;
        public string FullscreenUnitId;
        public string VideoUnitId;

        /// <summary>
        /// A format counts as supported only when its unit id is neither null nor empty. A null
        /// BannerUnitId gives false for Banner.
        /// </summary>
        public bool SupportAdType(AdType type)
        {
            switch (type)
            {
                case AdType.Banner:
                    return !string.IsNullOrEmpty(BannerUnitId);
                case AdType.Fullscreen:
                    return !string.IsNullOrEmpty(FullscreenUnitId);
                case AdType.Video:

                    return false;
                default:
                    return false;
            }
        }
    }
}
