/*
 * Starts Unity IAP with only the subscription product registered, and fetches article products on
 * demand when one is bought. A purchase first stores its three callbacks in fields. The store then
 * calls ProcessPurchase, which hands the receipt to ShopService and leaves the purchase pending
 * until the server reports success; only then is the purchase confirmed to the store and completed
 * raised. Buying needs OnInitialized to have run, since _controller is null before it. One set of
 * callbacks is held at a time, so starting a second purchase replaces those of the first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TELTALIA
{
    /// <summary>
    /// Buys drill store articles and the coach subscription in the app store of the phone (Unity IAP); a purchase counts
    /// once the server has verified its receipt (ShopService.Complete...). Desktop platforms buy on the web instead.
    /// </summary>
    public class InAppPurchaseStore : IInAppPurchaseStore, IStoreListener
    {
        private const string SubscriptionProductId = "teltalia_coach_subscription";

        private readonly ShopService _shopService;
        private IStoreController _controller;
        /// <summary>
        /// Callbacks of the purchase in progress, set by setCallbacks and read by ProcessPurchase
        /// and OnPurchaseFailed.
        /// </summary>
        private Action _processingPurchase;
        private Action _completed;
        private IInAppPurchaseStore.PurchaseFailed _failed;

        public InAppPurchaseStore(ShopService shopService)
        {
            _shopService = shopService;
            // Initialization is asynchronous; the store calls OnInitialized later, which sets
            // _controller.
            UnityPurchasing.Initialize(this, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct(SubscriptionProductId, ProductType.Subscription));
        }

        public bool SupportsInAppStore => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

        public bool IsInitialized => _controller != null;

        public bool CanBuyArticle(Article article)
        {
            // False when the article has no id for the current platform's store.
            return !string.IsNullOrEmpty(productIdOf(article));
        }

        public void BuyArticle(Article article, Action processingPurchase, Action completed, IInAppPurchaseStore.PurchaseFailed failed)
        {
            var productId = productIdOf(article);
            setCallbacks(processingPurchase, completed, failed);
            // Article products aren't registered at start, so the product is fetched as
            // NonConsumable first. The purchase starts only after the fetch succeeds, and a fetch
            // failure reaches failed with true.
            _controller.FetchAdditionalProducts(new HashSet<ProductDefinition> { new ProductDefinition(productId, ProductType.NonConsumable) },
                () => _controller.InitiatePurchase(productId),
                reason => failed?.Invoke(true, reason.ToString()));
        }

        public void BuySubscription(Action processingPurchase, Action completed, IInAppPurchaseStore.PurchaseFailed failed)
        {
            setCallbacks(processingPurchase, completed, failed);
            // The subscription was registered at start, so no fetch is needed.
            _controller.InitiatePurchase(SubscriptionProductId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
        }

        // Paid in the store: the server verifies the receipt, then the purchase is confirmed to the store.
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            var productId = product.definition.id;
            _processingPurchase?.Invoke();
            Action onSuccess = () =>
            {
                _controller.ConfirmPendingPurchase(product);
                _completed?.Invoke();
            };
            // Server failures pass false and drop the code, while store failures (OnPurchaseFailed
            // and the fetch) pass true.
            Action<int, string> onFail = (code, message) => _failed?.Invoke(false, message);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iPhone the receipt is JSON whose Payload field goes to the server; the Play
                // Store calls send the transaction id and the app identifier instead.
                var receipt = (string)JObject.Parse(product.receipt)["Payload"];
                if (productId == SubscriptionProductId)
                    _shopService.CompleteSubscriptionPurchaseForAppleStore(receipt, onSuccess, onFail);
                else
                    _shopService.CompletePackagePurchaseForAppleStore(receipt, productId, onSuccess, onFail);
            }
            else if (productId == SubscriptionProductId)
            {
                _shopService.CompleteSubscriptionPurchaseForPlayStore(product.transactionID, Application.identifier, productId, onSuccess, onFail);
            }
            else
            {
                _shopService.CompletePackagePurchaseForPlayStore(product.transactionID, Application.identifier, productId, onSuccess, onFail);
            }
            // Pending keeps the transaction open in the store until ConfirmPendingPurchase runs in
            // onSuccess; after a server failure it stays unconfirmed.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            _failed?.Invoke(true, failureReason.ToString());
        }

        private void setCallbacks(Action processingPurchase, Action completed, IInAppPurchaseStore.PurchaseFailed failed)
        {
            _processingPurchase = processingPurchase;
            _completed = completed;
            _failed = failed;
        }

        private static string productIdOf(Article article)
        {
            // iPhone uses the Apple id; every other platform, desktop included, uses the Google
            // id.
            return Application.platform == RuntimePlatform.IPhonePlayer ? article.AppleId : article.GoogleId;
        }
    }
}
