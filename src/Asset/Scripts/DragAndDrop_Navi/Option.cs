/*
 * Drives one choice button under an event icon. It either edits a player waypoint's event (turn
 * direction, shot type, removal of the last path) or toggles the fade flag at the start or end of
 * a drawing. One of two Init overloads sets the label, the OptionType and which reference is used,
 * leaving the other reference null. Option_Down applies type and fade changes at once and logs a
 * Record through SpielfeldLogik's recorder, while REMOVE only highlights on press and does the
 * removal in Option_Select. Parent lookups assume the hierarchy TimingLine / EventIcon /
 * EventIconDetails / Options / Option.
 */
using UnityEngine;
using System;

public class Option : MonoBehaviour
{
    OptionType type;
    SpielerWegpunkt refWegpunkt;
    /// <summary>
    /// Only one of refWegpunkt and refDrawElement is set, depending on which Init overload ran.
    /// </summary>
    DrawElement refDrawElement;

    bool isDrawStart;
    bool istVonSpieler;
    /// <summary>
    /// Computed once in Init for REMOVE options. While it is true, REMOVE stays shown in colour
    /// index 2, and its press, release and select handlers do nothing.
    /// </summary>
    bool hatZuvieleZweigeNachPuckAbgabe = false;
    /// <summary>
    /// Set inside Option_Down only when a fade flag actually changes. It is reset there after the
    /// record is written, so it never carries over to the next press.
    /// </summary>
    bool fadeChange = false;

