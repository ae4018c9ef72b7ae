using UnityEngine.Purchasing;

namespace UnityUtilities.Models
{
    /// <summary>
    /// A product sold: the game's own Id (passed to Purchase) and its id in each store.
    /// </summary>
    public class MarketProduct
    {
        public string Id;
        public string GooglePlayProductId;
        public string WindowsStoreProductId;
        public ProductType Type;
    }
}
