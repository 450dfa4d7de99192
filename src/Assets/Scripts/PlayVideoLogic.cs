/*
 * Drives playback of a recorded video and its timed drawings as a per-frame state machine kept in
 * pvStatus. SetOn(true) puts it in LOADING, and LateUpdate waits there until the video player is
 * ready. initPlayer then reads maxTime, and the player is parked at time 0 in START. From then on
 * LateUpdate advances or scrubs playTime and pushes it to the playing field drawings, the timeline
 * slider, the time text and the video frame, while PlayVideoButton_Select, Touched_Slider and
 * SetInterActionFreeze switch states from outside. SetupTimeLineGUIReferences must run before
 * SetOn(true), because SetOn and LateUpdate use the cached text and timeline without null checks.
 */
using System;
using UnityEngine;

public class PlayVideoLogic : Singleton<PlayVideoLogic>
{

    /// <summary>
    /// Gate for LateUpdate: the state machine only runs while this is true, and SetOn sets it as
    /// its very last step.
    /// </summary>
    private bool on;
    private bool autoPlay;
    /// <summary>
    /// Current playback state, written by LateUpdate, the button and slider handlers,
    /// SetPlayVideoState and the freeze toggle.
    /// </summary>
    private PlayVideoState pvStatus;

    private PlayVideoState oldStatus;
    /// <summary>
    /// State to return to when SetInterActionFreeze(false) ends a freeze.
    /// </summary>
    private PlayVideoState beforeFreezeStatus;

    private SpielfeldLogik spielfeldScript;

    private InputHandler inputScript;

    /// <summary>
    /// Current position in seconds; every step in LateUpdate that moves it clamps it to the range 0
    /// to maxTime.
    /// </summary>
    private float playTime;
    /// <summary>
    /// Video length in seconds, read from the video player in initPlayer; it stays 0 until the
    /// first load finishes.
    /// </summary>
    private float maxTime;

    private TimeLine timeLineScript;
    private TextMesh playTimeText;
    /// <summary>
    /// Set once the timeline and time text have been looked up; GetTimelineScript checks it before
    /// handing out the timeline.
    /// </summary>
    private bool timelineInit;

    /// <summary>
    /// Turns true only after activateGesturesWithinASec has been asked for it for about half a
    /// second, which counter measures.
    /// </summary>
    private bool gesturesAllowed;
    private float counter;

    private VideoCreatorPlayer myVideoPlayer;

    /// <summary>
    /// Scrub rates in video seconds per real second: a drag moves playTime by 0.4 s per second
    /// held, a zoom by 3.2 s, eight times faster. At a frame time of 0.02 s that is 0.008 s and
    /// 0.064 s per frame.
    /// </summary>
    private const float shuffleSpeedSlow = 0.4f;
    private const float shuffleSpeedFast = 3.2f;

    /// <summary>
    /// Caches the other singletons here; the GUI references are looked up separately, with paths
    /// built from the current GUI mode path.
    /// </summary>
    void Awake()
    {
        this.playTime = 0;
        this.maxTime = 0;

        this.inputScript = Singleton<InputHandler>.Instance;
        this.spielfeldScript = Singleton<SpielfeldLogik>.Instance;
        this.myVideoPlayer = Singleton<VideoCreatorPlayer>.Instance;
    }