    /// <summary>
    /// Player overload: labels the button and, for turn and shot choices, uses colour index 1 (the
    /// selected colour elsewhere) when the waypoint's current event type equals the choice. WRIST
    /// corresponds to SCHUSS_GEZOGEN.
    /// </summary>
    public void Init(OptionType par, SpielerWegpunkt parRefWegpunkt)
    {
        istVonSpieler = true;
        refWegpunkt = parRefWegpunkt;
        type = par;

        switch (type)
        {
            case OptionType.REMOVE: //falls es ein REMOVE Event ist, Vollständig überschreiben, keine farb highlights und keine select funktion
                transform.Find("Type").GetComponent<TextMesh>().text = "REMOVE";

                // Behandlung Sonderfall: PUCK_ABGABE und hat zuviele Zweige danach --> REMOVE ausgrauen
                if (refWegpunkt.SpielerEvent.IstPuckAbgabeEvent())
                {
                    hatZuvieleZweigeNachPuckAbgabe =
                        Singleton<SpielfeldLogik>.Instance.GetPuckScript(refWegpunkt.SpielerEvent.BeteiligtePuckID).HatPuckWeitereZweigeNachAbgabeAnimation(Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), refWegpunkt);
                    if (hatZuvieleZweigeNachPuckAbgabe)
                        transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(2);
                }

                break;
            case OptionType.LEFT_TURN:
                transform.Find("Type").GetComponent<TextMesh>().text = "LEFT"; //Ist die option für das Drehen die aktuelle, wird sie farblich angezeigt.
                if (parRefWegpunkt.SpielerEvent.OnIceEventType == OnIceEventType.DREHEN_LINKS)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;
            case OptionType.RIGHT_TURN:
                transform.Find("Type").GetComponent<TextMesh>().text = "RIGHT";
                if (parRefWegpunkt.SpielerEvent.OnIceEventType == OnIceEventType.DREHEN_RECHTS)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;
            case OptionType.SLAP:
                transform.Find("Type").GetComponent<TextMesh>().text = "SLAP";
                if (parRefWegpunkt.SpielerEvent.OnIceEventType == OnIceEventType.SCHUSS_SLAP)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;
            case OptionType.WRIST:
                transform.Find("Type").GetComponent<TextMesh>().text = "WRIST";
                if (parRefWegpunkt.SpielerEvent.OnIceEventType == OnIceEventType.SCHUSS_GEZOGEN)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;
            case OptionType.SNAP:
                transform.Find("Type").GetComponent<TextMesh>().text = "SNAP";
                if (parRefWegpunkt.SpielerEvent.OnIceEventType == OnIceEventType.SCHUSS_SNAP)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;
            case OptionType.BACKHAND:
                transform.Find("Type").GetComponent<TextMesh>().text = "BACK";
                if (parRefWegpunkt.SpielerEvent.OnIceEventType == OnIceEventType.SCHUSS_BACKHAND)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;

            default:
                print("Option not yet configured"); break;
        }
    }

    /// <summary>
    /// Drawing overload: isFadeOption picks the FADE_ON or FADE_OFF role. isActive sets the initial
    /// highlight, which SetupForDrawing derives from the element's StartFade or EndFade.
    /// </summary>
    public void Init(DrawElement parRefDrawElement, bool parIsStart, bool isFadeOption, bool isActive)
    {
        istVonSpieler = false;
        refDrawElement = parRefDrawElement;
        isDrawStart = parIsStart;

        if (isFadeOption)
        {
            transform.Find("Type").GetComponent<TextMesh>().text = "FADE";
            type = OptionType.FADE_ON;
        }
        else
        {
            transform.Find("Type").GetComponent<TextMesh>().text = "OFF";
            type = OptionType.FADE_OFF;
        }

        // The highlight follows isActive, not the element's flags, so the caller must pass the
        // matching value.
        MarkOption(isActive);
    }

    /// <summary>
    /// Uses colour index 1 when true and 3 when false; index 3 is also what OptionVisibleDeselect
    /// uses.
    /// </summary>
    public void MarkOption(bool par)
    {
        if (par)
            transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
        else
            transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(3);
    }

    /// <summary>
    /// Applies a choice on press. Each player choice does nothing if the event already has that
    /// type, so repeated presses make no duplicate records. Otherwise it dims the siblings,
    /// highlights this button, changes the event type, and logs a Record with the selected player's
    /// ID and GetSpielfeldDM's data.
    /// </summary>
    public void Option_Down()  //down bedeutet press
    {
        switch (type)
        {
            case OptionType.LEFT_TURN:
                if (refWegpunkt.SpielerEvent.OnIceEventType != OnIceEventType.DREHEN_LINKS)
                {
                    // Dim first, then highlight, so only the new choice ends up in colour 1.
                    transform.parent.parent.GetComponent<EventIconDetails>().AlleOptionsVisibleDeselect();
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                    refWegpunkt.SpielerEvent.OnIceEventType = OnIceEventType.DREHEN_LINKS;

                    // Turn changes also update the notation image at the event's IconIndex and the
                    // owning EventIcon's image; the shot cases below change only the type and log
                    // a record.
                    Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerAnimation().ResetNotationsIcon(refWegpunkt.SpielerEvent.IconIndex, OnIceEventType.DREHEN_LINKS); //setzt die Bilder der Notation um
                    transform.parent.parent.parent.GetComponent<EventIcon>().SetIcon(OnIceEventType.DREHEN_LINKS); //Setzt das Event Icon um den EventIcon an dem die Optionsliste dranhängt

                    Record theRecord = new Record(RecordType.EDIT_TURN_TO_LEFT, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                    Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                }
                break;

            case OptionType.RIGHT_TURN:
                if (refWegpunkt.SpielerEvent.OnIceEventType != OnIceEventType.DREHEN_RECHTS)
                {
                    transform.parent.parent.GetComponent<EventIconDetails>().AlleOptionsVisibleDeselect();
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                    refWegpunkt.SpielerEvent.OnIceEventType = OnIceEventType.DREHEN_RECHTS;

                    Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerAnimation().ResetNotationsIcon(refWegpunkt.SpielerEvent.IconIndex, OnIceEventType.DREHEN_RECHTS);
                    transform.parent.parent.parent.GetComponent<EventIcon>().SetIcon(OnIceEventType.DREHEN_RECHTS);

                    Record theRecord = new Record(RecordType.EDIT_TURN_TO_RIGHT, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                    Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                }
                break;

            case OptionType.SLAP:
                if (refWegpunkt.SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_SLAP)
                {
                    transform.parent.parent.GetComponent<EventIconDetails>().AlleOptionsVisibleDeselect();
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                    refWegpunkt.SpielerEvent.OnIceEventType = OnIceEventType.SCHUSS_SLAP;

                    Record theRecord = new Record(RecordType.EDIT_SHOT_TO_SLAP, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                    Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                }
                break;

            case OptionType.SNAP:
                if (refWegpunkt.SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_SNAP)
                {
                    transform.parent.parent.GetComponent<EventIconDetails>().AlleOptionsVisibleDeselect();
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                    refWegpunkt.SpielerEvent.OnIceEventType = OnIceEventType.SCHUSS_SNAP;

                    Record theRecord = new Record(RecordType.EDID_SHOT_TO_SNAP, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                    Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                }
                break;

            case OptionType.WRIST:
                if (refWegpunkt.SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_GEZOGEN)
                {
                    transform.parent.parent.GetComponent<EventIconDetails>().AlleOptionsVisibleDeselect();
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                    refWegpunkt.SpielerEvent.OnIceEventType = OnIceEventType.SCHUSS_GEZOGEN;

                    Record theRecord = new Record(RecordType.EDIT_SHOT_TO_WRIST, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                    Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                }
                break;

            case OptionType.BACKHAND:
                if (refWegpunkt.SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_BACKHAND)
                {
                    transform.parent.parent.GetComponent<EventIconDetails>().AlleOptionsVisibleDeselect();
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                    refWegpunkt.SpielerEvent.OnIceEventType = OnIceEventType.SCHUSS_BACKHAND;

                    Record theRecord = new Record(RecordType.EDIT_SHOT_TO_BACKHAND, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                    Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                }
                break;


            // REMOVE only highlights here; Option_Up undoes the colour and Option_Select performs
            // the removal.
            case OptionType.REMOVE:
                if(!hatZuvieleZweigeNachPuckAbgabe)
                    transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(1);
                break;

            // Sets StartFade or EndFade, depending on which end this option was created for. If
            // that flag was already on, nothing changes and no record is made.
            // MarkDrawOptionFadeOn(true) then highlights FADE and dims its OFF sibling.
            case OptionType.FADE_ON:
                
                if (isDrawStart)
                {
                    if (!refDrawElement.StartFade)
                    {
                        refDrawElement.StartFade = true;
                        transform.parent.parent.GetComponent<EventIconDetails>().MarkDrawOptionFadeOn(true);
                        fadeChange = true;
                    }
                }
                else
                {
                    if (!refDrawElement.EndFade)
                    {
                        refDrawElement.EndFade = true;
                        transform.parent.parent.GetComponent<EventIconDetails>().MarkDrawOptionFadeOn(true);
                        fadeChange = true;
                    }
                }

                if (fadeChange)
                {
                    Record theRecord;
                    // The record type comes from the currently selected drawing object's type,
                    // while the ID comes from refDrawElement. An unlisted type only prints a
                    // message and logs no record. Turning fade on and off share the same record
                    // type per shape.
                    switch (Singleton<RecordActionLogic>.Instance.GetSelectedDrawObjectBehaviourScript().GetDrawingType())
                    {
                        case DrawingType.Line:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_LINE, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        case DrawingType.Circle:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_CIRCLE, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        case DrawingType.Square:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_SQUARE, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        case DrawingType.Text:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_TEXT, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        default:
                            print("Attention, record of drawing type needs to be defined");
                            break;
                    }
                    fadeChange = false;
                }
                break;

            // Mirror of FADE_ON: clears the flag only if it is set, and
            // MarkDrawOptionFadeOn(false) highlights OFF.
            case OptionType.FADE_OFF:
                
                if (isDrawStart)
                {
                    if (refDrawElement.StartFade)
                    {
                        refDrawElement.StartFade = false;
                        transform.parent.parent.GetComponent<EventIconDetails>().MarkDrawOptionFadeOn(false);
                        fadeChange = true;
                    }
                }
                else
                {
                    if (refDrawElement.EndFade)
                    {
                        refDrawElement.EndFade = false;
                        transform.parent.parent.GetComponent<EventIconDetails>().MarkDrawOptionFadeOn(false);
                        fadeChange = true;
                    }
                }

                if (fadeChange)
                {
                    Record theRecord;
                    switch (Singleton<RecordActionLogic>.Instance.GetSelectedDrawObjectBehaviourScript().GetDrawingType())
                    {
                        case DrawingType.Line:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_LINE, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        case DrawingType.Circle:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_CIRCLE, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        case DrawingType.Square:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_SQUARE, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        case DrawingType.Text:
                            theRecord = new Record(RecordType.EDIT_EVENT_FADE_TEXT, refDrawElement.DrawingID, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
                            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
                            break;
                        default:
                            print("Attention, record of drawing type needs to be defined");
                            break;
                    }
                    fadeChange = false;
                }
                break;

            default:
                print("Option not yet configured"); break;
        }
    }

    /// <summary>
    /// Restores colour 3 after a REMOVE press; other options keep the colour Option_Down gave them.
    /// </summary>
    public void Option_Up()
    {
        if (IstOptionRemove() && !hatZuvieleZweigeNachPuckAbgabe)
        {
            transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(3);
        }
    }

    /// <summary>
    /// Removes the selected player's last path on release. It closes the record-action GUI by
    /// selecting cancel and then OK, drops the path, and recomputes the overall max time. It then
    /// reloads the TimingLine four levels up and unselects the player. Finally it passes the last
    /// waypoint's Timing and the player's ID to BewegeAlleTimingSchattenVorwaertsZurZeitAusser.
    /// That waypoint is read after RemoveLastPath, so it is the path's new end.
    /// </summary>
    public void Option_Select()
    {
        if (IstOptionRemove() && !hatZuvieleZweigeNachPuckAbgabe)
        {
            Singleton<RecordActionGUI>.Instance.RA_Cancel_Select();  //als wärs ein cancel button gewesen
            Singleton<RecordActionGUI>.Instance.RA_OK_Select();
            Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerAnimation().RemoveLastPath();
            Singleton<SpielfeldLogik>.Instance.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();            

            transform.parent.parent.parent.parent.GetComponent<TimingLine>().TimingLineNeuLadenFuerBestehendenSpieler();            

            Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().UnselectPlayerDisableCamSetToEndPosAndRotAndHandlePuck();

            Singleton<SpielfeldLogik>.Instance.BewegeAlleTimingSchattenVorwaertsZurZeitAusser(Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerAnimation().GetLetzterWegpunktDM().Timing, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID());

            // Logged after all the steps above, so GetSpielfeldDM is read only once the removal
            // and reload are done.
            Record theRecord = new Record(RecordType.REMOVE_LAST_PATH, Singleton<RecordActionLogic>.Instance.GetSelectedSpielerScript().GetSpielerID(), Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
            Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(theRecord);
        }
    }

    public void OptionVisibleDeselect()
    {
        transform.Find("Type").GetComponent<ColorSetter>().SetTextMeshColor(3);
    }

    /// <summary>
    /// Used by EventIconDetails for layout spacing and to leave REMOVE out of
    /// AlleOptionsVisibleDeselect.
    /// </summary>
    public bool IstOptionRemove()
    {
        if (type == OptionType.REMOVE)
            return true;
        else
            return false;
    }
}
