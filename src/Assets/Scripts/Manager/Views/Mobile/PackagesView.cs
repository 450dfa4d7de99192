/*
 * Second-level tab host inside the packages area: three radio buttons put one of three sub-views,
 * each built once, into a Border. naigateToView records the current sub-view, makes it the child
 * and calls its NavigateTo with requestNavigation, which forwards every request to the callback
 * this view was given. NavigateTo stores that callback. On the first visit it checks the first
 * tab; on later visits it re-enters whichever sub-view was last shown.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using GALLANIX.MVVM;
    using Noesis;
    
    public class PackagesView : UserControl, INavigationAware
    {
        
        private RadioButton _freePackagesRadioButton;
        private RadioButton _recievedPackagesRadioButton;
        private RadioButton _portalRadioButton;
        private ArticleBrowserView _articleBrowserView;
        private RecievedPackageBrowserView _recievedPackageBrowserView;
        private PortalView _portalView;
        private Border _subViewContainer;
        private Action<string, object[]> _navigationRequest;
        /// <summary>
        /// Null until the first tab is shown; later visits use it to restore the last sub-view.
        /// </summary>
        private INavigationAware _currentView;

        public PackagesView()
        {
            this.Initialized += this.OnInitialized;
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/PackagesView.xaml");
        }

        public void OnInitialized(object sender2, Noesis.EventArgs args)
        {
            _subViewContainer = this.FindName("SubViewContainer") as Border;
            _freePackagesRadioButton = this.FindName("FreePackagesRadioButton") as RadioButton;
            _recievedPackagesRadioButton = this.FindName("RecievedPackagesRadioButton") as RadioButton;
            _portalRadioButton = this.FindName("PortalRadioButton") as RadioButton;

            _articleBrowserView = new ArticleBrowserView();
            _recievedPackageBrowserView = new RecievedPackageBrowserView();
            _portalView = new PortalView();
            
            this._freePackagesRadioButton.Checked += (sender, e) =>
            {
                naigateToView(this._articleBrowserView);
            };
            
            this._recievedPackagesRadioButton.Checked += (sender, e) =>
            {
                naigateToView(this._recievedPackageBrowserView);
            };

            this._portalRadioButton.Checked += (sender, e) =>
            {
                naigateToView(this._portalView);
            };
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            this._navigationRequest = navigationRequest;

            // First visit: checking the button fires its Checked handler, which does the
            // navigation, so the method returns here.
            if (_currentView == null)
            {
                this._freePackagesRadioButton.IsChecked = true;
                
                return;
            }

            // Later visits re-run naigateToView on the same instance so it receives the current
            // callback. The three tests are separate, but at most one matches because the three
            // fields hold distinct instances.
            if (_currentView == this._articleBrowserView)
            {
                this.naigateToView(this._articleBrowserView);
            }

            if (this._currentView == this._recievedPackageBrowserView)
            {
                this.naigateToView(this._recievedPackageBrowserView);
            }

            if (this._currentView == this._portalView)
            {
                this.naigateToView(this._portalView);
            }

        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom.Invoke();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            if (navigationEnded != null)
            {
                navigationEnded.Invoke();
            }
        }


        /// <summary>
        /// Sub-views keep this one delegate, while _navigationRequest can be replaced by each call
        /// to NavigateTo.
        /// </summary>
        private void requestNavigation(string viewName, object[] args)
        {
            this._navigationRequest(viewName, args);
        }

        private void naigateToView(INavigationAware navigationAwareView)
        {
            _currentView = navigationAwareView;
            // The `as UserControl` cast yields null for an implementer that is not a UserControl;
            // all three sub-views here are UserControls.
            this._subViewContainer.Child = navigationAwareView as UserControl;
            // No parameters are given, so the sub-view receives an empty params array.
            navigationAwareView.NavigateTo(requestNavigation);
        }
    }
}
