/*
 * Drives a filterable, sortable list of scenes. Checkbox filters for scene type, level, tag and
 * flag all edit one shared SceneFilter, and each change reruns updateFileList, which queries the
 * scene repository, narrows purchased scenes by the checked packages and organisations, sorts, and
 * rebuilds Scenes while restoring the selection by Id. Selecting a scene loads its file, preview
 * and audio paths, its missing-file state, a description and organisation labels, and subscribes
 * to its changes so that each change is written back. NavigateTo must run before the commands are
 * used, since it stores the navigation callback, restores the saved sort order, fills the lists
 * and attaches repository handlers that NavigateFrom later detaches. Commands open, edit,
 * duplicate, delete, share, upload, unlock or export the selected scene, and several send expired
 * coach accounts to a purchase screen instead.
 */
namespace TELTALIA.ViewModels.Shared
{
	using GALLANIX;
	using GALLANIX.Localization;
	using GALLANIX.MVVM;
    using TELTALIA.DataAccess;
	using TELTALIA.Models;
    using TELTALIA.Utilities;
    using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Windows.Input;
	using UnityEngine;

	/// <summary>
	/// Implements INavigationAware so the navigation host can pass in the callback used to leave
	/// this screen; the delete command's two handlers are protected virtual so a subclass can
	/// change deletion.
	/// </summary>
	public class FileBrowserViewModel : BaseViewModel, INavigationAware
	{
		#region Repositories
		protected ISceneRepository _sceneRepository;
		protected LevelRepository _levelRepository;
		protected TagRepository _tagRepository;
		protected IPackageRepository _packageRepository;
		protected IArticleRepository _articleRepository;
		protected ShopService _shopService;
		#endregion

		#region Views
		protected IHCVApplication _application;
		protected ICreatorPresenter _creatorPresenter;
		protected IImagePresenter _imagePresenter;
		protected IVideoPresenter _videoPresenter;
		protected IOptionDialogPresenter _dialogPresneter;
		protected IWarningDialogPresenter _warningDialog;
		protected IProgressPresenter _progressPresenter;
        protected FileUtilities _fileUtilities;
        protected Localizator _localizator;
		protected IPdfService _pdfService;
		protected IPdfPresenter _pdfPresenter;
        private ISceneUtilities _sceneUtilities;
        #endregion

        /// <summary>
        /// Values are stored as their integer under the SceneListSorting preference and read back
        /// in NavigateTo, which accepts 0 to 18; renumbering or adding members changes what a saved
        /// preference means and requires changing that range check.
        /// </summary>
        public enum SceneSorting
		{
            None = 0,
			NameAscending = 1,
			NameDescending = 2,
			GoalieAscending = 3,
			GoalieDescending = 4,
			OffensiveAscending = 5,
			OffensiveDescending = 6,
			DefensiveAscending = 7,
			DefensiveDescending = 8,
			TechnicsAscending = 9,
			TechnicsDescending = 10,
			TacticsAscending = 11,
			TacticsDescending = 12,
			FunAscending = 13,
			FunDescending = 14,
			FitnessAscending = 15,
			FitnessDescending = 16,
			/// <summary>
			/// sortScenesList has no case for the Type values or None, so they fall back to name
			/// ascending.
			/// </summary>
			TypeAscending = 17,
			TypeDescending = 18,
		}

		#region Fields
		private Action<string, object[]> _navigateAway;

		/// <summary>
		/// One filter object is shared by every filter setter and handler; updateFileList reads it
		/// on each query, and ResetData replaces it.
		/// </summary>
		private SceneFilter _sceneFilter;

		private SceneSorting _listSorting = SceneSorting.NameAscending;

		#region Filters
		/// <summary>
		/// These three flags only drive view state: their setters never touch the filter, and the
		/// level, tag and flag handlers keep them in step with the checked items.
		/// </summary>
		private bool _areAnyFlagsChecked = false;
		private bool _areAnyTagsChecked = false;
		private bool _areAnyLevelsChecked = false;
		private bool _animationChecked = false;
		private bool _pictureChecked = false;
		private bool _videoChecked = false;
		#endregion

		/// <summary>
		/// Paths of the selected scene's preview, content file and audio comment; several
		/// can-execute checks test these files for existence.
		/// </summary>
		private string _selectedScenePreviewPath;
		private string _selectedSceneFilePath;
		private string _selectedSceneAudioFilePath;
		private bool _hasMissingFiles;

		#region Down Panel
		/// <summary>
		/// Checkbox lists for the down panel, whose IsChecked changes the level, tag and flag
		/// handlers turn into filter edits.
		/// </summary>
		private ObservableCollection<SelectableItem<Level>> _levels;
		private ObservableCollection<SelectableItem<TagWithSynonyms>> _tags;
		private ObservableCollection<SelectableItem<FlagItem>> _flagItems;
		#endregion

		private string _sceneDescription;
		private string _sceneTitle;
		private string _selectedSceneOtherOrganisations;
		private string _selectedSceneMainOrganisation;

		private string _searchPattern;
		private ObservableCollection<Scene> _scenes;
		private Scene _selectedScene;
		#endregion

		#region Properties

		/// <summary>
		/// Checking adds SceneType.Animation to the filter's type set and unchecking removes it,
		/// then the list is queried again; PictureChecked and VideoChecked follow the same pattern.
		/// </summary>
		public bool AnimationChecked
		{
			get { return _animationChecked; }
			set
			{
				_animationChecked = value;
				if (value)
				{
					_sceneFilter.Types.Add(SceneType.Animation);
				}
				else
				{
					_sceneFilter.Types.Remove(SceneType.Animation);
				}
				updateFileList();
                NotifyPropertyChanged("AnimationChecked");
			}
		}

		public bool PictureChecked
		{
			get { return _pictureChecked; }
			set
			{
				_pictureChecked = value;
				if (value)
				{
					_sceneFilter.Types.Add(SceneType.Picture);
				}
				else
				{
					_sceneFilter.Types.Remove(SceneType.Picture);
				}
				updateFileList();
                NotifyPropertyChanged("PictureChecked");
			}
		}

		public bool VideoChecked
		{
			get { return _videoChecked; }
			set
			{
				_videoChecked = value;
				if (value)
				{
					_sceneFilter.Types.Add(SceneType.Video);
				}
				else
				{
					_sceneFilter.Types.Remove(SceneType.Video);
				}

				updateFileList();
                NotifyPropertyChanged("VideoChecked");
			}
		}

