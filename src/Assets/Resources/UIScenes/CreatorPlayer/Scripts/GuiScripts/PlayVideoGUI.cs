/*
 * Drives the on-screen controls of the video player: the mute toggle, hiding and showing the
 * playbar, recording an audio comment, the play-button icon, the help panel and enabling of
 * buttons. Every visual change looks up a child object under guiModePath with transform.Find and
 * switches its SpriteRenderer, MeshRenderer, ButtonActivator or ColorSetter. State is shared
 * through micOn and guiVisible here, while the mute flag lives in CreatorGUI and is read back
 * before it is pushed to VideoCreatorPlayer. The Down and Up handlers shown only recolor a pressed
 * control, and the matching Select does the work.
 */
using UnityEngine;
/// <summary>
/// this handles all the gui stuff for the videos
/// </summary>
public class PlayVideoGUI : Singleton<PlayVideoGUI>
{
    /// <summary>
    /// True from one MicOnVideo_Select until the next; while it is true, the next select stops and
    /// saves through AudioComment instead of starting the record-ready state.
    /// </summary>
    private bool micOn = false;


    #region GUI specific

    /// <summary>
    /// On mobile the controls are forced visible first, then the mobile play help key is shown
    /// unhighlighted; desktop uses its own key. showGUI leaves guiVisible unchanged unless the
    /// creator state is PLAYER or MOBILE_PLAYER.
    /// </summary>
    public void InitGUIToDefault() {
        if (Singleton<CreatorControl>.Instance.MobileVersion){
            if(!guiVisible)
            {
                showGUI(true);
            }
            SetVideoHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
        }
        else
        {
            SetVideoHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false);
        }
    }

    #endregion

    //####################buttons

    #region Mute
    public void MuteVideo_Select()
    {
        // Toggles mute: Sprite (1) is the unmuted icon and Sprite (2) the muted one, and the
        // CreatorGUI flag is flipped to match.
        if (Singleton<CreatorGUI>.Instance.GetMuteOn() == false)
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (1)").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (2)").GetComponent<SpriteRenderer>().enabled = true;
            Singleton<CreatorGUI>.Instance.SetMuteOn(true);
        }
        else
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (1)").GetComponent<SpriteRenderer>().enabled = true;
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (2)").GetComponent<SpriteRenderer>().enabled = false;
            Singleton<CreatorGUI>.Instance.SetMuteOn(false);
        }

        // The flag is read back after the flip, so the player always gets the new value, e.g.
        // unmuted (false) becomes muted (true).
        Singleton<VideoCreatorPlayer>.Instance.MuteVideo(Singleton<CreatorGUI>.Instance.GetMuteOn());
    }
    #endregion

    #region Hide VideoGui
    public void HideVideo_Down()
    {
        // Color index 3 marks the press and Up restores 1. Sprite2 is recolored only while the
        // controls are hidden, because HideVideo_Select enables it only then.
        transform.Find(guiModePath + "VIDEO/HIDE/Sprite1").GetComponent<ColorSetter>().SetUnitySpriteColor(3);

        if (guiVisible == false)
        {
            transform.Find(guiModePath + "VIDEO/HIDE/Sprite2").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        }
    }
    public void HideVideo_Up()
    {
        transform.Find(guiModePath + "VIDEO/HIDE/Sprite1").GetComponent<ColorSetter>().SetUnitySpriteColor(1);

        if (guiVisible == false)
        {
            transform.Find(guiModePath + "VIDEO/HIDE/Sprite2").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
        }
    }
    /// <summary>
    /// Up runs first to clear the press color, then visibility is toggled; Sprite2 is enabled while
    /// hidden so the button still shows something once the playbar is gone.
    /// </summary>
    public void HideVideo_Select()
    {
        HideVideo_Up();

        if (guiVisible == true)
        {
            showGUI(false);
            transform.Find(guiModePath + "VIDEO/HIDE/Sprite2").GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            showGUI(true);
            transform.Find(guiModePath + "VIDEO/HIDE/Sprite2").GetComponent<SpriteRenderer>().enabled = false;
        }
    }
    /// <summary>
    /// Same visibility toggle for callers other than the hide button; it leaves the Sprite2 icon
    /// untouched.
    /// </summary>
    public void HideVideo_Gui_ExternalFuntion()
    {
        if (guiVisible == true)
        {
            showGUI(false);
        }
        else
        {
            showGUI(true);
        }
    }
    #endregion

    #region Record Comment
    /// <summary>
    /// The press color is the opposite of the resting color that MicOnVideo_Select leaves on the
    /// button text (1 while micOn, 3 while off); MicOnVideo_Up puts the resting color back.
    /// </summary>
    public void MicOnVideo_Down()
    {
        if (micOn)
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        else
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
    }
    public void MicOnVideo_Up()
    {
        if (micOn)
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
        else
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
    }
    /// <summary>
    /// Both branches begin by calling SetzeVideoPlayerAufStart and end by setting
    /// PlayVideoState.START. With micOn the recording is stopped and saved, the controls return to
    /// their idle colors and the normal help text returns; without it the controls turn active,
    /// AudioComment.PausePlay runs, the highlighted recording help appears and the play button
    /// shows RECORD_READY.
    /// </summary>
    public void MicOnVideo_Select()
    {
        Singleton<PlayVideoLogic>.Instance.SetzeVideoPlayerAufStart();

        if (micOn)
        {
            Singleton<AudioComment>.Instance.StopRecordingAndSave();

            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/Mic/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

            // Cleared before the help text is chosen; the text choice does not read it.
            micOn = false;

            if (Singleton<CreatorControl>.Instance.MobileVersion)
            {
                SetVideoHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
            }
            else
            {
                SetVideoHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false);
            }
        }
        else
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/Mic/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

            // Set before PausePlay and the button switch, so anything reading GetMicOn during
            // those calls already sees true.
            micOn = true;
            Singleton<AudioComment>.Instance.PausePlay();
           SetVideoHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Audio_Rec"), true);
            SwitchVideoPlayButton(PlayButtonMode.RECORD_READY);
        }
        Singleton<PlayVideoLogic>.Instance.SetPlayVideoState(PlayVideoState.START);

    }

    public void MicCancelVideo_Down()
    {
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);
    }
    public void MicCancelVideo_Up()
    {
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
    }
    /// <summary>
    /// Cancel stops with JustStopRecording, then forces micOn to true so that MicOnVideo_Select
    /// takes its stop branch and restores colors, help text and micOn = false. That branch also
    /// calls StopRecordingAndSave.
    /// </summary>
    public void MicCancelVideo_Select()
    {
        MicCancelVideo_Up();
        Singleton<AudioComment>.Instance.JustStopRecording();

        micOn = true;
        MicOnVideo_Select();
    }
    #endregion

    #region GUI funktions
    /// <summary>
    /// Prefix put in front of every lookup path built from it; only "NORMAL/" is assigned here. The
    /// PLAYER-only block in showGUI uses literal "NORMAL/" paths instead.
    /// </summary>
    private string guiModePath = "NORMAL/";
    /// <summary>
    /// Starts true because the controls start shown; SetGuiVisible can change it without touching
    /// any object.
    /// </summary>
    private bool guiVisible = true;
    /// <summary>
    /// Does nothing, not even updating guiVisible, outside PLAYER and MOBILE_PLAYER. Both states
    /// toggle the SET panel and the playbar area, mute button, timeline and max time; PLAYER alone
    /// also toggles the play button, play time, TAC_VIEWS, close button and scene name.
    /// </summary>
    private void showGUI(bool par)
    {
        if ((Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.PLAYER) || (Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.MOBILE_PLAYER))
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET").gameObject.SetActive(par);

            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/Area").gameObject.SetActive(par);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton").gameObject.SetActive(par);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine").gameObject.SetActive(par);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MaxTime").gameObject.SetActive(par);

            if (Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.PLAYER)
            {
                transform.Find("NORMAL/VIDEO/PLAYBAR/PlayButton").gameObject.SetActive(par);
                transform.Find("NORMAL/VIDEO/PLAYBAR/PlayTime").gameObject.SetActive(par);

                transform.Find("NORMAL/VIDEO/TAC_VIEWS").gameObject.SetActive(par);

                transform.Find("NORMAL/VIDEO/CRE_CLOSE").gameObject.SetActive(par);
                transform.Find("NORMAL/VIDEO/PLAY_ANIMATION/SceneName").gameObject.SetActive(par);
            }

            // Written only inside the state check, so in other states the flag keeps describing
            // what is on screen.
            guiVisible = par;
        }
    }

    /// <summary>
    /// Every icon is hidden first and then the one for the mode is enabled, so only one mode shows
    /// at a time. On mobile Record and Stop are never hidden here and keep whatever state they had.
    /// </summary>
    public void SwitchVideoPlayButton(PlayButtonMode par)
    {
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Sprite").GetComponent<SpriteRenderer>().enabled = false;
        if (!Singleton<CreatorControl>.Instance.MobileVersion)
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Record").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Stop").GetComponent<SpriteRenderer>().enabled = false;
        }

        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Pause/Sprite").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Pause/Sprite1").GetComponent<SpriteRenderer>().enabled = false;

        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Rewind/Sprite").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Rewind/Sprite1").GetComponent<SpriteRenderer>().enabled = false;

        switch (par)
        {
            case PlayButtonMode.RECORD_READY:
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Record").GetComponent<SpriteRenderer>().enabled = true;

                // RECORD_READY colors the timeline handle with index 3 and PLAY resets it to 1;
                // REWIND, PAUSE and RECORDING leave the handle color alone.
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine/TimePassedButton/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
                break;

            case PlayButtonMode.REWIND:
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Rewind/Sprite").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Rewind/Sprite1").GetComponent<SpriteRenderer>().enabled = true;
                break;

            case PlayButtonMode.PAUSE:
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Pause/Sprite").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Pause/Sprite1").GetComponent<SpriteRenderer>().enabled = true;
                break;

            case PlayButtonMode.PLAY:
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Sprite").GetComponent<SpriteRenderer>().enabled = true;

                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine/TimePassedButton/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
                break;

            case PlayButtonMode.RECORDING:
                transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton/Stop").GetComponent<SpriteRenderer>().enabled = true;
                break;

            // An unlisted mode logs a console message and leaves every icon hidden.
            default:
                print("Achtung dieser buttonmodus muss noch definiert werden!");
                break;
        }
    }

    /// <summary>
    /// With audio, the button is activated or deactivated, its sprites go half alpha while it is
    /// inactive, and the no-audio label Text (1) is hidden. Without audio, the button is
    /// deactivated, both sprites are hidden and the label is shown; the mute flag is not touched.
    /// </summary>
    public void ResetMuteButton(bool activateIt, bool wantToSetMute, bool muteValue)
    {
        if (Singleton<VideoCreatorPlayer>.Instance.GetHasAudio())
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton").GetComponent<ButtonActivator>().Activate(activateIt);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (1)").GetComponent<ColorSetter>().SetUnitySpriteColorAlphaHalf(!activateIt);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (2)").GetComponent<ColorSetter>().SetUnitySpriteColorAlphaHalf(!activateIt);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Text (1)").GetComponent<MeshRenderer>().enabled = false;

            // The flag is preset to the opposite of muteValue because MuteVideo_Select flips it.
            // Example: muteValue true sets false, Select then shows Sprite (2), stores true and
            // mutes the player, so icons, flag and player all end equal to muteValue.
            if (wantToSetMute)
            {
                if (muteValue)
                {
                    Singleton<CreatorGUI>.Instance.SetMuteOn(false);
                    MuteVideo_Select();
                }
                else
                {
                    Singleton<CreatorGUI>.Instance.SetMuteOn(true);
                    MuteVideo_Select();
                }
            }
        }
        else
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton").GetComponent<ButtonActivator>().Activate(false);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (1)").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Sprite (2)").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MuteButton/Text (1)").GetComponent<MeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Highlighted uses area color 1 with title and text color 2; normal uses area 2, title 1 and
    /// text 3. Only the recording prompt is shown highlighted here.
    /// </summary>
    public void SetVideoHelpText(string par, bool strongHighlighted)
    {
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/Text").GetComponent<TextMesh>().text = par;

        if (strongHighlighted)
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(2);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);
        }
        else
        {
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(1);
            transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/SET/PV_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }
    }
    #endregion

    /// <summary>
    /// playbar enables the play button, both time displays, the timeline and its handle, and on
    /// desktop the mic button too. hide is used only on mobile. The cancel button is shown or
    /// hidden with SetActive rather than through ButtonActivator.
    /// </summary>
    public void Enable_Buttons(bool playbar, bool recorderCancel, bool parMute, bool hide)
    {
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayButton").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/PlayTime").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/MaxTime").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine/TimePassedButton").GetComponent<ButtonActivator>().Activate(playbar);

        // Passing the current mute flag with wantToSetMute true keeps the value but runs
        // MuteVideo_Select again, so the icons and the player are brought back in line with the
        // flag.
        ResetMuteButton(parMute, true, Singleton<CreatorGUI>.Instance.GetMuteOn());
		if (Singleton<CreatorControl>.Instance.MobileVersion)
		{
			transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/HIDE").GetComponent<ButtonActivator>().Activate(hide);
		}
		else
		{
			transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/MicButton").GetComponent<ButtonActivator>().Activate(playbar);
		}

        transform.Find(guiModePath + "VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment/CANCEL").gameObject.SetActive(recorderCancel);
    }

    public bool GetGuiVisible()
    {
        return guiVisible;
    }

    /// <summary>
    /// Changes only the flag, not any object; the next hide toggle acts on the new value.
    /// </summary>
    public void SetGuiVisible(bool par)
    {
        guiVisible = par;
    }

    /// <summary>
    /// Lets callers tell whether the next mic select will stop and save a recording.
    /// </summary>
    public bool GetMicOn()
    {
        return micOn;
    }
}
