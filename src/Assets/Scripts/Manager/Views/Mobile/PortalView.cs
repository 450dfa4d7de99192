/*
 * Binds a container-created PortalViewModel and forwards navigation to it; leaving runs the
 * continuation at once.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using System.ComponentModel;
    using GALLANIX.MVVM;
    using TELTALIA.ViewModels.Mobile;
    using Noesis;
    using Zenject;
    
    public class PortalView : UserControl, INavigationAware
    {
        
        private PortalViewModel _viewModel;

        private Action<string, object[]> _navigationRequest;
        
        public PortalView()
        {
            this.Initialized += this.OnInitialized;
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/PortalView.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
             this._viewModel = ServiceLocator.Instance.Container.Instantiate<PortalViewModel>();
            this.DataContext = _viewModel;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
           // Both the callback and the parameters go to the view model unchanged.
           this._viewModel.NavigateTo(navigationRequest, parameters);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            // A null continuation throws here, while NavigateFrom below skips null.
            navigateFrom.Invoke();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            if (navigationEnded != null)
            {
                navigationEnded.Invoke();
            }
        }
    }
}