    /// <summary>
    /// Finds the timeline and play-time text under the current GUI mode path and marks them ready;
    /// if a child is missing, Find returns null and the GetComponent call on it throws.
    /// </summary>
    public void SetupTimeLineGUIReferences()
    {
        this.timeLineScript = transform.Find(Singleton<CreatorGUI>.Instance.GetGuiModePath() + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine").GetComponent<TimeLine>();

        this.playTimeText = transform.Find(Singleton<CreatorGUI>.Instance.GetGuiModePath() + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayTime/Text").GetComponent<TextMesh>();

        this.timelineInit = true;
    }

    /// <summary>
    /// Returns the cached timeline, or prints a warning and returns null if
    /// SetupTimeLineGUIReferences has not run yet.
    /// </summary>
    public TimeLine GetTimelineScript()
    {
        if (timelineInit)
        {
            return this.timeLineScript;
        }
        else
        {
            print("Achtung diese Variable wurde noch nicht initialisiert!");
            return null;
        }
    }

    /// <summary>
    /// Runs one step of the state machine per frame while on is true; each case reads the input
    /// handler's current events and moves playTime, the display and pvStatus accordingly.
    /// </summary>
    void LateUpdate()
    {
        if (this.on)
        {
            switch (this.pvStatus)
            {
                // While frozen nothing moves; gestures are only switched off.
                case PlayVideoState.INTERACTION_FREEZE:
                    activateGesturesWithinASec(false);
                    break;

                case PlayVideoState.PLAY:
                    // Play, double tap, drag or zoom during playback all go through
                    // PlayVideoButton_Select and skip the rest of this frame. That call pauses
                    // playback, or switches the mic off if it is on.
                    if (
                        this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.PLAY ||
                        this.inputScript.GetCurrentTouchEvent() == TouchEvent.DOUBLE_TAP ||
                        this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.DRAG ||
                        this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.ZOOM
                    )
                    {
                        PlayVideoButton_Select();
                        break;
                    }

                    // playTime is advanced by the frame time rather than read from the video, and
                    // only drawings and slider follow it; the video frame is set explicitly only
                    // at the end. Because the clamp lands exactly on maxTime, the end branch runs
                    // one frame later: with maxTime 10 and playTime 9.99, a 0.02 s frame gives
                    // 10.01, clamped to 10, and the next frame takes the else branch.
                    if (this.playTime < this.maxTime)
                    {
                        this.playTime += Time.deltaTime;
                        if (this.playTime > this.maxTime)
                        {
                            this.playTime = this.maxTime;
                        }
                        this.spielfeldScript.AlleDrawingsBlendenNachTiming(this.playTime);
                        this.timeLineScript.UpdateSliderDistanceAufMaxZeit(this.playTime);
                    }
                    else
                    {
                        // End reached: the video is paused on the frame for maxTime, the final
                        // drawings are shown, the button turns into rewind and the state becomes
                        // END.
                        this.playTime = this.maxTime;
                        this.myVideoPlayer.PauseVideoIfNotPaused();
                        this.myVideoPlayer.UpdateVideoFrameTo(this.playTime, this.maxTime);
                        this.spielfeldScript.AlleDrawingsBlendenNachTiming(this.playTime);
                        this.timeLineScript.UpdateSliderDistanceAufMaxZeit(this.playTime);
                        Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.REWIND);
                        this.pvStatus = PlayVideoState.END;

                        //wenn der videoabspielvorgang endet aber der mic immernoch an ist:
                        if (Singleton<PlayVideoGUI>.Instance.GetMicOn())
                        {
                            Singleton<PlayVideoGUI>.Instance.ResetMuteButton(true, true, false);
                            Singleton<PlayVideoGUI>.Instance.MicOnVideo_Select();
                        }
                    } //end of else

                    this.playTimeText.text = this.playTime.ToString("0.00");

                    // Requesting gestures on every playing frame lets them open after about half a
                    // second of play.
                    activateGesturesWithinASec(true);
                    break;

                // Paused, at start or at end: play or double tap goes to PlayVideoButton_Select, a
                // drag or zoom scrubs playTime, HIDE_GUI hides the video GUI, and with none of
                // these gestures are requested.
                case PlayVideoState.PAUSE:
                case PlayVideoState.START:
                case PlayVideoState.END:
                    if (
                        this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.PLAY ||
                        this.inputScript.GetCurrentTouchEvent() == TouchEvent.DOUBLE_TAP
                    )
                    {
                        PlayVideoButton_Select();
                        break;
                    }

                    if (
                        this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.DRAG
                    )
                    {
                        // A drag with positive y moves forward; any other drag, including a y of
                        // 0, moves backward. Moving forward out of START gives PAUSE, and reaching
                        // maxTime clamps there and switches to END with the rewind button. Moving
                        // backward out of END returns to PAUSE with the play button.
                        if (this.inputScript.GetDragDistance().y > 0)
                        {
                            if (this.playTime < this.maxTime)
                            {
                                this.playTime += PlayVideoLogic.shuffleSpeedSlow * Time.deltaTime;

                                if (this.pvStatus == PlayVideoState.START)
                                {
                                    this.pvStatus = PlayVideoState.PAUSE;
                                }

                                if (this.playTime > this.maxTime)
                                {
                                    this.playTime = this.maxTime;

                                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.REWIND);
                                    this.pvStatus = PlayVideoState.END;
                                }
                            }
                        }
                        else if (this.playTime > 0f)
                        {
                            this.playTime -= PlayVideoLogic.shuffleSpeedSlow * Time.deltaTime;
                            if (this.playTime < 0f)
                            {
                                this.playTime = 0;
                            }

                            if (this.pvStatus == PlayVideoState.END)
                            {
                                Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PLAY);
                                this.pvStatus = PlayVideoState.PAUSE;
                            }

                        }

                        // Unlike during play, scrubbing sets the video frame directly on every
                        // frame, along with drawings, slider and time text, and it keeps gestures
                        // off.
                        this.spielfeldScript.AlleDrawingsBlendenNachTiming(this.playTime);
                        this.timeLineScript.UpdateSliderDistanceAufMaxZeit(this.playTime);
                        this.myVideoPlayer.UpdateVideoFrameTo(this.playTime, this.maxTime);
                        
                        this.playTimeText.text = this.playTime.ToString("0.00");

                        activateGesturesWithinASec(false);
                        break;
                    }
                    else if (this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.ZOOM)
                    {
                        // Zoom scrubs like a drag at the fast rate: a positive zoom value moves
                        // forward, and any other value moves back.
                        if (this.inputScript.GetZoomValue() > 0f)
                        {
                            if (this.playTime < this.maxTime)
                            {
                                this.playTime += PlayVideoLogic.shuffleSpeedFast * Time.deltaTime;

                                if (this.pvStatus == PlayVideoState.START)
                                {
                                    this.pvStatus = PlayVideoState.PAUSE;
                                }

                                if (this.playTime > this.maxTime)
                                {
                                    this.playTime = this.maxTime;

                                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.REWIND);
                                    this.pvStatus = PlayVideoState.END;
                                }
                            }
                        }
                        else if (this.playTime > 0f)
                        {
                            this.playTime -= PlayVideoLogic.shuffleSpeedFast * Time.deltaTime;

                            if (this.playTime < 0f)
                            {
                                this.playTime = 0;
                            }

                            if (this.pvStatus == PlayVideoState.END)
                            {
                                Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PLAY);
                                this.pvStatus = PlayVideoState.PAUSE;
                            }
                        }
                        
                        this.spielfeldScript.AlleDrawingsBlendenNachTiming(this.playTime);
                        this.timeLineScript.UpdateSliderDistanceAufMaxZeit(this.playTime);
                        this.myVideoPlayer.UpdateVideoFrameTo(this.playTime, this.maxTime);
                        
                        this.playTimeText.text = this.playTime.ToString("0.00");

                        activateGesturesWithinASec(false);
                        break;
                    }
                    else if (this.inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.HIDE_GUI)
                    {
                        // Hiding the GUI leaves the gesture timer as it is.
                        Singleton<PlayVideoGUI>.Instance.HideVideo_Gui_ExternalFuntion();
                        break;
                    }
                    else
                    {
                        activateGesturesWithinASec(true);
                    }

