/*
 * Main frame of the coach app. NavigateTo loads the user's language, subscribes to database and
 * synchronization events, and then either opens the stored user's database, loads the
 * configuration and shows the initial view, or shows the login. Each database change, once a
 * database is set up, recomputes HasDataChanges and schedules checkServer on the main thread,
 * which asks the server for changes, for received messages and, while undecided, for the
 * newsletter agreement. SynchronizeCommand runs the synchronization behind a progress dialog;
 * synchronizationFinished then records in the settings whether it ended with errors and shows the
 * failed step.
 */
using System;
using System.Linq;
using System.Windows.Input;
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using SqliteExtensions.Synchronization;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// The app's frame: opens the logged in user's database (or asks for the login), shows whether there are
    /// unsynchronized changes (also those waiting on the server) and new messages, synchronizes on request and asks the
    /// user once to agree to the newsletter.
    /// </summary>
    public class MainViewModel : BaseViewModel, INavigationAware
    {
        private readonly IUSerSettings _userSettings;
        private readonly IDataAccessSetup _dataAccessSetup;
        private readonly ConfigurationService _configurationService;
        private readonly SynchronizationService _synchronizationService;
        private readonly IShareService _shareService;
        private readonly IRecievedFileRepository _recievedFileRepository;
        private readonly UtilityService _utilityService;
        private readonly IProgressPresenter _progressPresenter;
        private readonly IWarningDialogPresenter _warningDialogPresenter;
        private Action<string, object[]> _requestNavigation;
        private bool _hasDataChanges;
        private bool _hasNewMessage;

        public bool HasDataChanges
        {
            get { return _hasDataChanges; }
            set { _hasDataChanges = value; NotifyPropertyChanged(nameof(HasDataChanges)); }
        }

        public bool HasNewMessage
        {
            get { return _hasNewMessage; }
            set { _hasNewMessage = value; NotifyPropertyChanged(nameof(HasNewMessage)); }
        }

        public Localizator Localizator { get; private set; }

        public ICommand SynchronizeCommand { get; private set; }

        /// <summary>
        /// View requested once the user is logged in.
        /// </summary>
        protected virtual string InitialViewName => "FileBrowserView";

        public MainViewModel(IUSerSettings userSettings, IDataAccessSetup dataAccessSetup, ConfigurationService configurationService,
            SynchronizationService synchronizationService, IShareService shareService, IRecievedFileRepository recievedFileRepository,
            UtilityService utilityService, IProgressPresenter progressPresenter, IWarningDialogPresenter warningDialogPresenter, Localizator localizator)
        {
            _userSettings = userSettings;
            _dataAccessSetup = dataAccessSetup;
            _configurationService = configurationService;
            _synchronizationService = synchronizationService;
            _shareService = shareService;
            _recievedFileRepository = recievedFileRepository;
            _utilityService = utilityService;
            _progressPresenter = progressPresenter;
            _warningDialogPresenter = warningDialogPresenter;
            Localizator = localizator;
            // The command is enabled only for a logged in user, a UserId above 0, and only while
            // no synchronization is running.
            SynchronizeCommand = new RelayCommand(execute_Synchronize, o => _userSettings.UserId > 0 && !_synchronizationService.SynchronizationInProgress, _userSettings);
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // The translation is loaded before any view is requested, so the first view already
            // uses the selected language.
            Localizator.LoadTranslation(_userSettings.SelectedLanguageTag);
            _dataAccessSetup.DatabaseChanged += databaseChanged;
            // Both synchronization events ask the service again rather than setting the flag
            // themselves, so HasDataChanges follows the actual state after new local changes or a
            // finished run.
            _synchronizationService.NewChanges += source => HasDataChanges = _synchronizationService.HasUnsynchronizedChanges();
            _synchronizationService.SynchronizationCompleted += results => HasDataChanges = _synchronizationService.HasUnsynchronizedChanges();

            // A UserId above 0 means a stored login; 0 or below sends the user to the login view.
            if (_userSettings.UserId > 0)
            {
                // The database is set up before the configuration is loaded and before the initial
                // view is requested, here with true as its parameter.
                _dataAccessSetup.SetupDatabaseForUser(_userSettings.UserId);
                _configurationService.LoadApplicationConfiguration();
                _requestNavigation(InitialViewName, new object[] { true });
            }
            else
            {
                _requestNavigation("LoginView", null);
            }
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Only the database handler is removed here; it is the one given by method name.
            _dataAccessSetup.DatabaseChanged -= databaseChanged;
            navigationEnded();
        }

        private void databaseChanged()
        {
            // Database changes that leave no database set up are ignored.
            if (!_dataAccessSetup.IsDatabaseSetup)
            {
                return;
            }
            HasDataChanges = _synchronizationService.HasUnsynchronizedChanges();
            // the login stores the user's settings after opening the database
            MainThreadTaskScheduler.ScheduleTask(checkServer);
        }

        private void checkServer()
        {
            _synchronizationService.CheckForServerChanges();
            // HasNewMessage becomes true when the returned list has any item and false when it is
            // empty; no error callback is given.
            _shareService.GetRecievedMessages(_userSettings.UserId, _recievedFileRepository.GetLastRecieved().NullOrServerFileId(),
                files => HasNewMessage = files.Any(), null);

            // The question is asked only while the state is Unknown; an agreement found on the
            // server becomes Submitted and is saved, otherwise the confirmation view is shown.
            if (_userSettings.NewsletterConfirmationState == NewsletterConfirmationState.Unknown)
            {
                _utilityService.HasUserAgreedToReceiveNewsletters(agreed =>
                {
                    if (agreed)
                    {
                        _userSettings.NewsletterConfirmationState = NewsletterConfirmationState.Submitted;
                        _userSettings.Save();
                    }
                    else
                    {
                        _requestNavigation("NewsletterConfirmationView", new object[0]);
                    }
                }, (code, message) => { });
            }
        }

        private void execute_Synchronize(object o)
        {
            _progressPresenter.Show(new ProgresPresenterOptions { Title = Localizator.GetTranslationByKey("Synchronization_Title") }, (cancelationToken, progress, completed) =>
            {
                // Completion counts as failed only when the results are WithErrors, and then
                // reports AsyncActionExecutedWithError as the step; the failure callback always
                // reports an error with its own step; progress shows each step's translated name.
                _synchronizationService.Synchronize(
                    results => synchronizationFinished(completed, results == SynchronizationCompletedResults.WithErrors, SynchronizationStep.AsyncActionExecutedWithError),
                    (step, data) => synchronizationFinished(completed, true, step),
                    (step, data) => progress.Report(Localizator.GetTranslationForEnum(step)));
            });
        }

        /// <summary>
        /// Keeps whether the synchronization finished with errors and shows the step that failed.
        /// </summary>
        private void synchronizationFinished(Action closeProgress, bool withErrors, SynchronizationStep failedStep)
        {
            // The progress dialog is closed first, so the warning below is not shown behind it.
            closeProgress();
            // Stored after every run, so a successful run clears the error flag left by an earlier
            // failed one.
            _userSettings.LastSynchronizationFinishedWithErrors = withErrors;
            _userSettings.Save();
            if (withErrors)
            {
                _warningDialogPresenter.Show(Localizator.GetTranslationByKey("Synchronization_Failed_Title"), Localizator.GetTranslationForEnum(failedStep));
            }
        }
    }
}
