/*
 * Applies a chosen language to the drill editor's 3D text labels. UpdateGUItoLoadedLanguageIn
 * keeps the given Localizator and marks the component initialized. It then runs four label passes:
 * the main tabs and popup, the object creator, the action recorder and the playback panel. Each
 * pass walks fixed child paths below this object's transform and writes the translation for a
 * fixed key into that child's TextMesh. Two values are read from the CreatorControl singleton
 * while the passes run: the sport mode swaps puck wording for ring wording, and the mobile flag
 * picks which playback panel gets labelled. GetLocalizator gives the stored Localizator to other
 * code, but only after the first update.
 */
using GALLANIX.Localization;
using UnityEngine;

/// <summary>
/// Every lookup starts from this object's own transform, so the object needs a child named GUI
/// holding the NORMAL subtree, plus the MOBILE subtree when the mobile flag is set.
/// </summary>
public class LanguageSetter : Singleton<LanguageSetter>
{
    /// <summary>
    /// Holds the last Localizator passed in and stays null until UpdateGUItoLoadedLanguageIn runs;
    /// every label pass reads its keys through this field, so no pass may run before it is
    /// assigned.
    /// </summary>
    Localizator loc;
    /// <summary>
    /// Becomes true on the first update and nothing here sets it back to false, so after one call
    /// GetLocalizator keeps returning the stored object.
    /// </summary>
    bool initialized = false;

    /// <summary>
    /// Is called when the game starts a new instance of a editor-session so the editor starts with the right language and GUI labels.
    /// </summary>
    /// <param name="par">Localizator object with chosen language and translations.</param>
    public void UpdateGUItoLoadedLanguageIn(Localizator par)
    {
        // Reading LanguageTag dereferences par, so a null argument throws here before loc or
        // initialized change, and no label is touched.
        print("Update language to: " + par.LanguageTag);

        // Stored before the passes because each pass reads translations through loc, not through
        // the parameter.
        loc = par;
        // Set ahead of the label passes, so if one of them throws partway through, GetLocalizator
        // still returns the new Localizator while some labels keep their previous text.
        initialized = true;
        // The four passes write to separate subtrees (Creator_Tabs and CRE_CLOSE, OBJECT_CREATOR,
        // RECORD_ACTION, PLAY_ANIMATION), so their order does not change the result, but an
        // exception in an earlier pass stops the later ones from running.
        setOther();
        setObjects();
        setAction();
        setPlay();
    }

    /// <summary>
    /// Sets text of the GUI elements (text labels + hover over texts) from the object creator tab.
    /// </summary>
    private void setObjects()
    {
        //OBJECTS
        //CategoryButtons
        TextMesh xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/1_Presets_TabButton/Graphic/Text").GetComponent<TextMesh>();
        // Every label follows the same two steps: Find the child by its slash-separated path under
        // this transform, then replace its TextMesh text. Find returns null when any path segment
        // does not match a child name, and the GetComponent call on that null then throws, which
        // ends the whole pass at that label.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/2_Player_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/3_Puck_TabButton/Graphic/Text").GetComponent<TextMesh>();
        // The sport is read at the moment this pass runs, so switching sport later leaves this tab
        // with the old word until UpdateGUItoLoadedLanguageIn is called again. Any mode other than
        // RINGETTE gets the puck key.
        if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
        {
            xxx.text = loc.GetTranslationByKey("Creator_Objects_Ring");
        }
        else
            xxx.text = loc.GetTranslationByKey("Creator_Objects_Puck");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/4_Goal_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Goal");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/5_Other_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/6_Drawing_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape");