		public bool AreAnyFlagsChecked
		{
			get { return _areAnyFlagsChecked; }
			set
			{
				_areAnyFlagsChecked = value;
				NotifyPropertyChanged("AreAnyFlagsChecked");
			}
		}

		public bool AreAnyTagsChecked
		{
			get { return _areAnyTagsChecked; }
			set
			{
				_areAnyTagsChecked = value;
				NotifyPropertyChanged("AreAnyTagsChecked");
			}
		}

		public bool AreAnyLevelsChecked
		{
			get { return _areAnyLevelsChecked; }
			set
			{
				_areAnyLevelsChecked = value;
				NotifyPropertyChanged("AreAnyLevelsChecked");
			}
		}

		public bool HasMissingFiles
		{
			get { return _hasMissingFiles; }
			set
			{
				_hasMissingFiles = value;
                NotifyPropertyChanged("HasMissingFiles");
			}
		}

		/// <summary>
		/// Setting re-sorts through updateFileList and stores the value as an integer string, so
		/// FunDescending is saved as "14".
		/// </summary>
		public SceneSorting ListSorting
		{
			get { return _listSorting; }
			set
			{
                _listSorting = value;
				updateFileList();
				UserSettings.Preferences.AddOrUpdate("SceneListSorting", ((int)value).ToString());
				NotifyPropertyChanged("ListSorting");
			}
		}

		public string SelectedScenePreviewPath
		{
			get { return _selectedScenePreviewPath; }
            set
			{
				_selectedScenePreviewPath = value;
                NotifyPropertyChanged("SelectedScenePreviewPath");
			}
		}

		public string SelectedSceneFilePath
		{
			get { return _selectedSceneFilePath; }
			set
			{
				_selectedSceneFilePath = value;
				NotifyPropertyChanged("SelectedSceneFilePath");


			}
		}

		public string SelectedSceneAudioFilePath
		{
			get { return _selectedSceneAudioFilePath; }
			set
			{
                _selectedSceneAudioFilePath = value;
				NotifyPropertyChanged("SelectedSceneAudioFilePath");
			}
		}
		public string SceneTitle
		{
			get { return _sceneTitle; }
			set
			{
                _sceneTitle = value;
				NotifyPropertyChanged("SceneTitle");
			}
		}

		public string SelectedSceneOrganisationsOrArticlesDescription
		{
			get { return _selectedSceneOtherOrganisations; }
			set
			{
				_selectedSceneOtherOrganisations = value;
                NotifyPropertyChanged("SelectedSceneOrganisationsOrArticlesDescription");
			}
		}

		public string SelectedSceneMainOrganisation
		{
			get { return _selectedSceneMainOrganisation; }
			set
			{
				_selectedSceneMainOrganisation = value;
				NotifyPropertyChanged("SelectedSceneMainOrganisation");
			}
		}

		public string SceneDescription
		{
			get { return _sceneDescription; }
			set
			{
                _sceneDescription = value;
				NotifyPropertyChanged("SceneDescription");
			}
		}

		/// <summary>
		/// Moves the PropertyChanged subscription from the old scene to the new one before storing
		/// it, so only the current selection is saved on change; updateSelectedScene then reloads
		/// paths and labels, or clears them for null.
		/// </summary>
		public Scene SelectedScene
		{
			get { return _selectedScene; }
			set
			{
				if (_selectedScene != null)
				{
					_selectedScene.PropertyChanged -= selectedScene_PropertyChanged;
				}

				if (value != null)
				{
					value.PropertyChanged += selectedScene_PropertyChanged;
				}

                _selectedScene = value;
                updateSelectedScene();
				NotifyPropertyChanged("SelectedScene");
			}
		}

		/// <summary>
		/// updateFileList replaces the whole collection rather than editing it in place, and this
		/// setter raises the notification for the new instance.
		/// </summary>
		public ObservableCollection<Scene> Scenes
		{
			get { return _scenes; }
			private set
			{
				_scenes = value;
                NotifyPropertyChanged("Scenes");
			}
		}

		public ObservableCollection<SelectableItem<Level>> Levels
		{
			get { return _levels; }
			set
			{
				_levels = value;
                NotifyPropertyChanged("Levels");
			}
		}

		public ObservableCollection<SelectableItem<TagWithSynonyms>> Tags
		{
			get { return _tags; }
			set
			{
                _tags = value;
                NotifyPropertyChanged("Tags");
			}
		}

		public ObservableCollection<SelectableItem<FlagItem>> FlagItems
		{
			get { return _flagItems; }
			set
			{
				_flagItems = value;
				NotifyPropertyChanged("FlagItems");
			}
		}

		/// <summary>
		/// Copies the text into the filter and queries the list again.
		/// </summary>
		public string SearchPattern
		{
			get { return _searchPattern; }
			set
			{
				_searchPattern = value;
				_sceneFilter.SearchPattern = value;
				updateFileList();
                NotifyPropertyChanged("SceneNameSearchPattern");
			}
		}

		public Localizator Localizator
		{
			get { return _localizator; }
			set
			{
				_localizator = value;
				NotifyPropertyChanged("PurchuasedPackages");
			}
		}

		public IUSerSettings UserSettings { get; private set; }

		#region Commands

		public ICommand EditLevelsCommand { get; private set; }

		public ICommand EditTagsCommand { get; private set; }

		public ICommand CreateNewFileCommand { get; private set; }

		public ICommand DeleteSceneCommand { get; private set; }

		public ICommand DuplicateSceneCommand { get; private set; }

		public ICommand EditSceneCommand { get; private set; }

		public ICommand OpenPreviewCommand { get; private set; }

		public ICommand RefreshAttributesCommand { get; private set; }

		public ICommand ShareSceneCommand { get; private set; }

		public ICommand UploadSceneCommand { get; private set; }

		public ICommand UnlockSceneCommand { get; private set; }

