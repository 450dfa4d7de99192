/*
 * Handles the record-action panel's button presses for the selected player. Each button has a Down
 * and an Up handler that recolor its graphic or text through ColorSetter, and a Select handler
 * that does the work. Select handlers read and change the selected player through
 * RecordActionLogic, refresh the TimingLine, add Record entries to the field's Aufnahmen, and show
 * a localized prompt with SetHelpText. Pass, shoot and dump are two-step modes: the first Select
 * sets a flag, puts RecordActionLogic into a selection state and narrows the enabled buttons. A
 * second Select, or RA_Cancel_Select, clears the flag and restores the normal button set. Panel
 * elements are looked up by path under NORMAL/DRILL/RECORD_ACTION on each use, apart from the
 * TimingLine cached in Awake.
 */
using UnityEngine;
using System;

/// <summary>
/// Das GUI (Graphical User Interface) ist für 
/// Klicks und Touch-Eingaben zuständig (Buttons)
/// </summary>

public class RecordActionGUI : Singleton<RecordActionGUI>
{
    /// <summary>
    /// Timing bar component found once in Awake; Time_Select and TakePuck_Select use it to reload
    /// the line and to mark the newest event icon.
    /// </summary>
    private TimingLine timingLineScript;
    /// <summary>
    /// Source of the currently selected player script and the record-action state that pass, shoot,
    /// dump and cancel switch between.
    /// </summary>
    private RecordActionLogic raLogic;
    /// <summary>
    /// Field logic that owns the Aufnahmen list; new records are added to it, Undo takes from it,
    /// and HatAufnahmen decides whether the undo button is enabled.
    /// </summary>
    private SpielfeldLogik spielfeldScript;
    /// <summary>
    /// True while pass mode is active, between the first and second Pass_Select; it also makes
    /// Pass_Down and Pass_Up swap their color indices.
    /// </summary>
    private bool passSelected = false;
    /// <summary>
    /// Same role as passSelected, but for shoot mode; it is toggled by Shoot_Select and cleared by
    /// Shoot_Deselect.
    /// </summary>
    private bool shootSelected = false;
    /// <summary>
    /// Same role as passSelected, but for dump mode; it is toggled by Dump_Select and cleared by
    /// Dump_Deselect.
    /// </summary>
    private bool dumpSelected = false;

    /// <summary>
    /// Caches the three references used by the handlers; any handler that runs before Awake would
    /// find them null.
    /// </summary>
    void Awake()
    {

        spielfeldScript = Singleton<SpielfeldLogik>.Instance;
        // The path is resolved from this object's own transform, so the TIMINGBAR hierarchy must
        // be a child of this GameObject.
        timingLineScript = this.transform.Find("NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine").GetComponent<TimingLine>();
        raLogic = Singleton<RecordActionLogic>.Instance;

    }

    /// <summary>
    /// Only turns the player when they currently skate forwards, so a repeated press does nothing
    /// and the direction cannot flip back.
    /// </summary>
    public void Skate_Backwards_Select()
    {

        // The player is turned first and the buttons are recolored afterwards, with
        // switchVorwaertsRueckwaerts(false) marking the back button as the active one.
        if (raLogic.GetSelectedSpielerScript().GetVorwaertsFahren() == true)
        {
            raLogic.GetSelectedSpielerScript().SpielerDrehen();
            switchVorwaertsRueckwaerts(false);
        }

    }

    /// <summary>
    /// Mirror of Skate_Backwards_Select: it turns the player only when they are skating backwards,
    /// then marks the forward button as active.
    /// </summary>
    public void Skate_Forwards_Select()
    {
        if (raLogic.GetSelectedSpielerScript().GetVorwaertsFahren() == false)
        {
            raLogic.GetSelectedSpielerScript().SpielerDrehen();
            switchVorwaertsRueckwaerts(true);
        }

    }

