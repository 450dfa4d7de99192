/*
 * Shows a package and the details of one scene selected in it, switching between two containers.
 * OnInitialized binds a PackageDetailsViewModel, looks up named elements and subscribes to the
 * back button, to SelectedSceneInPackage changes and to the restore command's CanExecuteChanged.
 * NavigateTo stores the host callback, hands it and the parameters to the view model, and resets
 * to the package container; leaving is delegated to the view model. The back button first steps
 * out of scene details, and only a press with no scene selected asks the host for PackageBrowser.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using System.ComponentModel;
    using GALLANIX.MVVM;
    using TELTALIA.ViewModels.Mobile;
    using Noesis;
    using EventArgs = System.EventArgs;
    using Zenject;
    
    public class PackageDetailsView: UserControl, INavigationAware
    {
        private PackageDetailsViewModel _viewModel;
        private FrameworkElement _packageContainer;
        private FrameworkElement _sceneDetailsContainer;
        private FrameworkElement _restoreContainer;
        private FrameworkElement _showPreviewButtonOverlay;
        private ListBox _sceneList;
        private Button _backButton;
        private Button _restoreButton;
        private Action<string, object[]> _requestNavigation;
        
        public PackageDetailsView()
        {
            this.Initialized += this.OnInitialized;
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/PackageDetailsView.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<PackageDetailsViewModel>();
            this.DataContext = _viewModel;
            
            _packageContainer = this.FindName("PackageContainer") as FrameworkElement;
            _sceneDetailsContainer = this.FindName("SceneDetailsContainer") as FrameworkElement;
            _restoreContainer = this.FindName("RestoreContainer") as FrameworkElement;
            _showPreviewButtonOverlay = this.FindName("ShowPreviewButtonOverlay") as FrameworkElement;
            _sceneList = this.FindName("SceneList") as ListBox;
            _backButton = this.FindName("BackButton") as Button;

            _restoreButton = this.FindName("RestoreButton") as Button;

            this._backButton.Click += backButton_OnClick;
            this._viewModel.RestoreSceneCommand.CanExecuteChanged += restoreSceneCommand_CanExecuteChanged;
            this._viewModel.PropertyChanged += selectedSceneInPackage_PropertyChanged;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _requestNavigation = navigateAway;
            _viewModel.NavigateTo(navigateAway, parameters);
            
            // Every visit opens on the package container, even if a scene was shown last time.
            this._sceneDetailsContainer.Visibility = Visibility.Collapsed;
            this._packageContainer.Visibility = Visibility.Visible;
        }

        public void RequestNavigateFrom(Action requestNavigation)
        {
            // Unlike the simpler views, the continuation is handed to the view model, which
            // decides how leaving proceeds.
            this._viewModel.RequestNavigateFrom(requestNavigation);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            this._viewModel.NavigateFrom(navigationEnded);
        }
        
        private void backButton_OnClick(object sender, RoutedEventArgs args)
        {
            // With a scene selected, back clears the list selection and returns without calling
            // the host.
            if (this._viewModel.SelectedSceneInPackage != null)
            {
                _sceneList.UnselectAll();

                return;
            }
            
            this._requestNavigation("PackageBrowser", new object[0]);
        }

        private void selectedSceneInPackage_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("SelectedSceneInPackage"))
            {
                return;
            }
            
            // A null selection shows the package and any scene shows scene details, so exactly one
            // container is visible.
            if (_viewModel.SelectedSceneInPackage == null)
            {
                _sceneDetailsContainer.Visibility = Visibility.Collapsed;
                _packageContainer.Visibility = Visibility.Visible;
                return;
            }

            _sceneDetailsContainer.Visibility = Visibility.Visible;
            _packageContainer.Visibility = Visibility.Collapsed;
        }

        private void restoreSceneCommand_CanExecuteChanged(object sender, EventArgs args)
        {
            // Re-queries CanExecute with a null parameter whenever the command signals a change.
            // The restore container and the preview overlay are shown or hidden together.
            if (_viewModel.RestoreSceneCommand.CanExecute(null))
            {
                _restoreContainer.Visibility = Visibility.Visible;
                _showPreviewButtonOverlay.Visibility = Visibility.Visible;
                return;
            }

            this._restoreContainer.Visibility = Visibility.Collapsed;
            this._showPreviewButtonOverlay.Visibility = Visibility.Collapsed;
        }
    }
}
