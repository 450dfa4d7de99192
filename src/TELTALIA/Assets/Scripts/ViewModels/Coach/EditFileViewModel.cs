/*
 * Backs the screen where a coach edits one stored scene (animation, picture or video) with its
 * media, preview image, levels, tags and audio comment before saving it through the scene
 * repository. NavigateTo loads the scene and its media from the navigation parameters, builds
 * selectable level and tag lists, and then clears the change flags. Every property set, scene or
 * player change event, selectable item change and import calls modelChanged, which enables the
 * save command. execute_SaveScene writes tags, levels, metadata, media and preview in a fixed
 * order and then returns to the file browser. Media pickers and the creator report back through
 * callbacks that update Preview, Animation and the import path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.Utilities;
using UnityEngine;

namespace TELTALIA.ViewModels.Coach
{
	public class EditFileViewModel : BaseViewModel, INavigationAware
	{
		/// <summary>
		/// Navigation callback received in NavigateTo; commands call it with a view name, and it
		/// must be set before any of them runs.
		/// </summary>
		private Action<string, object[]> _navigateAway;
		/// <summary>
		/// Path picked by an import in this session; null means the scene keeps its stored media,
		/// and NavigateTo resets it on every entry.
		/// </summary>
		private string _importedFile = null;
		/// <summary>
		/// Any edit sets this flag; it gates the save command and the discard confirmation, and is
		/// cleared only by NavigateTo, a save or a confirmed discard.
		/// </summary>
		private bool _modelHasChanged = false;
		/// <summary>
		/// Only when set does saving write Preview through AddPreview; otherwise the stored preview
		/// is kept.
		/// </summary>
		private bool _previewHasChanged = false;
		/// <summary>
		/// Set only when the creator returns a model, so the animation is written only after the
		/// user actually edited it in the creator.
		/// </summary>
		private bool _spielfeldDataModelGasChanged = false;

		private TELTALIA.Models.Scene _scene;
		public TELTALIA.Models.Scene Scene
		{
			get { return _scene; }
			set
			{
				// Unsubscribing from the old scene before swapping stops earlier scenes, or a
				// repeated NavigateTo, from leaving handlers that still mark this view model as
				// changed.
				if (_scene != null)
				{
					_scene.PropertyChanged -= sceneChangedHandlers;
					_scene.Players.PropertyChanged -= playersChangedHandlers;
				}
				_scene = value;
				if (_scene != null)
				{
					_scene.PropertyChanged += sceneChangedHandlers;
					_scene.Players.PropertyChanged += playersChangedHandlers;
				}
				NotifyPropertyChanged("Scene");
			}
		}

		private byte[] _preview;
		public byte[] Preview
		{
			get { return _preview; }
			set
			{
				_preview = value;
				NotifyPropertyChanged("Preview");
			}
		}

		private string _scenePreviewPath;
		public string ScenePreviewPath
		{
			get { return _scenePreviewPath; }
			set
			{
				_scenePreviewPath = value;
				NotifyPropertyChanged("ScenePreviewPath");
			}
		}

		private ISceneRepository _sceneRepository;
		private LevelRepository _levelRepository;
		private TagRepository _tagRepository;
		private IUSerSettings _userSettings;
		private ICreatorPresenter _creatorPresenter;
		private IImagePresenter _imagePresenter;
		private IImagePicker _imagePicker;
		private IVideoPicker _videoPicker;
		private IOptionDialogPresenter _dialogPresenter;
		private IWarningDialogPresenter _warningDialogPresenter;
		private readonly IHCVApplication _application;

		private string _sceneFilePath;
		/// <summary>
		/// Lazy, so the clip is loaded from disk only when a preview or save reads Value; imports
		/// and the creator replace it with a clip that is already known.
		/// </summary>
		private Lazy<AudioClip> _audioComment;

		private Spielfeld_DataModel _animation;
		public Spielfeld_DataModel Animation
		{
			get { return _animation; }
			set
			{
				_animation = value;
				NotifyPropertyChanged("Animation");
			}
		}

		public IUSerSettings UserSettings
		{
			get { return _userSettings; }
		}

		private ObservableCollection<SelectableItem<TagWithSynonyms>> _tags;
		public ObservableCollection<SelectableItem<TagWithSynonyms>> Tags
		{
			get { return _tags; }
			set
			{
				_tags = value;
				NotifyPropertyChanged("Tags");
			}
		}

		private ObservableCollection<SelectableItem<Level>> _levels;
		public ObservableCollection<SelectableItem<Level>> Levels
		{
			get { return _levels; }
			set
			{
				_levels = value;
				NotifyPropertyChanged("Levels");
			}
		}

		public Localizator Localizator { get; private set; }

		private ICommand _discardCommand;
		public ICommand DiscardCommand
		{
			get { return _discardCommand; }
		}

		private ICommand _editLevelCommand;
		public ICommand EditLevelsCommand
		{
			get { return _editLevelCommand; }
		}

		private ICommand _editTagCommand;
		public ICommand EditTagsCommand
		{
			get { return _editTagCommand; }
		}

		private ICommand _importImageFromCameraCommand;
		public ICommand ImportImageFromCameraCommand
		{
			get { return _importImageFromCameraCommand; }
		}

		private ICommand _importImageFromGalleryCommand;
		public ICommand ImportImageFromGalleryCommand
		{
			get { return _importImageFromGalleryCommand; }
		}

		private ICommand _importVideoFromCameraCommand;
		public ICommand ImportVideoFromCameraCommand
		{
			get { return _importVideoFromCameraCommand; }
		}

		private ICommand _importVideoFromGalleryCommand;
		public ICommand ImportVideoFromGalleryCommand
		{
			get { return _importVideoFromGalleryCommand; }
		}

		private ICommand _importVideoThumbnailCommand;
		public ICommand ImportVideoThumbnailCommand
		{
			get { return _importVideoThumbnailCommand; }
		}

		private ICommand _openPreviewCommand;
		public ICommand OpenPreviewCommand
		{
			get { return _openPreviewCommand; }
		}

		private ICommand _refreshAttributesCommand;
		public ICommand RefreshAttributesCommand
		{
			get { return _refreshAttributesCommand; }
		}

		private RelayCommand _saveCommand;
		public ICommand SaveCommand
		{
			get { return _saveCommand; }
		}

		public EditFileViewModel(ISceneRepository sceneRepository, LevelRepository levelRepository, TagRepository tagRepository,
			IUSerSettings userSettings, ICreatorPresenter creatorPresenter, IImagePresenter imagePresenter, IImagePicker imagePicker,
			IVideoPicker videoPicker, IOptionDialogPresenter dialogPresenter, IWarningDialogPresenter warningDialogPresenter,
			Localizator localizator, IHCVApplication application)
		{
			_sceneRepository = sceneRepository;
			_levelRepository = levelRepository;
			_tagRepository = tagRepository;
			_userSettings = userSettings;
			_creatorPresenter = creatorPresenter;
			_imagePresenter = imagePresenter;
			_imagePicker = imagePicker;
			_videoPicker = videoPicker;
			_dialogPresenter = dialogPresenter;
			_warningDialogPresenter = warningDialogPresenter;
			Localizator = localizator;
			_application = application;

			_discardCommand = new BaseCommand(execute_DiscardScene);
			_editLevelCommand = new BaseCommand(execute_EditLevel);
			_editTagCommand = new BaseCommand(execute_EditTag);

			_importImageFromCameraCommand = new RelayCommand(execute_ImportImageFromCamera, canExecute_ImportImageFromCamera, this);
			_importImageFromGalleryCommand = new RelayCommand(execute_ImportImageFromGallery, canExecute_ImportImageFromGallery, this);
			_importVideoFromCameraCommand = new RelayCommand(execute_ImportVideoFromCamera, canExecute_ImportVideoFromCamera, this);
			_importVideoFromGalleryCommand = new RelayCommand(execute_ImportVideoFromGallery, canExecute_ImportVideoFromGallery, this);
			_importVideoThumbnailCommand = new BaseCommand(execute_ImportVideoThumbnail);

			_openPreviewCommand = new RelayCommand(execute_OpenPreview, canExecute_OpenPreview, this);

			_refreshAttributesCommand = new BaseCommand(execute_RefreshAttributes);

			_saveCommand = new RelayCommand(execute_SaveScene, canExecute_SaveScene, this);
		}

		/// <summary>
		/// Expects parameters[0] to be the scene, parameters[1] to be a Spielfeld_DataModel for
		/// animations and otherwise the stored media path, and parameters[2] to be null or the
		/// preview bytes.
		/// </summary>
		public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
		{
			_importedFile = null;

			_navigateAway = navigateAway;
			Scene = parameters[0] as TELTALIA.Models.Scene;
			if (Scene.Type == SceneType.Animation)
			{
				Animation = parameters[1] as Spielfeld_DataModel;
			}
			else
			{
				_sceneFilePath = parameters[1] as string;
			}

			if (parameters[2] == null)
			{
				Preview = null;
			}
			else if (parameters[2].GetType() != typeof(byte[]))
			{
				throw new ArgumentException("Second argument must be of type byte[]");
			}
			else
			{
				Preview = (byte[]) parameters[2];
			}

			// Captures Scene in the closure, so the audio path is resolved against the scene shown
			// when Value is first read.
			_audioComment = new Lazy<AudioClip>(() => { return AudioUtilities.LoadAudioClipFromFile(_sceneRepository.GetAudioCommentPath(Scene)); });

			updateLevels();
			updateTags();
			// A tag is checked when ContainsAny finds any of the scene's tag names in it.
			foreach (SelectableItem<TagWithSynonyms> item in Tags)
			{
				if (item.Item.ContainsAny(Scene.Tags))
				{
					item.IsChecked = true;
				}
			}
			// Matches levels by Id; if several entries share an Id, the last one is checked, and
			// scene levels missing from the repository are skipped.
			foreach (Level level in Scene.Levels)
			{
				int index = -1;
				for (int i = 0; i < _levels.Count; ++i)
				{
					if (_levels[i].Item.Id.Equals(level.Id))
					{
						index = i;
					}
				}

				if (index >= 0)
				{
					_levels[index].IsChecked = true;
				}
			}

			// Setting Scene, Preview, Animation, Levels and Tags above all went through
			// NotifyPropertyChanged and so set the flag; resetting it here, after every
			// assignment, makes a freshly opened scene count as unchanged.
			_modelHasChanged = false;
			_previewHasChanged = false;
			_spielfeldDataModelGasChanged = false;
			_saveCommand.UpdateCanExecute();

			// Paired with the unsubscribe in NavigateFrom; without that pairing, each visit would
			// add another handler.
			_tagRepository.TagsChanged += updateTags;
		}

		public void RequestNavigateFrom(Action navigateFrom)
		{
			// With unsaved edits, navigation continues only if the user picks Yes in the dialog;
			// No passes a null action, so the view stays open.
			if (_modelHasChanged)
			{
				_dialogPresenter.Show(Localizator.GetTranslationByKey("Discard_Scene_Changes_Title"),
					Localizator.GetTranslationByKey("Discard_Scene_Changes_Message"), Localizator.GetTranslationByKey("Yes_Text"),
					Localizator.GetTranslationByKey("No_Text"), navigateFrom, null);
			}
			else
			{
				navigateFrom();
			}
		}

		public void NavigateFrom(Action navigationEnded)
		{
			_tagRepository.TagsChanged -= updateTags;
			navigationEnded();
		}

		private void execute_EditLevel() {
			_navigateAway("EditLevels", new object[0]);
		}

		private void execute_EditTag() {
			_navigateAway("EditTags", new object[0]);
		}

		/// <summary>
		/// The picker reports the chosen path asynchronously; a path whose file does not exist
		/// shows a warning and leaves the current state untouched.
		/// </summary>
		private void execute_ImportImageFromCamera(object o)
		{
			_imagePicker.Show(MediaType.Camera, result =>
				{
					if (!new FileInfo(result).Exists)
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Importing_Nonexistent_File_Title"),
							Localizator.GetTranslationByKey("Importing_Nonexistent_File_Message"));
						return;
					}

					_importedFile = result;

					// Replaces the preview with a JPEG the picker builds from the chosen file, and
					// flags it for writing on save.
					Preview = _imagePicker.GetPreviewAsJpeg(result, -1, 1500);
					_previewHasChanged = true;

					modelChanged();
				}
			);
		}

		private bool canExecute_ImportImageFromCamera(object o)
		{
			if (_scene.Type != SceneType.Picture)
			{
				return false;
			}

			return true;
		}

		private void execute_ImportImageFromGallery(object o)
		{
			_imagePicker.Show(MediaType.Library, result =>
				{
					if (!new FileInfo(result).Exists)
					{
						_warningDialogPresenter.ShowTranslated("Importing_Nonexistent_File_Title", "Importing_Nonexistent_File_Message");
						return;
					}

					_importedFile = result;

					Preview = _imagePicker.GetPreviewAsJpeg(result, -1, 1500);
					_previewHasChanged = true;

					modelChanged();
				});
		}

		private bool canExecute_ImportImageFromGallery(object o)
		{
			if (_scene.Type != SceneType.Picture)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Rejects files larger than 15 * 1024 * 1024 = 15,728,640 bytes; a 16 MB clip is refused
		/// with a warning and nothing changes.
		/// </summary>
		private void execute_ImportVideoFromCamera(object o)
		{
			_videoPicker.Show(MediaType.Camera,
				(videoPath, preview) =>
				{
					FileInfo fileInfo = new FileInfo(videoPath);
					if (!fileInfo.Exists)
					{
						_warningDialogPresenter.ShowTranslated("Importing_Nonexistent_File_Title", "Importing_Nonexistent_File_Message");
						return;
					}
					else if (fileInfo.Length > 15 * 1024 * 1024)
					{
						_warningDialogPresenter.ShowTranslated("Importing_Too_Large_File_Title", "Importing_Too_Large_File_Message");
						return;
					}

					_importedFile = videoPath;
					_previewHasChanged = true;

					// A new video gets a fresh default overlay model and an empty audio comment,
					// which drops any overlay or audio from the previous video; setting Animation
					// and Preview also marks the model changed.
					Animation = Spielfeld_DataModel.GetDefaultDataModel_ForVideo();
					_audioComment = new Lazy<AudioClip>(() => { return null; });

					Preview = preview;
				}, 45);
		}

		private bool canExecute_ImportVideoFromCamera(object o)
		{
			if (_scene.Type != SceneType.Video)
			{
				return false;
			}

			return true;
		}

		private void execute_ImportVideoFromGallery(object o)
		{
			_videoPicker.Show(MediaType.Library,
				(videoPath, preview) =>
				{
					FileInfo fileInfo = new FileInfo(videoPath);
					if (!fileInfo.Exists)
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Importing_Nonexistent_File_Title"),
							Localizator.GetTranslationByKey("Importing_Nonexistent_File_Message"));
						return;
					}
					else if (fileInfo.Length > 15 * 1024 * 1024)
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Importing_Too_Large_File_Title"),
							Localizator.GetTranslationByKey("Importing_Too_Large_File_Message"));
						return;
					}

					_importedFile = videoPath;
					_previewHasChanged = true;

					Animation = Spielfeld_DataModel.GetDefaultDataModel_ForVideo();
					_audioComment = new Lazy<AudioClip>(() => { return null; });

					Preview = preview;
				}, 45);
		}

		private bool canExecute_ImportVideoFromGallery(object o)
		{
			if (_scene.Type != SceneType.Video)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike the media imports, this changes only the preview image, not _importedFile, so the
		/// stored video file stays as it is.
		/// </summary>
		private void execute_ImportVideoThumbnail(object o)
		{
			_imagePicker.Show(MediaType.Library, result =>
				{
					Preview = _imagePicker.GetPreviewAsJpeg(result, -1, 1500);
					modelChanged();
					_previewHasChanged = true;
				});
		}

		/// <summary>
		/// Each scene type uses its own viewer; for pictures and videos a missing file shows a
		/// warning, but the viewer is still called with that path afterwards.
		/// </summary>
		private void execute_OpenPreview(object o)
		{
			if (_scene.Type == SceneType.Animation)
			{
				// With no animation loaded, the creator starts from a default data model; its
				// result comes back through exitCreatorHandler.
				_creatorPresenter.Edit(_animation ?? Spielfeld_DataModel.GetDetaultDatamodel(), _audioComment.Value, exitCreatorHandler);
			}
			if (_scene.Type == SceneType.Picture)
			{
				if (_importedFile != null)
				{
					if (!File.Exists(_importedFile))
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Playing_Missing_File_Title"),
							Localizator.GetTranslationByKey("Playing_Missing_File_Message"));
					}	
					_imagePresenter.Show(_importedFile);
				}
				else if (_sceneFilePath != null)
				{
					if (!File.Exists(_sceneFilePath))
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Playing_Missing_File_Title"),
							Localizator.GetTranslationByKey("Playing_Missing_File_Message"));
					}
					_imagePresenter.Show(_sceneFilePath);
				}
			}
			if (_scene.Type == SceneType.Video)
			{
				// A freshly imported video takes precedence over the stored one.
				string previewPath = _importedFile ?? _sceneFilePath;

				if (previewPath != null)
				{
					if (!File.Exists(previewPath))
					{
						_warningDialogPresenter.ShowTranslated("Playing_Missing_File_Title", "Playing_Missing_File_Message");
					}

					_creatorPresenter.EditVideo(_animation ?? Spielfeld_DataModel.GetDefaultDataModel_ForVideo(),
						previewPath, _audioComment.Value, exitCreatorHandler);
				}
			}
		}

		private bool canExecute_OpenPreview(object o)
		{
			if (_scene == null)
			{
				return false;
			}
			// Animations can always be opened, since a default model stands in; pictures and
			// videos need an imported or stored file path.
			if (_scene.Type != SceneType.Animation && _importedFile == null && _sceneFilePath == null)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Rebuilds the level list from the repository and checks again the levels that were
		/// checked before, matched by Id; tags are not reloaded, only checked again by tag name.
		/// </summary>
		private void execute_RefreshAttributes(object o)
		{
			HashSet<Guid> currentLevelIds = Levels.Where(x => x.IsChecked).Select(x => x.Item.Id).ToHashSet();
			HashSet<string> currentTagNames = Tags.Where(x => x.IsChecked).Select(x => x.Item.Tag.Name).ToHashSet();

			updateLevels();
			foreach (SelectableItem<Level> item in Levels)
			{
				if (currentLevelIds.Contains(item.Item.Id))
				{
					item.IsChecked = true;
				}
			}

			foreach (SelectableItem<TagWithSynonyms> item in Tags)
			{
				if (currentTagNames.Contains(item.Item.Tag.Name))
				{
					item.IsChecked = true;
				}
			}
		}

		private void execute_SaveScene(object o)
		{
			// A scene that carries no flags is filed under MyFiles.
			if (_scene.Flags == SceneFlags.None)
			{
				_scene.Flags = SceneFlags.MyFiles;
			}

			// Syncs checked tags into the scene's tag names: a checked tag whose names are all
			// absent adds its main name, and an unchecked tag that is present removes its main
			// name and every synonym. For example, unchecking a tag whose synonym was stored
			// removes both names.
			foreach (SelectableItem<TagWithSynonyms> item in Tags)
			{
				if (item.IsChecked && !item.Item.ContainsAny(_scene.Tags))
				{
					_scene.Tags.Add(item.Item.Tag.Name);
				}

				if (!item.IsChecked && item.Item.ContainsAny(_scene.Tags))
				{
					_scene.Tags.Remove(item.Item.Tag.Name);

					foreach (Tag2 synonym in item.Item.Synonyms)
					{
						_scene.Tags.Remove(synonym.Name);
					}
				}
			}

			// Levels are rebuilt from scratch, so the scene ends up with exactly the checked
			// levels.
			_scene.Levels.Clear();

			foreach (SelectableItem<Level> item in Levels)
			{
				if (item.IsChecked)
				{
					_scene.Levels.Add(item.Item);
				}
			}

			// An empty Id is treated as a scene that is not yet stored, so it is added; an owner
			// is assigned only for a positive user id.
			if (_scene.Id == Guid.Empty)
			{
				if (_userSettings.UserId > 0)
				{
					Scene.OwnerId = _userSettings.UserId;
				}

				_sceneRepository.Add(Scene);
			}
			else
			{
				// An edited purchased scene is marked with IsEdited before the update.
				if ((_scene.Flags & SceneFlags.Purchased) == SceneFlags.Purchased)
				{
					_scene.IsEdited = true;
				}

				_sceneRepository.Update(_scene);
			}

			// The animation and its audio comment are written only after a creator edit; reading
			// Value here loads the stored clip if nothing replaced it.
			if (_scene.Type == SceneType.Animation && _spielfeldDataModelGasChanged)
			{
				_sceneRepository.AddAnimation(Scene, Animation);
				saveAudioComment(Scene, _audioComment.Value);
			}
			else if (_scene.Type == SceneType.Picture)
			{
				// A missing imported file shows a warning, but the save still goes on and the view
				// still closes.
				if (_importedFile != null)
				{
					if (!File.Exists(_importedFile))
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Missing_Imported_File_Title"),
							Localizator.GetTranslationByKey("Missing_Imported_File_Message"));	
					}
					else
					{
						_sceneRepository.AddPicture(Scene, _importedFile);
					}
				}
			}
			else if (_scene.Type == SceneType.Video)
			{
				if (_importedFile != null)
				{
					if (!File.Exists(_importedFile))
					{
						_warningDialogPresenter.Show(Localizator.GetTranslationByKey("Missing_Imported_File_Title"),
							Localizator.GetTranslationByKey("Missing_Imported_File_Message"));
					}
					else
					{
						_sceneRepository.AddVideo(Scene, _importedFile);	
					}
				}

				if (_spielfeldDataModelGasChanged)
				{
					_sceneRepository.AddAnimation2(Scene, Animation);
				}

				// The audio comment is written for every saved video; saveAudioComment does
				// nothing when the clip is null, as after a fresh import.
				saveAudioComment(Scene, _audioComment.Value);
			}

			// The preview is written after the media, and only if an import, thumbnail pick or
			// creator edit replaced it.
			if (_previewHasChanged)
			{
				_sceneRepository.AddPreview(Scene, Preview);
			}

			// Cleared after every write, so change events raised while saving do not leave the
			// flag set.
			_modelHasChanged = false;

			_navigateAway("FileBrowserView", null);
		}

		/// <summary>
		/// For example, a picture scene opened with a preview and a stored path, but not yet
		/// edited, returns false here because _modelHasChanged is still false.
		/// </summary>
		private bool canExecute_SaveScene(object o)
		{
			if (Scene == null)
			{
				return false;
			}

			if (Scene.Type == SceneType.Animation)
			{
				if (Animation == null)
				{
					return false;
				}
			}
			else if (Scene.Type == SceneType.Picture)
			{
				if (Preview == null || (_importedFile == null && _sceneFilePath == null))
				{
					return false;
				}
			}
			else if (Scene.Type == SceneType.Video)
			{
				if (Preview == null || (_importedFile == null && _sceneFilePath == null))
				{
					return false;
				}
			}

			return _modelHasChanged;
		}

		/// <summary>
		/// Discarding just leaves the view; with unsaved edits it asks first, and the flag is
		/// cleared only when the user confirms.
		/// </summary>
		private void execute_DiscardScene()
		{
			if (_modelHasChanged)
			{
				_dialogPresenter.Show(Localizator.GetTranslationByKey("Discard_Scene_Changes_Title"),
					Localizator.GetTranslationByKey("Discard_Scene_Changes_Message"), Localizator.GetTranslationByKey("Yes_Text"),
					Localizator.GetTranslationByKey("No_Text"),
					() =>
						{
							_modelHasChanged = false;
							_navigateAway("FileBrowserView", null);
						}, null);
			}
			else
			{
				_navigateAway("FileBrowserView", null);
			}
		}

		/// <summary>
		/// Single path for marking edits; it also refreshes the save command so its enabled state
		/// follows the flag right away.
		/// </summary>
		private void modelChanged()
		{
			_modelHasChanged = true;
			_saveCommand.UpdateCanExecute();
		}

		/// <summary>
		/// Rebuilds the list with every level unchecked and the translated name shown; callers
		/// check entries again afterwards.
		/// </summary>
		private void updateLevels() {
			IEnumerable<Level> levelsEnumeration = _levelRepository.GetAll();
			
			Levels = new ObservableCollection<SelectableItem<Level>>();

			foreach (Level level in levelsEnumeration)
			{
				SelectableItem<Level> item = new SelectableItem<Level>(level, false);
				item.DisplayName = Localizator.GetTranslation(level.Name);

				// Any change event from an item, such as a check toggle, counts as an edit.
				item.PropertyChanged += (o, args) =>
				{
					modelChanged();
				};

				Levels.Add(item);
			}
		}

		/// <summary>
		/// Also runs when the tag repository raises TagsChanged, replacing the list with fresh
		/// unchecked items.
		/// </summary>
		private void updateTags()
		{
			IEnumerable<TagWithSynonyms> tagsEnumeration = _tagRepository.GetAllTagsWithSynonyms();

			Tags = new ObservableCollection<SelectableItem<TagWithSynonyms>>();

			foreach (TagWithSynonyms tag in tagsEnumeration)
			{
				SelectableItem<TagWithSynonyms> item = new SelectableItem<TagWithSynonyms>(tag, false);
				item.DisplayName = Localizator.GetTranslation(tag.Tag.Name);

				item.PropertyChanged += (o, args) =>
				{
					modelChanged();
				};

				Tags.Add(item);
			}
		}

		private void saveAudioComment(TELTALIA.Models.Scene scene, AudioClip audioComment)
		{
			if (audioComment != null)
			{
				// The clip is encoded to an MP3 under a random name in the temporary folder,
				// handed to the repository by path, and then destroyed.
				string tempFilePath = Path.Combine(_application.TemporaryFolderPath, Path.GetRandomFileName() + ".mp3");
				Mp3Utility.SaveAudioClip(audioComment, tempFilePath);

				_sceneRepository.AddAudioComment(scene, tempFilePath);
				UnityEngine.Object.Destroy(audioComment);
			}
		}

		/// <summary>
		/// Every property change in this view model also counts as an edit, which is why NavigateTo
		/// resets the flags after loading.
		/// </summary>
		protected override void NotifyPropertyChanged(string info)
		{
			modelChanged();
			base.NotifyPropertyChanged(info);
		}

		private void playersChangedHandlers(object sender, PropertyChangedEventArgs args)
		{
			modelChanged();
		}

		private void sceneChangedHandlers(object sender, PropertyChangedEventArgs args)
		{
			modelChanged();
		}

		/// <summary>
		/// A null model means the creator closed without a result, and the current state is kept.
		/// </summary>
		private void exitCreatorHandler(Spielfeld_DataModel model, byte[] image, AudioClip audioComment)
		{
			if (model == null)
			{
				return;
			}

			Animation = model;
			Preview = image;
			_previewHasChanged = true;
			_spielfeldDataModelGasChanged = true;

			// Wraps the returned clip so later saves and previews use it instead of loading the
			// stored file.
			_audioComment = new Lazy<AudioClip>(() => { return audioComment; });
		}
	}
}