    /// <summary>
    /// Sets the player's default speed to SLOW. Nothing happens when SLOW is already set, so no
    /// duplicate timing record is created.
    /// </summary>
    public void Skate_Speed10_Select()
    {


        // The guard compares the current DefaultSpeedSetting on the player's data model, which is
        // also the value that Enable_Buttons later uses to color the speed buttons.
        if (raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting != SpeedSetting.SLOW)
        {

            raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting = SpeedSetting.SLOW;
            switchSpeeds(SpeedSetting.SLOW);

            // If the player's last waypoint carries an end event, the speed change is followed by
            // Time_Select. That call reruns the player's timing, reloads the timing line and adds
            // a TIME record, so the new speed is applied to the path that was already recorded.
            if (raLogic.GetSelectedSpielerScript().GetSpielerDM().GetLetzterWegpunkt().SpielerEvent.GetIstEnde() == true)
            {
                Time_Select();
            }


        }

    }

    /// <summary>
    /// Same flow as Skate_Speed10_Select, but for MEDIUM: the speed changes only when it differs
    /// from the current one, and Time_Select follows when the last waypoint is an end event.
    /// </summary>
    public void Skate_Speed14_Select()
    {

        if (raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting != SpeedSetting.MEDIUM)
        {

            raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting = SpeedSetting.MEDIUM;
            switchSpeeds(SpeedSetting.MEDIUM);

            if (raLogic.GetSelectedSpielerScript().GetSpielerDM().GetLetzterWegpunkt().SpielerEvent.GetIstEnde() == true)
            {
                Time_Select();
            }

        }
    }

    /// <summary>
    /// Same flow as Skate_Speed10_Select, but for FAST: the speed changes only when it differs from
    /// the current one, and Time_Select follows when the last waypoint is an end event.
    /// </summary>
    public void Skate_Speed20_Select()
    {

        if (raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting != SpeedSetting.FAST)
        {

            raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting = SpeedSetting.FAST;
            switchSpeeds(SpeedSetting.FAST);

            if (raLogic.GetSelectedSpielerScript().GetSpielerDM().GetLetzterWegpunkt().SpielerEvent.GetIstEnde() == true)
            {
                Time_Select();
            }

        }


    }

