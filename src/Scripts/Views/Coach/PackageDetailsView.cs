/*
 * Shows one package's details and runs the view model's navigation, the loading indicators and two
 * dialogs. OnInitialized resolves settings, the window content presenter and the background color
 * repository, creates the view model and looks up named XAML parts. NavigateTo hands the view
 * model's navigation to a scheduled task while a loading label is shown. When the view model asks
 * for AddTeam or Share, a window opens through the presenter; any other view name goes to the
 * caller's callback. The restore container and the preview overlay follow the restore command's
 * CanExecute, and the container background follows the user's chosen background.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;
using Noesis;
using NoesisExtensions.Utilities;
using System;
using Zenject;

namespace TELTALIA.Views.Coach
{
    public class PackageDetailsView : Noesis.UserControl, INavigationAware
    {
        private Noesis.Button _showPreviewButton;
        private Noesis.Label _sceneLoadingLabel;
        private Noesis.RadioButton _scenesRadioButton;
        private Noesis.FrameworkElement _restoreContainer;
        private Noesis.FrameworkElement _showPreviewButtonOverlay;

        private Noesis.Grid _container;

        private Noesis.ListBox _sceneList;
        private PackageDetailsViewModel _viewModel;
        private Noesis.Label _loadingLabel;

        private Action<string, object[]> _navigateAway;

        private IUSerSettings _userSettings;
        private IWindowContentPresenter _widowContentPresenter;
        private IBackgroundColorRepository _backgroundColorRepository;

        public PackageDetailsView()
        {
            this.Initialized += OnInitialized;
            this.Unloaded += OnUnloaded;

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/PackageDetailsView.xaml");
        }

        #region Event Handlers

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
            _backgroundColorRepository = ServiceLocator.Instance.Container.Resolve<IBackgroundColorRepository>();

            _viewModel = ServiceLocator.Instance.Container.Instantiate<PackageDetailsViewModel>();
            this.DataContext = _viewModel;

            _restoreContainer = this.FindName("RestoreContainer") as FrameworkElement;
            _showPreviewButtonOverlay = this.FindName("ShowPreviewButtonOverlay") as FrameworkElement;
            _showPreviewButton = this.FindName("ShowPreviewButton") as Noesis.Button;
            _container = this.FindName("Container") as Noesis.Grid;
            _sceneList = this.FindName("SceneList") as ListBox;
            _sceneLoadingLabel = this.FindName("SceneLoadingLabel") as Noesis.Label;
            _scenesRadioButton = this.FindName("ScenesRadioButton") as RadioButton;
            _loadingLabel = this.FindName("LoadingLabel") as Noesis.Label;

            _showPreviewButton.Click += showPreviewButton_Click;

            _viewModel.RestoreSceneCommand.CanExecuteChanged += restoreSceneCommand_CanExecuteChanged;

            // Only AppBackgroundId changes matter. An id of 0 leaves the current background in
            // place. Any other id is looked up in the repository and applied as a solid brush
            // built from its R, G and B channels.
            _userSettings.PropertyChanged += (settingsSender, e) =>
            {
                if (!e.PropertyName.Equals(nameof(IUSerSettings.AppBackgroundId)))
                {
                    return;
                }

                if(_userSettings.AppBackgroundId != 0)
                {
                    var backgroundColor = _backgroundColorRepository.GetById(_userSettings.AppBackgroundId);
                    _container.Background = new SolidColorBrush(ColorFactory.FromRgb(backgroundColor.R, backgroundColor.G, backgroundColor.B));
                }
            };
        }

        /// <summary>
        /// Detaches the two handlers attached in the constructor.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.Initialized -= OnInitialized;
            this.Unloaded -= OnUnloaded;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _navigateAway = navigateAway;

            // The loading label is shown now and hidden only inside the scheduled task, so it
            // stays up until the view model has navigated. The first scene is selected and the
            // scenes radio button checked first; the task then clears that selection again.
            _loadingLabel.Visibility = Visibility.Visible;
            _scenesRadioButton.IsChecked = true;
            _sceneList.SelectedIndex = 0;
            // The view model's navigation runs inside the scheduled task. It receives
            // navigateToView rather than the caller's callback, so dialog names are intercepted
            // here.
            MainThreadTaskScheduler.ScheduleTask(() =>
            {
                _sceneList.UnselectAll();
                _viewModel.NavigateTo(navigateToView, parameters);

                _loadingLabel.Visibility = Visibility.Hidden;
            }, 10);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            _viewModel.RequestNavigateFrom(navigateFrom);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
        }

        /// <summary>
        /// Routes the view model's navigation requests. AddTeam and Share open a window through the
        /// presenter, and any other name goes to the callback stored by NavigateTo.
        /// </summary>
        private void navigateToView(string viewName, object[] args)
        {
            // going to add team, pass a delegate that navigates back to this view when
            // team has been added
            if (viewName.Equals("AddTeam"))
            {

                AddTeamWindow addTeamView = new AddTeamWindow();
                _widowContentPresenter.Open(addTeamView);

                // Any navigation request from the add-team window, whatever its name, ends that
                // window and closes the presenter. The lines are refreshed only when the first
                // returned argument is a Team.
                addTeamView.NavigateTo((viewNAme, args2) =>
                {
                    addTeamView.NavigateFrom(() =>
                    {
                        _widowContentPresenter.Close();
                        if(args2.Length > 0 && args2[0] is Team)
                        {
                            _viewModel.RefreshLinesCommand.Execute(null);
                        }
                    });
                }, args);
            }
            else if (viewName.Equals("Share"))
            {
                ShareWindow shareView = new ShareWindow();
                _widowContentPresenter.Open(shareView);
                // The share window is closed on any navigation request it makes, and its arguments
                // are ignored.
                shareView.NavigateTo((shareViewName, args2) =>
                {
                    _widowContentPresenter.Close();
                }, args);
            }
            else
            {
                _navigateAway(viewName, args);
            }
        }
        #endregion

        /// <summary>
        /// Shows the scene loading label, then runs OpenPreviewCommand in a scheduled task when
        /// CanExecute allows it. The label is hidden afterwards, even when the command did not run.
        /// </summary>
        private void showPreviewButton_Click(object sender, RoutedEventArgs args)
        {
            _sceneLoadingLabel.Visibility = Visibility.Visible;
            MainThreadTaskScheduler.ScheduleTask(() =>
            {
                if (_viewModel.OpenPreviewCommand.CanExecute(null))
                {
                    _viewModel.OpenPreviewCommand.Execute(null);
                }
                _sceneLoadingLabel.Visibility = Visibility.Collapsed;

            }, 10);
        }

        /// <summary>
        /// The restore container and the preview overlay are shown or collapsed together, depending
        /// on whether RestoreSceneCommand can execute.
        /// </summary>
        private void restoreSceneCommand_CanExecuteChanged(object sender, System.EventArgs args)
        {
            if (_viewModel.RestoreSceneCommand.CanExecute(null))
            {
                _restoreContainer.Visibility = Visibility.Visible;
                _showPreviewButtonOverlay.Visibility = Visibility.Visible;
            }
            else
            {
                _restoreContainer.Visibility = Visibility.Collapsed;
                _showPreviewButtonOverlay.Visibility = Visibility.Collapsed;
            }
        }
    }

}
