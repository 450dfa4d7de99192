/*
 * Drives the controls of the animation playback screen: stadium visibility, path display, the four
 * camera views, mute, hiding the GUI and recording an audio comment. Each button has Down and Up
 * handlers that only recolor it and a Select handler that acts. The class keeps its own mode state
 * in a few fields: the active camera number, stadium visibility, pending first- or third-person
 * player selection, the microphone mode and GUI visibility. Handlers read these fields to choose
 * colors and branches. Every mode change ends in Enable_Buttons, which decides which controls may
 * be used next, and in SetHelpText, which shows the matching hint. Leaving a mode restores the
 * standard button set. Awake must have cached the scene singletons before any handler runs.
 */
using UnityEngine;

#pragma warning disable 0649 //disable variable never assigned warnings.
/// <summary>
/// Scene objects are located by path strings under this transform at every call, so renaming or
/// moving a child in the hierarchy breaks the matching lookup at runtime.
/// </summary>
public class PlayAnimationGUI : Singleton<PlayAnimationGUI> {
    
    //------------------Public-------------------------
	
    public GameObject GUI_Background;

    //------------------Private------------------------

    private SpielfeldLogik spielfeldScript;
    /// <summary>
    /// Cached in Awake; camera number 1 in SwitchToCam is turned on and off through this reference.
    /// </summary>
    private TaktikKamera tacticCam;
    /// <summary>
    /// Cached in Awake; camera number 2 in SwitchToCam uses this reference, and stadium toggling
    /// and free-fly mode are forwarded to it.
    /// </summary>
    private TribuneKamera tribuneCam;

    /// <summary>
    /// Current view number: 1 tactic camera, 2 tribune camera, 3 first person, 4 third person.
    /// SwitchToCam turns off the camera that this value names before it switches, so the value must
    /// match the camera that is really on.
    /// </summary>
    private int activeCam = 1;
    /// <summary>
    /// Starts true, but InitGUIToDefault first forces it to false and then toggles it, so after
    /// init the stadium is always shown and this is true.
    /// </summary>
    private bool stadiumOn = true;
    /// <summary>
    /// Prefix for most hierarchy lookups. A few lookups spell out "NORMAL/" directly (TAC_VIEWS,
    /// CRE_CLOSE, SceneName and the AudioComment paths), so those do not follow this field.
    /// </summary>
    private string guiModePath = "NORMAL/";
    /// <summary>
    /// Changed by showGUI only when the creator is in a player state, and directly by
    /// SetGuiVisible.
    /// </summary>
    private bool guiVisible = true;

    /// <summary>
    /// True while the first-person button waits for the user to pick a player. A second press of
    /// that button then cancels the wait instead of starting it again.
    /// </summary>
    private bool selectFirstPersonOn = false;
    /// <summary>
    /// Same role as the first-person flag, for the third-person button.
    /// </summary>
    private bool selectThirdPersonOn = false;

    /// <summary>
    /// True from the first press of the mic button until recording is stopped or cancelled. While
    /// it is true only the playbar and the recorder cancel button stay enabled.
    /// </summary>
    private bool micOn = false;
    
    //----------------------------Play Animation Scene

    void Awake()
    {
        // The singletons are cached once here and used as fields by every handler, so these scene
        // objects must exist when this component wakes.
        spielfeldScript = Singleton<SpielfeldLogik>.Instance;
        tribuneCam = Singleton<TribuneKamera>.Instance;
        tacticCam = Singleton<TaktikKamera>.Instance;
    }

    /// <summary>
    /// Brings the screen back to its start state: no pending player selection, stadium shown,
    /// tactic camera, path button in its off color and the normal help text.
    /// </summary>
    public void InitGUIToDefault()
    {
        selectFirstPersonOn = false;
        selectThirdPersonOn = false;

        // Forcing false before the toggle makes Details_Stadium_Select take its show branch.
        // Trace: stadiumOn=false, showStadiumAndAllChildren(true) passes its guard because false
        // != true, the renderers are enabled, then stadiumOn becomes true.
        stadiumOn = false;
        Details_Stadium_Select();

        // Also runs when activeCam is already 1: the tactic camera is turned off and on again, and
        // all perspective colors and the button set are reset.
        SwitchToCam(1);

        // textmesh3 is the color that Details_Path_Up and the other handlers use for the path
        // button when no notation is shown.
        transform.Find(guiModePath+"DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));

        if (Singleton<CreatorControl>.Instance.MobileVersion)
        {
            // On mobile the hidden GUI is brought back here so the reset screen is visible. On
            // desktop visibility is left as it is.
            if (!guiVisible) showGUI(true);
            SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
        }
        else SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false);            
    }

    //--------GUI-Buttons

    //Stadium

