/*
 * Lists messages in a ListBox beside a separate checkbox list and keeps the two scrolled together
 * by mirroring each list's vertical offset onto the other. Selecting a message opens a details
 * window through the window presenter. When that window asks to leave, it is closed, the selection
 * is cleared and the list is reloaded from the view model. The delete button is shown only while
 * the delete command can execute, and a connecting animation runs while the view model reports a
 * server connection. Incoming navigation is handled locally: the host callback is not used and the
 * view model receives null.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;
using Noesis;
using System;
using System.ComponentModel;
using System.IO;
using Zenject;
using Action = System.Action;

namespace TELTALIA.Views.Coach
{
    public class MessagesView : NoesisUserControl, INavigationAware
    {
        private Storyboard _connectingAnimation;
        private Button _deleteButton;
        private ListBox _messageList;
        private ItemsControl _checkBoxList;
        private ScrollViewer _messageScrollViewer;
        private ScrollViewer _checkBoxListScrollViewer;

        private MessagesViewModel _viewModel;

        /// <summary>
        /// Set by the first list's Loaded event, so that the second one triggers setupScrolling.
        /// </summary>
        private bool _oneLoaded = false;

        private IWindowContentPresenter _widowContentPresenter;

        public MessagesView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/MessagesView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();
 
            _viewModel = ServiceLocator.Instance.Container.Instantiate<MessagesViewModel>();

            this.DataContext = _viewModel;

            _connectingAnimation = FindResource("ConnectingAnimation") as Storyboard;


            _messageList = FindName("MessageList") as ListBox;
            _checkBoxList = FindName("CheckBoxList") as ItemsControl;
            _deleteButton = FindName("DeleteButton") as Button;

            // Both lists share listLoaded. Scroll syncing needs both visual trees, so it is set up
            // only after both lists have loaded, in whichever order.
            _messageList.Loaded += listLoaded;
            _checkBoxList.Loaded += listLoaded;

            _viewModel.PropertyChanged += connectingToServer_PropertyChanged;
            _viewModel.DeleteCommand.CanExecuteChanged += deleteCommand_CanExecuteChanged;
            _viewModel.PropertyChanged += selectedMessage_PropertyChanged;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            // Neither the host callback nor the parameters are passed on; this view makes no
            // navigation requests through them.
            _viewModel.NavigateTo(null, null);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        /// <summary>
        /// Completion is reported immediately after the view model leaves.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(null);
            navigationEnded();
        }


        private void messageList_MouseDown(System.Object sender, MouseEventArgs args)
        {
            args.Handled = true;
        }

        /// <summary>
        /// Hidden, not Collapsed, keeps the button's layout space, so surrounding elements do not
        /// shift when it toggles.
        /// </summary>
        private void deleteCommand_CanExecuteChanged(object sender, System.EventArgs e)
        {
            if (_viewModel.DeleteCommand.CanExecute(null))
            {
                _deleteButton.Visibility = Visibility.Visible;
            }
            else
            {
                _deleteButton.Visibility = Visibility.Hidden;
            }
        }

        private void connectingToServer_PropertyChanged(object o, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("ConnectingToServer")) return;

            if (_viewModel.ConnectingToServer)
            {
                _connectingAnimation.Begin();
            }
            else
            {
                // Pause holds the animation at its current frame rather than resetting it.
                _connectingAnimation.Pause();
            }
        }

        private void selectedMessage_PropertyChanged(object o, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("SelectedMessage")) return;

            // Only a non-null selection opens a window, and the file id is passed to it as a
            // string. When the window requests navigation of any name, it leaves, the presenter
            // closes, the selection is cleared and the message list is refreshed.
            if (_viewModel.SelectedMessage != null)
            {
                MessageDetailsWindow view = new MessageDetailsWindow();
                _widowContentPresenter.Open(view);
                view.NavigateTo((vName, windowArgs) =>
                {
                    view.NavigateFrom(() =>
                    {
                        _widowContentPresenter.Close();
                        _messageList.UnselectAll();
                        _viewModel.UpdateMessageList();
                    });
                }, _viewModel.SelectedMessage.File.Id.ToString());
            }
        }


        private void closeButton_click()
        {
            _messageList.UnselectAll();
            _widowContentPresenter.Close();
        }

        private void downloadButton_Click()
        {
            _widowContentPresenter.Close();
        }

        private void deleteButton_Click()
        {
            _widowContentPresenter.Close();
        }



        /// <summary>
        /// Example: if MessageList loads first, it only sets the flag; when CheckBoxList loads,
        /// setupScrolling runs. Any later Loaded event also calls setupScrolling.
        /// </summary>
        private void listLoaded(object sender, RoutedEventArgs e)
        {
            if (!_oneLoaded)
            {
                _oneLoaded = true;
            }
            else
            {
                setupScrolling();
            }
        }

        /// <summary>
        /// Each list copies the other's vertical offset, so scrolling either one moves both.
        /// </summary>
        private void messageScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _checkBoxListScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
        }

        private void checkboxListScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _messageScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
        }

        private void setupScrolling()
        {
            // The message list's scroll viewer is reached through its VirtualizingStackPanel's
            // ScrollOwner, and the checkbox list's is found among its descendants. Both must exist
            // once the lists have loaded, or the subscriptions below throw.
            _checkBoxListScrollViewer = _checkBoxList.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            var vsp = _messageList.GetDescendantByType(typeof(VirtualizingStackPanel)) as VirtualizingStackPanel;
            _messageScrollViewer = vsp.ScrollOwner;

            _messageScrollViewer.ScrollChanged += messageScrollViewerScrollChanged;
            _checkBoxListScrollViewer.ScrollChanged += checkboxListScrollViewerScrollChanged;
        }

    }
}
