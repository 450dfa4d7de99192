/*
 * A Noesis control for a coach's team roster. OnInitialized loads nothing itself; it resolves a
 * window presenter, creates a view model from the service container as the data context, and wires
 * six column-header buttons to one sort handler. Navigation runs in a set order: the host calls
 * NavigateTo with its callback, and the view gives the view model its own navigateToView. That
 * router opens "EditTeam" and "EditPlayer" as windows here and passes every other view name up to
 * the host. NavigateTo needs OnInitialized to have run, because _viewModel is only set there.
 */
namespace TELTALIA.Views.Coach
{
	using System;
	using System.ComponentModel;
	using GALLANIX.MVVM;
	using GALLANIX.UI.UserControls;
	using TELTALIA.ViewModels.Coach;
	using NoesisExtensions;
	using Zenject;

	public class RosterView : NoesisUserControl, INavigationAware
	{
		private Noesis.Button _nameHeader;
		private Noesis.Button _numberHeader;
		private Noesis.Button _positionHeader;
		private Noesis.Button _stickHeader;
		private Noesis.Button _mailHeader;
		private Noesis.Button _phoneHeader;
		private Noesis.ListBox _teamList;
		private Noesis.ScrollViewer _teamsScrollviewer;

		private RosterViewModel _viewModel;
		/// <summary>
		/// Host navigation callback, stored by NavigateTo; it stays null until then and is only
		/// used for view names this view does not open itself.
		/// </summary>
		private Action<string, object[]> _requestNavigation;
		private IWindowContentPresenter _widowContentPresenter;

		public RosterView()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/RosterView.xaml");
		}

		protected override void OnInitialized(object sender, Noesis.EventArgs args)
		{
			_widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();

			// Instantiate builds a new view model for each view rather than resolving a shared
			// one.
			_viewModel = ServiceLocator.Instance.Container.Instantiate<RosterViewModel>();
			DataContext = _viewModel;

			//UI Components
			_nameHeader = FindName("NameHeader") as Noesis.Button;
			_numberHeader = FindName("NumberHeader") as Noesis.Button;
			_positionHeader = FindName("PositionHeader") as Noesis.Button;
			_stickHeader = FindName("StickHeader") as Noesis.Button;
			_mailHeader = FindName("MailHeader") as Noesis.Button;
			_phoneHeader = FindName("PhoneHeader") as Noesis.Button;
			_teamList = FindName("TeamList") as Noesis.ListBox;
			_teamsScrollviewer = FindName("TeamsScrollViewer") as Noesis.ScrollViewer;

			//Button Events
			_nameHeader.Click += onPlayerListHeaderClick;
			_numberHeader.Click += onPlayerListHeaderClick;
			_positionHeader.Click += onPlayerListHeaderClick;
			_stickHeader.Click += onPlayerListHeaderClick;
			_mailHeader.Click += onPlayerListHeaderClick;
			_phoneHeader.Click += onPlayerListHeaderClick;
			// The preview (tunnelling) wheel event reaches this handler before the scroll viewer's
			// own wheel handling.
			_teamsScrollviewer.PreviewMouseWheel += scrollViewwer_PreviewMouseWheel;
		}

		protected override void OnUnloaded(object sender, Noesis.RoutedEventArgs e)
		{
		}

		public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
		{
			_requestNavigation = requestNavigation;
			// The view model receives navigateToView instead of the host callback, so each of its
			// requests passes through this view's router first.
			_viewModel.NavigateTo(navigateToView, parameters);
		}

		public void RequestNavigateFrom(Action navigateFrom)
		{
			// Leaving is always allowed at once, with no confirmation step.
			navigateFrom();
		}

		public void NavigateFrom(Action navigationEnded)
		{
			_viewModel.NavigateFrom(navigationEnded);
		}