    /// <summary>
    /// Press feedback: sets color index 1 on the TIME graphic and its text. Time_Up sets them back
    /// to index 3.
    /// </summary>
    public void Time_Down()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
    }

    public void Time_Up()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

    }

    /// <summary>
    /// Records a timing step for the selected player. It is also called from the three speed
    /// handlers when the last waypoint is an end event.
    /// </summary>
    public void Time_Select()
    {

        // The button colors are reset first, because this method is also reached from the speed
        // handlers, where no Time_Up precedes it.
        Time_Up();

        // The player's timing is updated before the timing line is reloaded, so the reload and the
        // explosion icon reflect the new last event.
        raLogic.GetSelectedSpielerScript().SpielerTiming();

        timingLineScript.TimingLineNeuLadenFuerBestehendenSpieler();

        timingLineScript.ExplosionsIconWerfenBeimLetztenEventIcon();

        // A TIME record is built from the player ID and the field data model and then added to
        // Aufnahmen. From then on RA_Undo_Select can undo it, and Enable_UndoIfRecords sees
        // records.
        Record record = new Record(RecordType.TIME, raLogic.GetSelectedSpielerScript().GetSpielerID(), spielfeldScript.GetSpielfeldDM());

        spielfeldScript.GetAufnahmen().MakeNewRecord(record);
    }

    /// <summary>
    /// Press feedback for the take-puck button: sets color index 1 on its graphic and text.
    /// TakePuck_Up sets them back to index 3.
    /// </summary>
    public void TakePuck_Down()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

    }

    public void TakePuck_Up()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

    }


    /// <summary>
    /// Lets the selected player pick up the puck, but only if the puck's last animation starts no
    /// later than the player's last waypoint time. Otherwise it shows a too-early message and locks
    /// the panel until OK is pressed.
    /// </summary>
    public void TakePuck_Select()
    {

        // The colors are reset before the check, so the button ends in its released look in both
        // branches.
        TakePuck_Up();

        // Example: if the puck's last animation starts at 3.0 and the last waypoint is at 2.5, the
        // check fails and the too-early branch runs. With the waypoint at 3.0 or later, the
        // pick-up goes through.
        if (raLogic.GetSelectedSpielerScript().GetPuckAmStock().GetComponent<Puck>().GetStartTimingDerLetztenPuckAnimation() <= raLogic.GetSelectedSpielerScript().GetSpielerDM().GetLetzterWegpunkt().Timing)
        {

            // After the pick-up, the same refresh-and-record steps as Time_Select follow, but the
            // record type is TAKE_PUCK.
            raLogic.GetSelectedSpielerScript().PuckAufnehmen();

            timingLineScript.TimingLineNeuLadenFuerBestehendenSpieler();

            timingLineScript.ExplosionsIconWerfenBeimLetztenEventIcon();

            Record record = new Record(RecordType.TAKE_PUCK, raLogic.GetSelectedSpielerScript().GetSpielerID(), spielfeldScript.GetSpielfeldDM());

            spielfeldScript.GetAufnahmen().MakeNewRecord(record);

            // The prompt switches back to the standard skate-and-timing help with no highlight,
            // because after a successful pick-up the player is in the normal editing state again.
            RecordActionGUI.Instance.SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"), false, false);
        }

        else
        {

            // Ringette gets its own too-early text key. Both branches append the same fix hint and
            // the same suggested time.
            if(CreatorControl.Instance.SportSelected == Sportmode.RINGETTE)
            {
                // The suggested time is the puck animation start plus 0.1, rounded to one decimal.
                // For a start of 2.46 that gives 2.56, shown as 2.6. The message is shown strongly
                // highlighted.
                SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_TakeRing_TooEarly") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Take_Fix_1") + " " + Math.Round(((raLogic.GetSelectedSpielerScript().GetPuckAmStock().GetComponent<Puck>().GetStartTimingDerLetztenPuckAnimation()) + 0.1f), 1).ToString() + " " + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Take_Fix_2"), true, false);
            }

            else
            {
                SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Take_TooEarly") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Take_Fix_1") + " " + Math.Round(((raLogic.GetSelectedSpielerScript().GetPuckAmStock().GetComponent<Puck>().GetStartTimingDerLetztenPuckAnimation()) + 0.1f), 1).ToString() + " " + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Take_Fix_2"), true, false);
            }

            // The arguments enable only OK: skating, time, take puck, pass, shoot, dump and undo
            // are deactivated, and CANCEL is hidden. The direction and speed are passed through so
            // their colors stay correct. RA_OK_Select is the way back out of this state.
            Enable_Buttons(false, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false, false, false, false, false, false, false, false, true);
        }



    }

    /// <summary>
    /// When pass mode is inactive, pressing sets the text to index 1. While pass mode is active, it
    /// sets index 3 instead, so the press feedback is inverted against the selected look.
    /// </summary>
    public void Pass_Down()
    {

        if (passSelected == false)
        {

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }

    }

    /// <summary>
    /// Release counterpart of Pass_Down: it restores index 3 when pass mode is inactive and index 1
    /// when it is active.
    /// </summary>
    public void Pass_Up()
    {

        if (passSelected == false)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
        }


    }

    /// <summary>
    /// Toggles pass mode. The first call enters the mode, and the next call (also reached through
    /// RA_Cancel_Select) leaves it.
    /// </summary>
    public void Pass_Select()
    {


        // Entering pass mode marks the graphic and text with index 1, then narrows the panel to
        // the pass button and CANCEL.
        if (passSelected == false)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

            // In the argument order of Enable_Buttons, only pass (the seventh flag) and cancel are
            // true. Undo, OK, skating, time and the other puck buttons are all turned off.
            Enable_Buttons(false, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false, false, false, true, false, false, false, true, false);

            // This state makes RecordActionLogic wait for a pass target. RA_Cancel_Select also
            // reads it to decide which mode to undo.
            raLogic.SetRecordActionStatus(RecordActionState.SELECT_PASS_TO_OBJECT);

            if(CreatorControl.Instance.SportSelected == Sportmode.RINGETTE)
            {
                SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_PassRing"), false, true);
            }

            else
            {
                SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Pass"), false, true);
            }


            // The flag is set last. It must agree with the state set above for RA_Cancel_Select to
            // take the leaving branch.
            passSelected = true;

        }
        else
        {
            // Leaving pass mode resets the pass visuals, then rebuilds the normal set for a player
            // holding the puck: hatPuck is true, so pass, shoot and dump become active and take
            // puck is inactive.
            Pass_Deselect();

            Enable_Buttons_ByAvailableActions(true, true, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false);
            // The state returns to PLAYER_SELECTED, which is the state RA_Cancel_Select does not
            // act on.
            raLogic.SetRecordActionStatus(RecordActionState.PLAYER_SELECTED);

            SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"), false, false);
            // This assignment repeats what Pass_Deselect already set. The help text returns to the
            // standard skate-and-timing prompt.
            passSelected = false;
        }


    }

    /// <summary>
    /// Clears only the pass flag and colors (index 3). It does not change the record-action state
    /// or the enabled buttons; Pass_Select's leaving branch does that.
    /// </summary>
    public void Pass_Deselect()
    {

        passSelected = false;

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);


    }

    /// <summary>
    /// Press feedback for shoot, inverted while shoot mode is active, in the same way as Pass_Down.
    /// </summary>
    public void Shoot_Down()
    {

        if (shootSelected == false)
        {

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }

    }

    public void Shoot_Up()
    {

        if (shootSelected == false)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
        }


    }

    /// <summary>
    /// Toggles shoot mode in the same way as Pass_Select, but sets the SELECT_SHOOT_AT_OBJECT state
    /// and has no Ringette-specific text.
    /// </summary>
    public void Shoot_Select()
    {

        if (shootSelected == false)
        {

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

            // Only shoot (the eighth flag) and cancel are true, so the other puck buttons, undo
            // and OK are off while a shoot target is chosen.
            Enable_Buttons(false, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false, false, false, false, true, false, false, true, false);
            raLogic.SetRecordActionStatus(RecordActionState.SELECT_SHOOT_AT_OBJECT);

            SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Shoot"), false, true);
            shootSelected = true;
        }
        else
        {
            // Leaving shoot mode restores the normal set for a puck holder and the PLAYER_SELECTED
            // state, like the leaving branch of Pass_Select.
            Shoot_Deselect();
            Enable_Buttons_ByAvailableActions(true, true, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false);
            raLogic.SetRecordActionStatus(RecordActionState.PLAYER_SELECTED);

            SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"), false, false);
            shootSelected = false;
        }


    }

    /// <summary>
    /// Clears the shoot flag and sets index 3 on the graphic and text. State and buttons are left
    /// to the caller.
    /// </summary>
    public void Shoot_Deselect()
    {

        shootSelected = false;

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);


    }

    /// <summary>
    /// Press feedback for dump, inverted while dump mode is active, in the same way as Pass_Down.
    /// </summary>
    public void Dump_Down()
    {

        if (dumpSelected == false)
        {

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }

    }

    public void Dump_Up()
    {

        if (dumpSelected == false)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
        }

    }

    /// <summary>
    /// Toggles dump mode. Unlike pass and shoot, it also tells RecordActionLogic that a dump has
    /// started and, when leaving, clears its temporary dump lines.
    /// </summary>
    public void Dump_Select()
    {

        if (dumpSelected == false)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

            // Only dump (the ninth flag) and cancel are true while the dump position is being
            // chosen.
            Enable_Buttons(false, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false, false, false, false, false, true, false, true, false);

            raLogic.SetRecordActionStatus(RecordActionState.SELECT_DUMP_IN_POS);

            if (CreatorControl.Instance.SportSelected == Sportmode.RINGETTE)
            {
                SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_DumpRing_Tap"), false, true);
            }

            else
            {
                SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Dump_Tap"), false, true);
            }

            dumpSelected = true;

            // This goes through RecordActionLogic.Instance rather than the cached raLogic. It
            // marks the dump as started so the logic side can track the positions tapped
            // afterwards.
            RecordActionLogic.Instance.SetDumpStarted(true);



        }
        else
        {
            // Dump_Deselect resets only the flag and colors. Clearing the temporary dump lines
            // happens only here, in the leaving branch.
            Dump_Deselect();

            Enable_Buttons_ByAvailableActions(true, true, raLogic.GetSelectedSpielerScript().GetVorwaertsFahren(), raLogic.GetSelectedSpielerScript().GetSpielerDM().DefaultSpeedSetting, false);
            raLogic.SetRecordActionStatus(RecordActionState.PLAYER_SELECTED);

            SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"), false, false);
            dumpSelected = false;

            // Runs after the state is back to PLAYER_SELECTED and the buttons are restored, which
            // removes the lines drawn during the cancelled dump.
            RecordActionLogic.Instance.TempDumpLinienClear();

        }


    }

    /// <summary>
    /// Clears the dump flag and sets index 3 on the graphic and text. It does not call
    /// TempDumpLinienClear.
    /// </summary>
    public void Dump_Deselect()
    {

        dumpSelected = false;

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);


    }

    /// <summary>
    /// Press feedback for CANCEL, shown through color index 2 on its text. RA_Cancel_Up sets it
    /// back to index 3.
    /// </summary>
    public void RA_Cancel_Down()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);
    }

    public void RA_Cancel_Up()
    {
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/CANCEL/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
    }

    /// <summary>
    /// Cancels whichever two-step mode is active by calling that mode's Select handler again. In
    /// any other state, it only resets the CANCEL colors.
    /// </summary>
    public void RA_Cancel_Select()
    {

        RA_Cancel_Up();

        // The matching Select handler takes its leaving branch when its flag is set. The entering
        // call set that flag together with this state.
        if (raLogic.GetState() == RecordActionState.SELECT_PASS_TO_OBJECT)
        {
            Pass_Select();
        }

        else if (raLogic.GetState() == RecordActionState.SELECT_SHOOT_AT_OBJECT)
        {
            Shoot_Select();
        }

        else if (raLogic.GetState() == RecordActionState.SELECT_DUMP_IN_POS)
        {

            Dump_Select();

        }
    }

    /// <summary>
    /// Press feedback for OK, shown through color index 2 on its text. RA_OK_Up sets it back to
    /// index 3.
    /// </summary>
    public void RA_OK_Down()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/OK/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);
    }

    public void RA_OK_Up()
    {

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/OK/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
    }

    /// <summary>
    /// Leaves the OK-only lock set by the too-early branch of TakePuck_Select. Nothing changes
    /// unless RecordActionLogic reports a selected player.
    /// </summary>
    public void RA_OK_Select()
    {

        RA_OK_Up();

        // The standard help text is restored before the player script rebuilds the buttons from
        // its own actions.
        if (RecordActionLogic.Instance.GetIsPlayerSelcted() == true)
        {
            SetHelpText(LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + LanguageSetter.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"), false, false);

            // The button set is rebuilt by the player script from its current actions, not by this
            // class.
            RecordActionLogic.Instance.GetSelectedSpielerScript().AktiviereGUInachSpielerActions();
        }
    }

    /// <summary>
    /// Press feedback for undo, shown through color index 1 on its sprite. RA_Undo_Up sets it back
    /// to index 3.
    /// </summary>
    public void RA_Undo_Down()
    {
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_Undo/UNDO/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);

    }

    public void RA_Undo_Up()
    {
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_Undo/UNDO/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);


    }

    /// <summary>
    /// Undoes the newest entry in Aufnahmen and then starts the MoveFromAtoB move.
    /// </summary>
    public void RA_Undo_Select()
    {

        RA_Undo_Up();

        // Undo runs before StartMove, so the move starts from the field data after the record was
        // removed.
        spielfeldScript.GetAufnahmen().Undo();
        MoveFromAtoB.Instance.StartMove();

    }

    /// <summary>
    /// Writes the help text and colors the help area, title and text. strongHighlighted is checked
    /// first, so passing true for both flags gives the strong look.
    /// </summary>
    public void SetHelpText(string par, bool strongHighlighted, bool highlighted)
    {

        // The text is replaced on every call; any previous message, such as the too-early hint, is
        // discarded.
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Text").GetComponent<TextMesh>().text = par;

        // Strong look: the area gets index 1, and the title and text get index 2. The too-early
        // take-puck message uses it.
        if (strongHighlighted == true)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(2);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);

        }
        else if (highlighted == true)
        {
            // Highlighted look: the area gets index 2, and the title and text get index 1. Pass,
            // shoot and dump prompts use it.
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
        }
        else //standard
        {
            // Standard look: the area and title match the highlighted look; only the text color
            // differs, with index 3 instead of 1.
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }


    }

    /// <summary>
    /// Colors the three speed buttons so that only the given setting's text has index 1 and the
    /// other two have index 3. It does not change the player's speed.
    /// </summary>
    private void switchSpeeds(SpeedSetting par)
    {

        switch (par)
        {

            case SpeedSetting.SLOW:

                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_10/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_14/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_20/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

                break;

            case SpeedSetting.MEDIUM:

                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_10/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_14/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_20/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

                break;

            case SpeedSetting.FAST:

                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_10/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_14/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_20/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

                break;

            // Any SpeedSetting value other than SLOW, MEDIUM or FAST prints a warning and leaves
            // all three speed texts unchanged.
            default:
                print("Achtung: dieser Fall wurde noch nicht behandelt");
                break;

        }


    }

    /// <summary>
    /// Colors the direction buttons. Forward sets both forward sprites and the forward text to
    /// index 1 and the back button to 3; backward does the reverse.
    /// </summary>
    private void switchVorwaertsRueckwaerts(bool vorwaerts)
    {

        if (vorwaerts == true)
        {

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite1").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite2").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);



        }
        else //rückwärts
        {

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite1").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite2").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);

        }

    }

    /// <summary>
    /// Sets the whole panel from explicit flags: skate covers the six skating buttons together, and
    /// each other flag controls one button. istVorwaerts and parSpeedsetting only choose colors,
    /// while hatPuck chooses which forward sprite is rendered.
    /// </summary>
    public void Enable_Buttons(bool skate, bool istVorwaerts, SpeedSetting parSpeedsetting, bool hatPuck, bool time, bool takepuck, bool pass, bool shoot, bool dump, bool undo, bool cancel, bool ok)
    {

        // Sprite1 is shown without the puck and Sprite2 with it. Exactly one of the two renderers
        // ends up enabled.
        if (hatPuck == true)
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite1").GetComponent<Renderer>().enabled = false;
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite2").GetComponent<Renderer>().enabled = true;
        }
        else
        {
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite1").GetComponent<Renderer>().enabled = true;
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite2").GetComponent<Renderer>().enabled = false;
        }

        // Direction and speed colors are reapplied on every call, even when the skating buttons
        // are being deactivated.
        switchVorwaertsRueckwaerts(istVorwaerts);
        switchSpeeds(parSpeedsetting);

        // The parent skate group and its five child buttons all receive the same skate flag.
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE").GetComponent<ButtonActivator>().Activate(skate);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw").GetComponent<ButtonActivator>().Activate(skate);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back").GetComponent<ButtonActivator>().Activate(skate);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_10").GetComponent<ButtonActivator>().Activate(skate);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_14").GetComponent<ButtonActivator>().Activate(skate);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_20").GetComponent<ButtonActivator>().Activate(skate);

        // Time, the four puck buttons and undo are each set through their own ButtonActivator.
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME").GetComponent<ButtonActivator>().Activate(time);

        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK").GetComponent<ButtonActivator>().Activate(takepuck);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS").GetComponent<ButtonActivator>().Activate(pass);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT").GetComponent<ButtonActivator>().Activate(shoot);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP").GetComponent<ButtonActivator>().Activate(dump);


        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_Undo/UNDO").GetComponent<ButtonActivator>().Activate(undo);


        // CANCEL and OK are shown or hidden with SetActive instead of a ButtonActivator, so when
        // false they are not displayed at all.
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/CANCEL").gameObject.SetActive(cancel);
        RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/OK").gameObject.SetActive(ok);

    }

    /// <summary>
    /// Builds the normal button set from the player's situation. Without a selected player,
    /// everything is off except undo, which is on only when Aufnahmen has records. It does not
    /// touch the pass, shoot or dump flags.
    /// </summary>
    public void Enable_Buttons_ByAvailableActions(bool spielerSelektiert, bool hatPuck, bool istVorwaerts, SpeedSetting parSpeedSetting, bool kannPuckAufnehmen)
    {


        // With a selected player, all skating buttons and the time button are always enabled.
        if (spielerSelektiert == true)
        {
            //Buttons zum Skaten:

            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE").GetComponent<ButtonActivator>().Activate(true);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw").GetComponent<ButtonActivator>().Activate(true);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back").GetComponent<ButtonActivator>().Activate(true);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_10").GetComponent<ButtonActivator>().Activate(true);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_14").GetComponent<ButtonActivator>().Activate(true);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Speed_20").GetComponent<ButtonActivator>().Activate(true);

            //Timingbutton
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME").GetComponent<ButtonActivator>().Activate(true);

            //Undobutton
            Enable_UndoIfRecords();

            //Buttons in "laufender" Konfiguration (die man nicht oft verändern muss) setzen
            switchVorwaertsRueckwaerts(istVorwaerts);
            // Direction and speed colors are reapplied so that they match the selected player's
            // current settings.
            switchSpeeds(parSpeedSetting);


            //Buttons zum Puck verwalten: Bleibt immer sichtbar.
            if (hatPuck == false)//kein Puck
            {

                // Without the puck, Sprite1 is shown, and take puck is enabled only if
                // kannPuckAufnehmen is true. Pass, shoot and dump need the puck and are turned
                // off.
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite1").GetComponent<Renderer>().enabled = true;
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite2").GetComponent<Renderer>().enabled = false;


                if (kannPuckAufnehmen == true)
                {
                    RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK").GetComponent<ButtonActivator>().Activate(true);
                }
                else
                {
                    RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK").GetComponent<ButtonActivator>().Activate(false);
                }

                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS").GetComponent<ButtonActivator>().Activate(false);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT").GetComponent<ButtonActivator>().Activate(false);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP").GetComponent<ButtonActivator>().Activate(false);

            }

            else//hat Puck
            {

                // With the puck, Sprite2 is shown, take puck is disabled, and pass, shoot and dump
                // are enabled.
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite1").GetComponent<Renderer>().enabled = false;
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Sprite2").GetComponent<Renderer>().enabled = true;
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK").GetComponent<ButtonActivator>().Activate(false);

                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS").GetComponent<ButtonActivator>().Activate(true);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT").GetComponent<ButtonActivator>().Activate(true);
                RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP").GetComponent<ButtonActivator>().Activate(true);

            }

            // CANCEL and OK belong only to the two-step modes and the too-early lock, so the
            // normal set hides both.
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/CANCEL").gameObject.SetActive(false);
            RecordActionGUI.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/OK").gameObject.SetActive(false);


        }
        else
        {
            // Fallback with no selected player. Forward and FAST only set the colors of the
            // deactivated skating buttons; undo follows HatAufnahmen.
            Enable_Buttons(false, true, SpeedSetting.FAST, false, false, false, false, false, false, spielfeldScript.GetAufnahmen().HatAufnahmen(), false, false);
        }

    }

    /// <summary>
    /// Enables undo exactly when Aufnahmen has records, so undo is never offered on an empty list.
    /// The lookup starts from this object's transform.
    /// </summary>
    public void Enable_UndoIfRecords()
    {
        this.transform.Find("NORMAL/DRILL/RECORD_ACTION/RA_Undo/UNDO").GetComponent<ButtonActivator>().Activate(spielfeldScript.GetAufnahmen().HatAufnahmen());
    }

}
