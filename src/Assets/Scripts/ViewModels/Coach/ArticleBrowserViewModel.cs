/*
 * Lists the downloadable articles a coach can see, either from the drill store when no
 * organisation is given or from one organisation, where articles can also be grouped. NavigateTo
 * resets state from its parameters and starts a server fetch. UpdateArticleList then turns the
 * server result into the bound Articles collection, and each article is compared with its locally
 * saved copy to get a download status. Organisation members with the right member type can upload
 * a scene into an article or create a new package; both flows run under a progress dialog and end
 * by updating the local repositories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;

using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;

using OneOf;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// Holds one page state at a time: the top-level list, or the articles of one opened group.
    /// </summary>
    public class ArticleBrowserViewModel : BaseViewModel
    {
        private readonly IArticleRepository _articleRepository;
        private readonly ShopService _shopService;
        private readonly IProgressPresenter _progressPresenter;
        private readonly IHCVApplication _application;
        private readonly ISceneRepository _sceneRepository;
        private readonly IPackageRepository _packageRepository;

        private readonly IWarningDialogPresenter _warningDialog;
        private readonly ITextInputDialogPresenter _textInputPresenter;

        /// <summary>
        /// Bound list shown to the view; each entry is either an article wrapped with its local
        /// status or a group that can be opened.
        /// </summary>
        private ObservableCollection<OneOf<ArticleItemViewModel, ArticleGroup>> _articles;
        /// <summary>
        /// Last list received from the server, kept so closing a group rebuilds the top level
        /// without another request. In the drill-store case this holds a deferred filter query, so
        /// it is evaluated again each time it is enumerated.
        /// </summary>
        private IEnumerable<OneOf<Article, ArticleGroup>> _articlesFromServer;

        private MemberInOrganisation _organisation;
        /// <summary>
        /// Non-null while a group is open; Articles then shows only that group's articles.
        /// </summary>
        private ArticleGroup _selectedArticleGroup;

        private bool _connectingToServer;
        private bool _canEditArticles;
        private string _warningMessage;
        private string _organisationIconUrl;
        private bool _canCreateNewArticle;

        /// <summary>
        /// Navigation callback passed in by NavigateTo; article details are opened through it.
        /// </summary>
        private Action<string, object[]> _requestNavigation;

        public ObservableCollection<OneOf<ArticleItemViewModel, ArticleGroup>> Articles
        {
            get => _articles;
            set
            {
                _articles = value;
                NotifyPropertyChanged(nameof(Articles));
            }
        }

        public bool ConnectingToServer
        {
            get => _connectingToServer;
            set
            {
                _connectingToServer = value;
                NotifyPropertyChanged(nameof(ConnectingToServer));
            }
        }

        public string WarningMessage
        {
            get => _warningMessage;
            set
            {
                _warningMessage = value;
                NotifyPropertyChanged(nameof(WarningMessage));
            }
        }

        public MemberInOrganisation Organisation
        {
            get => _organisation;
            set
            {
                _organisation = value;
                NotifyPropertyChanged(nameof(Organisation));
            }
        }

        public string OrganisationIconUrl
        {
            get => _organisationIconUrl;
            set
            {
                _organisationIconUrl = value;
                NotifyPropertyChanged(nameof(OrganisationIconUrl));
            }
        }

        public bool CanEditArticles
        {
            get => _canEditArticles;
            set
            {
                _canEditArticles = value;
                NotifyPropertyChanged(nameof(CanEditArticles));
            }
        }

        /// <summary>
        /// Set in NavigateTo; it is false for the drill-store organisation even when the member
        /// type would allow package creation.
        /// </summary>
        public bool CanCreateNewArticle
        {
            get => _canCreateNewArticle;
            set
            {
                _canCreateNewArticle = value;
                NotifyPropertyChanged(nameof(CanCreateNewArticle));
            }
        }

        public ArticleGroup SelectedArticleGroup
        {
            get => _selectedArticleGroup;
            set
            {
                _selectedArticleGroup = value;
                NotifyPropertyChanged(nameof(SelectedArticleGroup));
            }
        }

        public Localizator Localizator { get; set; }

        public IUSerSettings UserSettings { get; private set; }

        public ICommand AddSceneToArticleCommand { get; }
        public ICommand CreateNewArticleCommand { get; }
        public ICommand ShowArticleDetailsCommand { get; }
        public ICommand CloseGroupDetailsCommand { get; }

        /// <summary>
        /// Articles starts empty, so it can be cleared before the first fetch. Only the add-scene
        /// and create-package commands get can-execute predicates.
        /// </summary>
        public ArticleBrowserViewModel(IArticleRepository articleRepository, ShopService shopService, IUSerSettings userSettings,
                                       IProgressPresenter progressPresenter, IHCVApplication application, Localizator localizator,
                                       ISceneRepository sceneRepository, IPackageRepository packageRepository, IWarningDialogPresenter warningDialog,
                                       ITextInputDialogPresenter textInputPresenter)
        {
            _articleRepository = articleRepository;
            _shopService = shopService;
            UserSettings = userSettings;
            _progressPresenter = progressPresenter;
            _application = application;
            _sceneRepository = sceneRepository;
            _packageRepository = packageRepository;
            _warningDialog = warningDialog;
            _textInputPresenter = textInputPresenter;

            Localizator = localizator;

            Articles = new ObservableCollection<OneOf<ArticleItemViewModel, ArticleGroup>>();
            AddSceneToArticleCommand = new RelayCommand(execute_AddSceneToArticle, canExecute_AddSceneToArticle, this);
            CreateNewArticleCommand = new RelayCommand(execute_CreateNewArticle, canExecute_CreateNewArticle, this);

            ShowArticleDetailsCommand = new BaseCommand(execute_ShowArticleDetails);
            CloseGroupDetailsCommand = new BaseCommand(execute_CloseGroupDetails);

        }

        /// <summary>
        /// With no parameters the page shows drill-store articles, and all organisation state is
        /// reset. With exactly one parameter it shows that organisation's articles. With more
        /// parameters only the warning is cleared and the callback is stored, so the current list
        /// stays as it is. Each path that fetches clears Articles first, so the "no packages"
        /// warning checks only the new result.
        /// </summary>
        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;

            WarningMessage = null;

            // Drill-store mode: Organisation must be null here, because FetchArticleListFromServer
            // and UpdateArticleList choose their branch from it.
            if (parameters.Length == 0)
            {
                Organisation = null;
                SelectedArticleGroup = null;

                OrganisationIconUrl = null;

                Articles.Clear();

                CanEditArticles = false;
                CanCreateNewArticle = false;

                ConnectingToServer = true;
                fetchArticles();
            }
            else 
            {
                if (parameters.Length == 1)
                {
                    // The parameter is read with as, and OrganisationUid is read from the result
                    // right after, so the single parameter is expected to be a
                    // MemberInOrganisation.
                    MemberInOrganisation organsation = parameters[0] as MemberInOrganisation;
                    // The previous uid is kept so an open group survives coming back to the same
                    // organisation but is dropped when the organisation changes. UpdateArticleList
                    // later matches it again against the fresh list.
                    int? previousOrganisationUid = Organisation?.OrganisationUid;
                    Organisation = organsation;

                    if (Organisation.OrganisationUid != previousOrganisationUid)
                    {
                        SelectedArticleGroup = null;
                    }

                    OrganisationIconUrl = $"{_application.ServerURL}/shop/organisations/{Organisation.OrganisationUid}.jpg";

                    CanEditArticles = Const.AllowEditForMemberTypes.Contains(Organisation.MemberType);
                    // Creating requires both a member type in the allowed list and an organisation
                    // other than the drill store.
                    CanCreateNewArticle = Organisation.OrganisationUid != Const.DrillStoreOrganisationUid && Const.AllowCreatePackageForMemberType.Contains(Organisation.MemberType);

                    Articles.Clear();

                    ConnectingToServer = true;
                    fetchArticles();

                }
            }

            // Shared by both fetching branches. The warning is set only on success with an empty
            // result; a failed fetch sets its own connection warning inside
            // FetchArticleListFromServer.
            void fetchArticles()
            {
                ConnectingToServer = true;
                FetchArticleListFromServer(() =>
                {
                    ConnectingToServer = false;

                    if (!Articles.Any())
                    {
                        WarningMessage = Localizator.GetTranslationByKey("No_Packages_In_Portal_Message");
                    }

                }, () => { ConnectingToServer = false; });
            }
        }

        /// <summary>
        /// Nothing needs saving before leaving, so both navigation hooks call their callback at
        /// once.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom.Invoke();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded.Invoke();
        }

        /// <summary>
        /// The endpoint is chosen by whether an organisation is set. On failure both branches empty
        /// the list and show a connection warning before calling the error callback. Either
        /// callback may be null.
        /// </summary>
        private void FetchArticleListFromServer(Action completedSuccesfully, Action completedWithErrors)
        {
            if (Organisation != null)
            {
                _shopService.GetAvailableArticlesInOrganisation(Organisation.OrganisationUid, (results) =>
                {
                    UpdateArticleList(results);

                    ConnectingToServer = false;
                    completedSuccesfully?.Invoke();

                }, (code, message) =>
                {
                    Articles.Clear();
                    WarningMessage = Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message");
                    completedWithErrors?.Invoke();
                }
                );
            }
            else 
            {
                _shopService.GetAvailableDrillStoreArticles(UserSettings.ApplicationType, (results) =>
                {
                    // The drill-store call returns plain articles, so each is wrapped as the
                    // article case to match the organisation result type.
                    UpdateArticleList(results.Select(x => OneOf<Article, ArticleGroup>.FromT0(x)));
                    ConnectingToServer = false;
                    completedSuccesfully?.Invoke();
                }, (code, message) =>
                {
                    Articles.Clear();
                    WarningMessage = Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message");
                    completedWithErrors?.Invoke();
                });
            }
        }

        /// <summary>
        /// In organisation mode the result keeps groups. The group with Uid 0 holds the ungrouped
        /// packages and gets a localized title. In drill-store mode groups are dropped, and only
        /// articles the user bought or that cost nothing are kept. Each displayed entry goes
        /// through GetArticleViewModel, so its status is computed again against the repository
        /// every time the list is rebuilt.
        /// </summary>
        private void UpdateArticleList(IEnumerable<OneOf<Article, ArticleGroup>> articles)
        {
            if (Organisation != null)
            {
                _articlesFromServer = articles;

                var packagesNotInGroups = _articlesFromServer.Where(x => x.IsT1 && x.AsT1.Uid == 0).Select(x => x.AsT1).FirstOrDefault();
                if (packagesNotInGroups != null) 
                {
                    packagesNotInGroups.Name = Localizator.GetTranslationByKey("TELTALIA_Packages_In_Portal_Title");

                    // Every ungrouped package is flagged production ready before it is shown.
                    foreach (var package in packagesNotInGroups.Articles) 
                    {
                        package.ProductionReady = true;
                    }
                }

                // The open group is looked up again by Uid in the new data, so later edits go to
                // the fresh instance. If the group is gone, or none was open, no item matches and
                // the result is null, which falls back to the top-level list.
                SelectedArticleGroup = _articlesFromServer.Where(x => x.IsT1 && x.AsT1.Uid == SelectedArticleGroup?.Uid).Select(x => x.AsT1).FirstOrDefault();

                if (SelectedArticleGroup == null)
                {
                    Articles = _articlesFromServer.Select(x => x.IsT0 ? OneOf<ArticleItemViewModel, ArticleGroup>.FromT0(GetArticleViewModel(x.AsT0)) : OneOf<ArticleItemViewModel, ArticleGroup>.FromT1(x.AsT1)).ToObservableCollection();
                }
                else 
                {
                    Articles = SelectedArticleGroup?.Articles.Select(x => OneOf<ArticleItemViewModel, ArticleGroup>.FromT0(GetArticleViewModel(x))).ToObservableCollection();
                }
            }
            else 
            {
                // For example, an unbought article priced 0 is kept, and an unbought article
                // priced 5 is removed.
                _articlesFromServer = articles.Where(x => x.IsT0).Where(x => (x.AsT0.Bought || x.AsT0.Price == 0));

                Articles = _articlesFromServer.Select(x => x.IsT0 ? OneOf<ArticleItemViewModel, ArticleGroup>.FromT0(GetArticleViewModel(x.AsT0)) : OneOf<ArticleItemViewModel, ArticleGroup>.FromT1(x.AsT1)).ToObservableCollection();
                // The stored query filters to the article case only, so the group branch of this
                // projection never runs here.
                ConnectingToServer = false;
            }
        }

        #region AddSceneToArticle

        /// <summary>
        /// A scene that is new (Uid 0) or edited locally is uploaded first, under a progress dialog
        /// that can be cancelled. Otherwise it is linked at once, under a dialog that cannot be
        /// cancelled. Both paths finish in addSceneToArticle, which closes the dialog through
        /// completed.
        /// </summary>
        private void execute_AddSceneToArticle(object o)
        {
            AddSceneToArticleCommandParameter parameter = o as AddSceneToArticleCommandParameter;

            // The parameter is used without a null check; canExecute_AddSceneToArticle returns
            // false for a null parameter.
            if (parameter.Scene.IsEdited || parameter.Scene.Uid == 0)
            {
                _progressPresenter.Show(new ProgresPresenterOptions() { Title = Localizator.GetTranslationByKey("Uploading_Scene_Title"), CanBeCanceled = true },
                (cancelationToken, progress, completed) =>
                {
                    progress.Report(Localizator.GetTranslationByKey("Connecting_To_Server_Message"));

                    _shopService.UploadScene(parameter.Scene, UserSettings.UserId, Organisation.OrganisationUid, cancelationToken, (id) =>
                    {
                        // The server may assign a new id, for example to a scene created locally
                        // with Uid 0. The repository entry is re-keyed before the update below, so
                        // Update finds the record under the server id.
                        if (id != parameter.Scene.Uid)
                        {
                            _sceneRepository.ReplaceId(parameter.Scene, id);
                        }

                        // After the upload the scene belongs to this organisation, is marked
                        // purchased and no longer counts as edited. The next add of the same scene
                        // therefore skips the upload.
                        parameter.Scene.OrganisationUid = Organisation.OrganisationUid;
                        parameter.Scene.Flags = SceneFlags.Purchased;
                        parameter.Scene.IsEdited = false;
                        _sceneRepository.Update(parameter.Scene);

                        addSceneToArticle(parameter, completed);

                    }, (code, message) =>
                    {
                        // The dialog is closed before the warning is shown, so the error is not
                        // hidden behind the progress dialog.
                        completed.Invoke();

                        _warningDialog.Show(Localizator.GetTranslationByKey("Upload_Scene_Error_Title"),
                                            Localizator.GetTranslationByKey("Upload_Scene_Error_Message"));
                    }, (uploaded, total) =>
                    {
                        // Uploaded is divided by total as doubles and truncated for display: for
                        // example, 512 of 2048 bytes gives 25.0, shown as "25".
                        double percentage = ((double)uploaded / (double)total) * 100;
                        progress.Report(string.Format(Localizator.GetTranslationByKey("Uploaded_Scene_Percentage"), ((int)percentage).ToString()));
                    });
                });
            }
            else 
            {
                _progressPresenter.Show(new ProgresPresenterOptions() { Title = Localizator.GetTranslationByKey("Uploading_Scene_Title"), CanBeCanceled = false },
                (cancelationToken, progress, completed) =>
                {
                    addSceneToArticle(parameter, completed);
                });
            }
        }

        /// <summary>
        /// Adds the scene to the locally stored package with the same Uid as the article. It then
        /// sends the package, the article and the new scene list to the server. The article passed
        /// to the server is taken from the displayed list, and First requires it to be there. Local
        /// records change only after the server succeeds; the returned modification date becomes
        /// the article's LastUpdated so the local copy stays current.
        /// </summary>
        private void addSceneToArticle(AddSceneToArticleCommandParameter parameter, Action completed)
        {
            Package package = _packageRepository.GetByUid(parameter.ArticleItem.Article.Uid);
            var scenes = _packageRepository.GetAllScenesInPackage(package);

            Article article = Articles.Where(x => x.IsT0).First(x => x.AsT0.Article.Uid == parameter.ArticleItem.Article.Uid).AsT0.Article;

            scenes = PackageHelper.AddSceneToPackage(parameter.Scene, package, scenes);

            _shopService.UpdatePackage(package, article, scenes,
                (modificationDate) =>
                {
                    // The date is written on the displayed article, and that article is saved, so
                    // the next GetArticleViewModel call sees the local and server dates as equal.
                    parameter.ArticleItem.Article.LastUpdated = modificationDate;
                    _articleRepository.Update(parameter.ArticleItem.Article);
                    _packageRepository.UpdateSceneInPackage(package, scenes);
                    completed.Invoke();
                }, (errorMessage) =>
                {
                    completed.Invoke();

                    _warningDialog.Show(Localizator.GetTranslationByKey("Upload_Scene_Error_Title"),
                                        Localizator.GetTranslationByKey("Upload_Scene_Error_Message"));
                });
        }

        /// <summary>
        /// Allows the command only for editors, and only for a scene that has no organisation yet
        /// or already belongs to the current one. Because CanEditArticles is true only after an
        /// organisation is set, _organisation is not null when it is read. The local copy of the
        /// article must also exist and be no older than the displayed one. For example, a local
        /// LastUpdated of 10:00 against a displayed 11:00 is refused until the update is
        /// downloaded.
        /// </summary>
        private bool canExecute_AddSceneToArticle(object o)
        {
            AddSceneToArticleCommandParameter parameter = o as AddSceneToArticleCommandParameter;
            if (parameter != null && CanEditArticles && (parameter.Scene.OrganisationUid == 0 || parameter.Scene.OrganisationUid == _organisation.OrganisationUid))
            {
                Article upToDateArticle = _articleRepository.GetByUid(parameter.ArticleItem.Article.Uid);
                return upToDateArticle != null && upToDateArticle.LastUpdated >= parameter.ArticleItem.Article.LastUpdated;
            }
            return false;
        }

        #endregion AddSceneToArticle

        #region CreateNewArticle

        /// <summary>
        /// Asks for a package name, then creates the package on the server under a progress dialog
        /// that cannot be cancelled. The new article and a matching downloadable Package record are
        /// stored locally. If a group is open, the package is also added to that group on the
        /// server. Every successful path ends with a new fetch that gets completed for both
        /// outcomes, so the dialog closes after the refresh, whether or not the refresh succeeded.
        /// </summary>
        private void execute_CreateNewArticle(object o)
        {
            _textInputPresenter.Show(Localizator.GetTranslationByKey("New_Package_Title"),
                                     (packageName) =>
                                     {
                                         _progressPresenter.Show(new ProgresPresenterOptions() { Title = Localizator.GetTranslationByKey("Creating_Package_In_Portal_Title"), CanBeCanceled = false },
                                                                 (cancelationToken, progress, completed) =>
                                                                 {
                                                                     progress.Report(Localizator.GetTranslationByKey("Connecting_To_Server_Message"));

                                                                     _shopService.CreatePackage(Organisation.OrganisationUid, packageName, (newpackage) =>
                                                                     {
                                                                         _articleRepository.Add(newpackage);
                                                                         // The local package mirrors the server article's
                                                                         // Uid, name and description, so addSceneToArticle
                                                                         // can later find it by the article Uid.
                                                                         Package newPackageData = new()
                                                                         {
                                                                             Uid = newpackage.Uid,
                                                                             Name = newpackage.Name,
                                                                             Description = newpackage.Description,
                                                                             Type = PackageType.DownlodablePackage,
                                                                         };
                                                                         _packageRepository.Add(newPackageData);
                                                                         if (SelectedArticleGroup != null)
                                                                         {
                                                                             // GroupId is set before the call that adds the
                                                                             // article to the group.
                                                                             newpackage.GroupId = SelectedArticleGroup.Uid;
                                                                             _shopService.AddArticleToGroup(newPackageData, newpackage, SelectedArticleGroup.Uid, (modificationDate) =>
                                                                             {
                                                                                 newpackage.LastUpdated = modificationDate;
                                                                                 _articleRepository.Update(newpackage);
                                                                                 // The article is added to the group object in memory
                                                                                 // as well. The fetch that follows replaces the group
                                                                                 // with the server's copy through UpdateArticleList.
                                                                                 SelectedArticleGroup.Articles.Add(newpackage);

                                                                                 FetchArticleListFromServer(completed, completed);

                                                                             }, (errorMessage) =>
                                                                             {
                                                                                 completed.Invoke();

                                                                                 _warningDialog.Show(Localizator.GetTranslationByKey("Creating_Package_In_Portal_Error_Title"),
                                                                                 Localizator.GetTranslationByKey("Creating_Package_In_Portal_Error_Message"));
                                                                             });
                                                                         }
                                                                         else 
                                                                         {
                                                                             FetchArticleListFromServer(completed, completed);
                                                                         }
                                                                     }, (message) =>
                                                                     {
                                                                         completed.Invoke();

                                                                         _warningDialog.Show(Localizator.GetTranslationByKey("Creating_Package_In_Portal_Error_Title"),
                                                                                             Localizator.GetTranslationByKey("Creating_Package_In_Portal_Error_Message"));
                                                                     });
                                                                 });
                                     }, null);
        }

        #endregion CreateNewArticle

        #region ShowArticleDetails

        /// <summary>
        /// The parameter must be the OneOf item from Articles, because the cast is unchecked. An
        /// article opens the "PackageDetails" page with the article and a flag that is true when
        /// the server has a newer version than the local copy. A group is opened in place with no
        /// server call.
        /// </summary>
        private void execute_ShowArticleDetails(object o)
        {
            OneOf<ArticleItemViewModel, ArticleGroup> ArticleOrGroup = (OneOf<ArticleItemViewModel, ArticleGroup>)o;
            if (ArticleOrGroup.IsT0)
            {
                _requestNavigation.Invoke("PackageDetails", new object[] { ArticleOrGroup.AsT0.Article, ArticleOrGroup.AsT0.Status == ArticleItemViewModel.ArticleStatus.HasUpdate });
            }
            else 
            {
                SelectedArticleGroup = ArticleOrGroup.AsT1;

                Articles = SelectedArticleGroup.Articles.Select(x => OneOf<ArticleItemViewModel, ArticleGroup>.FromT0(GetArticleViewModel(x))).ToObservableCollection();
            }
        }

        #endregion ShowArticleDetails

        #region CloseArticleDetails

        /// <summary>
        /// Goes back to the top level, using the last server list again. Each entry's status is
        /// recomputed, so downloads made while the group was open show up.
        /// </summary>
        private void execute_CloseGroupDetails(object o)
        {
            SelectedArticleGroup = null;
            Articles = _articlesFromServer.Select(x => x.IsT0 ? OneOf<ArticleItemViewModel, ArticleGroup>.FromT0(GetArticleViewModel(x.AsT0)) : OneOf<ArticleItemViewModel, ArticleGroup>.FromT1(x.AsT1)).ToObservableCollection();
        }

        #endregion CloseArticleDetails

        #region CreateNewArticle

        private bool canExecute_CreateNewArticle(object o) => CanCreateNewArticle;

        #endregion CreateNewArticle

        #region Utility
        /// <summary>
        /// The status comes from the repository copy with the same Uid. No local copy means
        /// ReadyToDwonload. A local copy older than the server article means HasUpdate: for
        /// example, saved 10:00 against 11:00 from the server. Otherwise, with equal or newer local
        /// dates, the status is Downloaded. The view model wraps the server article, not the saved
        /// one.
        /// </summary>
        private ArticleItemViewModel GetArticleViewModel(Article article)
        {
            Article savedArticle = _articleRepository.GetByUid(article.Uid);

            ArticleItemViewModel articleViewModel = new ArticleItemViewModel() { Article = article };
            if (savedArticle != null)
            {
                if (savedArticle.LastUpdated < article.LastUpdated)
                {
                    articleViewModel.Status = ArticleItemViewModel.ArticleStatus.HasUpdate;
                }
                else
                {
                    articleViewModel.Status = ArticleItemViewModel.ArticleStatus.Downloaded;
                }
            }
            else
            {
                articleViewModel.Status = ArticleItemViewModel.ArticleStatus.ReadyToDwonload;
            }

            return articleViewModel;
        }

        #endregion Utility
    }
}
