/*
 * Declares in-app purchasing of an Article or a subscription, reporting through
 * processingPurchase, completed and a PurchaseFailed callback. PurchaseFailed is nested in the
 * interface, so outside code names it IInAppPurchaseStore.PurchaseFailed; SupportsInAppStore,
 * IsInitialized and CanBuyArticle are there for checks before buying.
 */
using TELTALIA.Models;
using System;

namespace TELTALIA
{
    public interface IInAppPurchaseStore
    {
        bool SupportsInAppStore { get; }
        bool IsInitialized { get; }
        void BuyArticle(Article article, Action processingPurchase, Action completed, PurchaseFailed failed);
        void BuySubscription(Action processingPurchase, Action completed, PurchaseFailed failed);
        bool CanBuyArticle(Article article);

        /// <summary>
        /// IsInAppStoreFailure = false if sas download of file failed.
        /// </summary>
        /// <param name="isInAppStoreFailure"></param>
        public delegate void PurchaseFailed(bool isInAppStoreFailure, string errorMessage);
    }
}
