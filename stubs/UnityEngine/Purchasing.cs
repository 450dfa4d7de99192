// Stand-in for UnityEngine.Purchasing (Unity IAP; no app store is available here): a store that knows the products
// it is given and answers every purchase unpaid (PurchaseFailureReason.PaymentDeclined).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initialize hands the listener a controller built from the builder's product definitions.
    /// FetchAdditionalProducts appends only definitions whose id is not yet known, then reports
    /// success. InitiatePurchase answers through OnPurchaseFailed alone: it reports
    /// ProductUnavailable, with a throwaway Product, for an unknown id, and PaymentDeclined
    /// otherwise.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Pending }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => _instance;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            // The product type is dropped here, while Unity keeps it on the definition.
            this.id = id;
        }

        public string id { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        public string transactionID { get; }
        /// <summary>JSON {Store, TransactionID, Payload}, null until paid (never, here).</summary>
        public string receipt { get; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The stand-in store is available at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs before Initialize returns, whereas Unity IAP reports
            // initialization later, once the store has answered.
            listener.OnInitialized(new StoreController(listener, builder.Products), new ExtensionProvider());
        }

        private class ExtensionProvider : IExtensionProvider { }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;
            private readonly List<Product> _products;

            public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                _listener = listener;
                _products = definitions.Select(d => new Product(d)).ToList();
            }

            public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                _products.AddRange(additionalProducts.Where(d => _products.All(p => p.definition.id != d.id)).Select(d => new Product(d)));
                successCallback();
            }

            public void InitiatePurchase(string productId)
            {
                var product = _products.FirstOrDefault(p => p.definition.id == productId);
                if (product == null)
                {
                    _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                }
                else
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            // The stand-in keeps no pending purchases.
            public void ConfirmPendingPurchase(Product product)
            {
            }
        }
    }
}
