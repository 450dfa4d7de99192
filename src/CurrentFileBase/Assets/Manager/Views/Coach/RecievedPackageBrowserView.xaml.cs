/*
 * A received-packages browser whose content and navigation are handled by its view model.
 * NavigateTo keeps the host callback for the back button, then hands both the callback and the
 * parameters to the view model; leaving is also delegated. The back button always asks the host
 * for PackageBrowser with an empty argument array. OnUnloaded detaches only the lifecycle
 * handlers.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI;
using Noesis;
using System;
using TELTALIA.ViewModels.Shared;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class RecievedPackageBrowserView : UserControl, INavigationAware
    {
        private RecievedPackageBrowserViewModel _viewModel;

        private Action<string, object[]> _requestNavigation;

        public RecievedPackageBrowserView()
        {
            Initialized += OnInitialized;
            Unloaded += OnUnloaded;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/RecievedPackageBrowserView.xaml");
        }

        public void OnInitialized(object sender, EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<RecievedPackageBrowserViewModel>();

            DataContext = _viewModel;

            var backButton = FindName("BackButtonInList") as Button;

            // NavigateTo must have run first. Inside PackageView this request reaches
            // requestNavigationDelegate, which shows the package browser and records it as the
            // last list request.
            backButton.Click += (s, e) =>
            {
                _requestNavigation("PackageBrowser", new object[] {});
            };
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Initialized -= OnInitialized;

            Unloaded -= OnUnloaded;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _requestNavigation = navigateAway;
            
            _viewModel.NavigateTo(navigateAway, parameters);
        }

        public void RequestNavigateFrom(Action requestNavigation)
        {
            // The view model decides whether leaving is allowed and when the callback runs.
            _viewModel.RequestNavigateFrom(requestNavigation);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
        }
    }
}