		public ICommand CreatePdfCommand { get; private set; }

		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// Stores each dependency and creates a filter that excludes hidden scenes, empty
		/// collections for the three checkbox lists, and the commands; no data is loaded until
		/// NavigateTo.
		/// </summary>
		public FileBrowserViewModel(ISceneRepository sceneRepository, LevelRepository levelRepository, TagRepository tagRepository,
			IPackageRepository packageRepository, IArticleRepository articleRepository, ShopService shopService, IUSerSettings userSettings, IHCVApplication application,
			ICreatorPresenter creatorPresenter, IImagePresenter imagePrsenter, IVideoPresenter videoPresenter, IOptionDialogPresenter dialogPreseter,
			IWarningDialogPresenter warningDialog, IProgressPresenter progressPresenter, FileUtilities fileUtilities, Localizator localizator, ISceneUtilities sceneUtilities,
			IPdfService pdfService, IPdfPresenter pdfPresenter) : base()
		{
			_sceneRepository = sceneRepository;
			_levelRepository = levelRepository;
			_tagRepository = tagRepository;
			_packageRepository = packageRepository;
			_articleRepository = articleRepository;
			_shopService = shopService;
			UserSettings = userSettings;

			_application = application;
			_creatorPresenter = creatorPresenter;
			_imagePresenter = imagePrsenter;
			_videoPresenter = videoPresenter;
			_dialogPresneter = dialogPreseter;
			_warningDialog = warningDialog;
			_progressPresenter = progressPresenter;
			_fileUtilities = fileUtilities;
			Localizator = localizator;
            _sceneUtilities = sceneUtilities;
			_pdfService = pdfService;
			_pdfPresenter = pdfPresenter;

			_sceneFilter = new SceneFilter();
			_sceneFilter.IncludeHidden = false;

			_scenes = new ObservableCollection<Scene>();

			_levels = new ObservableCollection<SelectableItem<Level>>();
			_tags = new ObservableCollection<SelectableItem<TagWithSynonyms>>();
			_flagItems = new ObservableCollection<SelectableItem<FlagItem>>();

			// RelayCommand instances also receive this view model, and some the user settings,
			// next to their can-execute checks; BaseCommand instances are built from the execute
			// handler alone.
			EditLevelsCommand = new BaseCommand(execute_EditLevels);

			EditTagsCommand = new BaseCommand(execute_EditTags);

			CreateNewFileCommand = new BaseCommand(execute_CreateNewFile);

			DeleteSceneCommand = new RelayCommand(execute_DeleteScene, canExecute_DeleteScene, this);

			DuplicateSceneCommand = new RelayCommand(execute_DuplicateScene, canExecute_DuplicateScene, this, UserSettings);

			EditSceneCommand = new RelayCommand(execute_EditScene, canExecute_EditScene, this);

			OpenPreviewCommand = new RelayCommand(execute_OpenPreview, canExecute_OpenPreview, this);

			RefreshAttributesCommand = new BaseCommand(execute_RefreshAttributes);

			ShareSceneCommand = new RelayCommand(execute_ShareScene, canExecute_ShareScene, this);

			UploadSceneCommand = new RelayCommand(execute_UploadScene, canExecute_UploadScene, this, UserSettings);

			UnlockSceneCommand = new RelayCommand(execute_UnlockScene, canExecute_UnlockScene, this, UserSettings);

			CreatePdfCommand = new RelayCommand(execute_CreatePdf, canExecute_CreatePdf, this);
		}

		#endregion

		#region Implementation of INavigationAware
		/// <summary>
		/// Runs each time the screen is shown; a first parameter of boolean true resets the
		/// selection and all filters before anything else.
		/// </summary>
		public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
		{
			_navigateAway = navigateAway;

			if (HasResetParameter(parameters))
			{
				ResetData();
			}

			// The saved order is applied only if it parses as an integer; values outside 0 to 18
			// fall back to NameAscending, and setting ListSorting saves the value back and queries
			// the list.
			if (UserSettings.Preferences.TryGetValue("SceneListSorting", out string sortingString))
			{
				if (int.TryParse(sortingString, out int sortingValue))
				{
					if (sortingValue <= 18 && sortingValue >= 0)
					{
						ListSorting = (SceneSorting)sortingValue;
					}
					else
					{
						ListSorting = SceneSorting.NameAscending;
					}
				}
			}

            // Re-reads paths for a selection kept from an earlier visit; HasMissingFiles becomes
            // true when either the preview or the scene file is absent.
            if(SelectedScene != null)
            {
				SelectedScenePreviewPath = _sceneRepository.GetPreviewPath(SelectedScene);
				SelectedSceneFilePath = _sceneRepository.GetFilePath(SelectedScene);
				_selectedSceneAudioFilePath = _sceneRepository.GetAudioCommentPath(SelectedScene);

				if (!File.Exists(SelectedScenePreviewPath) || !File.Exists(SelectedSceneFilePath))
				{
					HasMissingFiles = true;
				}
				else
				{
					HasMissingFiles = false;
				}

            }

			updateFlags();
			updateFileList();
            updateLevels();
			updateTags();

			// Handlers are attached on every visit and removed in NavigateFrom; the two must stay
			// paired, or one event would run the same handler several times.
			_packageRepository.PackagesChanged += packagesChangedEventHandler;
			_packageRepository.UpdatedScenesInPackage += updatedScenesInPackageEventHandler;
			_sceneRepository.ScenesChanged += scenesChangedEventHandler;
			_sceneRepository.IdReplaced += sceneIdReplaced;
			_tagRepository.TagsChanged += updateTags;
		}

		public void RequestNavigateFrom(Action navigateFrom)
        {

        }

		/// <summary>
		/// Saves the user settings, including the sort preference written by ListSorting, and
		/// detaches the selected scene's handler and each repository handler that NavigateTo
		/// attached.
		/// </summary>
		public void NavigateFrom(Action navigationEnded)
		{
			UserSettings.Save();

			if (SelectedScene != null)
			{
				SelectedScene.PropertyChanged -= selectedScene_PropertyChanged;
			}

			_packageRepository.PackagesChanged -= packagesChangedEventHandler;
			_packageRepository.UpdatedScenesInPackage -= updatedScenesInPackageEventHandler;
			_sceneRepository.ScenesChanged -= scenesChangedEventHandler;
			_sceneRepository.IdReplaced -= sceneIdReplaced;
			_tagRepository.TagsChanged -= updateTags;
		}

		#endregion

		#region Command Methods

		private void execute_EditLevels(object o)
		{
			_navigateAway("EditLevels", new object[0]);
		}

		private void execute_EditTags(object o)
		{
			_navigateAway("EditTags", new object[0]);
		}

		private void execute_CreateNewFile(object o)
		{
			_navigateAway("CreateNewFileView", null);
		}

