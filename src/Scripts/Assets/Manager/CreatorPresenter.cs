/*
 * Opens the scene creator and player over the main view and hands results back to the caller. Each
 * public entry point first runs prepareForCreator, which hides the main panel and marks the
 * creator busy; the exit delegate given to CreatorControl shows the panel again and clears that
 * flag through exitCreator. Settings change events keep the creator's sport mode, logo on ice and
 * translation in step; a language change only sets a flag, and the translation is applied on the
 * next session start.
 */
namespace TELTALIA
{
    using TELTALIA.DataAccess;
    using TELTALIA.Models;
    using TELTALIA.Utilities;
    using System.ComponentModel;
    using UnityEngine;

    public class CreatorPresenter : ICreatorPresenter
    {
        private readonly NoesisView _mainPanel;
        private readonly CreatorControl _creatorControl;
        private readonly IUSerSettings _userSettings;
        private readonly GALLANIX.Localization.Localizator _localizator;
        private readonly IHCVApplication _application;
        private readonly SynchronizedUserSettings _synchronizedUserSettings;

        /// <summary>
        /// Edited model held between exitEditorDelegate and the asynchronous onCaptureScene
        /// callback.
        /// </summary>
        private Spielfeld_DataModel _tmpModel;
        private System.Action<Spielfeld_DataModel, byte[], AudioClip> _onExitCreator;
        /// <summary>
        /// Clip loaded for playback sessions; it is destroyed before the next clip is loaded.
        /// </summary>
        private AudioClip _audioComment;


        /// <summary>
        /// Set by prepareForCreator and cleared only by exitCreator, so only one session can be
        /// open at a time.
        /// </summary>
        private bool _creatorInUse = false;
        private bool _languageInvalidated;

        public CreatorPresenter(
            NoesisView mainPanel,
            CreatorControl creatorControl,
            IUSerSettings userSettings,
            GALLANIX.Localization.Localizator localizator,
            IHCVApplication application,
            SynchronizedUserSettings clubIconRepository)
        {
            _mainPanel = mainPanel;
            _creatorControl = creatorControl;
            _userSettings = userSettings;
            _localizator = localizator;
            _application = application;
            _synchronizedUserSettings = clubIconRepository;

            // ConvertSportMode throws for any sport mode other than the three it maps, so
            // construction fails for other modes.
            _creatorControl.SetActivateForSport(ConvertSportMode(userSettings.SportMode));
            setupLogoOnice();
            _userSettings.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(IUSerSettings.SelectedLanguageTag))
                    _languageInvalidated = true;

                if (e.PropertyName == nameof(IUSerSettings.SportMode))
                    _creatorControl.SetActivateForSport(ConvertSportMode(userSettings.SportMode));

                if (e.PropertyName == nameof(IUSerSettings.UseLogoOnIce))
                    setupLogoOnice();
            };

