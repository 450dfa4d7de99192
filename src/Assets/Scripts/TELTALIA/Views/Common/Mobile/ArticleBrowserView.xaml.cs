/*
 * Code-behind for a Noesis view. It loads its XAML, takes an ArticleBrowserViewModel from the DI
 * container once initialized, makes it the DataContext, and passes every navigation call straight
 * to that view model.
 */
using GALLANIX.MVVM;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;
using System.ComponentModel;
using Zenject;

namespace TELTALIA.Views.Mobile
{
    public class ArticleBrowserView : Noesis.UserControl, INavigationAware
    {
        private ScrollViewer _scrollViewer;
        private ArticleBrowserViewModel _viewModel;

        public ArticleBrowserView()
        {
            // Subscribed before the XAML is loaded, so the handler is in place when Initialized is
            // raised.
            Initialized += OnInitialized;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, @"Assets/Manager/Views/Mobile/ArticleBrowserView.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<ArticleBrowserViewModel>();

            DataContext = _viewModel;
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _viewModel.NavigateTo(requestNavigation, parameters);
        }

        public void RequestNavigateFrom(Action requestNavigation)
        {
            _viewModel.RequestNavigateFrom(requestNavigation);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
        }
    }
}