		/// <summary>
		/// Asks for confirmation; the deletion runs only in the yes callback.
		/// </summary>
		protected virtual void execute_DeleteScene(object o)
		{
			_dialogPresneter.Show(
				Localizator.GetTranslationByKey("Delete_File_Popup_Text"),
				Localizator.GetTranslationByKey("Delete_File_Question"),
				Localizator.GetTranslationByKey("Yes_Text"),
				Localizator.GetTranslationByKey("No_Text"),
				() =>
				{
					var indexOfDeletedItem = _scenes.IndexOf(_selectedScene);

					// A scene with a nonzero Uid is only marked hidden and saved, while one with
					// Uid 0 is removed from the repository.
					if(SelectedScene.Uid != 0)
					{
						SelectedScene.IsHidden = true;
						_sceneRepository.Update(SelectedScene);
					}
					else
					{
						_sceneRepository.Remove(_selectedScene);
					}
					_scenes.Remove(_selectedScene);

					// Selection moves to the scene that took the deleted one's place, or to the
					// last one if the deleted scene was at the end: with 5 scenes and index 4
					// deleted, Count - 1 is 3, so the last remaining scene is chosen; deleting
					// index 2 selects the new item at index 2.
					if ((_scenes.Count - 1) >= indexOfDeletedItem)
					{
						SelectedScene = _scenes[indexOfDeletedItem];
					}
					else if(_scenes.Count > 0)
					{
						SelectedScene = _scenes.Last();
					}
				}
				);
		}