        //OC_PRESETS
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/Title").GetComponent<TextMesh>();
        // The three preset groups each get a title and then one label for each of their three
        // line-up variants, nine variant labels in all. Each variant key names its line-up, for
        // example Field_5on4 for the first powerplay entry.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_Regular");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_5on5/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_5on5");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_4on4/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_4on4");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_3on3/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_3on3");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_Powerplay");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_5on4/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_5on4");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_5on3/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_5on3");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_4on3/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_4on3");


        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_Boxplay");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_4on5/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_4on5");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_3on5/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_3on5");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_3on4/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Field_3on4");

        //OC_PLAYER
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_Position");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_D/Text").GetComponent<TextMesh>();
        // The four position buttons use the Short keys, while the section title above uses the
        // plain Position key.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_ShortDefensive");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_O/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_ShortOffensive");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_C/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_ShortCoach");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_G/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_ShortGoalie");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_Stickside");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Title").GetComponent<TextMesh>();
        // Only the titles of the stickside, colour and number sections are set; their option
        // children are not touched by this pass.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_Color");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Player_ShortNumber");

        //OC_PUCK
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Puck_Amount");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Count_1/Text").GetComponent<TextMesh>();
        // The one-or-many choice gets its own pair of keys, independent of the Ring/Puck wording
        // chosen for the tab.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Puck_AmountOne");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Count_Many/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Puck_AmountMany");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/DELETE/Graphic/Text").GetComponent<TextMesh>();
        // The same Delete key fills the delete buttons of the puck, goal and other panels, so
        // editing that one translation relabels all three.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Delete");


        //OC_GOAL
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Goal_Size");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Normal/Text").GetComponent<TextMesh>();
        // Both goal-size options and their title come from the Goal_Size key family.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Goal_SizeNormal");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Tiny/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Goal_SizeTiny");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/DELETE/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Delete");

        //OC_OTHER
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other_Select");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Cone/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other_Cone");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Stick/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other_Stick");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/RinkD/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other_RinkDivider");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Tire/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other_Tire");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/TireCart/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Other_CartTire");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/DELETE/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Delete");
        //OC_DRAWING
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Title").GetComponent<TextMesh>();
        // The drawing panel gets only section titles here; its option buttons are not set by this
        // pass.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape_SelectType");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape_Color");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape_Size");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape_Fill");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape_Arrow");

        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Shape_Bold");

        //OC_UNDO
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_Undo/UNDO/Title").GetComponent<TextMesh>();
        // Undo is shared with the action recorder, and Help with both the action recorder and the
        // playback panel, through the common Creator_Other keys.
        xxx.text = loc.GetTranslationByKey("Creator_Other_Undo");

        //OC_HELP
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_Help");

        //General
        xxx = transform.Find("GUI/NORMAL/DRILL/OBJECT_CREATOR/CLEAR_FIELD/Graphic/Text").GetComponent<TextMesh>();
        // The clear-field button sits outside the tab panels, directly under OBJECT_CREATOR, so it
        // is labelled whichever tab is shown.
        xxx.text = loc.GetTranslationByKey("Creator_Objects_Clear");
    }

    /// <summary>
    /// Sets text of the GUI elements (text labels + hover over texts) from the action recording tab.
    /// </summary>
    private void setAction()
    {
        //ACTIONS (SKATE)
        TextMesh xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/Title").GetComponent<TextMesh>();
        // The skate section gets a title, the forward and backward choices (Short keys) and the
        // timing label.
        xxx.text = loc.GetTranslationByKey("Creator_Action_Skate");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Forw/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_ShortForward");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/SKATE_Select_Back/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_ShortBackwards");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_TIME/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_Timing");

        //ACTIONS (PUCK)
        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/Title").GetComponent<TextMesh>();
        // Uses the same sport check as setObjects, each reading the mode on its own, so both
        // passes agree only because they run in the same call.
        if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
        {
            xxx.text = loc.GetTranslationByKey("Creator_Action_Ring");
        }
        else
            xxx.text = loc.GetTranslationByKey("Creator_Action_Puck");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_TAKEPUCK/Text").GetComponent<TextMesh>();
        // The four puck action buttons keep puck keys in every sport mode; only the section title
        // switches to ring wording.
        xxx.text = loc.GetTranslationByKey("Creator_Action_PuckTake");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_PASS/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_PuckPass");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_SHOOT/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_PuckShoot");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/ACT_Select_DUMP/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_PuckDump");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/CANCEL/Text").GetComponent<TextMesh>();
        // Cancel and OK share the puck section's parent path, so a rename of ACTIONS_Puck breaks
        // the title and all six buttons together.
        xxx.text = loc.GetTranslationByKey("Creator_Action_Cancel");

        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/ACTIONS_Puck/OK/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Action_OK");


        //ACTIONS_UNDO
        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/RA_Undo/UNDO/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_Undo");

        //ACTIONS_HELP
        xxx = transform.Find("GUI/NORMAL/DRILL/RECORD_ACTION/RA_HELP/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_Help");
    }

    /// <summary>
    /// Sets text of the GUI elements (text labels + hover over texts) from the playback tab.
    /// </summary>
    private void setPlay()
    {
        // Chosen at call time from the mobile flag: the MOBILE subtree gets four labels and the
        // desktop playback panel is skipped, while the other three passes always write into NORMAL
        // paths, so those must exist in both versions.
        if(Singleton<CreatorControl>.Instance.MobileVersion)
        {
            //DETAILS
            TextMesh xxx = transform.Find("GUI/MOBILE/DRILL/PLAY_ANIMATION/SET/PA_DETAILS/DONE/Text").GetComponent<TextMesh>();
            // The mobile panel uses its own Creator_Mobile_ keys for Done and Cancel, separate
            // from the desktop Creator_Play_ ones.
            xxx.text = loc.GetTranslationByKey("Creator_Mobile_Play_SelectionDone");

            //PERSPECTIVE
            xxx = transform.Find("GUI/MOBILE/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Mobile_Play_SelectionCancel");

            //HELP
            xxx = transform.Find("GUI/MOBILE/DRILL/PLAY_ANIMATION/SET/PA_HELP/Title").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Other_Help");
            //ShowMicHelp
            xxx = transform.Find("GUI/MOBILE/DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Text (1)").GetComponent<TextMesh>();
            // Two keys are joined with a newline so the TextMesh shows two lines; translations "A"
            // and "B" give "A\nB". The desktop mute label below is built from the same two keys.
            xxx.text = loc.GetTranslationByKey("Creator_Play_NoAudio_1") + "\n" + loc.GetTranslationByKey("Creator_Play_NoAudio_2");
        }
        else
        {
            //DETAILS
            TextMesh xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_DETAILS/Text").GetComponent<TextMesh>();
            // Same two-key newline joining, giving the details panel heading a two-line label.
            xxx.text = loc.GetTranslationByKey("Creator_Play_ShowDetails_1") + "\n" + loc.GetTranslationByKey("Creator_Play_ShowDetails_2");

            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_DETAILS/PATH/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Play_ShowPath");

            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_DETAILS/STADIUM/Text").GetComponent<TextMesh>();
            // Path and stadium options each get a single key, unlike the two-line heading above.
            xxx.text = loc.GetTranslationByKey("Creator_Play_ShowStadium");

            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_DETAILS/DONE/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Play_SelectionDone");

            //PERSPECTIVE
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/Text").GetComponent<TextMesh>();
            // The perspective heading is joined from two keys, like the details heading.
            xxx.text = loc.GetTranslationByKey("Creator_Play_SwitchPerspective_1") + "\n" + loc.GetTranslationByKey("Creator_Play_SwitchPerspective_2");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TACTIC/Text").GetComponent<TextMesh>();
            // Keys are looked up exactly as written, so the translation data must hold these four
            // Swtich-spelled entries for the perspective buttons.
            xxx.text = loc.GetTranslationByKey("Creator_Play_Swtich2D");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_OUTSIDE/PERS_TRIBUNE/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Play_Swtich3D");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_1ST/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Play_Swtich1ST");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/PERS_PLAYER/PERS_3RD/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Play_Swtich3RD");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL/Text").GetComponent<TextMesh>();
            // The same SelectionCancel key also labels the audio comment's cancel button at the
            // end of this block.
            xxx.text = loc.GetTranslationByKey("Creator_Play_SelectionCancel");

            //HELP
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/SET/PA_HELP/Title").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Other_Help");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/MuteButton/Text (1)").GetComponent<TextMesh>();
            // Matches the mobile mute label, so both versions show the same two-line text.
            xxx.text = loc.GetTranslationByKey("Creator_Play_NoAudio_1") + "\n" + loc.GetTranslationByKey("Creator_Play_NoAudio_2");

            //RecordComment
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/Text").GetComponent<TextMesh>();
            // The audio comment heading is the last two-key label in this pass; the mic and cancel
            // buttons below each take a single key.
            xxx.text = loc.GetTranslationByKey("Creator_Play_RecordAudio_1") + "\n" + loc.GetTranslationByKey("Creator_Play_RecordAudio_2");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/MicButton/Text").GetComponent<TextMesh>();
            xxx.text = loc.GetTranslationByKey("Creator_Play_MicOn");
            xxx = transform.Find("GUI/NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment/CANCEL/Text").GetComponent<TextMesh>();
            // Last label of the desktop branch, so a failed lookup earlier in this block leaves it
            // untranslated.
            xxx.text = loc.GetTranslationByKey("Creator_Play_SelectionCancel");
        }
    }

    /// <summary>
    /// Sets text of the GUI elements (text labels + hover over texts) from various other tabs.
    /// </summary>
    private void setOther()
    {
        // Labels the three creator tab buttons; the tab names line up with the OBJECT_CREATOR,
        // RECORD_ACTION and PLAY_ANIMATION panels filled by the later passes.
        TextMesh xxx = transform.Find("GUI/NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_ObjectsTab");

        xxx = transform.Find("GUI/NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_ActionTab");

        xxx = transform.Find("GUI/NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/Graphic/Text").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_PlayTab");

        //PHOTO_TIME_SELECT
        xxx = transform.Find("GUI/NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/Done/Text").GetComponent<TextMesh>();
        // The picture time-range popup lives under CRE_CLOSE, outside the three panels, which is
        // why it is handled in this pass.
        xxx.text = loc.GetTranslationByKey("Creator_Other_ChoosePrevTimeDone");

        xxx = transform.Find("GUI/NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/ShowShapes/Title").GetComponent<TextMesh>();
        xxx.text = loc.GetTranslationByKey("Creator_Other_ChooseShowShapes");
    }

    /// <summary>
    /// Returns Localizator object that contains the users language choice and all translations. Returns null if not initialized.
    /// </summary>
    public Localizator GetLocalizator()
    {
        // Before the first update both branches would give null anyway, since loc starts unset;
        // afterwards the last Localizator passed in is returned, so only callers that can run
        // before that first call need a null check.
        if(initialized)
            return loc;
        else
            return null;
    }
}