		/// <summary>
		/// Routes by exact, case-sensitive view name; args are passed on unchanged to the opened
		/// window or the host.
		/// </summary>
		private void navigateToView(string viewName, object[] args)
		{
			if (viewName.Equals("EditTeam"))
			{
				var editedTeamWindow = new EditTeamWindow();
				// The window is opened before NavigateTo so it is shown when it starts. The
				// callback ignores the window's view name and args: any navigation request from
				// the window closes it.
				_widowContentPresenter.Open(editedTeamWindow);

				editedTeamWindow.NavigateTo((windowViewName, windowArgs) =>
				{
					editedTeamWindow.NavigateFrom(() =>
					{
						_widowContentPresenter.Close();
						// The teams are reloaded so that changes saved in the edit window appear
						// in the list.
						_viewModel.RefreshTeamsCommand.Execute(null);
					});
				}, args);
			}
			else if (viewName.Equals("EditPlayer"))
			{
				var editPlayerWindow = new EditPlayerWindow();
				_widowContentPresenter.Open(editPlayerWindow);

				editPlayerWindow.NavigateTo((windowViewName, windowArgs) =>
				{
					editPlayerWindow.NavigateFrom(() =>
					{
						_widowContentPresenter.Close();
						// Only the edited player is cleared here; no refresh command runs after a
						// player edit.
						_viewModel.EditedPlayer = null;
					});
				}, args);
			}
			else
			{
				_requestNavigation(viewName, args);
			}
		}

		/// <summary>
		/// Turns wheel motion into horizontal scrolling: a negative Delta scrolls one line right
		/// and any other Delta one line left.
		/// </summary>
		private void scrollViewwer_PreviewMouseWheel(object sender, Noesis.MouseWheelEventArgs args)
		{
			if (args.Delta < 0)
			{
				_teamsScrollviewer.LineRight();
			}
			else
			{
				_teamsScrollviewer.LineLeft();
			}

			// Marking the event handled stops the default vertical scroll from also running.
			args.Handled = true;
		}

		/// <summary>
		/// Clears the list box selection when the view model's SelectedTeam becomes null; changes
		/// to other properties are ignored.
		/// </summary>
		private void selectedTeam_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!e.PropertyName.Equals("SelectedTeam"))
			{
				return;
			}

			if (_viewModel.SelectedTeam == null)
			{
				_teamList.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// Each header toggles its own column. If that column is ascending it becomes descending;
		/// any other state sets it ascending. For example, NameAscending → Name click →
		/// NameDescending → Name click → NameAscending, while NumberDescending → Name click →
		/// NameAscending.
		/// </summary>
		private void onPlayerListHeaderClick(object sender, Noesis.RoutedEventArgs args)
		{
			if (sender as Noesis.Button == _nameHeader)
			{
				if (_viewModel.ListSorting == RosterViewModel.PlayerSorting.NameAscending)
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.NameDescending;
				}
				else
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.NameAscending;
				}
			}

			if (sender as Noesis.Button == _numberHeader)
			{
				if (_viewModel.ListSorting == RosterViewModel.PlayerSorting.NumberAscending)
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.NumberDescending;
				}
				else
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.NumberAscending;
				}
			}

			if (sender as Noesis.Button == _positionHeader)
			{
				if (_viewModel.ListSorting == RosterViewModel.PlayerSorting.PositionAscending)
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.PositionDescending;
				}
				else
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.PositionAscending;
				}
			}

			if (sender as Noesis.Button == _stickHeader)
			{
				if (_viewModel.ListSorting == RosterViewModel.PlayerSorting.StickSideAscending)
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.StickSideDescending;
				}
				else
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.StickSideAscending;
				}
			}

			if (sender as Noesis.Button == _mailHeader)
			{
				if (_viewModel.ListSorting == RosterViewModel.PlayerSorting.MailAscending)
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.MailDescending;
				}
				else
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.MailAscending;
				}
			}

			if (sender as Noesis.Button == _phoneHeader)
			{
				if (_viewModel.ListSorting == RosterViewModel.PlayerSorting.PhoneAscending)
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.PhoneDescending;
				}
				else
				{
					_viewModel.ListSorting = RosterViewModel.PlayerSorting.PhoneAscending;
				}
			}
		}
	}
}