                    break;


                // Entered from Touched_Slider: the new playTime is applied to the drawings and the
                // video frame for one frame, then the state settles in PAUSE with the play button.
                case PlayVideoState.SLIDER_MOVE:
                    this.spielfeldScript.AlleDrawingsBlendenNachTiming(this.playTime);

                    this.myVideoPlayer.UpdateVideoFrameTo(this.playTime, this.maxTime);

                    this.pvStatus = PlayVideoState.PAUSE;
                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PLAY);

                    activateGesturesWithinASec(false);
                    break;


                // No per-frame work while in the zoom view.
                case PlayVideoState.ZOOM_VIEW:
                    break;


                // Polls every frame until the video player is ready. It then reads the length,
                // parks the player at 0 in START, starts playing at once if SetOn asked for
                // autoplay, and calls InitGUIsizeAndTaktikCamToScreenRatio.
                case PlayVideoState.LOADING:
                    if (this.myVideoPlayer.IsVideoReady())
                    {
                        initPlayer();

                        SetzeVideoPlayerAufStart();
                        this.pvStatus = PlayVideoState.START;

                        if (this.autoPlay)
                        {
                            PlayVideoButton_Select();
                        }

                        Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Delays gestures before they open. With par true, counter collects frame time until it
    /// reaches 0.5 s, and the next call sets gesturesAllowed: at 60 frames per second that is about
    /// 30 frames of 0.0167 s, allowed on the 31st. With par false, an allowed state is dropped and
    /// counter goes back to 0. If gestures were not yet allowed, counter is kept, so the half
    /// second adds up across interruptions.
    /// </summary>
    private void activateGesturesWithinASec(bool par)
    {
        if (par)
        {
            if (!this.gesturesAllowed)
            {
                if (this.counter < 0.5f)
                {
                    this.counter += Time.deltaTime;
                }
                else
                {
                    this.gesturesAllowed = true;
                }
            }
        }
        else
        {
            if (this.gesturesAllowed)
            {
                this.gesturesAllowed = false;
                this.counter = 0f;
            }
        }
    }

    /// <summary>
    /// Handles a touch on the timeline at fraction sliderPart of the length. Unless the mic is on,
    /// the video is paused and playTime becomes maxTime times sliderPart: 20 s times 0.25 gives 5
    /// s. A change of more than 0.001 s leads to SLIDER_MOVE so LateUpdate redraws next frame.
    /// Otherwise the state settles in PAUSE, or in END with the rewind button when sliderPart is 1
    /// or more. With the mic on, only the audio pause happens.
    /// </summary>
    public void Touched_Slider(float sliderPart)
    {
        //audio pausieren falls es gerade läuft
        //Änderung in der Videoposition muss auch eine Änderung in der Audiospur nach sich ziehen, deshalb stoppen wir diese im Slider Fall.
        if (Singleton<CreatorControl>.Instance.GetComponent<AudioSource>().isPlaying)
        {
            Singleton<AudioComment>.Instance.PausePlay();
        }

        if (!Singleton<PlayVideoGUI>.Instance.GetMicOn())
        {
            this.myVideoPlayer.PauseVideoIfNotPaused();

            float tempPlayTime = (float) this.maxTime * sliderPart;

            if (Math.Abs(tempPlayTime - this.playTime) > 0.001f)
            {
                this.playTime = tempPlayTime;
                this.pvStatus = PlayVideoState.SLIDER_MOVE;
            } else
            {
                if (sliderPart < 1)
                {
                    this.pvStatus = PlayVideoState.PAUSE;
                } else
                {
                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.REWIND);
                    this.pvStatus = PlayVideoState.END;
                }
            }

            this.playTimeText.text = this.playTime.ToString("0.00");
        }

    }

    /// <summary>
    /// Play button behaviour depends on the state. START plays from 0 with audio comments, or
    /// records a new comment when the mic is on. PAUSE resumes from playTime. PLAY pauses, or with
    /// the mic on only calls MicOnVideo_Select and leaves pvStatus as PLAY. END rewinds to START
    /// without playing, so a second press is needed. Other states print a warning and change
    /// nothing.
    /// </summary>
    public void PlayVideoButton_Select()
    {
        switch (this.pvStatus)
        {
            case PlayVideoState.START:

                //falls mic an ist, dann statt audio kommentare aufnehmen
                if (Singleton<PlayVideoGUI>.Instance.GetMicOn())
                {
                    // Recording length is the video length rounded up to whole seconds, so 12.3 s
                    // gives 13.
                    Singleton<AudioComment>.Instance.StartRecording(Mathf.CeilToInt(this.maxTime));

                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.RECORDING);

                } else
                {
                    Singleton<AudioComment>.Instance.PlayAudioFrom(0f);

                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PAUSE);
                }

                this.myVideoPlayer.PlayVideo();

                this.pvStatus = PlayVideoState.PLAY;
                break;

            case PlayVideoState.PAUSE:

                Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PAUSE);

                //falls vorher geslidet wurde: "play" vom punkt an dem der audiocomment dann anfängt. (findet die pause aufnahme)
                Singleton<AudioComment>.Instance.PlayAudioFrom(this.playTime);

                this.myVideoPlayer.PlayVideo();

                this.pvStatus = PlayVideoState.PLAY;
                break;

            case PlayVideoState.PLAY:

                //falls mic an ist, dann mic ausschalten, fertig.
                if (Singleton<PlayVideoGUI>.Instance.GetMicOn())
                {
                    Singleton<PlayVideoGUI>.Instance.MicOnVideo_Select();
                
                } else
                {
                    Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PLAY);

                    Singleton<AudioComment>.Instance.PausePlay();

                    this.myVideoPlayer.PauseVideoIfNotPaused();
                    // After pausing, the frame is set to playTime, the same time the drawings were
                    // last shown at.
                    this.myVideoPlayer.UpdateVideoFrameTo(this.playTime, this.maxTime);
                    this.pvStatus = PlayVideoState.PAUSE;
                }

                break;
          
              case PlayVideoState.END:
                    SetzeVideoPlayerAufStart();
                    this.pvStatus = PlayVideoState.START;

                break;

            default:

                print("achtung, dieser status wurde noch nicht berücksichtigt");
                break;

        }

    }

    /// <summary>
    /// Prepares the loaded video. It recalculates the drawings' maximum time, initializes the
    /// player and takes maxTime from it, and passes maxTime to the playing field. It shows maxTime
    /// with one decimal, turns the video camera on, unlocks the four player buttons and closes the
    /// loading popup.
    /// </summary>
    private void initPlayer()
    {
        this.spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();

        //interner player wird gebraucht um an max zeit zu kommen.
        this.myVideoPlayer.VideoInit();
        this.maxTime = this.myVideoPlayer.GetMaxTime();

        this.spielfeldScript.SetMaxZeit(this.maxTime);

        //max zeit: anzeigen
        this.transform.Find(Singleton<CreatorGUI>.Instance.GetGuiModePath() + "VIDEO/PLAY_VIDEO/PLAYBAR/MaxTime/Text").GetComponent<TextMesh>().text = this.maxTime.ToString("0.0");

        this.myVideoPlayer.ActivateCam(true);

        Singleton<PlayVideoGUI>.Instance.Enable_Buttons(true, true, true, true);

        Singleton<PopUpLayer>.Instance.SetOn(false, PopupState.OFF, "");
    }

    /// <summary>
    /// Parks everything at time 0: slider, drawings, play button and time text are reset. The video
    /// is started and paused at once before its frame is set to time 0, which leaves it paused at
    /// the start.
    /// </summary>
    public void SetzeVideoPlayerAufStart()
    {
        this.playTime = 0;
        this.timeLineScript.UpdateSliderDistanceAufMaxZeit(0);

        this.spielfeldScript.AlleDrawingsBlendenNachTiming(0f);

        Singleton<PlayVideoGUI>.Instance.SwitchVideoPlayButton(PlayButtonMode.PLAY);
        this.playTimeText.text = playTime.ToString("0.00");

        this.myVideoPlayer.PlayVideo();
        this.myVideoPlayer.PauseVideoIfNotPaused();
        this.myVideoPlayer.UpdateVideoFrameTo(this.playTime, this.maxTime);
    }


    /// <summary>
    /// Switching on locks the player buttons, shows the loading popup and enters LOADING, so
    /// LateUpdate finishes setup once the video is ready. Switching off resets all drawings to
    /// visible. AktiviereAlleDrawings always gets the opposite of par. The time texts written here
    /// show the previous playTime and maxTime until loading completes.
    /// </summary>
    public void SetOn(bool par, bool parAutoPlay)
    {
        //falls im normalen vid modus, dann die GUI aufs Normale zurücksetzen
        Singleton<PlayVideoGUI>.Instance.InitGUIToDefault();

        this.autoPlay = parAutoPlay;

        this.spielfeldScript.AktiviereAlleDrawings(!par);

        if (par)
        {
            //alle VPlayerButton sperren
            Singleton<PlayVideoGUI>.Instance.Enable_Buttons(false, false, false, false);

            //popup "loading" einschalten
            Singleton<PopUpLayer>.Instance.SetOn(true, PopupState.LOADING_VIDEO, Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Video_PopUp_Loading"));

            //zeit anzeige zurücksetzen
            this.playTimeText.text = playTime.ToString("0.00");
            //max zeit in den text setzen
            this.transform.Find(Singleton<CreatorGUI>.Instance.GetGuiModePath() + "VIDEO/PLAY_VIDEO/PLAYBAR/MaxTime/Text").GetComponent<TextMesh>().text = this.maxTime.ToString("0.0");
            
            this.pvStatus = PlayVideoState.LOADING;
        } else
        {
            this.spielfeldScript.AlleDrawingsResettenAufVisible();
        }

        this.on = par;

    }

    /// <summary>
    /// Sets the state directly, without any of the GUI or player updates that the other transitions
    /// make.
    /// </summary>
    public void SetPlayVideoState(PlayVideoState par)
    {
        this.pvStatus = par;
    }

    /// <summary>
    /// Goes through the play button logic, so with the mic on this calls MicOnVideo_Select instead
    /// of pausing.
    /// </summary>
    public void PauseIfPlaying()
    {
        if (this.pvStatus == PlayVideoState.PLAY)
        {
            PlayVideoButton_Select();
        }
    }

    /// <summary>
    /// Freeze and unfreeze must alternate: a second freeze in a row would store INTERACTION_FREEZE
    /// as the state to return to. Unfreezing restores only pvStatus, not the player or GUI.
    /// </summary>
    public void SetInterActionFreeze (bool par)
    {

        if (par)
        {
            this.beforeFreezeStatus = this.pvStatus;
            this.pvStatus = PlayVideoState.INTERACTION_FREEZE;
        }
        else
        {
            this.pvStatus = this.beforeFreezeStatus;
        }
    }

    public PlayVideoState GetPlayVideoState()
    {
        return this.pvStatus;
    }

    public bool GetGesturesAllowed()
    {
        return this.gesturesAllowed;
    }
}
