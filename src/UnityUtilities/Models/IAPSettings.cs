namespace UnityUtilities.Models
{
    /// <summary>
    /// IAPManager settings: sandbox mode, the Google Play licence key and the products sold.
    /// </summary>
    public class IAPSettings
    {
        public bool SandboxEnabled;
        public string GooglePublicKey;
        public MarketProduct[] Products;
    }
}
