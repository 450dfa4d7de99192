/*
 * Hosts the newsletter confirmation XAML and passes navigation to a view model created through the
 * service locator's container. The view model is created in OnInitialized, so NavigateTo needs
 * initialization to have run first. Leaving the view takes no work: both navigate-from methods
 * call their callback straight away.
 */
using System;
using Zenject;
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using Noesis;
using TELTALIA.ViewModels.Coach;

namespace TELTALIA.Views.Coach
{
    public class NewsletterConfirmationWindow : NoesisUserControl
    {
        NewsletterConfirmationViewModel _viewModel;

        #region Public Methods

        public NewsletterConfirmationWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/NewsletterConfirmationWindow.xaml");
        }

        #endregion

        #region Event Handlers

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            // Instantiate builds a new view model with its dependencies injected, and it becomes
            // the data context for the XAML bindings.
            this._viewModel = ServiceLocator.Instance.Container.Instantiate<NewsletterConfirmationViewModel>();
            this.DataContext = _viewModel;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
        }
        
        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }
        #endregion

    }
}
