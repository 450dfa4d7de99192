/*
 * Hosts a Unity VideoPlayer, created on its own GameObject, inside a Noesis control: the player's
 * render texture is shown in a templated Image, and playback state and commands are exposed as
 * dependency properties. OnLoaded finds the template parts and creates the Unity player. It then
 * hooks slider input, player events and a per-frame update, and finally applies Url, Volume,
 * CaptionsUrl and SoundOff; OnUnloaded removes these hooks and destroys the player component.
 * Property-change callbacks only touch the Unity player while the control is loaded, so values set
 * earlier take effect when OnLoaded runs. onUpdate copies player time into CurrentTime, the track
 * and the caption, while the slider handlers seek the other way. The fields _endReached,
 * _sliderManipulationInProgress and _skipFrames are shared by these paths and decide which
 * commands can execute.
 */
namespace NoesisExtensions.Controls
{
    using GALLANIX;
    using NoesisExtensions.Utilities;
    using System;
    using System.IO;
    using System.Windows.Input;
    using UnityEngine;
    using UnityEngine.Video;
    using Noesis;
    using Image = Noesis.Image;
    using UnityVideoPlayer = UnityEngine.Video.VideoPlayer;
    using UnityHelper = NoesisExtensions.Utilities.UnityHelper;

    public class VideoPlayer : Control
    {
        /// <summary>
        /// An empty Url stops the player once loaded; a non-empty one starts preparing it (see
        /// urlChanged).
        /// </summary>
        public static DependencyProperty UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(VideoPlayer), new FrameworkPropertyMetadata("", urlChanged));
        public static DependencyProperty PlayCommandProperty = DependencyProperty.Register("PlayCommand", typeof(ICommand), typeof(VideoPlayer));
        public static DependencyProperty PauseCommandProperty = DependencyProperty.Register("PauseCommand", typeof(ICommand), typeof(VideoPlayer));
        public static DependencyProperty RewindCommandProperty = DependencyProperty.Register("RewindCommand", typeof(ICommand), typeof(VideoPlayer));
        /// <summary>
        /// CurrentTime and VideoLength are in seconds, matching the Unity player's time;
        /// VideoLength stays 0 until preparation completes.
        /// </summary>
        public static DependencyProperty CurrentTimeProperty = DependencyProperty.Register("CurrentTime", typeof(double), typeof(VideoPlayer), new FrameworkPropertyMetadata(0.0D));
        public static DependencyProperty VideoLengthProperty = DependencyProperty.Register("VideoLength", typeof(double), typeof(VideoPlayer), new FrameworkPropertyMetadata(0.0D));
        /// <summary>
        /// Volume is on a 0–100 scale, since setupVolume divides it by 100. The default of 0 makes
        /// audio silent until Volume is set.
        /// </summary>
        public static DependencyProperty VolumeProperty = DependencyProperty.Register("Volume", typeof(double), typeof(VideoPlayer), new FrameworkPropertyMetadata(0.0D, volumeChanged));
        /// <summary>
        /// SoundOff forces the audio source to 0 without changing Volume, so clearing it restores
        /// the previous level.
        /// </summary>
        public static DependencyProperty SoundOffProperty = DependencyProperty.Register("SoundOff", typeof(bool), typeof(VideoPlayer), new FrameworkPropertyMetadata(false, soundOffChanged));
        public static DependencyProperty PlayOnStartupProperty = DependencyProperty.Register("PlayOnStartup", typeof(bool), typeof(VideoPlayer), new FrameworkPropertyMetadata(false));
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(VideoPlayer), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Moves from UrlNotSet (set in OnLoaded) to Preparing (setupUrl) to Prepared
        /// (onPrepareCompleted).
        /// </summary>
        public static DependencyProperty VideoStatusProperty = DependencyProperty.Register("VideoStatus", typeof(VideoStatus), typeof(VideoPlayer), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Changing this loads an SRT file whose entries feed Caption during playback.
        /// </summary>
        public static DependencyProperty CaptionsUrlProperty = DependencyProperty.Register("CaptionsUrl", typeof(string), typeof(VideoPlayer), new FrameworkPropertyMetadata(null, captionsUrlChanged));
        public static DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(VideoPlayer), new FrameworkPropertyMetadata(null));