		protected virtual bool canExecute_DeleteScene(object o)
		{
			if(SelectedScene == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Expired coach accounts are sent to the purchase screen with an explanatory message
		/// instead of duplicating.
		/// </summary>
		private void execute_DuplicateScene(object o)
		{
			if(UserSettings.UserRight == UserRight.ExpiredCoach)
			{
				string message = Localizator.GetTranslationByKey("Sales_Screen_Duplicating_Drill_Only_Available_For_Paid_Coach_Users");
				_navigateAway("PurchuaseCoachLicenseWindow", new object[] { message });
				return;
			}

			// The copy keeps the original's owner; if the user is not in the scene's organisation,
			// its flags are replaced by MyFiles alone.
			var scene = SelectedScene.CreateCopy();
			scene.OwnerId = SelectedScene.OwnerId;
			if (UserSettings.Organisations.Any(x => x.OrganisationUid == SelectedScene.OrganisationUid))
			{
				scene.Flags = scene.Flags;
			}
			else
			{
				scene.Flags = SceneFlags.MyFiles;
			}

			// The copy is added before its preview and content are attached; only the branch
			// matching the original's type runs, and each content file goes through
			// CopyToTmpFolder before being handed to the repository.
			_sceneRepository.Add(scene);
			_sceneRepository.AddPreview(scene, _sceneRepository.GetPreview(SelectedScene));

			if (SelectedScene.Type == SceneType.Animation)
			{
				_sceneRepository.AddAnimation(scene, _fileUtilities.CopyToTmpFolder(_sceneRepository.GetAnimationPath(SelectedScene)));
			}
			if (SelectedScene.Type == SceneType.Picture)
			{
				_sceneRepository.AddPicture(scene, _fileUtilities.CopyToTmpFolder(_sceneRepository.GetPicture(SelectedScene)));
			}
			if (SelectedScene.Type == SceneType.Video)
			{
				_sceneRepository.AddVideo(scene, _fileUtilities.CopyToTmpFolder(_sceneRepository.GetVideo(SelectedScene)));
			}
			// The audio comment is copied only when the original has a path for one.
			string audioPath = _sceneRepository.GetAudioCommentPath(SelectedScene);
			if (audioPath != null)
			{
				_sceneRepository.AddAudioComment(scene, _fileUtilities.CopyToTmpFolder(audioPath));
			}

			// Inserts the copy just after the original and selects it; if the original is not in
			// the list, IndexOf returns -1 and the copy goes to the top.
			int index = _scenes.IndexOf(SelectedScene);
			_scenes.Insert(index + 1, scene);
			SelectedScene = scene;
		}

		/// <summary>
		/// Needs a selection whose scene and preview files exist, plus a Coach application. For a
		/// purchased scene, membership in its organisation is enough; otherwise user and owner ids
		/// must be positive and equal, so user 12 may duplicate a purchased scene owned by 12 but
		/// not one owned by 0 or 7.
		/// </summary>
		private bool canExecute_DuplicateScene(object o)
		{
			if (SelectedScene == null)
			{
				return false;
			}

			if (!File.Exists(SelectedSceneFilePath))
			{
				return false;
			}

			if (!File.Exists(SelectedScenePreviewPath))
			{
				return false;
			}

			if (UserSettings.ApplicationType != ApplicationType.Coach)
			{
				return false;
			}

			if ((_selectedScene.Flags & SceneFlags.Purchased) == SceneFlags.Purchased)
			{
				if (UserSettings.Organisations.Any(x => x.OrganisationUid == SelectedScene.OrganisationUid))
				{
					return true;
				}

				if (UserSettings.UserId <= 0)
				{
					return false;
				}

				if (SelectedScene.OwnerId <= 0)
				{
					return false;
				}

				if (SelectedScene.OwnerId != UserSettings.UserId)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// An expired coach may still edit scenes flagged MyFiles, and other scenes send them to
		/// the purchase screen. An animation is checked against the creator first, and a model it
		/// does not support shows the outdated-app warning instead of opening the editor.
		/// </summary>
		private void execute_EditScene(object o)
		{
			if(UserSettings.UserRight == UserRight.ExpiredCoach && (SelectedScene.Flags &SceneFlags.MyFiles) != SceneFlags.MyFiles)
			{
				string message = Localizator.GetTranslationByKey("Sales_Screen_Drill_Editing_Allowed_Only_For_Custom_Drills_For_Paid_Coach_Users");
				_navigateAway("PurchuaseCoachLicenseWindow", new object[] { message });
				return;
			}

			if (SelectedScene.Type == SceneType.Animation)
			{
				Spielfeld_DataModel model = _sceneRepository.GetAnimation(SelectedScene);
				if(_creatorPresenter.SupportsModel(model))
				{
					// For all three types the editor receives the scene, its content, its preview
					// and false, in that order.
					_navigateAway("EditFileView", new object[] { SelectedScene, model, _sceneRepository.GetPreview(SelectedScene), false });
                }
				else
				{
					_warningDialog.Show(Localizator.GetTranslationByKey("App_Outdated_Title"), Localizator.GetTranslationByKey("App_Outdated_Message"));
				}
			}
			else if (SelectedScene.Type == SceneType.Picture)
			{
				_navigateAway("EditFileView", new object[] { SelectedScene, _sceneRepository.GetPicture(SelectedScene), _sceneRepository.GetPreview(SelectedScene), false });
			}
			else if (SelectedScene.Type == SceneType.Video)
			{
				_navigateAway("EditFileView", new object[] { SelectedScene, _sceneRepository.GetVideo(SelectedScene), _sceneRepository.GetPreview(SelectedScene), false });
			}
		}

		/// <summary>
		/// Players cannot edit; anyone else needs a selection whose scene and preview files both
		/// exist.
		/// </summary>
		private bool canExecute_EditScene(object o)
		{
			if (SelectedScene == null)
			{
				return false;
			}

			if (!File.Exists(SelectedSceneFilePath))
			{
				return false;
			}

			if (!File.Exists(SelectedScenePreviewPath))
			{
				return false;
			}

			if(UserSettings.UserRight == UserRight.Player)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike editing, opening a preview needs only the scene file, not the preview image.
		/// </summary>
		private bool canExecute_OpenPreview(object o)
		{
			if (SelectedScene == null)
			{
				return false;
			}

			if (!File.Exists(SelectedSceneFilePath))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Animations go through the same model support check as editing. Videos are shown by the
		/// creator presenter with the scene's GetAnimation2 data, the video and the audio comment
		/// path.
		/// </summary>
		private void execute_OpenPreview(object o)
		{
			if (SelectedScene.Type == SceneType.Animation)
			{
				Spielfeld_DataModel model = _sceneRepository.GetAnimation(SelectedScene);
				if(_creatorPresenter.SupportsModel(model))
				{
					_creatorPresenter.Show(model, SelectedScene.Name, _selectedSceneAudioFilePath);
				}
				else
				{
					_warningDialog.Show(Localizator.GetTranslationByKey("App_Outdated_Title"), Localizator.GetTranslationByKey("App_Outdated_Message"));
				}
			}
			if (SelectedScene.Type == SceneType.Picture)
			{
				_imagePresenter.Show(_sceneRepository.GetPicture(SelectedScene));
			}
			if (SelectedScene.Type == SceneType.Video)
			{
				_creatorPresenter.ShowVideo(_sceneRepository.GetAnimation2(SelectedScene), _sceneRepository.GetVideo(SelectedScene), _sceneRepository.GetAudioCommentPath(SelectedScene));
            }
		}

		/// <summary>
		/// Reloads the level and tag lists from their repositories, then rebuilds the filter's
		/// level set and tag groups from the items checked after that reload, and queries the list.
		/// </summary>
		private void execute_RefreshAttributes(object o)
		{
            updateLevels();
			updateTags();

			_sceneFilter.Levels.Clear();
			_sceneFilter.Levels.UnionWith(Levels.Where(x => x.IsChecked).Select(x => x.Item));

			_sceneFilter.TagGroups.Clear();
			// Each checked tag contributes one group holding its main tag and its synonyms.
			_sceneFilter.TagGroups.AddRange(Tags
				.Where(x => x.IsChecked)
				.Select(t => new HashSet<string>(t.Item.GetSynonymsWithMainTag())));

			updateFileList();
		}


		/// <summary>
		/// Expired coaches are redirected to the purchase screen; anyone else is sent to the Share
		/// view with the selected scene.
		/// </summary>
		private void execute_ShareScene(object o)
		{
			if(UserSettings.UserRight == UserRight.ExpiredCoach)
			{
				var message = Localizator.GetTranslationByKey("Sales_Screen_Sharing_Drills_Only_Available_For_Paid_Coach_Users");
				_navigateAway("PurchuaseCoachLicenseWindow", new object[] { message });
				return;
			}

			_navigateAway("Share", new object[] { SelectedScene });
		}

		/// <summary>
		/// Same checks as duplicating, except that for a purchased scene membership in its
		/// organisation does not help: only its owner, with a positive user id, may share it.
		/// </summary>
		private bool canExecute_ShareScene(object o)
		{
			if (SelectedScene == null)
			{
				return false;
			}

			if (!File.Exists(SelectedSceneFilePath))
			{
				return false;
			}

			if (!File.Exists(SelectedScenePreviewPath))
			{
				return false;
			}

			if(UserSettings.ApplicationType != ApplicationType.Coach)
			{
				return false;
			}
			
			if((_selectedScene.Flags & SceneFlags.Purchased) == SceneFlags.Purchased)
			{
				if (UserSettings.UserId <= 0)
				{
					return false;
				}

				if(SelectedScene.OwnerId <= 0)
				{
					return false;
				}

				if(SelectedScene.OwnerId != UserSettings.UserId)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Uploads only when the user belongs to the scene's organisation with a member type listed
		/// in Const.AllowEditForMemberTypes, which is also the test that enables the command.
		/// </summary>
		private void execute_UploadScene(object o)
		{
			var organisation = UserSettings.Organisations.FirstOrDefault(x => x.OrganisationUid == SelectedScene.OrganisationUid && Const.AllowEditForMemberTypes.Contains(x.MemberType));
            if (organisation == null)
            {
				return;
            }

			_progressPresenter.Show(
				new ProgresPresenterOptions()
				{
                    Title = Localizator.GetTranslationByKey("Uploading_Scene_Title"),
                    CanBeCanceled = true
                },
				(cancelationToken, progress, completed) =>
				{
					progress.Report(Localizator.GetTranslationByKey("Connecting_To_Server_Message"));
					// On success the stored id is replaced if the server returns a different Uid,
					// and the edited mark is cleared and saved, before completed() closes the
					// progress display.
					_shopService.UploadScene(SelectedScene, UserSettings.UserId, organisation.OrganisationUid, cancelationToken,
						id =>
						{
							if (id != SelectedScene.Uid)
							{
								_sceneRepository.ReplaceId(SelectedScene, id);
							}

							if(SelectedScene.IsEdited)
                            {
                                SelectedScene.IsEdited = false;
								_sceneRepository.Update(SelectedScene);
                            }

							completed();
						},
						(code, message) =>
						{
							// On failure the progress display is closed before the warning is
							// shown.
							completed();

							_warningDialog.Show(Localizator.GetTranslationByKey("Upload_Scene_Error_Title"), Localizator.GetTranslationByKey("Upload_Scene_Error_Message"));
						},
						(uploaded, total) =>
						{
							// Reports a whole percentage: 512 of 2048 gives 25.0, shown as "25";
							// the cast truncates, so 99.9 shows as 99.
							var percentage = (double)uploaded / (double)total * 100f;
							progress.Report(string.Format(Localizator.GetTranslationByKey("Uploaded_Scene_Percentage"), ((int)percentage).ToString()));
						}
						);
				}
				);
		}

		private bool canExecute_UploadScene(object o)
		{
			// With no selection the null-conditional yields null, which equals no organisation
			// Uid, so the command is disabled.
			if (UserSettings.Organisations.Any(x => x.OrganisationUid == SelectedScene?.OrganisationUid && Const.AllowEditForMemberTypes.Contains(x.MemberType)))
			{								
				return true;
			}

			return false;
		}

		/// <summary>
		/// Replaces every flag with MyFiles alone, dropping Purchased along with the rest, and
		/// saves the scene.
		/// </summary>
		private void execute_UnlockScene(object o)
		{
			SelectedScene.Flags = SceneFlags.MyFiles;
			_sceneRepository.Update(SelectedScene);
		}

		private bool canExecute_UnlockScene(object o)
		{
			if (UserSettings.Permission == UserPermission.ContentManagement && SelectedScene != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A temporary pdf path is obtained before asking for the format; the first choice writes
		/// the normal layout and the second the large-text layout, and both then show that same
		/// path.
		/// </summary>
		private void execute_CreatePdf(object o)
		{
			if (UserSettings.UserRight == UserRight.ExpiredCoach)
			{
				string message = Localizator.GetTranslationByKey("Sales_Screen_PDF_Only_Available_For_Paid_Coach_Users");
				_navigateAway("PurchuaseCoachLicenseWindow", new object[] { message });
				return;
			}

			var outPath = _application.GetTemporaryFilePath("pdf");

			_dialogPresneter.Show(Localizator.GetTranslationByKey("Choose_SingleDrill_PDF_Format_Ttile"), Localizator.GetTranslationByKey("Choose_SingleDrill_PDF_Format_Message"),
                Localizator.GetTranslationByKey("Normal_SingleDrill_PDF_Text"), Localizator.GetTranslationByKey("LargeText_SingleDrill_PDF_Text"),
                () =>
                {
					_pdfService.SingleDrillToPdf(outPath, SelectedScene, null);
					_pdfPresenter.Show(outPath, "drill");
                },
                () =>
                {
                    _pdfService.SingleDrillToPdfLargeText(outPath, SelectedScene, null);
                    _pdfPresenter.Show(outPath, "drill");
                },
                null);
		}

		private bool canExecute_CreatePdf(object o)
		{
			return SelectedScene != null && UserSettings.UserRight != UserRight.Player;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Keeps the filter's level set in step with each checkbox; unchecking clears
		/// AreAnyLevelsChecked only after a scan of all levels finds none checked.
		/// </summary>
		private void levelChangedEventHandler(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "IsChecked")
			{
				var item = sender as SelectableItem<Level>;
				if (item.IsChecked)
				{
					_sceneFilter.Levels.Add(item.Item);

					if (!AreAnyLevelsChecked)
					{
						AreAnyLevelsChecked = true;
					}
				}
				else
				{
					_sceneFilter.Levels.Remove(item.Item);

					if (AreAnyLevelsChecked)
					{
						bool shouldSetFalse = true;
						foreach (var levelItem in _levels)
						{
							if (levelItem.IsChecked == true)
							{
								shouldSetFalse = false;
							}
						}

						if (shouldSetFalse)
						{
							AreAnyLevelsChecked = false;
						}
					}
				}
				updateFileList();
			}
		}

		/// <summary>
		/// Checking adds a group of the tag's main name and synonyms; unchecking removes the first
		/// group that contains the tag's main name.
		/// </summary>
		private void tagChangedEventHandler(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "IsChecked")
			{
				var tagItem = sender as SelectableItem<TagWithSynonyms>;

				if (tagItem.IsChecked)
				{
					_sceneFilter.TagGroups.Add(new HashSet<string>(tagItem.Item.GetSynonymsWithMainTag()));

					if (!AreAnyTagsChecked)
					{
						AreAnyTagsChecked = true;
					}
				}
				else
				{
					var tagGroup = _sceneFilter.TagGroups.FirstOrDefault(g => g.Contains(tagItem.Item.Tag.Name));
					_sceneFilter.TagGroups.Remove(tagGroup);

					if (AreAnyTagsChecked)
					{
						bool shouldSetFalse = true;
						foreach (var tagsItem in _tags)
						{
							if (tagsItem.IsChecked == true)
							{
								shouldSetFalse = false;
							}
						}

						if (shouldSetFalse)
						{
							AreAnyTagsChecked = false;
						}
					}
				}
				updateFileList();
			}
		}

		/// <summary>
		/// Only items whose Value is a SceneFlags go straight into the filter; package and
		/// organisation items switch the Purchased flag through updatePurchuasedFlag instead, and
		/// updateFileList narrows those results.
		/// </summary>
		private void flagChangedEventHandler(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "IsChecked")
			{
				var item = sender as SelectableItem<FlagItem>;
				if (item.Item.Value is SceneFlags)
				{
					var flag = (SceneFlags)item.Item.Value;
					if (item.IsChecked)
					{
						_sceneFilter.Flags.Add(flag);
					}
					else
					{
						_sceneFilter.Flags.Remove(flag);
					}
				}
				updatePurchuasedFlag();
				checkIfAnyFlagIsChecked(item.IsChecked);
				updateFileList();
			}
		}

		/// <summary>
		/// Any property change raised by the selected scene saves it through the repository.
		/// </summary>
		private void selectedScene_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			_sceneRepository.Update(_selectedScene);
		}

		private void packagesChangedEventHandler(Package added, Package updated, Package removed)
		{
			updateFlags();
		}

		private void updatedScenesInPackageEventHandler(Package package, IEnumerable<SceneInPackage> scenes)
		{
			updateSelectedScene();
		}

		/// <summary>
		/// Scene storage changed: query the list again and reload the selection's details.
		/// </summary>
		private void scenesChangedEventHandler()
		{
			updateFileList();
			updateSelectedScene();
		}

		/// <summary>
		/// Updates the Id of the listed scene in place so that updateFileList, which reselects by
		/// Id, still finds it.
		/// </summary>
		private void sceneIdReplaced(Guid oldId, Guid newId)
		{
			foreach (Scene scene in Scenes)
			{
				if (scene.Id == oldId)
				{
					Debug.Log("Replaced id");
					scene.Id = newId;
				}
			}
		}

		#endregion

		#region Filter methods

		/// <summary>
		/// True only when the first parameter is the boolean true: {true} resets, while null, an
		/// empty array, {false} or {"true"} do not.
		/// </summary>
		public static bool HasResetParameter(object[] parameters)
		{
			return parameters != null &&
				parameters.Length >= 1 &&
				parameters[0] is bool &&
				(bool)parameters[0] == true;
		}

		/// <summary>
		/// Each setter and each unchecked item fires its usual handler, which edits the current
		/// filter and queries again; the filter is replaced last, so the end state is a new
		/// SceneFilter rather than what those handlers left.
		/// </summary>
		private void ResetData()
		{
			SelectedScene = null;
			AnimationChecked = false;
			PictureChecked = false;
			VideoChecked = false;
			foreach (var levelsItem in Levels)
			{
				levelsItem.IsChecked = false;
			}

			foreach (var tagsItem in Tags)
			{
				tagsItem.IsChecked = false;
			}

			foreach (var flagsItem in FlagItems)
			{
				flagsItem.IsChecked = false;
			}

			_sceneFilter = new SceneFilter();
		}

		/// <summary>
		/// Purchased is in the filter exactly when at least one package or organisation item is
		/// checked; items are recognised by the exact runtime type of their Value.
		/// </summary>
		private void updatePurchuasedFlag()
		{
			if(_flagItems.Where(x => x.Item.Value.GetType() == typeof(MemberInOrganisation) || x.Item.Value.GetType() == typeof(Package)).Any(x => x.IsChecked))
			{
				_sceneFilter.Flags.Add(SceneFlags.Purchased);
			}
			else
			{
				_sceneFilter.Flags.Remove(SceneFlags.Purchased);
			}
		}

		/// <summary>
		/// Checking sets the flag at once; unchecking clears it only when no flag item is left
		/// checked.
		/// </summary>
		private void checkIfAnyFlagIsChecked(bool itemChecked)
		{
			if(itemChecked)
			{
				if (!AreAnyFlagsChecked)
				{
					AreAnyFlagsChecked = true;
				}
			}
			else
			{
				if (AreAnyFlagsChecked)
				{
					var shouldSetFlagToFalse = !_flagItems.Any(x => x.IsChecked == true);
					if (shouldSetFlagToFalse)
					{
						AreAnyFlagsChecked = false;
					}
				}
			}
		}

		/// <summary>
		/// Each call hands its own task to MainThreadTaskScheduler. The selection is captured first
		/// and restored by Id after the rebuild; if that scene is no longer listed, FirstOrDefault
		/// gives null and the selection is cleared.
		/// </summary>
		private void updateFileList()
		{
			MainThreadTaskScheduler.ScheduleTask(() =>
			{
				if (_sceneRepository == null)
				{
					return;
				}
				var tmpScene = SelectedScene;
				var scenes = _sceneRepository.GetFiltered(_sceneFilter, UserSettings.UserId);

				// With Purchased filtered, non-purchased scenes pass unchanged; a purchased one
				// passes if it is in a checked package, if MyFiles is checked and the user owns
				// it, or if its organisation is checked. A purchased scene of organisation 3 in no
				// checked package passes only under the owner rule or with organisation 3 checked.
				if (_sceneFilter.Flags.Contains(SceneFlags.Purchased))
				{
					var checkedPackages = _flagItems.Where(x => x.Item.Value.GetType() == typeof(Package) && x.IsChecked);
					var checkedPackagesIds = checkedPackages.Select(x => (x.Item.Value as Package).Id);
					var selectedOrganisationIds = new HashSet<int>(_flagItems.Where(x => x.Item.Value.GetType() == typeof(MemberInOrganisation) && x.IsChecked).Select(x => (x.Item.Value as MemberInOrganisation).OrganisationUid));
					var scenesIds = _packageRepository.GetAllScenesInPackagesByUids(checkedPackagesIds).Select(x => x.Id).ToList();

					scenes = scenes.Where(x =>
					{
						if((x.Flags & SceneFlags.Purchased) != SceneFlags.Purchased)
						{
							return true;
						}
						else
						{
							if(scenesIds.Contains(x.Id))
							{
								return true;
							}
							else if(_sceneFilter.Flags.Contains(SceneFlags.MyFiles) && x.OwnerId == UserSettings.UserId)
							{
								return true;
							}
							else if(x.OrganisationUid.HasValue)
							{
								if(selectedOrganisationIds.Contains(x.OrganisationUid.Value))
								{
									return true;
								}
							}
						}

						return false;
					});
				}

				scenes = sortScenesList(scenes);

				Scenes = new ObservableCollection<Scene>(scenes);

				if (tmpScene != null)
				{
					SelectedScene = Scenes.FirstOrDefault(x => x.Id == tmpScene.Id);
				}
			},
			30);
		}

		/// <summary>
		/// Builds the full flag list: MyFiles with Id 1, Imported with Id 4, then packages whose Id
		/// is among the articles of the drill-store organisation or organisation 0, then the user's
		/// organisations.
		/// </summary>
		private void updateFlags()
		{
			var flags = new List<FlagItem>();

			flags.Add(
				new FlagItem()
				{
					Id = 1,
					Name = Localizator.GetTranslationByKey("MyFiles_SceneFlags_Enum"),
					Value = SceneFlags.MyFiles
				}
				);

			flags.Add(
				new FlagItem()
				{
					Id = 4,
					Name = Localizator.GetTranslationByKey("Imported_SceneFlags_Enum"),
					Value = SceneFlags.Imported
				}
				);

			IEnumerable<Article> articles = _articleRepository.GetAllInOrganisations(new List<int> { Const.DrillStoreOrganisationUid, 0 });
			var packageInDrillStoreId = articles.Select(x => x.Id).ToList();


			flags.AddRange(
				_packageRepository.GetAll()
				.Where(x => packageInDrillStoreId.Contains(x.Id))
				.Select(x => new FlagItem()
				{
					Id = x.Uid,
                    Name = x.Name,
                    Value = x
				})
				);

			flags.AddRange(
				UserSettings.Organisations.Select(x => new FlagItem()
				{
					Id = x.OrganisationUid,
                    Name = x.OrganisationName,
                    Value = x
				})
			);

			// Items match on Id and Value type together, so MyFiles with Id 1 and an organisation
			// with Uid 1 stay separate entries.
			SelectableItemUtility.MergeWithData(_flagItems, flags, (FlagItem item1, FlagItem item2) => item1.Id == item2.Id && item1.Value.GetType() == item2.Value.GetType(), flagChangedEventHandler);
		}

		/// <summary>
		/// Levels match by Id and get translated display names after the merge; this method can
		/// clear AreAnyLevelsChecked but never sets it.
		/// </summary>
		private void updateLevels()
		{
			SelectableItemUtility.MergeWithData(_levels, _levelRepository.GetAll(), (Level item1, Level item2) => item1.Id == item2.Id, levelChangedEventHandler);

			foreach (var level in _levels)
			{
				level.DisplayName = _localizator.GetTranslation(level.Item.Name);
			}

			if (!_levels.Any(x => x.IsChecked == true))
			{
				AreAnyLevelsChecked = false;
			}
		}

		private void updateTags()
		{
			_tagRepository.GetAllTagsWithSynonyms().OrderBy(x => x.Tag.CanBeRemoved);
			// Tags match by main tag name, ignoring case, and each display name is that name
			// translated.
			SelectableItemUtility.MergeWithData(_tags, _tagRepository.GetAllTagsWithSynonyms(), (TagWithSynonyms item1, TagWithSynonyms item2) => item1.Tag.Name.Equals(item2.Tag.Name, StringComparison.OrdinalIgnoreCase), tagChangedEventHandler);

			foreach (var tag in _tags)
			{
				tag.DisplayName = _localizator.GetTranslation(tag.Item.Tag.Name);
			}

			if (!_tags.Any(x => x.IsChecked == true))
			{
				AreAnyTagsChecked = false;
			}
		}

		/// <summary>
		/// Maps the sort setting to an ordering on name, a player count or a rating; Type and None
		/// have no case and fall back to name ascending, as does any value outside the enum.
		/// </summary>
		private IEnumerable<Scene> sortScenesList(IEnumerable<Scene> scenes)
		{
			switch (_listSorting)
			{
				case SceneSorting.NameDescending: return scenes.OrderByDescending(x => x.Name);
				case SceneSorting.NameAscending: return scenes.OrderBy(x => x.Name);

				case SceneSorting.GoalieDescending: return scenes.OrderByDescending(x => x.Players.Goalie);
				case SceneSorting.GoalieAscending: return scenes.OrderBy(x => x.Players.Goalie);

				case SceneSorting.DefensiveDescending: return scenes.OrderByDescending(x => x.Players.Defense);
				case SceneSorting.DefensiveAscending: return scenes.OrderBy(x => x.Players.Defense);

				case SceneSorting.OffensiveDescending: return scenes.OrderByDescending(x => x.Players.Offense);
				case SceneSorting.OffensiveAscending: return scenes.OrderBy(x => x.Players.Offense);

				case SceneSorting.FitnessDescending: return scenes.OrderByDescending(x => x.Fitness);
				case SceneSorting.FitnessAscending: return scenes.OrderBy(x => x.Fitness);

				case SceneSorting.TechnicsDescending: return scenes.OrderByDescending(x => x.Technics);
				case SceneSorting.TechnicsAscending: return scenes.OrderBy(x => x.Technics);

				case SceneSorting.TacticsDescending: return scenes.OrderByDescending(x => x.Tactics);
				case SceneSorting.TacticsAscending: return scenes.OrderBy(x => x.Tactics);

				case SceneSorting.FunDescending: return scenes.OrderByDescending(x => x.Fun);
				case SceneSorting.FunAscending: return scenes.OrderBy(x => x.Fun);
			}

			return scenes.OrderBy(x => x.Name);
		}

		/// <summary>
		/// With no selection, the description is emptied and the preview, audio and organisation
		/// text cleared; with one, paths are reloaded, HasMissingFiles is set when the preview or
		/// scene file is absent, and the description and organisation labels are rebuilt.
		/// </summary>
		private void updateSelectedScene()
		{
			if(SelectedScene == null)
			{
				SceneDescription = "";
				SelectedScenePreviewPath = null;
				SelectedSceneAudioFilePath = null;
				SelectedSceneOrganisationsOrArticlesDescription = null;
				HasMissingFiles = false;
			}
			else
			{
				SelectedScenePreviewPath = _sceneRepository.GetPreviewPath(SelectedScene);
				SelectedSceneFilePath = _sceneRepository.GetFilePath(SelectedScene);
				SelectedSceneAudioFilePath = _sceneRepository.GetAudioCommentPath(SelectedScene);

				if (!File.Exists(SelectedScenePreviewPath) || !File.Exists(SelectedSceneFilePath))
				{
					HasMissingFiles = true;
				}
				else
				{
					HasMissingFiles = false;
				}

				SceneDescription = _sceneUtilities.AboutScene(SelectedScene);
				SetOrganisationsLabel();
			}
		}

        /// <summary>
        /// Builds the organisation labels from the articles that contain the scene; the main
        /// organisation is cleared first, so only the editing-member branch sets it.
        /// </summary>
        private void SetOrganisationsLabel()
        {
            var articles = _articleRepository.GetArticlesContainingScene(SelectedScene);
            SelectedSceneMainOrganisation = null;
			// Drill-store or organisation-less scenes list their article names instead of
			// organisations.
			if (SelectedScene.OrganisationUid == Const.DrillStoreOrganisationUid || SelectedScene.OrganisationUid == null)
			{
				SelectedSceneOrganisationsOrArticlesDescription = string.Join(", ", articles.Select(x => x.Name));
			}
			else if (UserSettings.Organisations.Any(x => x.OrganisationUid == SelectedScene.OrganisationUid && Const.AllowEditForMemberTypes.Contains(x.MemberType)))
			{
				if (SelectedScene.OrganisationUid != null)
				{
					// For an organisation whose member type allows editing, the main label names
					// that organisation, and the other label lists the user's organisations that
					// own articles containing the scene, excluding the main one.
					IEnumerable<int> organisationsIds = articles.Where(x => x.OrganisationUid != SelectedScene.OrganisationUid).Select(x => x.OrganisationUid);
					MemberInOrganisation mainOrganisation = UserSettings.Organisations.FirstOrDefault(x => x.OrganisationUid == SelectedScene.OrganisationUid);
					IEnumerable<MemberInOrganisation> otherOrganisations = UserSettings.Organisations.Where(x => organisationsIds.Contains(x.OrganisationUid));
					if (mainOrganisation != null)
					{
						SelectedSceneMainOrganisation = mainOrganisation.OrganisationName;
						SelectedSceneOrganisationsOrArticlesDescription = string.Join(", ", otherOrganisations.Select(x => x.OrganisationName));
					}
					else
					{
						SelectedSceneOrganisationsOrArticlesDescription = string.Join(", ", otherOrganisations.Select(x => x.OrganisationName));
					}

				}
			}
			else if (SelectedScene.OrganisationUid != null)
			{
				// For any other organisation, lists the user's organisations that own an article
				// containing the scene, leaving out organisations the user is not in.
				HashSet<int> organisationIds = new HashSet<int>(articles.Select(x => x.OrganisationUid));
				SelectedSceneOrganisationsOrArticlesDescription = string.Join(", ", UserSettings.Organisations.Where(x => organisationIds.Contains(x.OrganisationUid)).Select(x => x.OrganisationName));
			}
		}

        #endregion
    }
}
