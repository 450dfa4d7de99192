/*
 * Shows a reason text passed in on navigation and offers to buy a subscription through the in-app
 * store, or to close. NavigateTo must run before either command executes, because both call the
 * navigation callback it stores. Buying is enabled only while the store supports in-app purchases
 * and is initialized. A successful purchase navigates to "AnyView". A failure leaves the window
 * open with the store's error text in WarningMessage.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// Sales window shown when a limited (expired) coach reaches a limit: says why and buys the coach licence in the app store.
    /// </summary>
    public class PurchuaseCoachLicenseViewModel : BaseViewModel, INavigationAware
    {
        private readonly IInAppPurchaseStore _inAppStore;
        private Action<string, object[]> _requestNavigation;
        private string _message;
        private string _warningMessage;

        public string Message
        {
            get { return _message; }
            private set { _message = value; NotifyPropertyChanged(nameof(Message)); }
        }

        public string WarningMessage
        {
            get { return _warningMessage; }
            private set { _warningMessage = value; NotifyPropertyChanged(nameof(WarningMessage)); }
        }

        public Configuration Configuration { get; private set; }
        public Localizator Localizator { get; private set; }

        public RelayCommand BuyCommand { get; private set; }
        /// <summary>Closes the window (MainView closes it on any navigation request).</summary>
        public BaseCommand CloseCommand { get; private set; }

        public PurchuaseCoachLicenseViewModel(IInAppPurchaseStore inAppStore, Configuration configuration, Localizator localizator)
        {
            _inAppStore = inAppStore;
            Configuration = configuration;
            Localizator = localizator;
            BuyCommand = new RelayCommand(execute_Buy, o => _inAppStore.SupportsInAppStore && _inAppStore.IsInitialized);
            CloseCommand = new BaseCommand(o => _requestNavigation("AnyView", null));
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // The first navigation parameter is the reason text. A parameter that is not a string
            // gives null, and an empty parameter array throws.
            Message = parameters[0] as string;
            // Clears any warning left from a purchase attempt during an earlier visit.
            WarningMessage = null;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void execute_Buy(object o)
        {
            // Cleared first so that an earlier error does not stay visible while the new purchase
            // runs.
            WarningMessage = null;
            // Null is passed as the first argument. Success makes the same "AnyView" request that
            // CloseCommand makes. On failure the store-failure flag is ignored and only the
            // message is shown.
            _inAppStore.BuySubscription(null,
                () => _requestNavigation("AnyView", null),
                (isInAppStoreFailure, errorMessage) => WarningMessage = errorMessage);
        }
    }
}