            _synchronizedUserSettings.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(_synchronizedUserSettings.ClubIcon))
                    setupLogoOnice();
            };

            // The flag stays true even though the translation is applied on the next line, so the
            // first session start translates once more.
            _languageInvalidated = true;
            _creatorControl.UpdateTranslation(_localizator);

        }
        /// <summary>
        /// The result reaches onExitCreator through exitEditorDelegate: either the edited model
        /// with a JPG snapshot and audio clip, or three nulls when the file cannot be edited.
        /// </summary>
        public void Edit(Spielfeld_DataModel model, AudioClip audioComment, System.Action<Spielfeld_DataModel, byte[], AudioClip> onExitCreator)
        {
            prepareForCreator();
            _onExitCreator = onExitCreator;

            _creatorControl.EditExistingScene(model, exitEditorDelegate, audioComment);
        }

        public void EditVideo(Spielfeld_DataModel model, string videoPath, AudioClip audioComment, System.Action<Spielfeld_DataModel, byte[], AudioClip> onExitCreator)
        {
            prepareForCreator();

            _onExitCreator = onExitCreator;
            _creatorControl.EditExistingVideo(model, exitEditorDelegate, videoPath, audioComment);
        }

        /// <summary>
        /// Playback sessions return nothing to the caller; exitPlayerDelegate only restores the
        /// main panel and ends the session.
        /// </summary>
        public void Show(Spielfeld_DataModel model, string name, string audioCommentPath)
        {
            prepareForCreator();
            prepareAudioComment(audioCommentPath);

            Singleton<CreatorControl>.Instance.StartPlayer(model, exitPlayerDelegate, name ?? "", _audioComment);
        }

        public void ShowVideo(Spielfeld_DataModel model, string videoPath, string audioCommentPath)
        {
            prepareForCreator();
            prepareAudioComment(audioCommentPath);

            // A null model is replaced with the default video data model, so a video can be shown
            // without saved scene data.
            Singleton<CreatorControl>.Instance.StartVideoPlayer(
                model ?? Spielfeld_DataModel.GetDefaultDataModel_ForVideo(),
                exitPlayerDelegate,
                videoPath,
                _audioComment);
        }

        private void prepareForCreator()
        {
            // Opening a second session before the first one has exited throws.
            if (_creatorInUse)
                throw new System.InvalidOperationException();

            updateLanguageIfNeeded();
            _creatorInUse = true;
            _mainPanel.Content.Visibility = Noesis.Visibility.Hidden;
        }

        private void prepareAudioComment(string audioCommentPath)
        {
            // Any earlier clip is destroyed before replacement; a null path leaves no clip, and
            // the player then gets null.
            if (_audioComment != null)
            {
                Object.Destroy(_audioComment);
                _audioComment = null;
            }
            if (audioCommentPath != null)
            {
                _audioComment = AudioUtilities.LoadAudioClipFromFile(audioCommentPath);
            }
        }

        public bool SupportsModel(Spielfeld_DataModel model)
        {
            return Singleton<CreatorControl>.Instance.CanPlayThisDatamodel(model);
        }

        private void exitEditorDelegate(CreatorState state)
        {
            _mainPanel.Content.Visibility = Noesis.Visibility.Visible;
            // If the file is editable, the snapshot is requested asynchronously and the result is
            // reported from onCaptureScene.
            if (Singleton<CreatorControl>.Instance.GetFileCanBeEdited())
            {
                _tmpModel = _creatorControl.GetSpielfeld_DataModel();
                _creatorControl.GetTexture(onCaptureScene);
            }
            else
            {
                // The session ends before the callback runs, so the callback can start a new
                // session.
                exitCreator();
                _onExitCreator(null, null, null);
            }
        }

        private void onCaptureScene(Texture2D texture)
        {
            // The texture is destroyed as soon as it is encoded. The callback runs before
            // exitCreator, while the creator is still marked in use, so starting another session
            // from inside the callback throws.
            var bytes = texture.EncodeToJPG();
            Object.Destroy(texture);

            _onExitCreator(_tmpModel, bytes, Singleton<CreatorControl>.Instance.GetAudioCommentClip());
            exitCreator();
        }

        private void exitCreator()
        {
            _creatorControl.StopCreator();
            _creatorInUse = false;
        }

        private void exitPlayerDelegate(CreatorState state)
        {
            _mainPanel.Content.Visibility = Noesis.Visibility.Visible;
            exitCreator();
        }

        private void updateLanguageIfNeeded()
        {
            if (_languageInvalidated)
            {
                _creatorControl.UpdateTranslation(_localizator);
                _languageInvalidated = false;
            }
        }

        private void setupLogoOnice()
        {
            // The club icon wins when present; otherwise the application's ice logo file is read
            // from disk. If the logo is turned off, null clears it whatever icon exists.
            if (_userSettings.UseLogoOnIce && _synchronizedUserSettings.ClubIcon != null)
            {
                _creatorControl.SetLogoOnIce(_synchronizedUserSettings.ClubIcon);
            }
            else if (_userSettings.UseLogoOnIce && _synchronizedUserSettings.ClubIcon == null)
            {
                _creatorControl.SetLogoOnIce(System.IO.File.ReadAllBytes(_application.TELTALIAIceLogoPath));
            }
            else
            {
                _creatorControl.SetLogoOnIce(null);
            }
        }

        private static Sportmode ConvertSportMode(SportMode sportMode)
        {
            switch (sportMode)
            {
                case SportMode.IceHockey: return Sportmode.EISHOCKEY;
                case SportMode.Inline: return Sportmode.INLINE;
                case SportMode.Ringette: return Sportmode.RINGETTE;
                default: throw new System.InvalidOperationException();
            }
        }
    }
}
