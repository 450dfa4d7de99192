/*
 * Shows one received message in a window, with an icon that depends on its file type.
 * OnInitialized creates and binds the view model. NavigateTo passes the host callback and
 * parameters to it, which must leave Message set, and then picks the icon. The close button sends
 * a request through the stored host callback, and the host decides how to close the window.
 * NavigateFrom hands its completion callback to the view model.
 */
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;
using ICSharpCode.SharpZipLib.Zip;
using Noesis;
using System;
using System.ComponentModel;
using Zenject;

namespace TELTALIA.Views.Coach
{
    public class MessageDetailsWindow : NoesisUserControl
    {
        private MessageDetailsViewModel _viewModel;

        private Button _closeButton;

        private Path _iconPath;
        private TextBlock _iconText;
        private Action<string, object[]> _requestNavigation;


        public MessageDetailsWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/MessageDetailsWindow.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<MessageDetailsViewModel>();

            this.DataContext = _viewModel;

            _closeButton = FindName("CloseButton") as Button;
            _iconPath = FindName("IconPath") as Path;
            _iconText = FindName("IconText") as TextBlock;

            _closeButton.Click += onCloseButtonClick;
        }

        /// <summary>
        /// Detaches the click handler and drops the element references when the window is unloaded.
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _closeButton.Click -= onCloseButtonClick;
            _closeButton = null;
            _iconPath = null;
            _iconText = null;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _requestNavigation = navigateAway;
            _viewModel.NavigateTo(_requestNavigation, parameters);
            
            // Animations, pictures, videos and packages each get their own geometry resource. Only
            // packages also reveal the icon text; any other file type keeps the icon defined in
            // XAML.
            switch (_viewModel.Message.FileType)
            {
                case RecievedFileType.Animation:
                    _iconPath.Data = FindResource("AnimationsIcon") as Geometry;
                    break;
                case RecievedFileType.Picture:
                    _iconPath.Data = FindResource("PicturesIcon") as Geometry;
                    break;
                case RecievedFileType.Video:
                    _iconPath.Data = FindResource("VideosIcon") as Geometry;
                    break;
                case RecievedFileType.Package:
                    _iconPath.Data = FindResource("PackageIcon") as Geometry;
                    _iconText.Visibility = Noesis.Visibility.Visible;
                    break;
            }
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
        }


        /// <summary>
        /// The view model decides when navigationEnded runs.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
        }

        private void onCloseButtonClick(object sender, RoutedEventArgs args)
        {
            // In MessagesView the callback ignores both the name and the arguments, so this
            // request simply starts closing the window.
            _requestNavigation("AnyView", null);
        }

    }
}
