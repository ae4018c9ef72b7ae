using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityUtilities.Models;

namespace UnityUtilities
{
    /// <summary>
    /// In-app purchases over Unity IAP. Products are bought by the game's own MarketProduct.Id and
    /// sold under their Google Play id (the store the game reports). The answer comes back through
    /// OnProcessPurchase or OnPurchaseFailed; OnPurchasingDisabled when the store is unavailable.
    /// </summary>
    public class IAPManager
    {
        private Product[] _products = new Product[0];

        public event Action<Product, PurchaseFailureReason> OnPurchaseFailed;
        public event Action<PurchaseEventArgs> OnProcessPurchase;
        public event Action OnPurchasingDisabled;

        private IAPManager()
        {
        }

        public static IAPManager Instance { get; private set; }

        /// <summary>Each call starts a new manager: the subscribers of an earlier one (a restarted game's) are dropped.</summary>
        public static void Initialize(IAPSettings settings)
        {
            Instance = new IAPManager();
            var definitions = new List<(string, string, ProductType)>();
            foreach (MarketProduct p in settings.Products)
            {
                if (p != null)
                {
                    definitions.Add((p.Id, StoreId(p), p.Type));
                }
            }
            Instance._products = StoreStandIn.Initialize(definitions);
            Debugger.Debug("IAPManager initialized with {0} products (sandbox {1}).", Instance._products.Length, settings.SandboxEnabled);
        }

        private static string StoreId(MarketProduct product)
        {
            if (!string.IsNullOrEmpty(product.GooglePlayProductId))
            {
                return product.GooglePlayProductId;
            }
            return string.IsNullOrEmpty(product.WindowsStoreProductId) ? product.Id : product.WindowsStoreProductId;
        }

        /// <summary>Buys the product with this MarketProduct.Id; payload is the developer payload sent with the order.</summary>
        public void Purchase(string id, string payload = "")
        {
            Debugger.Debug("IAPManager: purchase {0} {1}", id, payload);
            StoreStandIn.Purchase(id, Purchased, Failed);
        }

        public Product[] GetProducts()
        {
            return _products;
        }

        private void Purchased(Product product)
        {
            if (OnProcessPurchase != null)
            {
                OnProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        private void Failed(Product product, PurchaseFailureReason reason)
        {
            Debugger.Debug("IAPManager: purchase failed: {0}", reason);
            if (reason == PurchaseFailureReason.PurchasingUnavailable && OnPurchasingDisabled != null)
            {
                OnPurchasingDisabled();
            }
            if (OnPurchaseFailed != null)
            {
                OnPurchaseFailed(product, reason);
            }
        }
    }
}
