/*
 * Mobile file browser view. It loads its XAML, creates a FileBrowserViewModel from the container,
 * and switches panel visibility in code from the view model's PropertyChanged events. While
 * SelectedScene is null the list and its header show; once a scene is selected they collapse and
 * the details header and container show. A separate handler shows the onboarding text only for an
 * empty, unfiltered scene list. Only NavigateTo reaches the view model; the two navigate-from
 * hooks finish immediately.
 */
using GALLANIX.MVVM;
using TELTALIA.Models;
using TELTALIA.ViewModels.Mobile;
using Noesis;
using System;
using System.ComponentModel;
using System.Linq;

namespace TELTALIA.Views.Mobile
{
    public class FileBrowserView : Noesis.UserControl, INavigationAware
    {
        private FileBrowserViewModel _viewModel;
        private FrameworkElement _sceneDetailsContainer;
        private FrameworkElement _listHeader;
        private FrameworkElement _detailsHeader;
        private ListBox _sceneList;
        private Button _backButton;
        private TextBlock _onBoardingText;

        public FileBrowserView()
        {
            Initialized += OnInitialized;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, @"Assets/Manager/Views/Mobile/FileBrowserView.xaml");
        }

        public void OnInitialized(object initializedSender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<FileBrowserViewModel>();

            // Named elements are looked up before the handlers are attached, because both handlers
            // and the back button use these fields.
            _sceneDetailsContainer = FindName("SceneDetailsContainer") as FrameworkElement;
            _listHeader = FindName("ListHeader") as FrameworkElement;
            _detailsHeader = FindName("DetailsHeader") as FrameworkElement;
            _sceneList = FindName("SceneList") as ListBox;
            _backButton = FindName("BackButton") as Button;
            _onBoardingText = FindName("OnBoardingText") as TextBlock;

            // Both handlers receive every property change and filter by property name.
            _viewModel.PropertyChanged += selectedScene_PropertyChanged;
            _viewModel.PropertyChanged += scenes_PropertyChanged;

            // Back only clears the ListBox selection.
            _backButton.Click += (object sender, RoutedEventArgs e) => {
                _sceneList.UnselectAll();
            };

            DataContext = _viewModel;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom.Invoke();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Tolerates a null callback, unlike RequestNavigateFrom.
            navigationEnded?.Invoke();
        }

        private void selectedScene_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals(nameof(FileBrowserViewModel.SelectedScene)))
            {
                return;
            }

            if (_viewModel.SelectedScene == null)
            {
                _listHeader.Visibility = Visibility.Visible;
                _sceneList.Visibility = Visibility.Visible;
                _detailsHeader.Visibility = Visibility.Collapsed;
                _sceneDetailsContainer.Visibility = Visibility.Collapsed;
            }
            else
            {
                _listHeader.Visibility = Visibility.Collapsed;
                _sceneList.Visibility = Visibility.Collapsed;
                _detailsHeader.Visibility = Visibility.Visible;
                _sceneDetailsContainer.Visibility = Visibility.Visible;
            }
        }

        private void scenes_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals(nameof(FileBrowserViewModel.Scenes)))
            {
                return;
            }

            // Example: an empty Scenes with SearchPattern "" shows the text. The same empty list
            // with a search pattern such as "abc" hides it, and so does a null Scenes.
            if (_viewModel.Scenes != null
                 && !_viewModel.Scenes.Any()
                 && string.IsNullOrEmpty(_viewModel.SearchPattern))
            {
                _onBoardingText.Visibility = Visibility.Visible;
            }
            else
            {
                _onBoardingText.Visibility = Visibility.Collapsed;
            }
        }
    }
}
