/*
 * Lists video tutorials fetched from UtilityService and plays the selected one through the video
 * presenter. NavigateTo sets FetchingTutorials, and each result callback clears it and stores
 * either the tutorial list or the server's error message. The play command is enabled only while a
 * tutorial is selected.
 */
using GALLANIX.MVVM;
using TELTALIA.Models;
using TELTALIA.DataAccess;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TELTALIA.ViewModels.Coach
{
	public class VideoTutorialsViewModel : BaseViewModel, INavigationAware
	{
		private IUSerSettings _userSettings;
		private UtilityService _utilityService;
		private IVideoPresenter _videoPresenter;
		
		private bool _fetchingTutorials;
		private string _serverErrorMessage;
		private ObservableCollection<VideoTutorial> _tutorials;
		private VideoTutorial _selectedTutorial;
		private System.Action<string, object[]> _navigateAway;

		public bool FetchingTutorials
		{
			get { return _fetchingTutorials; }
			set
			{
				_fetchingTutorials = value;
				NotifyPropertyChanged("FetchingTutorials");
			}
		}

		public string ServerErrorMessage
		{
			get { return _serverErrorMessage; }
			set
			{
				_serverErrorMessage = value;
				NotifyPropertyChanged("ServerErrorMessage");
			}
		}

		public ObservableCollection<VideoTutorial> Tutorials
		{
			get { return _tutorials; }
			set
			{
				_tutorials = value;
				NotifyPropertyChanged("Tutorials");
			}
		}

		public VideoTutorial SelectedTutorial
		{
			get { return _selectedTutorial; }
			set
			{
				_selectedTutorial = value;
				NotifyPropertyChanged("SelectedTutorial");
			}
		}

		public ICommand PlaySelectedVideoCommand { get; private set; }

		public VideoTutorialsViewModel(IUSerSettings userSettings, UtilityService utilityService, IVideoPresenter videoPresenter)
		{
			_userSettings = userSettings;
			_utilityService = utilityService;
			_videoPresenter = videoPresenter;
			PlaySelectedVideoCommand = new RelayCommand(execute_PlaySelectedVideo, canExecute_PlaySelectedVideo, this);
		}

		public void NavigateTo(System.Action<string, object[]> navigateAway, params object[] parameters)
		{
			FetchingTutorials = true;
			
			_utilityService.GetVideoTutorials(
				tutorials =>
				{
					FetchingTutorials = false;
					// Tutorials stays null until the first successful fetch; a later failure
					// leaves any earlier list in place.
					Tutorials = new ObservableCollection<VideoTutorial>(tutorials);
				},
				(errorCode, message) =>
				{
					FetchingTutorials = false;
					// The server's message text is shown as it comes, not looked up by a
					// localization key.
					ServerErrorMessage = message;
				});
			
			_navigateAway = navigateAway;
		}

		public void RequestNavigateFrom(System.Action navigateFrom)
		{
			// Leaving this screen is never blocked; both navigation callbacks run immediately.
			navigateFrom();
		}

		public void NavigateFrom(System.Action navigationEnded)
		{
			navigationEnded();
		}

		private void execute_PlaySelectedVideo(object o)
		{
			// canExecute_PlaySelectedVideo returns false while SelectedTutorial is null, which
			// guards this dereference.
			_videoPresenter.Show(SelectedTutorial.VideoUrl);
		}

		private bool canExecute_PlaySelectedVideo(object o)
		{
			if (SelectedTutorial != null)
				return true;

			return false;
		}
	}
}