    public void Details_Stadium_Down()
    {
        // While pressed, the button previews the state it would switch to. When on (color 1) it
        // shows the off color 3, and when off it shows 1. Details_Stadium_Up restores the color of
        // the current state.
        if (stadiumOn)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
        else
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        }
    }

    /// <summary>
    /// Restores the color of the current state after a press: 1 when the stadium is shown, 3 when
    /// it is hidden. Mobile uses the sprite, desktop the text mesh.
    /// </summary>
    public void Details_Stadium_Up()
    {
        if (stadiumOn)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        }
        else
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
    }

    /// <summary>
    /// Toggles stadium visibility. In both branches the renderers are switched before stadiumOn
    /// changes, because showStadiumAndAllChildren compares the old stadiumOn against the new value
    /// and does nothing if they are equal.
    /// </summary>
    public void Details_Stadium_Select()
    {
        if (stadiumOn)
        {
            // Must run while stadiumOn still holds true. Setting the flag first would make the
            // guard in showStadiumAndAllChildren print and skip hiding.
            showStadiumAndAllChildren(false);
            stadiumOn = false;
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));

            // With the stadium hidden, the TaktikViewElemente children are made visible at the low
            // height 0.02.
            schwarzeEbenUmDasEis(true, false);
            // Called with the new visibility: false here, true in the show branch.
            tribuneCam.ResetCornerNets(false);
        }
        else
        {
            // Same ordering rule as the hide branch: stadiumOn is still false here, so the guard
            // lets the show pass.
            showStadiumAndAllChildren(true);
            stadiumOn = true;
            if (Singleton<CreatorControl>.Instance.MobileVersion)
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));

            // The TaktikViewElemente children are hidden again, and their height is still set to
            // 0.02.
            schwarzeEbenUmDasEis(false, false);
            tribuneCam.ResetCornerNets(true);
        }
    }

    //Path

    public void Details_Path_Down()
    {
        // The path control counts as active when any notation is shown or path player selection is
        // running. While pressed, an active button previews the off color 3 and an inactive one
        // previews color 1.
        if (spielfeldScript.AnyNotationOn() || Singleton<PlayAnimationLogic>.Instance.GetPlayAnimationState() == PlayAnimationState.SELECT_PLAYER_FOR_PATHS)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
        else
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        }
    }

    /// <summary>
    /// Three outcomes. Notations shown gives color 1. No notation and not selecting gives the off
    /// color 3. Selecting with no notation yet gives color 2, the same color Details_Path_Select
    /// sets on entering selection.
    /// </summary>
    public void Details_Path_Up()
    {
        if(spielfeldScript.AnyNotationOn())
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        }
        else
        {
            // Reached only when no notation is shown, so color 2 here marks a pending selection
            // with nothing chosen yet.
            if (Singleton<PlayAnimationLogic>.Instance.GetPlayAnimationState() != PlayAnimationState.SELECT_PLAYER_FOR_PATHS)
            {
                if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
                else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3)); 
            }
            else
            {
                if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite2));
                else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
            }
        }
    }

    /// <summary>
    /// Toggles path mode. With the same condition as Details_Path_Down, an active state is closed
    /// by hiding every icon and notation. Otherwise path player selection is entered and only the
    /// path and Done controls stay usable.
    /// </summary>
    public void Details_Path_Select()
    {
        if (spielfeldScript.AnyNotationOn() || Singleton<PlayAnimationLogic>.Instance.GetPlayAnimationState() == PlayAnimationState.SELECT_PLAYER_FOR_PATHS)
        {
            // Closing from this button hides all notations. Details_Done_Select instead ends
            // selection and keeps the chosen notations visible.
            spielfeldScript.AlleIconsUndNotationenEinblenden(false);

            if (Singleton<CreatorControl>.Instance.MobileVersion)
            {
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
                SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
            }
            else
            {
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
                SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false);
            }

            // Standard button set, also used after Done, after perspective cancel and for the
            // tribune view. Everything is enabled except Done and the two cancel buttons.
            Enable_Buttons(true, true, true, true, true, true, true, true, false, false, false, true, true);
            // Done is about to be deactivated by the call above, so its text is reset to the
            // resting color for the next time it appears.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/DONE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
            // Tells the playback logic that path player selection has ended, which also makes the
            // SELECT_PLAYER_FOR_PATHS checks in this class false from now on.
            Singleton<PlayAnimationLogic>.Instance.SetSeletctPlayerPathsStatus(false);
        }
        else
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion)
            {
                // Color 2 marks the pending path selection, and Details_Path_Up keeps it while no
                // notation has been picked.
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite2));
                SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Select_Path"), true);
            } 
            else
            {
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
                SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Select_Path"), true);
            }

            // Arguments in order: stadium, path, tactic, tribune, first, third, playbar, popup,
            // detailsDone, perspectiveCancel, recorderCancel, mute, hide. Only path and
            // detailsDone are true, so every other control, including mute and hide, is locked
            // during selection.
            Enable_Buttons(false, true, false, false, false, false, false, false, true, false, false, false, false);
            // From here GetPlayAnimationState is expected to report SELECT_PLAYER_FOR_PATHS, which
            // the path handlers and CancelAllSelectDialogs test for.
            Singleton<PlayAnimationLogic>.Instance.SetSeletctPlayerPathsStatus(true);
        }
    }

    //Done

    public void Details_Done_Down()
    {
        // Done shows color 2 while pressed and returns to 3 on release.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/DONE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
    }

    public void Details_Done_Up()
    {
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/DONE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
    }

    /// <summary>
    /// Ends path player selection and keeps the notations picked so far. The path button is colored
    /// by the result: color 1 if at least one notation is now shown, 3 if none is.
    /// </summary>
    public void Details_Done_Select()
    {
        // Resets the Done text before the button is deactivated by the Enable_Buttons call below.
        Details_Done_Up();

        if (Singleton<CreatorControl>.Instance.MobileVersion)
        {
            if (spielfeldScript.AnyNotationOn()) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));

            SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
        }
        else
        {
            if (spielfeldScript.AnyNotationOn()) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));

            SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false);                    
        }

        // Restores the standard button set, which also hides Done again.
        Enable_Buttons(true, true, true, true, true, true, true, true, false, false, false, true, true);
        Singleton<PlayAnimationLogic>.Instance.SetSeletctPlayerPathsStatus(false);
    }
    
    //Perspectives
    
    //--Tactic

    public void Perspective_Tactic_Down()
    {
        // The active view's label keeps its highlight color 1, so press and release feedback only
        // applies to the labels of inactive views.
        if (activeCam != 1) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TACTIC/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
    }

    public void Perspective_Tactic_Up()
    {
        // Release returns an inactive label to the off color 3. The active label is left at 1.
        if (activeCam != 1) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TACTIC/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
    }

    /// <summary>
    /// Selecting the view that is already active does nothing, so the camera is not turned off and
    /// on again.
    /// </summary>
    public void Perspective_Tactic_Select()
    {
        if (activeCam != 1) SwitchToCam(1);
    }

    //--Tribune

    public void Perspective_Tribune_Down()
    {
        // Same rule as the tactic label, for view number 2.
        if (activeCam != 2) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TRIBUNE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
    }

    public void Perspective_Tribune_Up()
    {
        if (activeCam != 2) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TRIBUNE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
    }

    /// <summary>
    /// Switches only when the tribune view is not already active.
    /// </summary>
    public void Perspective_Tribune_Select()
    {
        if (activeCam != 2) SwitchToCam(2);
    }

    //--First

    public void Perspective_1st_Down()
    {
        // Mobile recolors a sprite, desktop a text mesh. The active first-person view is left
        // untouched.
        if (activeCam != 3)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        }
    }

    public void Perspective_1st_Up()
    {
        // Release restores the off color 3 unless first person is the active view.
        if (activeCam != 3)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
    }

    /// <summary>
    /// Three cases when first person is not active. From third person (4) it switches straight to
    /// first person for the already selected player. From an outside view the first press starts
    /// player selection. A second press while selection is pending cancels it.
    /// </summary>
    public void Perspective_1st_Select()
    {
        if (activeCam != 3)
        {
            if (activeCam == 4)
            {
                // SwitchToCam(3) only turns off the third-person cameras and updates the GUI. The
                // first-person camera of the player chosen for third person is turned on by the
                // next call.
                SwitchToCam(3);
                Singleton<PlayAnimationLogic>.Instance.GetSelectedSpielerScript().FirstPersonCamOn(true);
            }
            else
            {
                // A pending selection from the third-person button is not checked here. Only this
                // button's own flag decides between starting and cancelling.
                if (!selectFirstPersonOn)
                {

                    if (Singleton<CreatorControl>.Instance.MobileVersion)
                    {
                        // Color 2 marks the pending selection. It is reset to 3 by
                        // Perspective_Cancel_Select or by SwitchToCam.
                        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite2));
                        SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Select_1st"), true);
                    }
                    else
                    {
                        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
                        SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Select_1st"), true);
                    }

                    // The second argument is true for first person (false in the third-person
                    // handler), and the third argument is true only from the tactic view.
                    // activeCam can only be 1 or 2 here, because 3 returns early and 4 takes the
                    // direct branch.
                    if (activeCam == 1) Singleton<PlayAnimationLogic>.Instance.SetPlayerToSelect(true, true, true);
                    else if (activeCam == 2) Singleton<PlayAnimationLogic>.Instance.SetPlayerToSelect(true, true, false);

                    // While the user picks a player, only the first-person button and the
                    // perspective cancel button are enabled.
                    Enable_Buttons(false, false, false, false, true, false, false, false, false, true, false, false, false);
                    selectFirstPersonOn = true;
                }
                else Perspective_Cancel_Select();
            }           
        }
    }

    //--Third

    public void Perspective_3rd_Down()
    {
        // Same press feedback as first person, for view number 4.
        if (activeCam != 4)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        }
    }

    public void Perspective_3rd_Up()
    {
        // Release restores the off color unless third person is the active view.
        if (activeCam != 4)
        {
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
    }

    /// <summary>
    /// Mirrors Perspective_1st_Select. From first person (3) it switches directly to third person
    /// for the selected player. From an outside view it starts or cancels player selection.
    /// </summary>
    public void Perspective_3rd_Select()
    {
        if (activeCam != 4)
        {
            if (activeCam == 3)
            {
                // SwitchToCam(4) turns off the first-person cameras, and the third-person camera
                // of the selected player is enabled by the next call.
                SwitchToCam(4);
                Singleton<PlayAnimationLogic>.Instance.GetSelectedSpielerScript().ThirdPersonCamOn(true);
            }
            else
            {
                if (!selectThirdPersonOn)
                {

                    if (Singleton<CreatorControl>.Instance.MobileVersion)
                    {
                        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite2));
                        SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Select_3rd"), true);
                    }
                    else
                    {
                        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
                        SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Select_3rd"), true);
                    }

                    // Same as the first-person call, but with false as the second argument. The
                    // third argument again depends on whether the tactic view is active.
                    if (activeCam == 1) Singleton<PlayAnimationLogic>.Instance.SetPlayerToSelect(true, false, true);
                    else if (activeCam == 2) Singleton<PlayAnimationLogic>.Instance.SetPlayerToSelect(true, false, false);

                    // Only the third-person button and the perspective cancel button remain
                    // enabled during selection.
                    Enable_Buttons(false, false, false, false, false, true, false, false, false, true, false, false, false);
                    selectThirdPersonOn = true;
                }
                else Perspective_Cancel_Select();
            }
        }
    }

    //--Cancel

    public void CancelAllSelectDialogs()
    {
        // Closes any pending dialog. Note that the path step runs whenever a notation is shown
        // even without path selection, and in that state Details_Path_Select hides all notations.
        if (selectFirstPersonOn || selectThirdPersonOn) Perspective_Cancel_Select();
        if (spielfeldScript.AnyNotationOn() || Singleton<PlayAnimationLogic>.Instance.GetPlayAnimationState() == PlayAnimationState.SELECT_PLAYER_FOR_PATHS) Details_Path_Select(); 
    }

    public void Perspective_Cancel_Down()
    {
        // Cancel shows color 2 while pressed and 3 at rest.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
    }

    public void Perspective_Cancel_Up()
    {
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
    }

    /// <summary>
    /// Leaves first- or third-person player selection without changing the camera. It clears the
    /// selection in the playback logic, restores the standard buttons and help text, and recolors
    /// whichever perspective button was pending.
    /// </summary>
    public void Perspective_Cancel_Select()
    {
        // Resets the cancel text before Enable_Buttons deactivates the cancel button.
        Perspective_Cancel_Up();

        if (Singleton<CreatorControl>.Instance.MobileVersion) SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
        else SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false); 

        // All three arguments false turn player selection off in the playback logic.
        Singleton<PlayAnimationLogic>.Instance.SetPlayerToSelect(false, false, false);

        Enable_Buttons(true, true, true, true, true, true, true, true, false, false, false, true, true);

        // Both flags are checked separately, so the call is harmless when neither is set, as after
        // CancelAllSelectDialogs found no pending selection.
        if (selectFirstPersonOn)
        {
            selectFirstPersonOn = false;
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
        if (selectThirdPersonOn)
        {
            selectThirdPersonOn = false;
            if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
    }

    //Mute

    public void Mute_Select()
    {
        // Toggles mute. The state is kept in CreatorGUI, two sprites show the current state, and
        // the result is passed on to AudioComment at the end.
        if (!Singleton<CreatorGUI>.Instance.GetMuteOn())
        {
            // Sprite (1) and Sprite (2) are never enabled together: (2) is shown while muted, (1)
            // while sound is on.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (1)").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (2)").GetComponent<SpriteRenderer>().enabled = true;
            Singleton<CreatorGUI>.Instance.SetMuteOn(true);
        }
        else
        {
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (1)").GetComponent<SpriteRenderer>().enabled = true;
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (2)").GetComponent<SpriteRenderer>().enabled = false;
            Singleton<CreatorGUI>.Instance.SetMuteOn(false);
        }

        // Reads the value back from CreatorGUI after the toggle, so the volume always follows the
        // stored flag.
        Singleton<AudioComment>.Instance.SetVolumeMute(Singleton<CreatorGUI>.Instance.GetMuteOn());
    }

    // Hide

    public void Hide_Down()
    {
        // Sprite2 is shown only while the GUI is hidden (see Hide_Select), so it is recolored only
        // in that state.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE/Sprite1").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
        if (!guiVisible) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE/Sprite2").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
    }

    public void Hide_Up()
    {
        // Release restores color 1 on Sprite1, and on Sprite2 when it is visible.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE/Sprite1").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
        if (!guiVisible) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE/Sprite2").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
    }

    /// <summary>
    /// Toggles GUI visibility. Sprite2 is shown as the marker of the hidden state.
    /// </summary>
    public void Hide_Select()
    {
        Hide_Up();

        if (guiVisible)
        {
            // showGUI changes nothing outside the player states, but Sprite2 is still switched
            // here in every state.
            showGUI(false);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE/Sprite2").GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            showGUI(true);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE/Sprite2").GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Toggles visibility like Hide_Select but leaves the Sprite2 marker and the button colors
    /// unchanged.
    /// </summary>
    public void Hide_Gui_ExternalFuntion()
    {
        if (guiVisible) showGUI(false);
        else showGUI(true);
    }

    /// <summary>
    /// Forwards straight to the tribune camera. No GUI state in this class is changed.
    /// </summary>
    public void Activate_FreeFlyMode_ExternalFunction()
    {
        tribuneCam.ActivateFreeFlyMode();
    }

    //AudioComment

    public void MicOn_Down()
    {
        // Press preview as for the stadium: while recording mode is on the text shows the off
        // color 3, and while it is off it shows color 1.
        if (micOn) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
    }

    public void MicOn_Up()
    {
        // Release restores the color of the current mic state: 1 while on, 3 while off.
        if (micOn) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
        else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
    }

    /// <summary>
    /// Toggles recording mode. The playback is moved back to its start on every press. Entering
    /// locks everything but the playbar and the recorder cancel button. Leaving stops and saves the
    /// recording and restores the buttons.
    /// </summary>
    public void MicOn_Select()
    {
        // Runs in both branches, so recording always starts from the beginning of the animation,
        // and after a stop the playback is back at the start.
        Singleton<PlayAnimationLogic>.Instance.SetzePlayerAufStart();

        if (micOn)
        {
            // Stops and stores the recording before the mute control is refreshed by
            // Enable_Buttons, whose ResetMuteButton checks GetHasARecord.
            Singleton<AudioComment>.Instance.StopRecordingAndSave();

            // Same as the standard set except the last argument, hide, which is false here.
            Enable_Buttons(true, true, true, true, true, true, true, true, false, false, false, true, false);

            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/Mic/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));

            // Cleared after the colors are reset so that later press feedback uses the off colors.
            micOn = false;

            if (Singleton<CreatorControl>.Instance.MobileVersion) SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Mobile_Play_Help_Play"), false);
            else SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Play"), false);
        }
        else
        {
            // Only playbar and recorderCancel are true. On desktop playbar also keeps the mic
            // button itself enabled, so it can be pressed again to stop.
            Enable_Buttons(false, false, false, false, false, false, true, false, false, false, true, false, false);

            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/Mic/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));

            micOn = true;

            // Playback is paused and the play button is switched to its record icon below, ready
            // for recording to start.
            Singleton<AudioComment>.Instance.PausePlay();

            SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Play_Help_Audio_Rec"), true);

            // Shows the record icon and dims the timeline handle to color 3 (see
            // SwitchPlayButton).
            SwitchPlayButton(PlayButtonMode.RECORD_READY);
        }       
    }

    public void MicCancel_Down()
    {
        // Cancel shows color 2 while pressed and 3 at rest.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
    }

    public void MicCancel_Up()
    {
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
    }

    /// <summary>
    /// Aborts recording mode. The recorder is stopped first, then MicOn_Select is made to take its
    /// leaving branch, which restores buttons, colors and help text. That branch also calls
    /// StopRecordingAndSave and SetzePlayerAufStart after JustStopRecording.
    /// </summary>
    public void MicCancel_Select()
    {
        MicCancel_Up();

        Singleton<AudioComment>.Instance.JustStopRecording();

        // Forcing true is what sends MicOn_Select into its stop branch whatever the flag held
        // before.
        micOn = true;
        MicOn_Select();
    }

    //--show Funtions

    private void showGUI(bool par)
    {
        // Acts only in the PLAYER and MOBILE_PLAYER creator states. In any other state nothing is
        // shown or hidden and guiVisible stays unchanged.
        if (Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.PLAYER || Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.MOBILE_PLAYER)
        {
            // The settings panel and the basic playbar parts are toggled in both player states.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET").gameObject.SetActive(par);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/Area").gameObject.SetActive(par);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton").gameObject.SetActive(par);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine").gameObject.SetActive(par);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MaxTime").gameObject.SetActive(par);

            // Desktop player only: the play button, play time, view popup, close button and scene
            // name are toggled as well. Mobile player leaves them as they are.
            if (Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.PLAYER)
            {
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton").gameObject.SetActive(par);
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayTime").gameObject.SetActive(par);

                transform.Find("NORMAL/DRILL/TAC_VIEWS").gameObject.SetActive(par);
                transform.Find("NORMAL/DRILL/CRE_CLOSE").gameObject.SetActive(par);
                transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").gameObject.SetActive(par);
            }

            // Set only inside the state check, so the flag tracks what this method actually
            // toggled.
            guiVisible = par;
        }
    }

    

    //-------------------------Switchings

    public void SwitchPlayButton(PlayButtonMode par)
    {
        // First hides every play-button icon and then enables only the icons of the requested
        // mode, so exactly one icon group is visible afterwards. On mobile the Record and Stop
        // renderers are not hidden in this first pass.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Sprite").GetComponent<SpriteRenderer>().enabled = false;
        if (!Singleton<CreatorControl>.Instance.MobileVersion)
        {
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Record").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Stop").GetComponent<SpriteRenderer>().enabled = false;
        }
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Pause/Sprite").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Pause/Sprite1").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Rewind/Sprite").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Rewind/Sprite1").GetComponent<SpriteRenderer>().enabled = false;

        switch (par)
        {
            case PlayButtonMode.RECORD_READY:
                {
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Record").GetComponent<SpriteRenderer>().enabled = true;
                    // Record-ready dims the timeline handle to color 3. Only PLAY sets it back to
                    // 1, and the other modes leave it as it is.
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine/TimePassedButton/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
                    break;
                }
            case PlayButtonMode.REWIND:
                {
                    // Rewind and pause each use two sprites, and both are enabled together.
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Rewind/Sprite").GetComponent<SpriteRenderer>().enabled = true;
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Rewind/Sprite1").GetComponent<SpriteRenderer>().enabled = true;
                    break;
                }
            case PlayButtonMode.PAUSE:
                {
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Pause/Sprite").GetComponent<SpriteRenderer>().enabled = true;
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Pause/Sprite1").GetComponent<SpriteRenderer>().enabled = true;
                    break;
                }
            case PlayButtonMode.PLAY:
                {
                    // PLAY also restores the timeline handle to color 1 after a record-ready state
                    // dimmed it.
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Sprite").GetComponent<SpriteRenderer>().enabled = true;
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine/TimePassedButton/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
                    break;
                }
            case PlayButtonMode.RECORDING:
                {
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton/Stop").GetComponent<SpriteRenderer>().enabled = true;
                    break;
                }
            // A PlayButtonMode value without a case leaves all icons hidden and only prints a
            // message.
            default:
                print("Achtung dieser buttonmodus muss noch definiert werden!");
                break;
        }
    }

    /// <summary>
    /// Switches views in three steps. It turns off whatever the old activeCam names, resets all
    /// four perspective labels to the off color, then stores the new number and sets up that view.
    /// For 3 and 4 no player camera is turned on here; the callers do that. Example: from 4 to 3,
    /// the outside player cameras are disabled, selectThirdPersonOn is cleared and the first-person
    /// label is set to color 1.
    /// </summary>
    public void SwitchToCam(int camNr)
    {
        switch (activeCam)
        {
            case 1:
                {
                    tacticCam.SetOn(false);
                    break;
                }
            case 2:
                {
                    tribuneCam.SetOn(false);
                    break;
                }
            case 3:
                {
                    // Leaving first person disables the first-person cameras of all players and
                    // clears any pending first-person selection flag.
                    spielfeldScript.DisableAlleSpielerCams();
                    selectFirstPersonOn = false;
                    break;
                }
            case 4:
                {
                    // Leaving third person disables the outside cameras of all players and clears
                    // the pending third-person flag.
                    spielfeldScript.DisableAlleSpielerAussenCams();
                    selectThirdPersonOn = false;
                    break;
                }
            default:
                {
                    // An activeCam outside 1 to 4 turns no camera off. The new view is still set
                    // up below.
                    Debug.Log("Achtung dies darf nicht vorkommen");
                    break;
                }
        }

        // The outside-view labels always use text meshes. The player-view labels use sprites on
        // mobile, so they are reset in separate branches.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TACTIC/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TRIBUNE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        
        if (Singleton<CreatorControl>.Instance.MobileVersion)
        {
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite3));
        }     
        else
        {
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }      

        // Must be stored before the Enable_Buttons calls below, because Enable_Buttons reads
        // activeCam to force the stadium button off for the tactic view.
        activeCam = camNr;
        switch (activeCam)
        {
            case 1:
                {                                        
                    tacticCam.SetOn(true);
                    // On mobile the tactic camera is put into its landscape setting every time
                    // this view is entered.
                    if (Singleton<CreatorControl>.Instance.MobileVersion) tacticCam.SetView(CameraSetting.MOBILE_LANDSCAPE);
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TACTIC/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));

                    // The tactic view always shows the TaktikViewElemente children, raised to 0.2,
                    // whatever the stadium state.
                    schwarzeEbenUmDasEis(true, true);

                    // The stadium argument is false here. Enable_Buttons would deactivate the
                    // stadium button for activeCam 1 anyway.
                    Enable_Buttons(false, true, true, true, true, true, true, true, false, false, false, true, true);

                    // GUI_Background is rendered only in the tactic view. The other three views
                    // disable it.
                    GUI_Background.GetComponent<Renderer>().enabled = true;

                    // The tactic view sets the logo rotation from the current camera setting. The
                    // other views pass true directly.
                    Singleton<CreatorGUI>.Instance.SetLogoFlipRotation_AccordingToCurrentCamSetting();
                    break;
                }
            case 2:
                {                   

                    tribuneCam.SetOn(true);
                    transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TRIBUNE/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));

                    // In the tribune and player views the elements appear at the low height only
                    // when the stadium is hidden, matching Details_Stadium_Select.
                    schwarzeEbenUmDasEis(!stadiumOn, false);

                    // The tribune view gets the standard set, so the stadium and path buttons are
                    // usable here.
                    Enable_Buttons(true, true, true, true, true, true, true, true, false, false, false, true, true);

                    GUI_Background.GetComponent<Renderer>().enabled = false;
                    Singleton<CreatorGUI>.Instance.SetLogoFlipRotation(true);
                    break;
                }
            case 3:
                {
                    if (Singleton<CreatorControl>.Instance.MobileVersion)  transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
                    else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));

                    schwarzeEbenUmDasEis(!stadiumOn, false);

                    // In the player views the path button (second argument) is disabled.
                    // Everything else matches the standard set.
                    Enable_Buttons(true, false, true, true, true, true, true, true, false, false, false, true, true);

                    GUI_Background.GetComponent<Renderer>().enabled = false;
                    Singleton<CreatorGUI>.Instance.SetLogoFlipRotation(true);
                    break;
                }
            case 4:
                {
                    if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
                    else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));

                    schwarzeEbenUmDasEis(!stadiumOn, false);

                    // Same button set as first person.
                    Enable_Buttons(true, false, true, true, true, true, true, true, false, false, false, true, true);

                    GUI_Background.GetComponent<Renderer>().enabled = false;
                    Singleton<CreatorGUI>.Instance.SetLogoFlipRotation(true);
                    break;
                }
            default:
                {
                    Debug.Log("Achtung dies darf nicht vorkommen");
                    break;
                }
        }

        // The audio comment panel is managed only in the PLAY_ANIMATION state with the recorder
        // on. It is shown for views 1 and 2 and hidden for 3 and 4, and in other states it is left
        // untouched.
        if (Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.PLAY_ANIMATION && Singleton<CreatorControl>.Instance.GetAudioRecorderOn()) {
            switch (activeCam) {
            case 1:
                transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment").gameObject.SetActive(true);
                break;
            case 2:
                transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment").gameObject.SetActive(true);
                break;
            case 3:
                transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment").gameObject.SetActive(false);
                break;
            case 4:
                transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment").gameObject.SetActive(false);
                break;
            default:                    
                Debug.Log("Achtung dies darf nicht vorkommen");
                break;
            }
        }
    }

    /// <summary>
    /// Positions and shows or hides the direct children of the TaktikViewElemente object. parHoch
    /// selects height 0.2 over 0.02, and x and z are kept. Each child is expected to have a
    /// Renderer, since its result is used without a null check.
    /// </summary>
    private void schwarzeEbenUmDasEis(bool parVisible, bool parHoch)
    {
        Transform camElements = GameObject.Find("TaktikViewElemente").transform;
        var pos = new Vector3();
        // GetComponentInChildren<Transform> returns the parent's own Transform, so the loop
        // enumerates its direct children only.
        foreach (Transform go in camElements.GetComponentInChildren<Transform>())
        {
            pos = go.localPosition;
            if (parHoch)
            {              
                pos.y = 0.2f;
            }
            else
            {               
                pos.y = 0.02f;
            }

            go.localPosition = pos;
            go.GetComponent<Renderer>().enabled = parVisible;
        }
    }

    /// <summary>
    /// Shows or hides every renderer in the Konstruktion hierarchy. The guard assumes stadiumOn
    /// still holds the old state: a call with the value it already has only prints a message.
    /// </summary>
    private void showStadiumAndAllChildren(bool parVisible)
    {
        Transform stadiumStructure = GameObject.Find("Konstruktion").transform;

        if (stadiumOn != parVisible)
        {
            foreach (Transform go in stadiumStructure.GetComponentInChildren<Transform>())
            {
                // Nodes with children are only descended into, so a Renderer on an intermediate
                // node is never switched. Only leaves are.
                if (go.childCount > 0)
                {
                    digDeeperOrSetRenderer(go, parVisible);
                }
                else
                {
                    // Leaves without a Renderer are skipped.
                    if (go.GetComponent<Renderer>() != null)
                    {
                        go.GetComponent<Renderer>().enabled = parVisible;
                    }
                }
            }
        }
        else print("Sollte nicht vorkommen!!!");
    }

    /// <summary>
    /// Recursive step of showStadiumAndAllChildren with the same rule: it descends into nodes with
    /// children and toggles the Renderer on leaves that have one.
    /// </summary>
    private void digDeeperOrSetRenderer(Transform parTr, bool parBool)
    {
        foreach (Transform go in parTr.GetComponentInChildren<Transform>())
        {
            if (go.childCount > 0)
            {
                digDeeperOrSetRenderer(go, parBool);
            }
            else
            {
                if (go.GetComponent<Renderer>() != null)
                {
                    go.GetComponent<Renderer>().enabled = parBool;
                }
            }
        }
    }

    /// <summary>
    /// Applies one enable flag per control. stadium is ignored in the tactic view (activeCam 1),
    /// where the stadium button is always deactivated. playbar drives the play time, timeline, its
    /// handle, play button, max time and, on desktop, the mic button. hide applies only on mobile
    /// and popup only on desktop. The last three flags set GameObjects active instead of using
    /// ButtonActivator.
    /// </summary>
    public void Enable_Buttons(bool stadium, bool path, bool tactic, bool tribune, bool first, bool third, bool playbar, bool popup, bool detailsDone, bool perspectiveCancel, bool recorderCancel, bool parMute, bool hide)
    {
        if (activeCam == 1) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM").GetComponent<ButtonActivator>().Activate(false);
        else transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM").GetComponent<ButtonActivator>().Activate(stadium);

        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH").GetComponent<ButtonActivator>().Activate(path);

        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TACTIC").GetComponent<ButtonActivator>().Activate(tactic);
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TRIBUNE").GetComponent<ButtonActivator>().Activate(tribune);

        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST").GetComponent<ButtonActivator>().Activate(first);
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD").GetComponent<ButtonActivator>().Activate(third);

        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayTime").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine/TimePassedButton").GetComponent<ButtonActivator>().Activate(playbar);       
        // The mute button is refreshed on every call, and its current mute value is re-applied so
        // the sprites and volume stay in step with CreatorGUI.
        ResetMuteButton(parMute, true, Singleton<CreatorGUI>.Instance.GetMuteOn());
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayButton").GetComponent<ButtonActivator>().Activate(playbar);
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MaxTime").GetComponent<ButtonActivator>().Activate(playbar);

        if (Singleton<CreatorControl>.Instance.MobileVersion) transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/HIDE").GetComponent<ButtonActivator>().Activate(hide);
        else
        {
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton").GetComponent<ButtonActivator>().Activate(playbar);
            // TAC_VIEWS is looked up with a fixed "NORMAL/" prefix, not guiModePath.
            transform.Find("NORMAL/DRILL/TAC_VIEWS").GetComponent<ButtonActivator>().Activate(popup);
        }
        
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_DETAILS/DONE").gameObject.SetActive(detailsDone);
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL").gameObject.SetActive(perspectiveCancel);
        transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/CANCEL").gameObject.SetActive(recorderCancel);
    }

    /// <summary>
    /// Without a recording the mute button is disabled and only its text is shown. With one, it is
    /// enabled or dimmed, and when wantToSetMute is set the mute state is forced to muteValue.
    /// Example: muteValue true, SetMuteOn(false), then Mute_Select sees unmuted, shows Sprite (2),
    /// stores true and mutes AudioComment.
    /// </summary>
    public void ResetMuteButton(bool activateIt, bool wantToSetMute, bool muteValue)
    {
        if (Singleton<AudioComment>.Instance.GetHasARecord())
        {
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton").GetComponent<ButtonActivator>().Activate(activateIt);
            // With a recording the Text (1) label is always hidden, and the sprites carry the
            // state.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Text (1)").GetComponent<MeshRenderer>().enabled = false;

            if (activateIt)
            {
                // Half alpha marks the inactive mute button. Full alpha is restored when it is
                // activated.
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (1)").GetComponent<ColorSetter>().SetUnitySpriteColorAlphaHalf(false);
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (2)").GetComponent<ColorSetter>().SetUnitySpriteColorAlphaHalf(false);
            }
            else
            {
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (1)").GetComponent<ColorSetter>().SetUnitySpriteColorAlphaHalf(true);
                transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (2)").GetComponent<ColorSetter>().SetUnitySpriteColorAlphaHalf(true);
            }

            if (wantToSetMute)
            {
                if (muteValue)
                {
                    // The flag is set to the opposite of muteValue because Mute_Select toggles it.
                    // After the call CreatorGUI holds muteValue and the sprites and volume are
                    // updated to match.
                    Singleton<CreatorGUI>.Instance.SetMuteOn(false);
                    Mute_Select();
                }
                else
                {
                    Singleton<CreatorGUI>.Instance.SetMuteOn(true);
                    Mute_Select();
                }
            }
        }
        else
        {
            // No recording: the button is disabled, both state sprites are hidden, and Text (1) is
            // shown in their place.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton").GetComponent<ButtonActivator>().Activate(false);
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (1)").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Sprite (2)").GetComponent<SpriteRenderer>().enabled = false;
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Text (1)").GetComponent<MeshRenderer>().enabled = true;
        }
    }

    //--GUI-Text

    public void SetHelpText(string par, bool strongHighlighted)
    {
        // The text is replaced and then the whole help panel is recolored. Strong highlighting
        // marks a step where the user must act.
        transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/Text").GetComponent<TextMesh>().text = par;

        if (strongHighlighted)
        {
            // Strong style: area color sprite1, title and text textmesh2.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite1));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh2));
        }
        else
        {
            // Normal style: area sprite2, title textmesh1, text textmesh3.
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor((int)(ColorSetter.Colors.sprite2));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh1));
            transform.Find(guiModePath + "DRILL/PLAY_ANIMATION/SET/PA_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor((int)(ColorSetter.Colors.textmesh3));
        }
    }
    
    //---------------External Functions

    public bool GetStadiumOn()
    {
        // Reflects the last toggle by Details_Stadium_Select.
        return stadiumOn;
    }

    public int GetActiveCam()
    {
        // Returns 1 to 4 as set by SwitchToCam.
        return activeCam;
    }

    public bool GetGuiVisible()
    {
        return guiVisible;
    }

    /// <summary>
    /// Changes only the flag. The objects that showGUI shows or hides are not touched, so the
    /// caller must keep the two in step.
    /// </summary>
    public void SetGuiVisible(bool par)
    {
        guiVisible = par;
    }

    public bool GetMicOn()
    {
        // True while recording mode is on, from the first mic press until stop or cancel.
        return micOn;
    }
   
    //----------------------------Ende Play Animation Scene

}
