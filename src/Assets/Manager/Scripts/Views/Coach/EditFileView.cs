using TELTALIA.ViewModels.Coach;
using System.ComponentModel;
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using Noesis;
using UnityEngine;
using GALLANIX.Localization;
using TELTALIA.Models;
using System;
using Application = UnityEngine.Application;

namespace TELTALIA.Views.Coach
{
    /// <summary>
    /// Editor page for one scene's name, description, keypoints and preview. The navigation names
    /// EditLevels and EditTags open dialogs inside this page. Every other name is passed on to the
    /// host.
    /// </summary>
    public class EditFileView : NoesisUserControl, INavigationAware
	{
        /// <summary>
        /// Every instance of this view shares this texture, and it is created only once. Each
        /// preview load replaces its pixels in place rather than creating a new texture.
        /// </summary>
        private static Texture2D _texture;

        private FrameworkElement _importPicturesButtonContainer;
        private FrameworkElement _importVideoButtonsContainer;
        private Button _importImageFromCameraButton;
        private Button _importVideoFromCameraButton;
        private Button _importThumbnailButton;
        private TextBox _nameTextBox;
        private TextBox _descriptionTextBox;
        private TextBox _keypointsTextBox;
        private Image _scenePreview;
        private FrameworkElement _animationPreviewPlaceholder;
        private Label _sceneTypeLabel;
        private Path _sceneTypeIcon;
        private EditFileViewModel _viewModel;
        private Storyboard _hideAnimation;
        private Storyboard _showAnimation;
        private Action<string, object[]> _navigateAway;
        private IWindowContentPresenter _widowContentPresenter;
        private Action _navigationEnded;
        private Localizator _localizator;

        public EditFileView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/EditFileView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();
            _viewModel = ServiceLocator.Instance.Container.Instantiate<EditFileViewModel>();
            _localizator = ServiceLocator.Instance.Container
                .Resolve<Localizator>();
            DataContext = _viewModel;
            if (_texture == null)
            {
                _texture = UnityHelper.GetEmptyTexture();
            }

            _importPicturesButtonContainer = FindName("ImportPictureButtonsContainer") as FrameworkElement;
            _importVideoButtonsContainer = FindName("ImportVideoButtonsContainer") as FrameworkElement;
            _importImageFromCameraButton = FindName("ImportImageFromCameraButton") as Button;
            _importVideoFromCameraButton = FindName("ImportVideoFromCameraButton") as Button;
            _importThumbnailButton = FindName("ImportThumbnailButton") as Button;
            _nameTextBox = FindName("NameTextBox") as TextBox;
            _descriptionTextBox = FindName("DescriptionTextBox") as TextBox;
            _keypointsTextBox = FindName("KeypointsTextBox") as TextBox;
            _scenePreview = FindName("ScenePreview") as Image;
            _animationPreviewPlaceholder = FindName("AnimationPreviewPlaceholder") as FrameworkElement;
            _showAnimation = FindResource("ShowAnimation") as Storyboard;
            _hideAnimation = FindResource("HideAnimation") as Storyboard;
            _sceneTypeLabel = FindName("SceneTypeLabel") as Label;
            _sceneTypeIcon = FindName("SceneTypeIcon") as Path;

            // Scene fields are copied on every key release, so the scene holds the current text
            // after each keystroke.
            _nameTextBox.KeyUp += nameTextBox_KeyDown;
            _descriptionTextBox.KeyUp += descriptionTextBox_KeyDown;
            _keypointsTextBox.KeyUp += keypointsTextBox_KeyDown;

            // Both handlers receive every property change, and each one filters on its own
            // property name.
            _viewModel.PropertyChanged += onScenePreviewChanged;
            _viewModel.PropertyChanged += onSceneChanged;
        }

		protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
        }
		
        /// <summary>
        /// The navigate-away callback is stored first because navigationRequest forwards unmatched
        /// names to it. The preview is refreshed only after the view model has loaded the scene.
        /// </summary>
        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _navigateAway = navigateAway;
            _showAnimation.Begin();
            // This passes this view's own router, so level and tag editing open as dialogs here
            // instead of leaving the page.
            _viewModel.NavigateTo(navigationRequest, parameters);
            updateScenePreview();
            
            // Only these three scene types set the label and icon. Any other type keeps whatever
            // the XAML or an earlier visit left.
            if (_viewModel.Scene.Type == SceneType.Animation)
            {
                _sceneTypeLabel.Content = _localizator.GetTranslationByKey("Animation_Text");
                _sceneTypeIcon.Data = FindResource("AnimationsIcon") as Geometry;
            }
            
            if (_viewModel.Scene.Type == SceneType.Picture)
            {
                _sceneTypeLabel.Content = _localizator.GetTranslationByKey("Picture_Text");
                _sceneTypeIcon.Data = FindResource("PicturesIcon") as Geometry;
            }
            
            if (_viewModel.Scene.Type == SceneType.Video)
            {
                _sceneTypeLabel.Content = _localizator.GetTranslationByKey("Video_Text");
                _sceneTypeIcon.Data = FindResource("VideosIcon") as Geometry;
            }
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            _viewModel.RequestNavigateFrom(navigateFrom);
        }

        /// <summary>
        /// The view model decides whether the view may be left. The hide animation runs only when
        /// the view model calls back, and navigationEnded fires only after that animation
        /// completes.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(() =>
            {
                _navigationEnded = navigationEnded;
                // The handler is subscribed on each exit and removes itself when it runs, so one
                // completed animation ends the navigation once.
                _hideAnimation.Completed += onAnimationCompleted;
                _hideAnimation.Begin();
            });
        }

        /// <summary>
        /// viewName must not be null, and names are matched exactly.
        /// </summary>
        private void navigationRequest(string viewName, object[] args)
        {
            if (viewName.Equals("EditLevels"))
            {
                var editLevelsWindow = new EditLevelsWindow();
                _widowContentPresenter.Open(editLevelsWindow);
                // Any request from the dialog, whatever its view name, refreshes the scene's
                // attributes and closes the dialog.
                editLevelsWindow.NavigateTo((s, objects) =>
                {
                    _viewModel.RefreshAttributesCommand.Execute(null);
                    _widowContentPresenter.Close();
                }, args);
            }
            else if (viewName.Equals("EditTags"))
            {
                var editTagsWindow = new EditTagsWindow();
                _widowContentPresenter.Open(editTagsWindow);
                editTagsWindow.NavigateTo((s, objects) =>
                {
                    _viewModel.RefreshAttributesCommand.Execute(null);
                    _widowContentPresenter.Close();
                }, args);
            }
            else
            {
                _navigateAway(viewName, args);
            }
        }

        /// <summary>
        /// This reacts only to Preview changes, and shows or hides the preview according to the
        /// scene type.
        /// </summary>
        private void onScenePreviewChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Preview") == false)
            {
                return;
            }
            
            switch (_viewModel.Scene.Type)
            {
                case SceneType.Animation:
                    // An animation without a preview shows a placeholder instead of an empty
                    // image.
                    if (_viewModel.Preview == null)
                    {
                        _animationPreviewPlaceholder.Visibility = Visibility.Visible;
                        _scenePreview.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        _animationPreviewPlaceholder.Visibility = Visibility.Collapsed;
                        _scenePreview.Visibility = Visibility.Visible;
                        updateScenePreview();
                    }
                    break;
                case SceneType.Video:
                    _animationPreviewPlaceholder.Visibility = Visibility.Collapsed;
                    // The thumbnail import button appears only once the video has a preview.
                    if (_viewModel.Preview == null)
                    {
                        _importThumbnailButton.Visibility = Visibility.Collapsed;
                        _scenePreview.Visibility = Visibility.Collapsed;
                   }
                    else
                    {
                        _importThumbnailButton.Visibility = Visibility.Visible;
                        _scenePreview.Visibility = Visibility.Visible;
                        updateScenePreview();
                   }
                    break;
                default:
                    _animationPreviewPlaceholder.Visibility = Visibility.Collapsed;
                    if (_viewModel.Preview == null)
                    {
                        _scenePreview.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        _scenePreview.Visibility = Visibility.Visible;
                        updateScenePreview();
                    }
                    break;
            }
        }

        /// <summary>
        /// Import buttons depend on the scene type, so they are reset whenever the scene is
        /// replaced.
        /// </summary>
        private void onSceneChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Scene") == false)
            {
                return;
            }

            setButtonForFileImport();
        }

        private void nameTextBox_KeyDown(object sender, KeyEventArgs args)
        {
            _viewModel.Scene.Name = _nameTextBox.Text;
        }

        private void descriptionTextBox_KeyDown(object sender, KeyEventArgs args)
        {
            _viewModel.Scene.Description = _descriptionTextBox.Text;
        }

        private void keypointsTextBox_KeyDown(object sender, KeyEventArgs args)
        {
            _viewModel.Scene.Keypoints= _keypointsTextBox.Text;
        }

        private void onAnimationCompleted(object sender, Noesis.EventArgs args)
        {
            // The handler detaches itself first, so the next exit starts from a single
            // subscription.
            _hideAnimation.Completed -= onAnimationCompleted;
            _navigationEnded();
        }

        /// <summary>
        /// This decodes the preview bytes into the shared texture and wraps it in a new source on
        /// each call.
        /// </summary>
        private void updateScenePreview()
        {
            if (_viewModel is null)
            {
                return;
            }
            
            _texture.LoadImage(_viewModel.Preview);
            _scenePreview.Source = new TextureSource(_texture);
        }

        /// <summary>
        /// Animation scenes offer no file import. Scene types not listed here leave the buttons as
        /// they were.
        /// </summary>
        private void setButtonForFileImport()
        {
            switch (_viewModel.Scene.Type)
            {
                case SceneType.Animation:
                    _importVideoButtonsContainer.Visibility = Visibility.Collapsed;
                    _importPicturesButtonContainer.Visibility = Visibility.Collapsed;
                    break;
                case SceneType.Picture:
                    // Camera import is hidden in the macOS and Windows editor and player and on
                    // Android, and shown on every other platform.
                    if (isStandalone() || isAndroid())
                    {
                        _importImageFromCameraButton.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        _importImageFromCameraButton.Visibility = Visibility.Visible;
                    }
                    _importVideoButtonsContainer.Visibility = Visibility.Collapsed;
                    _importPicturesButtonContainer.Visibility = Visibility.Visible;
                    break;
                case SceneType.Video:
                    if (isStandalone() || isAndroid())
                    {
                        _importVideoFromCameraButton.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        _importVideoFromCameraButton.Visibility = Visibility.Visible;
                    }
                    _importVideoButtonsContainer.Visibility = Visibility.Visible;
                    _importPicturesButtonContainer.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Only the macOS and Windows editor and player count here. All other platforms return
        /// false.
        /// </summary>
        private bool isStandalone()
        {
            if (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return true;
            }

            return false;
        }
        
        private bool isAndroid()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return true;
            }
            
            return false;
        }
    }
}
