using System.Collections.Generic;

namespace UnityUtilities.Models
{
    /// <summary>
    /// AdManager settings: the home-ad page, banner refresh and the unit ids of each provider.
    /// </summary>
    public class AdSettings
    {
        public string HomeAdUrl;
        public bool AutoRefreshBanner;
        /// <summary>Seconds between banner refreshes.</summary>
        public float AutoRefreshBannerInterval = 30f;
        public Dictionary<AdProviderName, AdProvider> Providers;

        public AdProvider this[AdProviderName name]
        {
            get { return Providers[name]; }
        }
    }
}
