// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): the product types the scripts read, and
// StoreStandIn, a billing store the game's IAP code hands on to. Billing answers unpaid: a purchase
// fails with PaymentDeclined unless a test has set StoreStandIn.ApproveForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        /// <summary>The id of the last approved purchase of this product; null before one.</summary>
        public string transactionID { get; internal set; }

        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    /// <summary>
    /// The billing store. It has no store catalogue, so it knows no prices: localizedPriceString is
    /// empty. Answers come one frame later, as a store answers asynchronously.
    /// </summary>
    public static class StoreStandIn
    {
        /// <summary>Only a test sets this. While false (the default) every purchase is declined.</summary>
        public static bool ApproveForTest;

        private static Product[] products;

        /// <summary>Makes the products (the type is accepted; every product sells the same way here).</summary>
        public static Product[] Initialize(IEnumerable<(string id, string storeId, ProductType type)> definitions)
        {
            var list = new List<Product>();
            foreach (var d in definitions)
            {
                list.Add(new Product(new ProductDefinition(d.id, d.storeId), new ProductMetadata(string.Empty)));
            }
            products = list.ToArray();
            return products;
        }

        /// <summary>
        /// One frame later: onSuccess(product) with a new transactionID when ApproveForTest is set;
        /// otherwise onFailed(product, PaymentDeclined). Before Initialize: onFailed(null,
        /// PurchasingUnavailable); an unknown id: onFailed(null, ProductUnavailable).
        /// </summary>
        public static void Purchase(string id, Action<Product> onSuccess, Action<Product, PurchaseFailureReason> onFailed)
        {
            Product product = products == null ? null : Array.Find(products, p => p.definition.id == id);
            PurchaseFailureReason reason = products == null ? PurchaseFailureReason.PurchasingUnavailable
                : product == null ? PurchaseFailureReason.ProductUnavailable
                : PurchaseFailureReason.PaymentDeclined;
            bool approved = product != null && ApproveForTest;
            Debug.Log("StoreStandIn: purchase " + id + (approved ? " approved (test)" : " failed: " + reason));
            StandIns.NextFrame.Run(() =>
            {
                if (approved)
                {
                    product.transactionID = Guid.NewGuid().ToString("N");
                    onSuccess(product);
                }
                else
                {
                    onFailed(product, reason);
                }
            });
        }
    }
}
