/*
 * Shows one received message in its own view. OnInitialized creates and binds a
 * MessageDetailsViewModel. NavigateTo passes the parameters to it and then picks an icon geometry
 * from resources by the message's file type. The close button reports AnyView through the stored
 * callback so the opener can dismiss the view, and OnUnloaded detaches that handler and drops the
 * element references.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using GALLANIX.UI.UserControls;
    using TELTALIA.ViewModels.Shared;
    using TELTALIA.Models;
    using Noesis;
    
    public class MessageDetailsView: NoesisUserControl
    {
        private MessageDetailsViewModel _viewModel;
        private Button _closeButton;
        private Path _iconPath;
        private TextBlock _iconText;
        /// <summary>
        /// Set by NavigateTo, which must run before the close button is used.
        /// </summary>
        private Action<string, object[]> _navigationRequest;

        public MessageDetailsView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/MessageDetailsView.xaml");
        }

        /// <summary>
        /// Overrides a base-class hook instead of subscribing to Initialized in the constructor.
        /// </summary>
        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<MessageDetailsViewModel>();
            this.DataContext = _viewModel;

            _closeButton = this.FindName("CloseButton") as Button;
            _iconPath = this.FindName("IconPath") as Path;
            _iconText = this.FindName("IconText") as TextBlock;

            _closeButton.Click += closeButton_Click;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _closeButton.Click -= closeButton_Click;

            _closeButton = null;
            _iconPath = null;
            _iconText = null;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            _viewModel.NavigateTo(navigationRequest, parameters);

            // Message is read right after the view model's NavigateTo, so that call is expected to
            // have loaded it. Only Package reveals the icon text. Animation returns rather than
            // breaking, which has the same effect because nothing follows the switch. Any other
            // file type leaves the icon unchanged.
            switch (_viewModel.Message.FileType)
            {
                case RecievedFileType.Animation:
                    _iconPath.Data = FindResource("AnimationsIcon") as Geometry;
                    return;
                case RecievedFileType.Picture:
                    _iconPath.Data = FindResource("PicturesIcon") as Geometry;
                    break;
                case RecievedFileType.Video:
                    _iconPath.Data = FindResource("VideosIcon") as Geometry;
                    break;
                case RecievedFileType.Package:
                    _iconPath.Data = FindResource("PackageIcon") as Geometry;
                    _iconText.Visibility = Visibility.Visible;
                    break;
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

        private void closeButton_Click(object sender, RoutedEventArgs args)
        {
            // AnyView with an empty argument array is the name MessagesView waits for before
            // closing this window.
            _navigationRequest("AnyView", new object[0]);
        }
    }
}
