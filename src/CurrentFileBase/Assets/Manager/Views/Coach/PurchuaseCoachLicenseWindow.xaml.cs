/*
 * A window whose behaviour lives in a view model, created when the window initializes and set as
 * its DataContext. Navigating to the window is passed to the view model, while requests to leave
 * and leaving itself are answered at once. The lifecycle handlers override NoesisUserControl's,
 * and unloading does nothing.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI;
using GALLANIX.UI.UserControls;
using Noesis;
using System;
using GALLANIX.Localization;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class PurchuaseCoachLicenseWindow : NoesisUserControl, INavigationAware
    {
        private PurchuaseCoachLicenseViewModel _viewModel;

        public PurchuaseCoachLicenseWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/PurchuaseCoachLicenseWindow.xaml");
        }

        protected override void OnInitialized(object sender, EventArgs args)
        {
            // Each window gets its own view model instance, built by the container.
            _viewModel = ServiceLocator.Instance.Container.Instantiate<PurchuaseCoachLicenseViewModel>();

            DataContext = _viewModel;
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

        /// <summary>
        /// Completes synchronously, without telling the view model.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }
    }
}
