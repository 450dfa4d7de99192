/*
 * Hosts a settings, messages, roster or lineups sub-view inside one ContentPresenter and switches
 * between them with radio buttons. NavigateTo plays the show animation, and only when it completes
 * does it navigate to the settings view. Later switches go through changeView, which asks the
 * current view to leave before the next one is shown. NavigateFrom chains the child's exit, the
 * view model's exit, clearing of the content and the hide animation, whose completion calls the
 * host's callback. The synchronization service starts an indicator animation when unsynchronized
 * changes exist or new ones arrive.
 */
using System;
using GALLANIX;
using GALLANIX.MVVM;
using Noesis;

using GALLANIX.UI.UserControls;
using SqliteExtensions.Synchronization;
using TELTALIA.ViewModels.Coach;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class CoachCornerView : NoesisUserControl, INavigationAware
    {
        private SynchronizationService _synchronizationService;
        private Storyboard _hideAnimation;
        private Storyboard _showAnimation;
        private RadioButton _settingsButton;
        private RadioButton _messagesButton;
        private RadioButton _rosterButton;
        private Storyboard _newSyncChangesAnimation;
        private ContentPresenter _content;
        /// <summary>
        /// The sub-view now shown; it is replaced only after the previous one has finished
        /// navigating away.
        /// </summary>
        private INavigationAware _currentView;
        /// <summary>
        /// The host's navigation callback, used for targets this view does not handle itself.
        /// </summary>
        private Action<String, object[]> _navigationRequest;
        private Action _navigationEnded;

        private SettingsView _settingsView;
        private MessagesView _messagesView;
        private RosterView _rosterView;
        private LineupsView _lineupsView;
        private CoachCornerViewModel _viewModel;

        /// <summary>
        /// The four sub-views are created once and reused rather than recreated on each switch.
        /// </summary>
        public CoachCornerView()
        {
            InitializeComponent();
            _settingsView = new SettingsView();
            _messagesView = new MessagesView();
            _rosterView = new RosterView();
            _lineupsView = new LineupsView();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/CoachCornerView.xaml");
        }

        protected override void OnInitialized(object sender, EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<CoachCornerViewModel>();
            _synchronizationService = ServiceLocator.Instance.Container.Resolve<SynchronizationService>();

            DataContext = _viewModel;

            //Find animations
            _showAnimation = FindResource("ShowAnimation") as Storyboard;
            _hideAnimation = FindResource("HideAnimation") as Storyboard;

            //Find buttons
            _settingsButton = FindName("SettingsButton") as RadioButton;
            _messagesButton = FindName("MessagesButton") as RadioButton;
            _rosterButton = FindName("RosterButton") as RadioButton;
            _newSyncChangesAnimation = FindResource("NewSyncChangesAnimation") as Storyboard;


            //Find contentPresenter
            _content = FindName("Content") as ContentPresenter;

            _settingsButton.Click += onSettingsButtonClick;
            _messagesButton.Click += onMessageButtonClick;
            _rosterButton.Click += onRosterButtonCLick;

            // This covers changes made before the view existed; the NewChanges subscription below
            // covers later ones.
            if (_synchronizationService.HasUnsynchronizedChanges())
            {
                     _newSyncChangesAnimation.Begin();
            }

            _synchronizationService.NewChanges += (source) =>
            {
                _newSyncChangesAnimation.Begin();
            };
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {

        }

        public void NavigateTo(Action<String, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            _currentView = _settingsView;

            // Set before the show animation; onShowAnimationCompleted assigns it again and then
            // navigates the settings view.
            _content.Content = _currentView;

            _viewModel.NavigateTo(null, null);
            // The handler detaches itself, so it fires once per NavigateTo.
            _showAnimation.Completed += onShowAnimationCompleted;
            _showAnimation.Begin();
        }

        public void RequestNavigateFrom(Action executeNavigation)
        {
            executeNavigation();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _navigationEnded = navigationEnded;

            // The order matters: the child leaves first, then the view model, then the buttons and
            // content are cleared and the hide animation starts.
            _currentView.RequestNavigateFrom(() =>
            {
                _currentView.NavigateFrom(() =>
                {
                    _viewModel.NavigateFrom(() =>
                    {
                        _settingsButton.IsChecked = false;
                        _rosterButton.IsChecked = false;
                        _content.Content = null;

                        _hideAnimation.Begin();
                    });                   
                });                
            });
            
            _hideAnimation.Completed += onAnimationCompleted;
        }


        /// <summary>
        /// LineupsView and RosterView requests from a child swap the content here; any other target
        /// goes to the host.
        /// </summary>
        private void requestNavigation(String viewName, object[] parameters)
        {
            if (viewName.Equals("LineupsView"))
            {
                changeView(_lineupsView, parameters);
            }
            else if (viewName.Equals("RosterView"))
            {
                changeView(_rosterView, parameters);
            }
            else
            {
                _navigationRequest.Invoke(viewName, parameters);
            }
        }

        private void onShowAnimationCompleted(object sender, EventArgs args)
        {
            _showAnimation.Completed -= onShowAnimationCompleted;
            _settingsButton.IsChecked = true;
            _content.Content = _currentView;
            // The first sub-view gets the host's callback directly instead of requestNavigation,
            // so its LineupsView or RosterView requests go to the host. Views shown through
            // changeView get requestNavigation.
            _currentView.NavigateTo(_navigationRequest, null);
        }

        private void onAnimationCompleted(object sender, EventArgs args)
        {
            _hideAnimation.Completed -= onAnimationCompleted;
            _navigationEnded();
          
        }

        private void onSettingsButtonClick(object sender, EventArgs args)
        {
            changeView(_settingsView);
        }

        private void onMessageButtonClick(object sender, EventArgs args)
        {
            // Opening messages clears the new-message flag on the view model.
            _viewModel.HasNewMessage = false;
            changeView(_messagesView);
        }

        private void onRosterButtonCLick(object sender, EventArgs args)
        {
            changeView(_rosterView);
        }

        /// <summary>
        /// The switch runs later on the main thread through MainThreadTaskScheduler with an
        /// argument of 10. _currentView is replaced only inside onNavigateAway, after the old view
        /// has completed NavigateFrom.
        /// </summary>
        private void changeView(INavigationAware nextView, params object[] parameters)
        {
            MainThreadTaskScheduler.ScheduleTask(() =>
            {
                Action onNavigateAway = () =>
                {
                    _content.Content = nextView;
                    nextView.NavigateTo(requestNavigation, parameters);
                    _currentView = nextView;
                };

                _currentView.RequestNavigateFrom(() =>
                {
                    _currentView.NavigateFrom(onNavigateAway);
                });
            }, 10);
        }
    }
}