        private UnityVideoPlayer _videoPlayer;
        private Image _image;
        private Track _videoTrack;
        private FrameworkElement _videoTrackContainer;
        private Captions _captions;
        /// <summary>
        /// True from an input-down until the matching input-up on the track container; onUpdate
        /// then stops moving the track itself but keeps captions following the seek position.
        /// </summary>
        private bool _sliderManipulationInProgress;
        /// <summary>
        /// Set when the player reaches its loop point; it disables Play and Pause and enables
        /// Rewind until playback is restarted.
        /// </summary>
        private bool _endReached;
        /// <summary>
        /// Number of upcoming onUpdate calls to ignore after Play, so the values they would publish
        /// are left alone.
        /// </summary>
        private int _skipFrames;

        /// <summary>
        /// These are static and shared by every instance; with a count of 1 and index 0, only track
        /// 0 is enabled and routed to the AudioSource.
        /// </summary>
        private static ushort audioTrackNum = 0;
        private static ushort audioTrackCount = 1;


        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }
        public ICommand PlayCommand
        {
            get { return (ICommand)GetValue(PlayCommandProperty); }
            set { SetValue(PlayCommandProperty, value); }
        }
        public ICommand PauseCommand
        {
            get { return (ICommand)GetValue(PauseCommandProperty); }
            set { SetValue(PauseCommandProperty, value); }
        }
        public ICommand RewindCommand
        {
            get { return (ICommand)GetValue(RewindCommandProperty); }
            set { SetValue(RewindCommandProperty, value); }
        }
        public double CurrentTime
        {
            get { return (double)GetValue(CurrentTimeProperty); }
            set { SetValue(CurrentTimeProperty, value); }
        }
        public double VideoLength
        {
            get { return (double)GetValue(VideoLengthProperty); }
            set { SetValue(VideoLengthProperty, value); }
        }
        public double Volume
        {
            get { return (double)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }
        public bool SoundOff
        {
            get { return (bool)GetValue(SoundOffProperty); }
            set { SetValue(SoundOffProperty, value); }
        }
        public bool PlayOnStartup
        {
            get { return (bool)GetValue(PlayOnStartupProperty); }
            set { SetValue(PlayOnStartupProperty, value); }
        }
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }
        public VideoStatus VideoStatus
        {
            get { return (VideoStatus)GetValue(VideoStatusProperty); }
            private set { SetValue(VideoStatusProperty, value); }
        }
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            private set { SetValue(CaptionProperty, value); }
        }
        public string CaptionsUrl
        {
            get { return (string)GetValue(CaptionsUrlProperty); }
            private set { SetValue(CaptionsUrlProperty, value); }
        }

        static VideoPlayer()
        {
            // Makes the control look up its default style, and so its template with the PART_
            // elements, by its own type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoPlayer), new FrameworkPropertyMetadata(typeof(VideoPlayer)));
        }

        /// <summary>
        /// Commands are created here so bindings see them before loading; their canExecute methods
        /// return false for Play and Pause while no Unity player exists.
        /// </summary>
        public VideoPlayer()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            PlayCommand = new RelayCommand(execute_Play, canExecute_Play);
            PauseCommand = new RelayCommand(execute_Pause, canExecute_Pause);
            RewindCommand = new RelayCommand(execute_Rewind, canExecute_Rewind);
        }

        /// <summary>
        /// The template must provide PART_Image, PART_VideoTrack and PART_VideoTrackContainer,
        /// because they are used later without null checks.
        /// </summary>
        protected void OnLoaded(object sender, RoutedEventArgs args)
        {
            _image = GetTemplateChild("PART_Image") as Image;
            _videoTrack = GetTemplateChild("PART_VideoTrack") as Track;
            _videoTrackContainer = GetTemplateChild("PART_VideoTrackContainer") as FrameworkElement;
            _videoPlayer = createNewVideoPlayer();

            _videoTrackContainer.MouseDown += videoSlider_MouseDown;
            _videoTrackContainer.MouseUp += videoSlider_MouseUp;
            _videoTrackContainer.MouseMove += videoSlider_MouseMove;
            _videoTrackContainer.TouchDown += videoSlider_TouchDown;
            _videoTrackContainer.TouchUp += videoSlider_TouchUp;
            _videoTrackContainer.TouchMove += videoSlider_TouchMove;

            _videoPlayer.prepareCompleted += onPrepareCompleted;
            _videoPlayer.loopPointReached += onPlayerEndReached;
            _videoPlayer.errorReceived += onErrorRecieved;

            TaskScheduler.Instance.OnUpdate += onUpdate;

            // Set before setupUrl so that a non-empty Url moves the status on to Preparing within
            // this same call.
            VideoStatus = VideoStatus.UrlNotSet;

            if (!string.IsNullOrEmpty(Url))
            {
                setupUrl(Url);
            }

            // Volume is applied first so that the SoundOff check below can override it with 0.
            setupVolume(Volume);

            if (!string.IsNullOrEmpty(CaptionsUrl))
            {
                setupCaptions(CaptionsUrl);
            }

            if (SoundOff)
            {
                setupVolume(0.0D);
            }
        }

        /// <summary>
        /// Mirrors OnLoaded, removing every handler before the Unity player component is destroyed.
        /// </summary>
        protected void OnUnloaded(object sender, RoutedEventArgs args)
        {
            _videoTrackContainer.MouseDown -= videoSlider_MouseDown;
            _videoTrackContainer.MouseUp -= videoSlider_MouseUp;
            _videoTrackContainer.MouseMove -= videoSlider_MouseMove;
            _videoTrackContainer.TouchDown -= videoSlider_TouchDown;
            _videoTrackContainer.TouchUp -= videoSlider_TouchUp;
            _videoTrackContainer.TouchMove -= videoSlider_TouchMove;

            _videoPlayer.prepareCompleted -= onPrepareCompleted;
            _videoPlayer.loopPointReached -= onPlayerEndReached;
            _videoPlayer.errorReceived -= onErrorRecieved;

            // The scheduler instance is checked for null before unhooking onUpdate.
            if (TaskScheduler.Instance != null)
            {
                TaskScheduler.Instance.OnUpdate -= onUpdate;
            }

            releaseVideoPlayer();
        }
        #region DependencyProperty CallBack
        /// <summary>
        /// Only acts on the player while loaded; otherwise OnLoaded applies the stored Url later.
        /// Commands are refreshed and any loaded captions are rewound to the start either way.
        /// </summary>
        private static void urlChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VideoPlayer videoPlayer = sender as VideoPlayer;
            var url = args.NewValue as string;
            if (!string.IsNullOrEmpty(url) && videoPlayer.IsLoaded)
            {
                videoPlayer.setupUrl(url);
            }
            else if (videoPlayer.IsLoaded)
            {
                videoPlayer.stopVideo();
            }

            videoPlayer.updateCommands();

            if (videoPlayer._captions != null)
            {
                videoPlayer._captions.Seek(0.0D);
                videoPlayer.Caption = videoPlayer._captions.Current.Content;
            }
        }

        private static void volumeChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VideoPlayer videoPlayer = sender as VideoPlayer;

            // Before loading, OnLoaded applies the stored Volume instead.
            if (videoPlayer.IsLoaded)
            {
                videoPlayer.setupVolume((double)args.NewValue);
            }
        }

        /// <summary>
        /// True mutes the output; false restores the current Volume, for example 40 gives 0.4.
        /// </summary>
        private static void soundOffChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VideoPlayer videoPlayer = sender as VideoPlayer;
            bool newValue = (bool)args.NewValue;

            if (newValue && videoPlayer.IsLoaded)
            {
                videoPlayer.setupVolume(0.0D);
            }

            if (!newValue && videoPlayer.IsLoaded)
            {
                videoPlayer.setupVolume(videoPlayer.Volume);
            }
        }

        /// <summary>
        /// An empty or null URL drops the loaded captions; a non-empty URL starts an asynchronous
        /// load.
        /// </summary>
        private static void captionsUrlChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VideoPlayer videoPlayer = sender as VideoPlayer;
            string captionsUrl = args.NewValue as string;

            if (videoPlayer.IsLoaded)
            {
                if (!string.IsNullOrEmpty(captionsUrl))
                {
                    videoPlayer.setupCaptions(captionsUrl);
                }
                else
                {
                    videoPlayer._captions = null;
                }
            }
        }
        #endregion
        /// <summary>
        /// Clears the image so the previous video's frame is not shown while the new one prepares.
        /// It also resets time, track, CurrentTime and the end flag. Prepare runs asynchronously
        /// and finishes in onPrepareCompleted.
        /// </summary>
        private void setupUrl(string url)
        {
            _image.Source = null;
            _videoPlayer.url = url;
            _videoPlayer.time = 0.0D;
            _videoTrack.Value = 0F;
            CurrentTime = 0.0D;
            _endReached = false;

            _videoPlayer.SetDirectAudioVolume(0, 0.5f);
            _videoPlayer.Prepare();
            VideoStatus = NoesisExtensions.Controls.VideoStatus.Preparing;
        }

        private void stopVideo()
        {
            _videoPlayer.Stop();
        }

        /// <summary>
        /// Scales the 0–100 value to Unity's 0–1 range, for example 75 becomes 0.75, on the
        /// AudioSource bound to track 0 in createNewVideoPlayer.
        /// </summary>
        private void setupVolume(double volume)
        {
            _videoPlayer.GetTargetAudioSource(0).volume = (float)volume / 100;
        }

        private void setupCaptions(string captionsUrl)
        {
            // The success callback only keeps the data if CaptionsUrl still equals the requested
            // URL, so a late reply for a replaced URL is discarded. On error the existing captions
            // stay in place.
            UnityHelper.LoadFileFromUrlAsync(captionsUrl,
                (data) =>
                {
                    if (captionsUrl == CaptionsUrl)
                    {
                        _captions = Captions.LoadSrtFromMemory(new MemoryStream(data));
                    }
                },
                (error) =>
                {
                });
        }

        #region ButtonCommands
        /// <summary>
        /// Setting _skipFrames to 3 makes the next three onUpdate calls return early before they
        /// read the player's time.
        /// </summary>
        private void execute_Play(object args)
        {
            _videoPlayer.Play();
            updateCommands();
            _skipFrames = 3;
        }

        /// <summary>
        /// Play is offered only while the player exists, is not playing and has not reached its
        /// end.
        /// </summary>
        private bool canExecute_Play(object args)
        {
            if (_videoPlayer == null)
            {
                return false;
            }

            return !_videoPlayer.isPlaying && !_endReached;
        }

        private void execute_Pause(object args)
        {
            _videoPlayer.Pause();
            updateCommands();
        }

        private bool canExecute_Pause(object args)
        {
            if (_videoPlayer == null)
            {
                return false;
            }

            return _videoPlayer.isPlaying && !_endReached;
        }

        /// <summary>
        /// Only available after the end was reached. It resets time and track, clears the end flag
        /// and restarts playback, so Rewind then disables itself.
        /// </summary>
        private void execute_Rewind(object args)
        {
            _videoPlayer.time = 0.0D;
            _videoTrack.Value = 0F;
            _endReached = false;
            _videoPlayer.Play();
            updateCommands();
        }

        private bool canExecute_Rewind(object args)
        {
            return _endReached;
        }
        #endregion

        #region VideoSlider
        public void videoSlider_MouseDown(object sender, MouseEventArgs args)
        {
            // Capturing the mouse keeps move and up events arriving while the pointer is dragged
            // outside the track container.
            _videoTrackContainer.CaptureMouse();
            float xPos = args.GetPosition(_videoTrackContainer).X;
            videoSlider_InputDown(xPos);
        }

        public void videoSlider_MouseUp(object sender, MouseEventArgs args)
        {
            if (_sliderManipulationInProgress)
            {
                _videoTrackContainer.ReleaseMouseCapture();
            }
            float xPos = args.GetPosition(_videoTrackContainer).X;
            videoSlider_InputUp(xPos);
        }

        public void videoSlider_MouseMove(object sender, MouseEventArgs args)
        {
            float xPos = args.GetPosition(_videoTrackContainer).X;
            videoSlider_InputMove(xPos);
        }

        public void videoSlider_TouchDown(object sender, TouchEventArgs args)
        {
            // Touch events are marked handled so they are not processed further along the route.
            args.Handled = true;
            _videoTrackContainer.CaptureTouch(0);
            float xPos = args.GetTouchPoint(_videoTrackContainer).X;
            videoSlider_InputDown(xPos);
        }

        public void videoSlider_TouchUp(object sender, TouchEventArgs args)
        {
            args.Handled = true;
            if (_sliderManipulationInProgress)
            {
                _videoTrackContainer.ReleaseAllTouchCaptures();
            }
            float xPos = args.GetTouchPoint(_videoTrackContainer).X;
            videoSlider_InputUp(xPos);
        }

        public void videoSlider_TouchMove(object sender, TouchEventArgs args)
        {
            args.Handled = true;
            float xPos = args.GetTouchPoint(_videoTrackContainer).X;
            videoSlider_InputMove(xPos);
        }

        /// <summary>
        /// Maps the x position to a fraction of the container width, for example x 150 on a
        /// 300-wide track gives 0.5. Playback pauses, but no seek happens until move or up.
        /// </summary>
        public void videoSlider_InputDown(float positionOnSlider)
        {
            _sliderManipulationInProgress = true;
            _videoTrack.Value = positionOnSlider / _videoTrackContainer.ActualWidth;
            _videoPlayer.Pause();
            updateCommands();
        }

        /// <summary>
        /// Clamps the fraction to 0..1, for example x 450 on a 300-wide track gives 1.5 and then 1,
        /// and seeks to that share of VideoLength. Playback stays paused after a drag unless the
        /// end had been reached, in which case it is restarted first.
        /// </summary>
        public void videoSlider_InputUp(float positionOnSlider)
        {
            if (_sliderManipulationInProgress)
            {
                _videoTrack.Value = Mathf.Min(Mathf.Max(positionOnSlider / _videoTrackContainer.ActualWidth, 0f), 1f);
                CurrentTime = _videoTrack.Value * VideoLength;

                if (_endReached)
                {
                    _endReached = false;
                    _videoPlayer.Play();
                }

                _videoPlayer.time = VideoLength * _videoTrack.Value;
                updateCommands();
                _sliderManipulationInProgress = false;
            }
        }

        /// <summary>
        /// While dragging, seeks the player on every move so the shown frame and captions track the
        /// finger or pointer.
        /// </summary>
        public void videoSlider_InputMove(float positionOnSlider)
        {
            {
                if (_sliderManipulationInProgress)
                {
                    _videoTrack.Value = Mathf.Min(Mathf.Max(positionOnSlider / _videoTrackContainer.ActualWidth, 0f), 1f);
                    CurrentTime = _videoTrack.Value * VideoLength;
                    _videoPlayer.time = VideoLength * _videoTrack.Value;
                }
            }
        }
        #endregion

        #region VideoPlayer

        /// <summary>
        /// Stops the player, blanks the image and pins the track at its end; updateCommands then
        /// enables Rewind and disables Play and Pause.
        /// </summary>
        private void onPlayerEndReached(UnityVideoPlayer source)
        {
            _endReached = true;
            _videoPlayer.Stop();
            _image.Source = null;
            _videoTrack.Value = 1f;
            updateCommands();
        }

        private void onPrepareCompleted(UnityVideoPlayer source)
        {
            // The work is handed to the main-thread scheduler with an argument of 50 before the
            // control's properties and image are touched.
            GALLANIX.MainThreadTaskScheduler.ScheduleTask(
                new Action(() =>
                {
                    // Length in seconds from frame data, for example 300 frames at 30 fps gives
                    // 10.
                    VideoLength = _videoPlayer.frameCount / _videoPlayer.frameRate;
                    _image.Source = new TextureSource(source.texture);
                    VideoStatus = VideoStatus.Prepared;

                    if (PlayOnStartup)
                    {
                        _videoPlayer.Play();
                    }

                    updateCommands();
                }), 50);
        }

        /// <summary>
        /// Only records the message; VideoStatus and the commands are left as they were.
        /// </summary>
        private void onErrorRecieved(UnityVideoPlayer source, string message)
        {
            ErrorMessage = message;
        }

        /// <summary>
        /// Clearing the field makes canExecute_Play and canExecute_Pause return false afterwards.
        /// </summary>
        public void releaseVideoPlayer()
        {
            if (_videoPlayer != null)
            {
                UnityEngine.Object.Destroy(_videoPlayer);
            }

            _videoPlayer = null;
        }

        /// <summary>
        /// Builds a GameObject with a URL-sourced VideoPlayer and an AudioSource, neither playing
        /// on awake. The player's audio is sent through the AudioSource and its frames are rendered
        /// to a texture that onPrepareCompleted wraps for the Image.
        /// </summary>
        private static UnityVideoPlayer createNewVideoPlayer()
        {
            GameObject go = new GameObject();
            UnityVideoPlayer videoPlayer = go.AddComponent<UnityVideoPlayer>();
            AudioSource audioSource = go.AddComponent<AudioSource>();

            videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            videoPlayer.source = VideoSource.Url;
            videoPlayer.playOnAwake = false;

            audioSource.playOnAwake = false;

            videoPlayer.controlledAudioTrackCount = audioTrackCount;
            // Disables every controlled track first, so that only audioTrackNum is enabled and
            // routed below; with a count of 1 this runs once, for track 0.
            for (ushort i = 0; i <= audioTrackCount - 1; ++i)
            {
                videoPlayer.EnableAudioTrack(i, false);
            }

            videoPlayer.EnableAudioTrack(audioTrackNum, true);
            videoPlayer.SetTargetAudioSource(audioTrackNum, audioSource);

            videoPlayer.renderMode = VideoRenderMode.RenderTexture;

            return videoPlayer;
        }

        #endregion

        /// <summary>
        /// Runs once per scheduler update. After any skipped frames, it copies the player time into
        /// CurrentTime and updates the caption while dragging or playing. Outside a drag it moves
        /// the track during playback, for example 5 s of 20 gives 0.25.
        /// </summary>
        public void onUpdate()
        {
            if (_skipFrames > 0)
            {
                --_skipFrames;
                return;
            }
            CurrentTime = _videoPlayer.time;

            if (_captions != null)
            {
                if (_sliderManipulationInProgress || _videoPlayer.isPlaying)
                {
                    _captions.Seek(_videoPlayer.time);
                    Caption = _captions.Current.Content;
                }
            }

            if (!_sliderManipulationInProgress && _videoPlayer.isPlaying)
            {
                _videoTrack.Value = (float)(CurrentTime / VideoLength);
            }
        }
        /// <summary>
        /// Makes bound controls re-query canExecute after any change to playback or the end flag;
        /// all three commands are the RelayCommand instances created in the constructor.
        /// </summary>
        private void updateCommands()
        {
            (PlayCommand as RelayCommand).UpdateCanExecute();
            (PauseCommand as RelayCommand).UpdateCanExecute();
            (RewindCommand as RelayCommand).UpdateCanExecute();
        }
    }
}
