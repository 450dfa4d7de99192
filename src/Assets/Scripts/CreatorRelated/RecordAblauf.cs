/*
 * Keeps a capped undo history of editor snapshots and rolls the play field back by one step on
 * request. Each Record holds a data set of the whole field, a record type and the ID of the object
 * the step affected. MakeNewRecord pushes onto the end of the list, and Undo restores the
 * second-to-last snapshot. It then uses the last record's type and object ID to put the editor
 * back into the matching mode and selection before dropping that last record. The other methods
 * let callers query, empty or pop the history without touching the field.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordAblauf {
    /// <summary>
    /// Ordered oldest first, so the last entry is the current state and the one before it is the
    /// state Undo returns to; it never holds more than 15 entries.
    /// </summary>
    private List<Record> records;
    /// <summary>
    /// Field logic handed in by the constructor, used only to look up restored objects by their ID
    /// after an undo.
    /// </summary>
    private SpielfeldLogik spielfeldScript;

    public RecordAblauf(SpielfeldLogik par) {
        records = new List<Record>();
        spielfeldScript = par;
    }


    /**
     * Wird immer aufgerufen wenn etwas neues erstellt wird.
     * Es werden die Vorstufen gespeischert.
     * Momentan sind da alle Schritte drauf!!
     */
    public void MakeNewRecord(Record par) {
        // With 15 entries, adding a 16th makes Count 16, so index 0 (the oldest snapshot) is
        // dropped and Count is back to 15.
        records.Add(par);
        if (records.Count > 15)
            records.RemoveAt(0);
    }

    /// <summary>
    /// One record is only the current state with nothing before it, so at least two are needed
    /// before Undo has a snapshot to go back to.
    /// </summary>
    public bool HatAufnahmen() {
        if (records.Count>1)
            return true;

        return false;
    }

    /**
     * sind auch schritte drauf, die man nicht rückgängig machen will.
     */
    public void Undo() {
        // The current selection is released before the field is rebuilt, because the selected
        // object belongs to the field that is about to be cleared.
        CreatorState cS = Singleton<CreatorGUI>.Instance.GetCreatorState();
        if (cS == CreatorState.OBJECT_CREATOR) {
            Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
        } else if (cS == CreatorState.RECORD_ACTION) {
            Singleton<RecordActionLogic>.Instance.UnselectSelectedPlayer();
        } else {
            // Only logs and carries on, so the undo still runs in any other editor state.
            Debug.LogError("Dieser Undo ist eigentlich unmöglich!");
        }
        // Requires at least two records, since with fewer the Count-2 index is out of range and
        // throws. For example, with 15 records, unterer is index 13 and oberer is index 14.
        Record unterer = records[records.Count-2];
        Record oberer = records[records.Count-1];

        // The field is cleared first so that LoadRecord rebuilds it from the snapshot alone rather
        // than adding objects on top of the current ones.
        Singleton<SpielfeldLogik>.Instance.ClearField(false, false);
        // The stored data set is not passed directly; the result of CloneMe is passed instead, so
        // the record kept in the list stays as it was saved.
        Singleton<CreatorControl>.Instance.LoadRecord(unterer.GetDatensatz().CloneMe());

        // The type of the step being undone decides which editor panel and sub-panel are reopened
        // and which object is selected again. The user then lands where that step was made.
        switch (oberer.GetRecType()) {
            // These steps affected no single existing object, so only the object creator panel is
            // reopened.
            case RecordType.DEFAULT_START:
            case RecordType.LOAD:
            case RecordType.CREATE_PLAYER:
            case RecordType.CLEAR_FIELD:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                break;
            case RecordType.CREATE_DRAWING_LINE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
                break;
            case RecordType.CREATE_DRAWING_SQUARE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Square_Select();
                break;
            case RecordType.CREATE_DRAWING_CIRCLE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Circle_Select();
                break;
            case RecordType.CREATE_DRAWING_TEXT:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
                Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Text_Select();
                break;
            case RecordType.CREATE_PUCK:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Puck_Select();
                break;
            case RecordType.CREATE_CONE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_Cone_Select();
                break;
            case RecordType.CREATE_RINKDIV:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_RinkDivider_Select();
                break;
            case RecordType.CREATE_STICK:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_Stick_Select();
                break;
            case RecordType.CREATE_TIRE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_Tire_Select();
                break;
            case RecordType.CREATE_TIRECART:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_Select();
                Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_TireCart_Select();
                break;
            case RecordType.CREATE_GOAL:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Goal_Select();
                break;
            case RecordType.CREATE_GOAL_TINY:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.GoalTiny_Select();
                break;
            case RecordType.SET_FIELD:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorGUI>.Instance.Presets_Select();
                break;
            case RecordType.CHANGE_POSITION:
            case RecordType.CHANGE_STICKSIDE:
            case RecordType.CHANGE_COLOR:
            case RecordType.CHANGE_NUMBER:
            case RecordType.ROTATE_PLAYER:
            case RecordType.SET_NEW_POS_PLAYER:
            case RecordType.DELETE_PLAYER:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                // The player is looked up by the stored ID on the field that LoadRecord just
                // rebuilt, which is why this switch must run after the load.
                Singleton<ObjectCreatorLogic>.Instance.SelectNewPlayer(spielfeldScript.GetSpieler(oberer.GetSelectedObjID()));
                break;
            case RecordType.EDIT_DRAWING_LINE:
            case RecordType.SET_NEW_POS_LINE:
            case RecordType.DELETE_DRAWING_LINE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectDrawLine(spielfeldScript.GetDrawLine(oberer.GetSelectedObjID()));
                break;
            case RecordType.EDIT_DRAWING_SQUARE:
            case RecordType.SET_NEW_POS_SQUARE:
            case RecordType.DELETE_DRAWING_SQUARE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectSquare(spielfeldScript.GetSquare(oberer.GetSelectedObjID()));
                break;
            case RecordType.EDIT_DRAWING_CIRCLE:
            case RecordType.SET_NEW_POS_CIRCLE:
            case RecordType.DELETE_DRAWING_CIRCLE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectCircle(spielfeldScript.GetCircle(oberer.GetSelectedObjID()));
                break;
            case RecordType.EDIT_DRAWING_TEXT:
            case RecordType.SET_NEW_POS_TEXT:
            case RecordType.DELETE_DRAWING_TEXT:
            case RecordType.ROTATE_DRAWING_TEXT:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectText(spielfeldScript.GetDrawText(oberer.GetSelectedObjID()));
                break;
            case RecordType.ROTATE_GOAL:
            case RecordType.SET_NEW_POS_GOAL:
            case RecordType.DELETE_GOAL:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectGoal(spielfeldScript.GetGoal(oberer.GetSelectedObjID()));
                break;
            case RecordType.ROTATE_GOAL_TINY:
            case RecordType.SET_NEW_POS_GOAL_TINY:
            case RecordType.DELETE_GOAL_TINY:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectGoalTiny(spielfeldScript.GetGoalTiny(oberer.GetSelectedObjID()));
                break;
            case RecordType.SET_NEW_POS_PUCK:
            case RecordType.DELETE_PUCK:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectPuck(spielfeldScript.GetPuck(oberer.GetSelectedObjID()));
                break;
            case RecordType.SET_NEW_POS_CONE:
            case RecordType.DELETE_CONE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectCone(spielfeldScript.GetCone(oberer.GetSelectedObjID()));
                break;
            case RecordType.ROTATE_STICK:
            case RecordType.SET_NEW_POS_STICK:
            case RecordType.DELETE_STICK:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectStick(spielfeldScript.GetStick(oberer.GetSelectedObjID()));
                break;
            case RecordType.ROTATE_RINKDIV:
            case RecordType.SET_NEW_POS_RINKDIV:
            case RecordType.DELETE_RINKDIV:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectRinkDiv(spielfeldScript.GetRinkDiv(oberer.GetSelectedObjID()));
                break;
            case RecordType.SET_NEW_POS_TIRE:
            case RecordType.DELETE_TIRE:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectTire(spielfeldScript.GetTire(oberer.GetSelectedObjID()));
                break;
            case RecordType.SET_NEW_POS_TIRECART:
            case RecordType.DELETE_TIRECART:
                Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
                Singleton<ObjectCreatorLogic>.Instance.SelectTireCart(spielfeldScript.GetTireCart(oberer.GetSelectedObjID()));
                break;
            // Path and timing steps reopen the record-action panel with the player selected again.
            // The status is set after the selection so the panel ends up in its player-selected
            // state.
            case RecordType.SKATE:
            case RecordType.TAKE_PUCK:
            case RecordType.TIME:
            case RecordType.PASS:
            case RecordType.SHOOT:
            case RecordType.DUMP:
            case RecordType.MOVE_EVENT_TIME:
            case RecordType.EDIT_TURN_TO_LEFT:
            case RecordType.EDIT_TURN_TO_RIGHT:
            case RecordType.EDIT_SHOT_TO_SLAP:
            case RecordType.EDID_SHOT_TO_SNAP:
            case RecordType.EDIT_SHOT_TO_WRIST:
            case RecordType.EDIT_SHOT_TO_BACKHAND:
            case RecordType.REMOVE_LAST_PATH:
                Singleton<CreatorGUI>.Instance.RecordAction_Select();
                Singleton<RecordActionLogic>.Instance.SelectNewPlayer(spielfeldScript.GetSpieler(oberer.GetSelectedObjID()));
                Singleton<RecordActionLogic>.Instance.SetRecordActionStatus(RecordActionState.PLAYER_SELECTED);
                break;
            // Timing and fade edits on drawings reselect the drawing object in record-action mode
            // instead of in the object creator.
            case RecordType.MOVE_EVENT_TIMING_LINE:
            case RecordType.EDIT_EVENT_FADE_LINE:
                Singleton<CreatorGUI>.Instance.RecordAction_Select();
                Singleton<RecordActionLogic>.Instance.SelectNewDrawingObject(spielfeldScript.GetDrawLine(oberer.GetSelectedObjID()));
                break;
            case RecordType.MOVE_EVENT_TIMING_SQUARE:
            case RecordType.EDIT_EVENT_FADE_SQUARE:
                Singleton<CreatorGUI>.Instance.RecordAction_Select();
                Singleton<RecordActionLogic>.Instance.SelectNewDrawingObject(spielfeldScript.GetSquare(oberer.GetSelectedObjID()));
                break;
            case RecordType.MOVE_EVENT_TIMING_CIRCLE:
            case RecordType.EDIT_EVENT_FADE_CIRCLE:
                Singleton<CreatorGUI>.Instance.RecordAction_Select();
                Singleton<RecordActionLogic>.Instance.SelectNewDrawingObject(spielfeldScript.GetCircle(oberer.GetSelectedObjID()));
                break;
            case RecordType.MOVE_EVENT_TIMING_TEXT:
            case RecordType.EDIT_EVENT_FADE_TEXT:
                Singleton<CreatorGUI>.Instance.RecordAction_Select();
                Singleton<RecordActionLogic>.Instance.SelectNewDrawingObject(spielfeldScript.GetDrawText(oberer.GetSelectedObjID()));
                break;

            default:
                // An unknown type only logs; the field is already restored, and the record is
                // still removed below.
                Debug.LogError("Achtung: recordType nicht erkannt! -> " + oberer.GetRecType().ToString());
                break;
        }
        // Removing the last entry makes unterer the new current state. For example, 15 records
        // become 14, and repeated undos stop at one record, when HatAufnahmen turns false.
        records.RemoveAt(records.Count - 1);
        // Both panels re-check the shortened history to enable or disable their undo controls.
        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
        Singleton<RecordActionGUI>.Instance.Enable_UndoIfRecords();
    }



    /**
     * Für Übersetzen von Number-Change im ObjectHandler zu
     * Number-Change in CreatorControl - bzw ersetzet den Record
     * es stellte sich heraus, dass die Änderungen am Bild
     * im ObjektHandler geändert wurden und dann ein Record geändert wurde
     * im Creatorcontrol änderte man nur den Objekthandler Sprecher
     */
    public bool IstLetzterRecordEinCHANGE_NUMBERvonDiesemSpieler(short spielerID) {
        // Goes through HatAufnahmen, so with a single record this returns false even if that
        // record is a matching number change.
        if (HatAufnahmen()) {
            Record re=records[records.Count - 1];
            // Matches only when the last step is a number change for exactly this player ID. Then
            // a caller can replace that record instead of stacking a second one.
            if (re.GetRecType() == RecordType.CHANGE_NUMBER && re.GetSelectedObjID() == spielerID) {
                return true; 
            }
        }
        return false;
    }

    /// <summary>
    /// Drops every snapshot, including the current state, so Undo has nothing to restore until at
    /// least two new records are added.
    /// </summary>
    public void RecordAblaufLeeren() {
        records.Clear();
    }

    public void LetzteAufnahmeEntfernen() {
        // Pops the last snapshot without restoring the field or changing the selection, unlike
        // Undo. On an empty list it only logs.
        if(records.Count > 0) {
            records.RemoveAt(records.Count - 1);
        } else {
            Debug.Log("Achtung dies darf nicht vorkommen");
        }
    }
}
