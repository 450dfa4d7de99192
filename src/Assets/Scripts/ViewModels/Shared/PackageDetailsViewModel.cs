/*
 * Drives a package details screen: it shows one package's scenes, team lines, tag and minute
 * statistics and calendar date, and offers commands to reorder, remove, restore, preview, share,
 * export, clone or delete. NavigateTo picks one of three sources from its first parameter (a local
 * Package, a RecievedFile archive, or a shop Article) and records it in _packageSource, which most
 * command guards and both update methods branch on. Setting SelectedPackage reloads scenes, lines,
 * statistics and calendar data, and setting SelectedSceneInPackage resolves file paths and the
 * restore message. Edits raise two dirty flags through event handlers and command bodies.
 * savePackage writes them back when leaving and before PDF or share, pushing to the portal first
 * for shop packages. downloadArticle imports a shop archive into the repositories inside one
 * synchronization transaction.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.Logging;
using GALLANIX.MVVM;
using TELTALIA.Models;
using TELTALIA.DataAccess;
using TELTALIA.Utilities;
using TELTALIA.Helpers;
using System;
using System.IO;
using SqliteExtensions.Synchronization;

namespace TELTALIA.ViewModels.Shared
{
    public class PackageDetailsViewModel : BaseViewModel, INavigationAware
    {
        protected IPackageRepository _packageRepository;
        protected ITeamRepository _teamRepository;
        protected ISceneRepository _sceneRepository;
        protected IArticleRepository _articleRepository;
        protected IRecievedFileRepository _recievedFileRepository;
        protected IPackageInCalendarRepository _packageInCalendarRepository;
        protected TagRepository _tagRepository;
        protected ShopService _shopService;
        protected IPdfService _pdfService;
        protected IPdfPresenter _pdfPresenter;
        protected IProgressPresenter _progressPresenter;
        protected IImagePresenter _imagePresenter;
        protected IVideoPresenter _videoPresenter;
        protected ICreatorPresenter _creatorPresneter;
        protected IHCVApplication _application;
        protected IOptionDialogPresenter _optionDialogPresenter;
        protected IWarningDialogPresenter _warningDialog;
        protected ISpielfeldModelSerializer _modelSerializer;
        protected ISceneUtilities _sceneUtilities;
        protected SynchronizationService _synchronizationService;
        protected SynchronizedUserSettings _synchronizedUserSettings;
        /// <summary>
        /// Created in the constructor and replaced by resetViewModelData; updateScenesList and
        /// updateSelectedPackage clear and refill this same instance in place, so views bound to it
        /// stay attached.
        /// </summary>
        protected ObservableCollection<SceneInPackage> _scenesInSelectedPackage;
        protected ObservableCollection<Line> _linesInSelectedPackage;
        protected List<Player> _playersInSelectedPackage;
        protected Package _selectedPackage;
        protected PackageStatistics _packageStatistics;
        protected SceneInPackage _selectedSceneInPackage;
        protected Team _teamInSelectedPackage;
        protected Line _selectedLineInPackage;
        protected string _selectedScenePreview;
        protected string _selectedSceneFile;
        protected bool _canEditPackage;
        protected string _aboutSelectedScene;
        protected PackageAttributesStatistics _attributesStatistics;

        /// <summary>
        /// Navigation callback supplied by NavigateTo; every command that leaves the screen calls
        /// it, so NavigateTo must run before any of them.
        /// </summary>
        protected Action<string, object[]> _requestNavigation;
        /// <summary>
        /// Defaults to None until NavigateTo assigns Created, Recieved or Shop; it must be set
        /// before SelectedPackage is assigned, because updateSelectedPackage and
        /// updateSelectedScene read it.
        /// </summary>
        protected PackageSource _packageSource;
        /// <summary>
        /// Non-null only for the Recieved source; execute_CreatePdf treats null as "use the local
        /// package" and updateSelectedPackage reads scenes and team from it for received files.
        /// </summary>
        protected HockeyArchive _archive;
        /// <summary>
        /// Set only for the Recieved source and used when the package is deleted.
        /// </summary>
        protected RecievedFile _recievedFile;
        protected string _restoreMessage;
        /// <summary>
        /// Set by scene reordering, removal and minute edits, cleared by savePackageData and by
        /// NavigateTo after loading.
        /// </summary>
        protected bool _scenesInPackageHasChanges;
        /// <summary>
        /// Set by packageChangeHandler and productionreadyChangedHandler, cleared by
        /// savePackageData and by NavigateTo after loading.
        /// </summary>
        protected bool _packageHasChanges;
        /// <summary>
        /// Null while no shop article is shown; clearViewModelData sets it back to null through the
        /// property.
        /// </summary>
        protected bool? _productionReadyArticle;

        protected MemberInOrganisation _memberInSelectedOrganisation;

        protected ILogger _logger;
        protected string _formattedCalendarDate;
        /// <summary>
        /// Calendar date passed to the PDF service; filled only when updateSelectedPackage finds a
        /// calendar entry for the package.
        /// </summary>
        protected DateTime? _calendarDate;
        protected bool _isPackageInCalendar;
        /// <summary>
        /// Set only for the Shop source; ProductionReadyArticle writes through to it and
        /// savePackage sends it to the portal.
        /// </summary>
        protected Article _article;

        /// <summary>
        /// Scenes in the package.
        /// </summary>
        public ObservableCollection<SceneInPackage> ScenesInSelectedPackage
        {
            get { return _scenesInSelectedPackage; }
            set
            {
                _scenesInSelectedPackage = value;
                NotifyPropertyChanged("ScenesInSelectedPackage");
            }
        }

        /// <summary>
        /// Roster in the package.
        /// </summary>
        public ObservableCollection<Line> LinesInSelectedPackage
        {
            get { return _linesInSelectedPackage; }
            set
            {
                _linesInSelectedPackage = value;
                NotifyPropertyChanged("LinesInSelectedPackage");
            }
        }

        /// <summary>
        /// Players in the package.
        /// </summary>
        public List<Player> PlayersInSelectedPackage
        {
            get { return _playersInSelectedPackage; }
            set
            {
                _playersInSelectedPackage = value;
                NotifyPropertyChanged("PlayersInSelectedPackage");
            }
        }

        /// <summary>
        /// Team in the package.
        /// </summary>
        public Team TeamInSelectedPackage
        {
            get { return _teamInSelectedPackage; }
            set
            {
                _teamInSelectedPackage = value;
                NotifyPropertyChanged("TeamInSelectedPackage");
            }
        }

        /// <summary>
        /// Diaplyed package.
        /// </summary>
        public Package SelectedPackage
        {
            get { return _selectedPackage; }
            set
            {
                _selectedPackage = value;
                // Reloads dependent data before notifying, so listeners for SelectedPackage
                // already see the new scenes, lines and statistics; assigning null clears the
                // scenes and stops there.
                updateSelectedPackage();
                NotifyPropertyChanged("SelectedPackage");
            }
        }

        /// <summary>
        /// Statistics about the package.
        /// </summary>
        public PackageStatistics PackageStatistics
        {
            get { return _packageStatistics; }
            set
            {
                _packageStatistics = value;
                NotifyPropertyChanged("PackageStatistics");
            }
        }

        /// <summary>
        /// Selected scene in the package.
        /// </summary>
        public SceneInPackage SelectedSceneInPackage
        {
            get { return _selectedSceneInPackage; }
            set
            {
                _selectedSceneInPackage = value;
                // Paths, description and restore message are recomputed before the notification so
                // bindings read consistent values.
                updateSelectedScene();
                NotifyPropertyChanged("SelectedSceneInPackage");
            }
        }

        /// <summary>
        /// The contents of the scene.
        /// </summary>
        public string AboutSelectedScene
        {
            get { return _aboutSelectedScene; }
            set
            {
                _aboutSelectedScene = value;
                NotifyPropertyChanged("AboutSelectedScene");
            }
        }

        /// <summary>
        /// Line in the selected package.
        /// </summary>
        public Line SelectedLineInPackage
        {
            get { return _selectedLineInPackage; }
            set
            {
                _selectedLineInPackage = value;
                NotifyPropertyChanged("SelectedLineInPackage");
            }
        }

        /// <summary>
        /// True local filepath of the selected scene preview.
        /// </summary>
        public string SelectedScenePreview
        {
            get { return _selectedScenePreview; }
            set
            {
                _selectedScenePreview = value;
                NotifyPropertyChanged("SelectedScenePreview");
            }
        }

        /// <summary>
        /// True local filepath for the selected scene file.
        /// </summary>
        public string SelectedSceneFile
        {
            get { return _selectedSceneFile; }
            set
            {
                _selectedSceneFile = value;
                NotifyPropertyChanged("SelectedSceneFile");
            }
        }

        /// <summary>
        /// Gates the move and remove commands and decides whether NavigateFrom saves before
        /// leaving.
        /// </summary>
        public bool CanEditPackage
        {
            get { return _canEditPackage; }
            set
            {
                _canEditPackage = value;
                NotifyPropertyChanged("CanEditPackage");
            }
        }

        public MemberInOrganisation MemberInSelectedOrganisation 
        { 
            get => _memberInSelectedOrganisation;
            set 
            {
                _memberInSelectedOrganisation = value;
                NotifyPropertyChanged(nameof(MemberInSelectedOrganisation));
            }
        }

        /// <summary>
        /// A non-null value is copied into _article.ProductionReady, so it requires _article to be
        /// set; null only clears the field, which lets clearViewModelData reset it with no article
        /// loaded.
        /// </summary>
        public bool? ProductionReadyArticle
        {
            get => _productionReadyArticle;
            set
            {
                _productionReadyArticle = value;
                if (_productionReadyArticle.HasValue)
                {
                    _article.ProductionReady = _productionReadyArticle.Value;
                }
                NotifyPropertyChanged(nameof(ProductionReadyArticle));
            }
        }

        /// <summary>
        /// Becomes true only for a coach in the article's organisation whose member type is in the
        /// allowed list; reset in both clear and reset.
        /// </summary>
        bool _canSetArticleToProductionReady;
        public bool CanSetArticleToProductionReady 
        { 
            get => _canSetArticleToProductionReady;
            set 
            {
                _canSetArticleToProductionReady = value;
                NotifyPropertyChanged(nameof(CanSetArticleToProductionReady));
            }
        }

        /// <summary>
        /// Breakdown of tags.
        /// </summary>
        public PackageAttributesStatistics AttributesStatistics
        {
            get { return _attributesStatistics; }
            set
            {
                _attributesStatistics = value;
                NotifyPropertyChanged("AttributesStatistics");
            }
        }

        /// <summary>
        /// Calendar date rendered with UserSettings.DateFormat, taken from the archive for received
        /// files or from the calendar repository otherwise.
        /// </summary>
        public string FormatttedCalendarDate
        {
            get { return _formattedCalendarDate; }
            set
            {
                _formattedCalendarDate = value;
                NotifyPropertyChanged("FormatttedCalendarDate");
            }
        }

        /// <summary>
        /// True when a calendar entry exists for the package id; execute_DeletePackage then removes
        /// that entry instead of the package.
        /// </summary>
        public bool IsPackageInCalendar
        {
            get { return _isPackageInCalendar; }
            set
            {
                _isPackageInCalendar = value;
                NotifyPropertyChanged("IsPackageInCalendar");
            }
        }

        public IUSerSettings UserSettings { get; private set; }
        public Localizator Localizator { get; private set; }

        public ICommand AddTeamCommand { get; private set; }
        public ICommand CreatePdfCommand { get; private set; }
        public ICommand DeletePackageCommand { get; private set; }
        public ICommand MoveSceneUpCommand { get; private set; }
        public ICommand MoveSceneDownCommand { get; private set; }
        /// <summary>
        /// Typed as RelayCommand rather than ICommand so execute_RestoreScene can call
        /// UpdateCanExecute on it.
        /// </summary>
        public RelayCommand OpenPreviewCommand { get; private set; }
        public ICommand RemoveSceneCommand { get; private set; }
        public ICommand SharePackageCommand { get; private set; }
        public ICommand RemoveTeamCommand { get; private set; }
        /// <summary>
        /// Typed as RelayCommand so its enablement can be refreshed after a local restore.
        /// </summary>
        public RelayCommand RestoreSceneCommand { get; private set; }
        public ICommand RefreshLinesCommand { get; private set; }
        public ICommand ClonePackageCommand { get; private set; }
        public ICommand ClearLocalPackageData { get; private set; }

        public string RestoreMessage
        {
            get { return _restoreMessage; }
            set
            {
                _restoreMessage = value;
                NotifyPropertyChanged("RestoreMessage");
            }
        }

        /// <summary>
        /// Stores the injected services and builds every command; the command objects are created
        /// once here and reused for each visit to the screen.
        /// </summary>
        public PackageDetailsViewModel(
            IPackageRepository packageRepository,
            ITeamRepository teamRepository,
            ISceneRepository sceneRepository,
            IArticleRepository articleRepository,
            IRecievedFileRepository recievedFileRepository,
            IPackageInCalendarRepository packageInCalendarRepository,
            TagRepository tagRepository,
            ShopService shopService,
            IPdfService pdfService,
            IPdfPresenter pdfPresnter,
            ICreatorPresenter creatorPresenter,
            IImagePresenter imagePresnter,
            IVideoPresenter videoPresnter,
            IUSerSettings userSettings,
            IHCVApplication application,
            IOptionDialogPresenter optionDialogPresenter,
            IWarningDialogPresenter warningDialog,
            IProgressPresenter progressPresenter,
            ISpielfeldModelSerializer modelSerializer,
            ILogger logger,
            Localizator localizator,
            ISceneUtilities sceneUtilities,
            SynchronizationService synchronizationService,
            SynchronizedUserSettings synchronizedUserSettings
        )
        {
            _packageRepository = packageRepository;
            _teamRepository = teamRepository;
            _sceneRepository = sceneRepository;
            _articleRepository = articleRepository;
            _recievedFileRepository = recievedFileRepository;
            _packageInCalendarRepository = packageInCalendarRepository;
            _tagRepository = tagRepository;
            _shopService = shopService;
            _pdfService = pdfService;
            _pdfPresenter = pdfPresnter;
            _creatorPresneter = creatorPresenter;
            _imagePresenter = imagePresnter;
            _videoPresenter = videoPresnter;
            UserSettings = userSettings;
            _application = application;
            _optionDialogPresenter = optionDialogPresenter;
            _warningDialog = warningDialog;
            _progressPresenter = progressPresenter;
            _modelSerializer = modelSerializer;
            _logger = logger;
            Localizator = localizator;
            _sceneUtilities = sceneUtilities;
            _synchronizationService = synchronizationService;
            _synchronizedUserSettings = synchronizedUserSettings;

            // Guarantees a collection exists before the first NavigateTo, because
            // updateSelectedPackage calls Clear on it.
            _scenesInSelectedPackage = new ObservableCollection<SceneInPackage>();

            AddTeamCommand = new RelayCommand(execute_AddTeam, canExecute_AddTeam, this);
            DeletePackageCommand = new RelayCommand(execute_DeletePackage, canExecute_DeletePackage, this);
            MoveSceneUpCommand = new RelayCommand(execute_MoveSceneUp, canExecute_MoveSceneUp, this);
            MoveSceneDownCommand = new RelayCommand(execute_MoveSceneDown, canExecute_MoveSceneDown, this);
            RemoveTeamCommand = new RelayCommand(execute_RemoveTeam, canExecute_RemoveTeam, this);
            RemoveSceneCommand = new RelayCommand(execute_RemoveScene, canExecute_RemoveScene, this);
            // No guard method, so refreshing lines is always offered.
            RefreshLinesCommand = new BaseCommand(execute_RefreshLines);
            OpenPreviewCommand = new RelayCommand(execute_OpenPreview, canExecute_OpenPreview, this);
            CreatePdfCommand = new RelayCommand(execute_CreatePdf, canExecute_CreatePdf, this);
            SharePackageCommand = new RelayCommand(execute_SharePackage, canExecute_SharePackage, this);
            RestoreSceneCommand = new RelayCommand(execute_RestoreScene, canExecute_RestoreScene, this);
            ClonePackageCommand = new RelayCommand(execute_ClonePackage, canExecute_ClonePackage, this);
            ClearLocalPackageData = new RelayCommand(execute_ClearLocalPackageData, canExecute_ClearLocalPackageData, this);
        }

        /// <summary>
        /// parameters[0] selects the source; for an Article, parameters[1] must be a bool telling
        /// whether an update is available. Any other type throws ArgumentException.
        /// </summary>
        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // Drops archive, calendar, selection and team state left from the previous visit
            // before the new source is loaded.
            resetViewModelData();

            if (parameters[0] is Package)
            {
                // The source is set before SelectedPackage so the setter's updateSelectedPackage
                // takes the local repository path.
                _packageSource = PackageSource.Created;
                SelectedPackage = parameters[0] as Package;
                CanEditPackage = true;
            }
            else if (parameters[0] is RecievedFile)
            {
                _recievedFile = parameters[0] as RecievedFile;
                _packageSource = PackageSource.Recieved;
                // The archive path is AppDataFolder concatenated directly with the file's relative
                // directory path, with no separator inserted here.
                _archive = new HockeyArchive(_application.AppDataFolder + _recievedFile.RelativeDirectoryPath);
                // An unreadable archive warns, navigates back when the dialog closes, logs the
                // archive's exception if any, and returns before the change handlers are attached.
                if (!_archive.IsValid)
                {
                    _warningDialog.Show(Localizator.GetTranslationByKey("Corrupted_File_Title"), Localizator.GetTranslationByKey("Corrupted_File_Message"), () =>
                    {
                        _requestNavigation("PackageBrowser", null);
                    });
                    if (_archive.Exception != null) _logger.LogException(_archive.Exception);
                    return;
                }
                CanEditPackage = false;
                // _packageSource and _archive are already set, so updateSelectedPackage reads
                // scenes and team from the archive instead of the database.
                SelectedPackage = _archive.Package;
                FormatttedCalendarDate = _archive.Date.HasValue ? _archive.Date.Value.ToString(UserSettings.DateFormat) : null;
                // Scenes and team are assigned straight from the archive again, so they show even
                // when the archived package type is not one that updateSelectedPackage loads.
                ScenesInSelectedPackage = new ObservableCollection<SceneInPackage>(_archive.Package.ScenesInPackage);
                if (_archive.Package.Team != null)
                {
                    // Empty lines are dropped, and the players shown are derived from the
                    // remaining lines only.
                    var lines = _archive.Package.Team.Lineup.Where(x => !x.IsEmpty);
                    LinesInSelectedPackage = new ObservableCollection<Line>(lines);
                    TeamInSelectedPackage = _archive.Package.Team;
                    PlayersInSelectedPackage = RosterHelpers.GetPlayersFromLines(lines);
                }
            }
            else if (parameters[0] is Article)
            {
                _packageSource = PackageSource.Shop;
                _article = parameters[0] as Article;
                ProductionReadyArticle = _article.ProductionReady;
                // Membership is looked up by the article's organisation uid among the user's
                // organisations; null means the user is not a member.
                MemberInSelectedOrganisation = UserSettings.Organisations.FirstOrDefault(x => x.OrganisationUid == _article.OrganisationUid);
                
                // Production-ready toggling needs all three: coach application, membership, and a
                // member type listed in Const.AllowCreatePackageForMemberType.
                if (UserSettings.ApplicationType == ApplicationType.Coach 
                    && MemberInSelectedOrganisation != null 
                    && Const.AllowCreatePackageForMemberType.Contains(MemberInSelectedOrganisation.MemberType))
                {
                    CanSetArticleToProductionReady = true;
                }

                // Only Admin and ContentManager members may edit a shop package; everyone else
                // gets a read-only view.
                if (MemberInSelectedOrganisation!=null && (MemberInSelectedOrganisation.MemberType == OrganisationMemberType.Admin || MemberInSelectedOrganisation.MemberType == OrganisationMemberType.ContentManager))
                {
                    CanEditPackage = true;
                }
                else
                {
                    CanEditPackage = false;
                }

                // Cast directly, so a missing or non-bool second parameter throws here.
                bool updateAvailable = (bool)parameters[1];

                // A null result means the article has never been downloaded; the user is asked to
                // download it, Yes downloads without overwriting and both other callbacks navigate
                // back.
                var package = _articleRepository.GetPackage(_article);
                if(package == null)
                {
                    _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Download_Package_Title"),
                        Localizator.GetTranslationByKey("Download_Package_Message"),
                        Localizator.GetTranslationByKey("Yes_Text"),
                        Localizator.GetTranslationByKey("No_Text"),
                        () =>
                        {
                            downloadArticle(_article, false);
                        },
                        () =>
                        {
                            _requestNavigation("PackageBrowser", null);
                        },
                        () =>
                        {
                            _requestNavigation("PackageBrowser", null);
                        });
                    // Returns before SelectedPackage is set and before handlers are attached;
                    // downloadArticle selects the package and attaches packageChangeHandler itself
                    // when it succeeds.
                    return;
                }
                // The update prompt is shown, and the local package is still selected below, so
                // the current version stays visible whatever the user answers.
                if(updateAvailable)
                {
                    _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Update_Available_Ttile"),
                        Localizator.GetTranslationByKey("Update_Available_Message"),
                        Localizator.GetTranslationByKey("Yes_Text"),
                        Localizator.GetTranslationByKey("No_Text"),
                        () =>
                        {
                            // Scheduled on the main thread with a delay argument of 100; by the
                            // time it runs the local package selected below has loaded its scenes,
                            // which the edited check reads.
                            MainThreadTaskScheduler.ScheduleTask( () =>
                            {
                                // If any local scene was edited, the user chooses whether the
                                // update overwrites those edits; with no edits the update always
                                // overwrites.
                                if (ScenesInSelectedPackage.Any(x=>x.IsEdited))
                                {
                                    _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Overwrite_Package_Changes_Ttile"),
                                        Localizator.GetTranslationByKey("Overwrite_Package_Changes_Message"),
                                        Localizator.GetTranslationByKey("Overwrite_Package_Changes_Yes_Text"),
                                        Localizator.GetTranslationByKey("Overwrite_Package_Changes_No_Text"),
                                        () =>
                                        {
                                            downloadArticle(_article, true);
                                        },
                                        () =>
                                        {
                                            downloadArticle(_article, false);
                                        });
                                }
                                else
                                {
                                    downloadArticle(_article, true);
                                }
                            }, 100);
                        });
                }
                SelectedPackage = package;
            }
            else
            {
                throw new ArgumentException("Argument is not of a compatible type");
            }
            // Loading above can run the same setters that edits use, so both dirty flags are
            // cleared here, before the handlers that set them are attached.
            _scenesInPackageHasChanges = false;
            _packageHasChanges = false;
            // Every branch that reaches here has assigned SelectedPackage; any later property
            // change on it marks the package as changed.
            SelectedPackage.PropertyChanged += packageChangeHandler;
            // Listens to this view model's own notifications so a ProductionReadyArticle change
            // counts as a package change; NavigateFrom must remove it, or repeated visits would
            // stack subscriptions.
            PropertyChanged += productionreadyChangedHandler;
        }

        /// <summary>
        /// Leaving needs no confirmation here; the actual work happens in NavigateFrom.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Handlers are detached before saving, so changes made during the save or while
            // clearing are not recorded as new edits.
            if (SelectedPackage != null) SelectedPackage.PropertyChanged -= packageChangeHandler;
            PropertyChanged -= productionreadyChangedHandler;
            // For editable packages clearing and navigationEnded run from savePackage's completion
            // callback, which for shop packages waits for the portal upload.
            if (CanEditPackage)
            {
                savePackage(
                    () =>
                    {
                        clearViewModelData();
                        navigationEnded();
                    });
            }
            else
            {
                clearViewModelData();
                navigationEnded();
            }
        }

        private void execute_AddTeam(object o)
        {
            _requestNavigation("AddTeam", new object[] { SelectedPackage });
        }

        private bool canExecute_AddTeam(object o)
        {
            // A null line collection means the package has no team (refreshLines sets null in that
            // case); a team with only empty lines gives an empty collection and keeps this
            // disabled.
            if (LinesInSelectedPackage == null && _packageSource == PackageSource.Created)
            {
                return true;
            }
            return false;
        }

        private void execute_CreatePdf(object o)
        {
            // Expired coach users are sent to the license purchase screen with a PDF-specific
            // message and no PDF is made.
            if (UserSettings.UserRight == UserRight.ExpiredCoach)
            {
                _requestNavigation("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_PDF_Only_Available_For_Paid_Coach_Users") });
                return;
            }

            // Both PDF formats write to this one temporary file before it is shown.
            var pdfFilePath = _application.GetTemporaryFilePath("pdf");

            // Without an archive the package comes from the database, so it is saved first and its
            // scene list, team, lineup and players are copied onto _selectedPackage for the PDF
            // service.
            if (_archive == null)
            {
                savePackage(
                    () =>
                    {
                        _selectedPackage.ScenesInPackage = _scenesInSelectedPackage.ToList();
                        // The team is reloaded from the repository; lineup and players are filled
                        // only when a team exists.
                        _selectedPackage.Team = _packageRepository.GetTeamInPackage(_selectedPackage);
                        if(_selectedPackage.Team != null)
                        {
                            _selectedPackage.Team.Lineup = _linesInSelectedPackage.ToList();
                            _selectedPackage.Team.Players = _teamRepository.GetAllPlayersInTeam(_selectedPackage.Team).ToList();
                        }
                    });
            }

            // The format dialog is shown right after savePackage returns, not from its completion
            // callback.
            _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Choose_PDF_Format_Ttile"),
                Localizator.GetTranslationByKey("Choose_PDF_Format_Message"),
                Localizator.GetTranslationByKey("Normal_PDF_Text"),
                Localizator.GetTranslationByKey("Compact_PDF_Text"),
                () =>
                {
                    // Received packages are rendered from the archive's package and the archive
                    // itself is passed along; local ones pass a null archive.
                    _pdfService.PackageToPdf(pdfFilePath, _archive == null ? _selectedPackage : _archive.Package, _calendarDate, _archive);
                    _pdfPresenter.Show(pdfFilePath, "package");
                },
                () =>
                {
                    _pdfService.PackageToPdfCompact(pdfFilePath, _archive == null ? _selectedPackage : _archive.Package, _calendarDate, _archive);
                    _pdfPresenter.Show(pdfFilePath, "package");
                }
            );
        }

        private bool canExecute_CreatePdf(object o)
        {
            // PDF export is offered only for Single packages that contain at least one scene.
            if (_selectedPackage == null)
            {
                return false;
            }
            if (SelectedPackage.Type != PackageType.Single)
            {
                return false;
            }
            if (_scenesInSelectedPackage.Count == 0)
            {
                return false;
            }
            return true;
        }

        private void execute_DeletePackage(object o)
        {
            _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Delete_Package_Title"),
                Localizator.GetTranslationByKey("Delete_Package_Message"),
                Localizator.GetTranslationByKey("Yes_Text"),
                Localizator.GetTranslationByKey("No_Text"),
                () =>
                {
					// The source decides what is deleted: the downloaded file record for received
					// files, the calendar entry when the package is scheduled, otherwise the
					// package itself.
					if (_packageSource == PackageSource.Recieved)
					{
						_recievedFileRepository.RemoveDownoadedPackage(_recievedFile);
					}
					else if (IsPackageInCalendar)
					{
						// The calendar entry is looked up by the package id, the same key
						// updateSelectedPackage uses.
						_packageInCalendarRepository.Remove(_packageInCalendarRepository.GetById(SelectedPackage.Id));
					}
					else
					{
						_packageRepository.Remove(_selectedPackage);
					}
					// Clearing the selection empties the scene list before the browser is shown.
					SelectedPackage = null;
					_requestNavigation("PackageBrowser", new object[] { });
                }
            );
        }

        private bool canExecute_DeletePackage(object o)
        {
            if(SelectedPackage == null)
            {
                return false;
            }
            // Downloadable packages and both group types cannot be deleted here; shop packages
            // become DownlodablePackage when downloaded, so this excludes them too.
            if ( SelectedPackage.Type == PackageType.DownlodablePackage)
            {
                return false;
            }

            if (SelectedPackage.Type == PackageType.DownlodableGroup)
            {
                return false;
            }

            if (SelectedPackage.Type == PackageType.RecievedGroup)
            {
                return false;
            }
            return true;
        }

        private void execute_MoveSceneUp(object o)
        {
            // IndexOf gives -1 when nothing is selected, which the index check below also rejects.
            var index = ScenesInSelectedPackage.IndexOf(SelectedSceneInPackage);
            // Index 0 is already first, so nothing moves.
            if (index <= 0) return;
            var tempPackage = ScenesInSelectedPackage[index - 1];
            ScenesInSelectedPackage[index - 1] = ScenesInSelectedPackage[index];
            ScenesInSelectedPackage[index] = tempPackage;
            // Reselecting the moved scene keeps the selection on it and refreshes its preview
            // paths.
            SelectedSceneInPackage = ScenesInSelectedPackage[index - 1];
            // Order is renumbered from 1 for every scene. Example: A,B,C with B selected becomes
            // B,A,C with orders 1,2,3.
            for(int i=0;i<ScenesInSelectedPackage.Count;i++)
            {
                ScenesInSelectedPackage[i].Order = i + 1;
            }
            // Only the flag is set; the new order reaches the repository when savePackage runs.
            _scenesInPackageHasChanges = true;
        }

        private bool canExecute_MoveSceneUp(object o)
        {
            return CanEditPackage;
        }

        private void execute_MoveSceneDown(object o)
        {
            var index = ScenesInSelectedPackage.IndexOf(SelectedSceneInPackage);
            // The last scene cannot move further down.
            if (index >= ScenesInSelectedPackage.Count - 1) return;
            var tempPackage = ScenesInSelectedPackage[index + 1];
            ScenesInSelectedPackage[index + 1] = ScenesInSelectedPackage[index];
            ScenesInSelectedPackage[index] = tempPackage;
            SelectedSceneInPackage = ScenesInSelectedPackage[index + 1];
            // Renumbered 1-based exactly as in execute_MoveSceneUp.
            for (int i = 0; i < ScenesInSelectedPackage.Count; i++)
            {
                ScenesInSelectedPackage[i].Order = i + 1;
            }
            _scenesInPackageHasChanges = true;
        }

        private bool canExecute_MoveSceneDown(object o)
        {
            return CanEditPackage;
        }

        private void execute_RemoveTeam(object o)
        {
            // The team link is removed in the repository at once, not through savePackage.
            _packageRepository.RemoveTeamFromPackage(SelectedPackage);
            SelectedLineInPackage = null;
            // A null line collection re-enables AddTeam and disables RemoveTeam.
            LinesInSelectedPackage = null;
            TeamInSelectedPackage = null;
        }

        private bool canExecute_RemoveTeam(object o)
        {
            // Only created packages with a loaded team may drop it.
            if (LinesInSelectedPackage != null && _packageSource == PackageSource.Created)
            {
                return true;
            }
            return false;
        }

        private void execute_RestoreScene(object o)
        {
            // A hidden scene whose files are still on disk is simply unhidden and stored; anything
            // else, including edited or missing files, is downloaded again.
            if(_selectedSceneInPackage.IsHidden && File.Exists(SelectedScenePreview) && File.Exists(SelectedSceneFile))
            {
                _selectedSceneInPackage.IsHidden = false;
                _sceneRepository.Update(_selectedSceneInPackage as Scene);
                // Both commands depend on the scene's state, so their enablement is refreshed
                // after the change.
                RestoreSceneCommand.UpdateCanExecute();
                OpenPreviewCommand.UpdateCanExecute();
            }
            else
            {
                restoreSceneFromServer(_selectedSceneInPackage as Scene);
            }
        }

        private bool canExecute_RestoreScene(object o)
        {
            // Restoring applies only to a selected scene in a DownlodablePackage.
            if (_selectedSceneInPackage != null                                         //There is selected scene
                && _selectedPackage != null                                             //and _selectedPackage is not null
                && _selectedPackage.Type == PackageType.DownlodablePackage)             //and _selectedPackage is of correct type
            {
                if (_selectedSceneInPackage.IsHidden)                                   //and scene is hidden
                {
                    return true;
                }
                else if ((_selectedSceneInPackage.Flags & SceneFlags.Purchased) == SceneFlags.Purchased     //or scene is from purchase
                        && _selectedSceneInPackage.IsEdited)                                                //and it is edited
                {
                    return true;
                }
                else if (!File.Exists(SelectedScenePreview) || !File.Exists(SelectedSceneFile))     //or the scene preview and file are missing
                {
                    return true;
                }
            }
            return false;
        }

        private void execute_RemoveScene(object o)
        {
            // The index is taken before removal so the next selection can be chosen relative to
            // where the scene was.
            var index = ScenesInSelectedPackage.IndexOf(SelectedSceneInPackage);
            // The minutes handler is detached so the removed scene no longer marks the package as
            // changed.
            SelectedSceneInPackage.PropertyChanged -= minutesChangedHandler;
            _scenesInSelectedPackage.Remove(SelectedSceneInPackage);
            // Removing the first scene selects the new first scene.
            if (index == 0 && _scenesInSelectedPackage.Count > 0)
            {
                SelectedSceneInPackage = _scenesInSelectedPackage[0];
            }
            else if (index > _scenesInSelectedPackage.Count - 1 && _scenesInSelectedPackage.Count > 0)
            {
                SelectedSceneInPackage = _scenesInSelectedPackage[index - 1];
            }
            else if (_scenesInSelectedPackage.Count > 0)
            {
                SelectedSceneInPackage = _scenesInSelectedPackage[index];
            }

            // Remaining scenes are renumbered 1-based.
            for (int i = 0; i < ScenesInSelectedPackage.Count; i++)
            {
                ScenesInSelectedPackage[i].Order = i + 1;
            }
            _scenesInPackageHasChanges = true;

            // Both statistics are recomputed from the remaining scenes.
            AttributesStatistics = PackageAttributesStatistics.CalculateFromScenes(ScenesInSelectedPackage.ToList().Cast<Scene>().ToList());
            PackageStatistics = PackageStatistics.CalculateFromScenes(_scenesInSelectedPackage);
        }

        private bool canExecute_RemoveScene(object o)
        {
            return CanEditPackage;
        }

        private void execute_OpenPreview(object o)
        {
            // Received packages are previewed from archive files; all other sources read from the
            // scene repository.
            if (_packageSource == PackageSource.Recieved)
            {
                switch (SelectedSceneInPackage.Type)
                {
                    case SceneType.Animation:
                        // The animation model is deserialized from the archive's scene file and
                        // shown only if the creator presenter supports it; otherwise an
                        // outdated-app warning appears.
                        var spielfeldDataModel = _modelSerializer.Deserialize(_archive.GetSceneFilePath(_selectedSceneInPackage));

                        if (_creatorPresneter.SupportsModel(spielfeldDataModel))
                        {
                            _creatorPresneter.Show(spielfeldDataModel, SelectedSceneInPackage.Name, _archive.GetAudioCommentFilePath(SelectedSceneInPackage));
                        }
                        else
                        {
                            _warningDialog.Show(Localizator.GetTranslationByKey("App_Outdated_Title"), Localizator.GetTranslationByKey("App_Outdated_Message"));
                        }
                        
                        break;
                    case SceneType.Picture:
                        _imagePresenter.Show(_archive.GetSceneFilePath(SelectedSceneInPackage));
                        break;
                    case SceneType.Video:
                        // Videos from an archive pass null as the first argument, while local ones
                        // pass GetAnimation2's result.
                        _creatorPresneter.ShowVideo(null, _archive.GetSceneFilePath(_selectedSceneInPackage), _archive.GetAudioCommentFilePath(SelectedSceneInPackage));
                        break;
                }
            }
            else
            {
                switch (SelectedSceneInPackage.Type)
                {
                    case SceneType.Animation:
                        var spielfeldDataModel = _sceneRepository.GetAnimation(_selectedSceneInPackage as Scene);

                        if (_creatorPresneter.SupportsModel(spielfeldDataModel))
                        {
                            _creatorPresneter.Show(spielfeldDataModel, SelectedSceneInPackage.Name, _sceneRepository.GetAudioCommentPath(_selectedSceneInPackage as Scene));
                        }
                        else
                        {
                            _warningDialog.Show(Localizator.GetTranslationByKey("App_Outdated_Title"), Localizator.GetTranslationByKey("App_Outdated_Message"));
                        }

                        break;
                    case SceneType.Picture:
                        // Local pictures are shown from their preview path, not from the scene
                        // file path.
                        _imagePresenter.Show(_sceneRepository.GetPreviewPath(_selectedSceneInPackage as Scene));
                        break;
                    case SceneType.Video:
                        _creatorPresneter.ShowVideo(_sceneRepository.GetAnimation2(_selectedSceneInPackage as Scene), _sceneRepository.GetVideo(_selectedSceneInPackage as Scene), _sceneRepository.GetAudioCommentPath(_selectedSceneInPackage as Scene));
                        break;
                }
            }
        }

        private bool canExecute_OpenPreview(object o)
        {
            // Preview needs only a selected scene; the switches above handle the three scene
            // types.
            if (_selectedSceneInPackage == null)
            {
                return false;
            }
            return true;
        }

        private void execute_RefreshLines(object o)
        {
            // Lines are reloaded from the repository; a missing team or one with only empty lines
            // gives a warning with an empty title.
            refreshLines();
            if(LinesInSelectedPackage == null || LinesInSelectedPackage.Count == 0)
            {
                _warningDialog.Show("", Localizator.GetTranslationByKey("No_Lines_In_Team_Message"));
            }
        }

        private void execute_SharePackage(object o)
        {
            // Expired coach users are sent to the purchase screen with a sharing-specific message.
            if (UserSettings.UserRight == UserRight.ExpiredCoach)
            {
                _requestNavigation("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Sharing_Packages_Only_Available_For_Paid_Coach_Users") });
                return;
            }

            // Sharing happens only after the save completes, so the shared package matches what is
            // stored.
            savePackage(
                () =>
                {
                    foreach (var scene in _scenesInSelectedPackage)
                    {
                        var filePath = _sceneRepository.GetFilePath(scene);
                        var previewPath = _sceneRepository.GetPreviewPath(scene);
                        var audioCommentPath = _sceneRepository.GetAudioCommentPath(scene);

                        // A scene file or preview that is absent, or an audio comment path that is
                        // given but absent, stops sharing with a warning naming the first scene
                        // found.
                        if (!File.Exists(filePath) || !File.Exists(previewPath) || (audioCommentPath != null && !File.Exists(audioCommentPath)))
                        {
                            _warningDialog.Show(Localizator.GetTranslationByKey("Corrupted_File_In_Package_Title"), string.Format(Localizator.GetTranslationByKey("Corrupted_File_In_Package_Message"), scene.Name));
                            return;
                        }
                    }
                    _requestNavigation("Share", new object[] { SelectedPackage });
                });
        }

        private bool canExecute_SharePackage(object o)
        {
            if (SelectedPackage == null)
            {
                return false;
            }
            // Only created packages (or ones with no source yet) can be shared; received and shop
            // packages cannot.
            if (_packageSource == PackageSource.Recieved || _packageSource == PackageSource.Shop)
            {
                return false;
            }

            return true;
        }

        private void execute_ClonePackage(object o)
        {
            _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Clone_Package_Title"),
                Localizator.GetTranslationByKey("Clone_Package_Message"),
                Localizator.GetTranslationByKey("Yes_Text"),
                Localizator.GetTranslationByKey("No_Text"),
                () =>
                {
                    // The clone is made in the repository while this screen keeps showing the shop
                    // package.
                    _packageRepository.CloneAsLocalPackage(SelectedPackage);
                }
            );
        }

        private bool canExecute_ClonePackage(object o)
        {
            // Cloning needs a shop package and membership in its organisation.
            return MemberInSelectedOrganisation != null && _packageSource == PackageSource.Shop;
        }

        private void execute_ClearLocalPackageData(object o)
        {
            _optionDialogPresenter.Show(Localizator.GetTranslationByKey("Clear_Local_Package_Data_Title"),
                Localizator.GetTranslationByKey("Clear_Local_Package_Data_Message"),
                Localizator.GetTranslationByKey("Yes_Text"),
                Localizator.GetTranslationByKey("No_Text"),
                () =>
                {
                    // Local data is cleared by the package Uid, then the screen goes back to the
                    // browser.
                    _articleRepository.ClearData(SelectedPackage.Uid);
                    SelectedPackage = null;
                    _requestNavigation("PackageBrowser", new object[] { });
                }
            );
        }

        private bool canExecute_ClearLocalPackageData(object o)
        {
            // Packages with Uid 0 are excluded.
            return SelectedPackage != null && SelectedPackage.Uid != 0;
        }

        /// <summary>
        /// Subscribed to each scene by updateScenesList; only a Minutes change reacts.
        /// </summary>
        private void minutesChangedHandler(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName.Equals("Minutes"))
            {
                // The package's scene list is synced and PackageStatistics recomputed;
                // AttributesStatistics stays as is.
                SelectedPackage.ScenesInPackage = _scenesInSelectedPackage.ToList();
                PackageStatistics = PackageStatistics.CalculateFromScenes(_scenesInSelectedPackage);
                _scenesInPackageHasChanges = true;
            }
        }

        /// <summary>
        /// Any property change on the package counts as a change, whatever the property.
        /// </summary>
        private void packageChangeHandler(object sender, PropertyChangedEventArgs args)
        {
            _packageHasChanges = true;
        }

        private void productionreadyChangedHandler(object sender, PropertyChangedEventArgs args)
        {
            // The view model raises many notifications; only ProductionReadyArticle marks the
            // package as changed.
            if (args.PropertyName == nameof(ProductionReadyArticle))
            {
                _packageHasChanges = true;
            }
        }

        /// <summary>
        /// Runs after leaving; it clears the scene collection in place, and lines may be null,
        /// hence the null-conditional call.
        /// </summary>
        private void clearViewModelData()
        {
            ScenesInSelectedPackage.Clear();
            LinesInSelectedPackage?.Clear();
            MemberInSelectedOrganisation = null;
            // Setting null here does not touch _article, because the setter writes through only
            // for values.
            ProductionReadyArticle = null;
            TeamInSelectedPackage = null;
            // Clearing SelectedPackage empties the scene list again through updateSelectedPackage.
            SelectedPackage = null;
            SelectedSceneInPackage = null;
            SelectedScenePreview = null;
            SelectedSceneFile = null;
            CanSetArticleToProductionReady = false;
        }

        /// <summary>
        /// _archive is cleared before SelectedPackage is set to null; the setter's update returns
        /// early for null, so no archive is read.
        /// </summary>
        private void resetViewModelData()
        {
            _archive = null;
            _calendarDate = null;
            IsPackageInCalendar = false;
            SelectedPackage = null;
            SelectedLineInPackage = null;
            // A fresh collection replaces the old one; dirty flags and _packageSource are left for
            // NavigateTo to set.
            ScenesInSelectedPackage = new ObservableCollection<SceneInPackage>();
            LinesInSelectedPackage = null;
            TeamInSelectedPackage = null;
            SelectedScenePreview = null;
            SelectedSceneFile = null;
            FormatttedCalendarDate = null;
            MemberInSelectedOrganisation = null;
            CanSetArticleToProductionReady = false;
        }

        protected void updateScenesList(IEnumerable<SceneInPackage> scenes)
        {
            // Old scenes are unsubscribed first so scenes no longer listed stop marking the
            // package as changed.
            foreach (var scene in ScenesInSelectedPackage)
            {
                scene.PropertyChanged -= minutesChangedHandler;
            }

            ScenesInSelectedPackage.Clear();

            foreach (var scene in scenes)
            {
                // Each new scene is subscribed before it is added, so its Minutes changes are
                // tracked from the start.
                scene.PropertyChanged += minutesChangedHandler;
                ScenesInSelectedPackage.Add(scene);
            }

        }

        /// <summary>
        /// Virtual so derived view models can change how a package is loaded; scenes are always
        /// cleared first, even when the package is null.
        /// </summary>
        protected virtual void updateSelectedPackage()
        {
            ScenesInSelectedPackage.Clear();
            if (SelectedPackage == null)
            {
                return;
            }
            // Only Single and DownlodablePackage types load scenes; for other types the list stays
            // empty and no calendar lookup is made.
            if (SelectedPackage.Type == PackageType.Single 
                || SelectedPackage.Type == PackageType.DownlodablePackage)
            {
                // The repository is queried even for received files, though that branch uses the
                // archive's scenes instead.
                var scenesInPackage = _packageRepository.GetAllScenesInPackage(SelectedPackage) as IEnumerable<SceneInPackage>;
                if (SelectedPackage.Type == PackageType.Single)
                { 
                    // Single packages hide hidden scenes; downloadable packages keep them, which
                    // is what lets canExecute_RestoreScene find them.
                    scenesInPackage = scenesInPackage.Where(x => !x.IsHidden);
                }
                if (_packageSource == PackageSource.Recieved)
                {
                    updateScenesList(_archive.Package.ScenesInPackage);
                    var team = _archive.Package.Team;
                    if(team!=null)
                    {
                        var lines = team.Lineup.Where(x=> !x.IsEmpty);
                        LinesInSelectedPackage = new ObservableCollection<Line>(lines);
                        // The first non-empty line is preselected, as refreshLines does for local
                        // packages.
                        SelectedLineInPackage = LinesInSelectedPackage.FirstOrDefault();
                        TeamInSelectedPackage = _archive.Package.Team;
                        PlayersInSelectedPackage = RosterHelpers.GetPlayersFromLines(lines);
                    }
                }
                else
                {
                    updateScenesList(scenesInPackage);
                    refreshLines();
                }
                // Selecting the first scene runs updateSelectedScene; an empty list gives a null
                // selection.
                SelectedSceneInPackage = _scenesInSelectedPackage.FirstOrDefault();
                // The package's scene list mirrors the displayed order for later saving and PDF
                // export.
                SelectedPackage.ScenesInPackage = _scenesInSelectedPackage.ToList();
                PackageStatistics = PackageStatistics.CalculateFromScenes(_scenesInSelectedPackage);
                AttributesStatistics = PackageAttributesStatistics.CalculateFromScenes(_scenesInSelectedPackage.ToList().Cast<Scene>().ToList());

                // The calendar entry is keyed by package id; when none exists the calendar fields
                // keep the values resetViewModelData gave them.
                var pkgInCal = _packageInCalendarRepository.GetById(SelectedPackage.Id);
                if(pkgInCal != null)
                {
                    FormatttedCalendarDate = pkgInCal.Date.ToString(UserSettings.DateFormat);
                    _calendarDate = pkgInCal.Date as DateTime?;
                    IsPackageInCalendar = true;
                }
            }
        }

        private void updateSelectedScene()
        {
            if (_selectedSceneInPackage != null)
            {
                // Received scenes resolve paths inside the archive; all other sources resolve them
                // through the scene repository.
                if(_packageSource == PackageSource.Recieved)
                {
                    SelectedScenePreview = _archive.GetScenePreviewPath(_selectedSceneInPackage);
                    SelectedSceneFile = _archive.GetSceneFilePath(_selectedSceneInPackage);
                }
                else
                {
                    SelectedScenePreview = _sceneRepository.GetPreviewPath(_selectedSceneInPackage as Scene);
                    SelectedSceneFile = _sceneRepository.GetFilePath(_selectedSceneInPackage as Scene);
                }
                AboutSelectedScene = getAboutScene(SelectedSceneInPackage);
            }
            else
            {
                // With no scene, paths are cleared and the description becomes an empty string
                // rather than null.
                SelectedScenePreview = null;
                SelectedSceneFile = null;
                AboutSelectedScene = "";
            }
            // With no package or scene RestoreMessage keeps its previous value.
            if (SelectedPackage != null && SelectedSceneInPackage != null)
            {
                // Restore messages apply only to purchased scenes in downloadable packages: hidden
                // shows the deleted message, edited the edited message, otherwise empty.
                if (SelectedPackage.Type == PackageType.DownlodablePackage
                    && (SelectedSceneInPackage.Flags & SceneFlags.Purchased) == SceneFlags.Purchased)
                {
                    if(_selectedSceneInPackage.IsHidden)
                    {
                        RestoreMessage = Localizator.GetTranslationByKey("Restore_Deleted_File_Message");
                    }
                    else if (_selectedSceneInPackage.IsEdited)
                    {
                        RestoreMessage = Localizator.GetTranslationByKey("Restore_Edited_File_Message");
                    }
                    else
                    {
                        RestoreMessage = "";
                    }
                }
                else
                {
                    RestoreMessage = "";
                }
            }
        }

        /// <summary>
        /// Downloads an article's archive, validates it, and imports package, scenes, tags and
        /// files in one synchronization transaction. When overwitePackageChanges is false, locally
        /// edited scenes keep their own content.
        /// </summary>
        private void downloadArticle(Article article, bool overwitePackageChanges)
        {
            _progressPresenter.Show(new ProgresPresenterOptions
            {
                Title = Localizator.GetTranslationByKey("Downloading_Package_Title"),
                CanBeCanceled = true
            }, (cancelationToken, progress, completed) =>
            {
                // Canceling leaves the screen only when nothing is selected yet, as on a first
                // download; during an update the existing local package stays shown.
                cancelationToken.Canceled += () =>
                {
                    if (SelectedPackage == null)
                    {
                        _requestNavigation("PackageBrowser", null);
                    }
                };

                progress.Report(Localizator.GetTranslationByKey("Connecting_To_Server_Message"));
                _shopService.DownloadPackage(article, cancelationToken,
                    path =>
                    {
                        // Organisation tags are fetched after the download, because merging needs
                        // them before any scene is written.
                        _shopService.GetTagsInOrganisation(article.OrganisationUid, organisationTags =>
                        {
                            // The progress dialog is closed before the archive is opened and
                            // validated.
                            completed();
                            // The downloaded archive is opened with the temporary folder as a
                            // second argument.
                            var archive = new HockeyArchive(path, _application.TemporaryFolderPath);
                            if (!archive.IsValid)
                            {
                                _logger.LogException(archive.Exception);
                                _warningDialog.ShowTranslated("Import_Package_Problem_Ttitle", "Import_Package_Problem_Message", () =>
                                {
                                    _requestNavigation("PackageBrowser", null);
                                });
                                return;
                            }

                            var missingScenes = new List<SceneInPackage>();
                            // Every scene needs both its file and its preview; all missing ones
                            // are logged together by name and uid before one warning is shown.
                            foreach (var scene in archive.Package.ScenesInPackage)
                            {
                                if (!File.Exists(archive.GetSceneFilePath(scene)) || !File.Exists(archive.GetScenePreviewPath(scene)))
                                {
                                    missingScenes.Add(scene);
                                }
                            }

                            if (missingScenes.Any())
                            {
                                _logger.LogError(string.Join(Environment.NewLine,
                                    missingScenes.Select(x => $"Scene {x.Name} with uid {x.Uid} has a missing file.").ToArray()));
                                _warningDialog.ShowTranslated("Import_Package_Problem_Ttitle", "Import_Package_Problem_Message", () =>
                                {
                                    _requestNavigation("PackageBrowser", null);
                                });
                                return;
                            }
                            var package = archive.Package;
                            package.Type = PackageType.DownlodablePackage;

                            using (var transaction = _synchronizationService.BeginTransaction())
                            {
                                try
                                {
                                    var syncTagNames = new HashSet<string>();

                                    // An existing local package keeps its identity; only name,
                                    // description and keypoints are refreshed and the article
                                    // record updated. Otherwise article and package are both
                                    // added.
                                    var localPackage = _packageRepository.GetByUid(package.Uid);
                                    if (localPackage != null)
                                    {
                                        localPackage.Name = package.Name;
                                        localPackage.Description = package.Description;
                                        localPackage.Keypoints = package.Keypoints;
                                        _packageRepository.Update(localPackage);
                                        _articleRepository.Update(article);
                                    }
                                    else
                                    {
                                        _articleRepository.Add(article);
                                        _packageRepository.Add(package);
                                        localPackage = package;
                                    }
                                    var scenesForUpdate = new List<Scene>();
                                    var scenesForCreation = new List<Scene>();

                                    for (int i = 0; i < package.ScenesInPackage.Count; i++)
                                    {
                                        var sceneInPkg = package.ScenesInPackage[i];

                                        var localScene = _sceneRepository.GetByUid(sceneInPkg.Uid);

                                        // Every imported scene is marked Purchased, which restore
                                        // logic and restore messages rely on.
                                        sceneInPkg.Flags = SceneFlags.Purchased;

                                        if (sceneInPkg.Tags != null)
                                        {
                                            // All tag names from the archive are collected here;
                                            // names already stored are removed before saving.
                                            syncTagNames.UnionWith(sceneInPkg.Tags);
                                        }

                                        // Order is taken from the archive position and starts at 0
                                        // here, while the move and remove commands number from 1.
                                        sceneInPkg.Order = i;

                                        if (localScene == null)
                                        {
                                            scenesForCreation.Add(sceneInPkg);
                                        }
                                        else
                                        {
                                            // The archive version wins for new scenes, unedited
                                            // scenes, or when overwrite was chosen; it takes the
                                            // local id and hidden state so the database row is
                                            // updated.
                                            if (!localScene.IsEdited || localScene.IsEdited && overwitePackageChanges)
                                            {
                                                sceneInPkg.Id = localScene.Id;     //Leave the id and owner from local
                                                sceneInPkg.Flags = SceneFlags.Purchased;
                                                sceneInPkg.IsHidden = localScene.IsHidden;
                                                // For scenes of the article's organisation under
                                                // overwrite, local portal tags are replaced by the
                                                // archive's; otherwise local and archive tags are
                                                // united.
                                                if (sceneInPkg.OrganisationUid == article.OrganisationUid && overwitePackageChanges)
                                                {
                                                    sceneInPkg.Tags = MergeTagsAndOverwritePortalTags(sceneInPkg, localScene, organisationTags);
                                                }
                                                else
                                                {
                                                    sceneInPkg.Tags = MergeTags(sceneInPkg, localScene);
                                                }
                                                scenesForUpdate.Add(sceneInPkg);
                                            }
                                            else
                                            {
                                                localScene.Id = localScene.Id;     //Leave the id
                                                localScene.Tags = MergeTags(sceneInPkg, localScene);
                                                // Edited scenes without overwrite keep local content
                                                // with merged tags, copied into the package's scene
                                                // entry.
                                                sceneInPkg.SetScene(localScene);
                                                scenesForUpdate.Add(sceneInPkg);
                                            }
                                        }
                                    }

                                    //remove tags already existing in DB
                                    syncTagNames.ExceptWith(_tagRepository.GetAll().Select(t => t.Name));
                                    // Only names not yet stored are saved, as hidden tags that can
                                    // be removed and renamed.
                                    _tagRepository.Save(syncTagNames.Select(t => new Tag2(t) { CanBeRemoved = true, CanBeRenamed = true, Visible = false }));

                                    _sceneRepository.Save(scenesForCreation, scenesForUpdate, null);

                                    // Union drops duplicate entries between the two lists; each
                                    // remaining scene gets its preview and the file matching its
                                    // type, plus an audio comment when the archive has one.
                                    foreach (var scene in scenesForCreation.Union(scenesForUpdate))
                                    {
                                        _sceneRepository.AddPreview(scene, File.ReadAllBytes(archive.GetScenePreviewPath(scene)));
                                        if (scene.Type == SceneType.Animation)
                                        {
                                            _sceneRepository.AddAnimation(scene, archive.GetSceneFilePath(scene));
                                        }
                                        if (scene.Type == SceneType.Picture)
                                        {
                                            _sceneRepository.AddPicture(scene, archive.GetSceneFilePath(scene));
                                        }
                                        if (scene.Type == SceneType.Video)
                                        {
                                            _sceneRepository.AddVideo(scene, archive.GetSceneFilePath(scene));
                                        }
                                        var audioCommentFilePath = archive.GetAudioCommentFilePath(scene);
                                        if (audioCommentFilePath != null)
                                        {
                                            _sceneRepository.AddAudioComment(scene, audioCommentFilePath);
                                        }
                                    }

                                    foreach (var scene in package.ScenesInPackage)
                                    {
                                        // Scene links point at the local package id, which for an
                                        // existing package differs from the one in the archive.
                                        scene.PackageId = localPackage.Id;
                                    }
                                    _packageRepository.UpdateSceneInPackage(localPackage, package.ScenesInPackage);

                                    // The transaction is committed only after all writes;
                                    // selecting the package afterwards reloads it through the
                                    // setter, and the change handler is attached again here.
                                    transaction.Commit();
                                    SelectedPackage = localPackage;
                                    SelectedPackage.PropertyChanged += packageChangeHandler;
                                    var message = Localizator.GetTranslationByKey("Finished_Downloading_Package_Message");
                                    // The note depends on the count of new tags: one uses the
                                    // singular text, more the plural, none adds nothing. Example:
                                    // 3 new tags appends the plural text formatted with 3.
                                    if (syncTagNames.Count == 1)
                                    {
                                        message += Environment.NewLine + Environment.NewLine + string.Format(Localizator.GetTranslationByKey("New_Tag_In_Downloaded_Package"), syncTagNames.Count);
                                    }
                                    if (syncTagNames.Count > 1)
                                    {
                                        message += Environment.NewLine + Environment.NewLine + string.Format(Localizator.GetTranslationByKey("New_Tags_In_Downloaded_Package"), syncTagNames.Count);
                                    }
                                    _warningDialog.Show(Localizator.GetTranslationByKey("Finished_Downloading_Package_Title"), message);
                                }
                                catch (Exception ex)
                                {
                                    // Any exception inside the transaction is logged, the progress
                                    // dialog closed, and the user sent back after an error dialog;
                                    // Commit is not reached.
                                    _logger.LogException(ex);
                                    completed();
                                    _warningDialog.ShowTranslated("Packagee_Download_Error_Title", "Packagee_Download_Error_Message", () =>
                                    {
                                        _requestNavigation("PackageBrowser", null);
                                    });
                                }
                            }
                        }, (statusCode, errorMessage) =>
                        {
                            // Failure to fetch organisation tags ends like a download failure:
                            // progress closed, error shown, back to the browser.
                            completed();
                            _warningDialog.ShowTranslated("Packagee_Download_Error_Title", "Packagee_Download_Error_Message", () =>
                            {
                                _requestNavigation("PackageBrowser", null);
                            });
                        });
                    },
                    (code, message) =>
                    {
                        completed();
                        _warningDialog.ShowTranslated("Packagee_Download_Error_Title", "Packagee_Download_Error_Message", () =>
                        {
                            _requestNavigation("PackageBrowser", null);
                        });
                    },
                    (uploaded, total) =>
                    {
                        // The percentage is truncated to an integer for display. Example: 512 of
                        // 2048 bytes gives 25.
                        double percent = (double)uploaded / total * 100;
                        progress.Report(string.Format(Localizator.GetTranslationByKey("Download_Package_Progress") +
                            Environment.NewLine + Localizator.GetTranslationByKey("Percentage_Progress_Report"), ((int)percent).ToString()));
                    });
            }
            );
        }

        protected void refreshLines()
        {
            // The team comes from the package repository and its lines from the team repository,
            // with empty lines removed.
            var team = _packageRepository.GetTeamInPackage(SelectedPackage);
            if (team != null)
            {
                var lines = _teamRepository.GetAllLinesInTeam(team).Where(x => !x.IsEmpty);
                LinesInSelectedPackage = new ObservableCollection<Line>(lines);
                TeamInSelectedPackage = team;
                SelectedLineInPackage = LinesInSelectedPackage.FirstOrDefault();
                PlayersInSelectedPackage = RosterHelpers.GetPlayersFromLines(lines);
            }
            else
            {
                // Only the lines are cleared when there is no team; the null value is what the
                // AddTeam and RemoveTeam guards test.
                LinesInSelectedPackage = null;
            }
        }

        private void restoreSceneFromServer(Scene sceneToRestore)
        {
            // Progress for a single scene is reported through warning dialogs rather than the
            // progress presenter.
            _warningDialog.ShowTranslated("Downloading_Package_Title", "Connecting_To_Server_Message");

            _shopService.DownloadScene(sceneToRestore.Uid,
                    path =>
                    {
						// Imports one downloaded scene archive over the scene being restored,
						// keeping its id and owner and marking it purchased, visible and unedited.
						void saveScene(System.Collections.Generic.IEnumerable<string> organisationTags )
						{
							_warningDialog.ShowTranslated("Finished_Downloading_Package_Title", "Finished_Downloading_Package_Message");
							//Download finished. Check if it can be imported.
							var archive = new HockeyArchive(path, _application.TemporaryFolderPath);
							if (!archive.IsValid)
							{
								_warningDialog.ShowTranslated("Import_Package_Problem_Ttitle", "Import_Package_Problem_Message");
								return;
							}

							//Archive is fine. Check if scene is already in the db.
							var scene = archive.Scene;
							// Reusing the local id and owner makes Update overwrite the existing
							// row instead of adding a scene.
							scene.Id = sceneToRestore.Id;
							scene.Flags = SceneFlags.Purchased;
							scene.IsHidden = false;
							scene.IsEdited = false;
							scene.OwnerId = sceneToRestore.OwnerId;
							// The local copy is looked up by uid so its non-portal tags can be
							// kept.
							var localScene = _sceneRepository.GetByUid(scene.Uid);
							// Portal tags are overwritten only for scenes that belong to an
							// organisation; other scenes take the archive's tags unchanged.
							if (scene.OrganisationUid.HasValue)
							{
								scene.Tags = MergeTagsAndOverwritePortalTags(scene, localScene, organisationTags);
							}
							_sceneRepository.Update(scene);
							_sceneRepository.AddPreview(scene, File.ReadAllBytes(archive.GetScenePreviewPath(scene)));
							if (scene.Type == SceneType.Animation)
							{
								_sceneRepository.AddAnimation(scene, archive.GetSceneFilePath(scene));
							}
							if (scene.Type == SceneType.Picture)
							{
								_sceneRepository.AddPicture(scene, archive.GetSceneFilePath(scene));
							}
							if (scene.Type == SceneType.Video)
							{
								_sceneRepository.AddVideo(scene, archive.GetSceneFilePath(scene));
							}
							var audioCommentFilePath = archive.GetAudioCommentFilePath(scene);
							if (audioCommentFilePath != null)
							{
								_sceneRepository.AddAudioComment(scene, audioCommentFilePath);
							}
							// The selected id is remembered because updateSelectedPackage rebuilds
							// the list and selects the first scene; the restored scene is then
							// reselected by id.
							var slectedSceneId = _selectedSceneInPackage.Id;
							updateSelectedPackage();
							SelectedSceneInPackage = _scenesInSelectedPackage.Where(x => x.Id.Equals(slectedSceneId)).FirstOrDefault();
						}
						// Organisation tags are fetched first when the scene belongs to an
						// organisation; otherwise saving runs at once with an empty tag list.
						if(sceneToRestore.OrganisationUid.HasValue)
						{
							_shopService.GetTagsInOrganisation(sceneToRestore.OrganisationUid.Value,
                            saveScene, (statusCode, errorMessage) => _warningDialog.ShowTranslated("Scene_In_Package_Download_Error_Title", "Scene_In_Package_Download_Error_Message"));
						}
						else
						{
							saveScene(new string[] { });
						}
                    },
                    (errorMessage) =>
                    {
                        _warningDialog.ShowTranslated("Scene_In_Package_Download_Error_Title", "Scene_In_Package_Download_Error_Message");
                    },
                    (uploaded, total) =>
                    {
                        // Each progress report opens a warning dialog with the truncated
                        // percentage.
                        double percent = (double)uploaded / total * 100;
                        _warningDialog.Show(Localizator.GetTranslationByKey("Scene_In_Package_Download_Progress_Title"),
                        string.Format(Localizator.GetTranslationByKey("Scene_In_Package_Download_Progress_Text"), ((int)percent).ToString()));
                    }
                );
        }

        /// <summary>
        /// Virtual so derived view models can describe scenes differently; this version omits
        /// levels and tags.
        /// </summary>
        protected virtual string getAboutScene(Scene scene)
        {
            return _sceneUtilities.AboutSceneWithoutLevelsAndTags(scene);
        }

        protected void savePackage(Action saveCompleted)
        {
            // With nothing changed the callback runs at once and no progress dialog or portal call
            // is made.
            if (!_packageHasChanges && !_scenesInPackageHasChanges)
            {
                saveCompleted?.Invoke();
                return;
            }

            // Shop packages are uploaded to the portal first; local records change only after the
            // portal reports success.
            if(_packageSource == PackageSource.Shop)
            {
                _progressPresenter.Show(new ProgresPresenterOptions
                {
                    Title = Localizator.GetTranslationByKey("Saving_Package_To_Portal_Title"),
                    CanBeCanceled = false
                }, (cancelationToken, progress, completed) => {
                    _shopService.UpdatePackage(SelectedPackage, _article, ScenesInSelectedPackage, modificationDate =>
                    {
                        // The local article takes the portal's modification date and the package's
                        // current name and description.
                        var localArticle = _articleRepository.GetByUid(SelectedPackage.Uid);
                        localArticle.LastUpdated = modificationDate;
                        localArticle.Name = SelectedPackage.Name;
                        localArticle.Description = SelectedPackage.Description;
						_articleRepository.Update(localArticle);

                        savePackageData();

                        completed();
                        saveCompleted?.Invoke();
                    }, errorMessage =>
                    {
                        // On a portal error the progress closes and the message is shown with an
                        // untranslated title; saveCompleted is not invoked and the dirty flags
                        // stay set.
                        completed();
                        _warningDialog.Show("Error while updating package", errorMessage);
                    });
                });
            }
            else
            {
                savePackageData();
				saveCompleted?.Invoke();
            }
        }

        void savePackageData()
        {
            // Each flag is saved separately and cleared only after its own write.
            if (_packageHasChanges)
            {
                _packageRepository.Update(SelectedPackage);
                _packageHasChanges = false;
            }
            if (_scenesInPackageHasChanges)
            {
                _packageRepository.UpdateSceneInPackage(SelectedPackage, ScenesInSelectedPackage);
                _scenesInPackageHasChanges = false;
            }
        }

        /// <summary>
        /// Starts from scene2's tags, removes every portal tag, then adds scene1's tags, and also
        /// stores the result on scene1. Example: scene2 {a, p1}, portal {p1, p2}, scene1 {p2, b}
        /// gives {a, p2, b}. Null tag lists count as empty.
        /// </summary>
        public List<string> MergeTagsAndOverwritePortalTags(Scene scene1, Scene scene2, IEnumerable<string> portalTags) 
        {
            var mergedTags = new HashSet<string>();
            mergedTags.UnionWith(scene2.Tags ?? Enumerable.Empty<string>());
            mergedTags.ExceptWith(portalTags);
            mergedTags.UnionWith(scene1.Tags ?? Enumerable.Empty<string>());
			scene1.Tags = mergedTags.ToList();
            return mergedTags.ToList();
        }

        /// <summary>
        /// Plain union of both tag lists with duplicates removed; neither scene is modified.
        /// Example: {a, b} and {b, c} give {a, b, c}.
        /// </summary>
        public List<string> MergeTags(Scene scene1, Scene scene2) 
        {
            var mergedTags = new HashSet<string>();
            mergedTags.UnionWith(scene2.Tags ?? Enumerable.Empty<string>());
            mergedTags.UnionWith(scene1.Tags ?? Enumerable.Empty<string>());
            return mergedTags.ToList();
        }

        /// <summary>
        /// None is the default until NavigateTo maps Package to Created, Article to Shop and
        /// RecievedFile to Recieved.
        /// </summary>
        public enum PackageSource
        {
            None,
            Created,
            Shop,
            Recieved
        }
    }
}
