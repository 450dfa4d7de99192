/*
 * Lists messages and opens a detail window when one is selected. The view model is instantiated
 * from the container and bound as DataContext, and two PropertyChanged handlers react to it. A
 * change to ConnectingToServer starts or pauses a storyboard. A non-null SelectedMessage opens a
 * new MessageDetailsView through the window presenter. The callback given to that detail view
 * closes the window, clears the list selection and refreshes the messages when it receives
 * AnyView.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using System.ComponentModel;
    using GALLANIX.MVVM;
    using GALLANIX.UI.UserControls;
    using TELTALIA.ViewModels.Mobile;
    using Noesis;
    
    public class MessagesView : NoesisUserControl, INavigationAware
    {
        private ScrollViewer _messageScrollViewer;
        private ScrollViewer _checkBoxListScrollViewer;
        private ListBox _messageList;
        private Storyboard _connectingAnimation;
        private MessagesViewModel _viewModel;
        private IWindowContentPresenter _widowContentPresenter;
        
        public MessagesView()
        {
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/MessagesView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();

            _viewModel = ServiceLocator.Instance.Container.Instantiate<MessagesViewModel>();
            this.DataContext = _viewModel;
            _connectingAnimation = this.FindResource("ConnectingAnimation") as Storyboard;
            _messageList = this.FindName("MessageList") as ListBox;
            _viewModel.PropertyChanged += connectingToServer_PropertyChanged;
            _viewModel.PropertyChanged += selectedMessage_PropertyChanged;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            // The host's callback and parameters are not passed on; the view model receives nulls.
            _viewModel.NavigateTo(null, null);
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


        private void connectingToServer_PropertyChanged(object o, PropertyChangedEventArgs args)
        {
            if(!args.PropertyName.Equals("ConnectingToServer"))
            {
                return;
            }

            if (_viewModel.ConnectingToServer)
            {
                // Returns so that the Pause below runs only when ConnectingToServer is false.
                _connectingAnimation.Begin();
                return;
            }

            _connectingAnimation.Pause();
        }

        private void selectedMessage_PropertyChanged(object o, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("SelectedMessage"))
            {
                return;
            }

            // A change back to null opens nothing.
            if (_viewModel.SelectedMessage != null)
            {
                // A new detail view is built for each selection, so no state carries over between
                // messages.
                MessageDetailsView messageDetailsView = new MessageDetailsView();
                _widowContentPresenter.Open(messageDetailsView);
                // The file id is passed as a string parameter. Names other than AnyView are
                // ignored.
                messageDetailsView.NavigateTo((viewName, viewArgs) =>
                {
                    if (viewName.Equals("AnyView"))
                    {
                        // Closes the window before clearing the selection, then reloads the list.
                        _widowContentPresenter.Close();
                        _messageList.UnselectAll();
                        _viewModel.UpdateMessageList();
                    }

                }, _viewModel.SelectedMessage.File.Id.ToString());
            }
        }
    }
}
