/*
 * Lists received packages through a bound RecievedPackageBrowserViewModel and shows a label when
 * the list is empty. Leaving is passed to the view model.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using GALLANIX.MVVM;
    using TELTALIA.ViewModels.Shared;
    using Noesis;
    
    public class RecievedPackageBrowserView : UserControl, INavigationAware
    {
        private RecievedPackageBrowserViewModel _viewModel;
        private Label _emptyListMessageLabel;
        
        public RecievedPackageBrowserView()
        {
            this.Initialized += this.OnInitialized;
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/RecievedPackageBrowserView.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<RecievedPackageBrowserViewModel>();
            this.DataContext = _viewModel;
              
            _emptyListMessageLabel = this.FindName("EmptyListMessageLabel") as Label;

        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            this._viewModel.NavigateTo(navigateAway, parameters);
            // Counted right after the view model's NavigateTo, so the label matches the list as
            // that call left it. Later changes to RecievedFiles do not update the label here.
            if (_viewModel.RecievedFiles.Count == 0)
            {
                this._emptyListMessageLabel.Visibility = Visibility.Visible;
            }
            else
            {
                this._emptyListMessageLabel.Visibility = Visibility.Collapsed;
            }
        }

        public void RequestNavigateFrom(Action requestNavigation)
        {
            this._viewModel.RequestNavigateFrom(requestNavigation);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            this._viewModel.NavigateFrom(navigationEnded);
        }
    }
}
