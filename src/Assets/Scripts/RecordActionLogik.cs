/*
 * Runs the creator's record-action mode as a state machine that advances once per frame while it
 * is switched on. LateUpdate reads the current mouse or touch event from the input singleton and
 * raycasts through the tactics camera. Depending on raStatus, it then selects players or drawing
 * shapes, drags the selected player across the ice, or completes a pass, shot or dump-in target
 * pick. Each completed action is stored as a Record in the field's recordings, and the timing line
 * is reloaded for the selected player. Selection lives in paired fields (transform plus component)
 * that the Select/Unselect methods keep in step. Other code turns the mode on with SetOn, enters
 * the pass, shoot and dump states through SetRecordActionStatus and SetDumpStarted, and suspends
 * input with SetInterActionFreeze or SetEventManipulation.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordActionLogic : Singleton<RecordActionLogic> {

    /// <summary>
    /// Instantiated once for each dump-in segment by tempDumpLinieErzeugen; every copy is tracked
    /// in tempLinien until TempDumpLinienClear destroys it.
    /// </summary>
    public GameObject NotationsLiniePrefab;
    /// <summary>
    /// Marker placed at the end point of the newest dump segment. Its renderer is switched on after
    /// the first segment is drawn and switched off again by TempDumpLinienClear.
    /// </summary>
    public GameObject TempDot;
    
    /// <summary>
    /// Selects which branch of LateUpdate's switch runs. SetOn, SetInterActionFreeze and
    /// UnselectSelectedDrawingObject all reset it to NO_SELECTED.
    /// </summary>
    private RecordActionState raStatus;
    /// <summary>
    /// Single slot shared by SetInterActionFreeze and SetEventManipulation; turning either one off
    /// restores whatever state was saved last.
    /// </summary>
    private RecordActionState beforeStatus;

    /// <summary>
    /// LateUpdate ignores all input while this is false. SetOn assigns it only after it has reset
    /// selection and state.
    /// </summary>
    private bool on; //Ist gerade der Baumodus des Creators aktiv ?

    /// <summary>
    /// Ordered dump-in path points. The first entry is the stick position of the player's last
    /// waypoint; the rest are tapped ice points with y forced to 0. The whole list goes to DumpIn
    /// once the end is tapped. Only SetDumpStarted clears it.
    /// </summary>
    private List<Vector3> dumpPositions = new List<Vector3>();
    /// <summary>
    /// Temporary preview line objects for the dump-in path. They are owned here and destroyed only
    /// in TempDumpLinienClear.
    /// </summary>
    private List<GameObject> tempLinien = new List<GameObject>();

    private InputHandler inputScript;
    private SpielfeldLogik spielfeldScript;         //Spielfeld welches die main-Datenstruktur verwaltet
    /// <summary>
    /// Every branch of LateUpdate calls CheckIfRayHitSomething before it reads GetHitTransform or
    /// GetHitPos, so the hit data always comes from the current frame's ray.
    /// </summary>
    private ScreenTouchObjectHit screenTouchScript; //ScreenTouch-Script bei dem Bauen-aktiv gesetzt wird

    /// <summary>
    /// Always assigned and cleared together with selectedSpielerScript; selectedSpieler is the
    /// field tested for "is a player selected".
    /// </summary>
    private Transform selectedSpieler;  //aktuell ausgewählter Spieler
    private Spieler selectedSpielerScript;
    /// <summary>
    /// Holds the parent of the tagged child that was hit, because the tags sit on child objects
    /// while DrawObjectBehaviour sits on the parent.
    /// </summary>
    private Transform selectedDrawingObject;
    private DrawObjectBehaviour selectedDrawingBehaviourScript;

    /// <summary>
    /// Converts the pointer's screen position to a world point while dragging.
    /// </summary>
    private Camera taktikCam;   //TaktikKamera, wird für check ob Spieler an den Rand gezogen wurden benvötigt (man darf sie nicht auf den Wall ziehen)

    private Vector3 mousePoint;
    /// <summary>
    /// Offset from the pointer's world point to the player at the moment the drag starts. Keeping
    /// it stops the player from jumping so that its centre sits under the finger. Example: player
    /// at (2,0,3) and pointer at (1.5,0,3.5) give (0.5,0,-0.5); if the pointer later moves to
    /// (4,0,4), the player lands at (4.5,0,3.5).
    /// </summary>
    private Vector3 verschiebung;

    private TimingLine timingLineScript; //Ebene, welche Einblick gibt wofür alle Spieler benutzt werden (auch Spieler die in der Zukunft sind)
    /// <summary>
    /// True when the next ice tap in SELECT_DUMP_IN_POS starts a new dump path rather than
    /// extending the current one.
    /// </summary>
    private bool dumpStarted;

    /// <summary>
    /// While its status is ACTIVE, pressing and dragging on the selected player does not start a
    /// drag.
    /// </summary>
    private TimingCheckLogic timingChecker;
    // Use this for initialization
    void Awake () {

        // Only the collaborators are looked up here. If any of the fixed child paths below is
        // missing, Find returns null and the chained GetComponent call throws at start-up.
        inputScript = Singleton<InputHandler>.Instance;
        spielfeldScript = Singleton<SpielfeldLogik>.Instance;
        screenTouchScript = new ScreenTouchObjectHit("TaktikCam");

        taktikCam = GameObject.Find("Kameras").transform.Find("TaktikCam").GetComponent<Camera>();
        timingLineScript = transform.Find("NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine").GetComponent<TimingLine>();
        timingChecker = transform.Find("NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine/TimePassedButton").GetComponent<TimingCheckLogic>();
    }
    // Update is called once per frame
    void LateUpdate()
    {
        // The whole state machine is skipped while the mode is off, so states set from outside
        // take effect only once SetOn(true) has run.
        if (on == true)
        {
            switch (raStatus)
            {
                // Both states discard all input. They end only when SetInterActionFreeze(false) or
                // SetEventManipulation(false) restores beforeStatus.
                case RecordActionState.INTERACTION_FREEZE:
                    break;
                case RecordActionState.EVENT_MANIPULATION:
                    break;
                // Nothing is selected, so a fresh click or tap that hits a collider can select a
                // player, a shape, or a player through one of its event waypoints on the ice.
                case RecordActionState.NO_SELECTED:     //nichts ausgewählt

                    // ----------------------------- ANFANG -------------------------------
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP) && screenTouchScript.CheckIfRayHitSomething() == true)
                    {
                        // Both kinds of selection are cleared before the new player is selected,
                        // because SelectNewPlayer does not release the previous one itself.
                        if (screenTouchScript.GetHitTransform().tag == "Spieler")
                        {
                            UnselectSelectedDrawingObject();
                            UnselectSelectedPlayer();
                            SelectNewPlayer(screenTouchScript.GetHitTransform());
                            raStatus = RecordActionState.PLAYER_SELECTED;
                        }
                        else if (screenTouchScript.GetHitTransform().tag == "DrawLine" ||
                            screenTouchScript.GetHitTransform().tag == "Square" ||
                            screenTouchScript.GetHitTransform().tag == "Circle" ||
                            screenTouchScript.GetHitTransform().tag == "DrawText")
                        {
                            // The shape tags sit on a child object, so the parent is passed as the
                            // drawing object.
                            UnselectSelectedPlayer();
                            UnselectSelectedDrawingObject();
                            SelectNewDrawingObject(screenTouchScript.GetHitTransform().parent);
                            raStatus = RecordActionState.DRAWING_SELECTED;
                        }
                        else if (screenTouchScript.GetHitTransform().tag == "Eis")
                        {
                            // A tap on bare ice still selects a player if it lands near one of any
                            // player's event waypoints. That player's exact waypoint is then
                            // looked up again so the matching icon can be highlighted. If no
                            // waypoint is near, the state stays NO_SELECTED.
                            Spieler hitPlayer = spielfeldScript.IsAnyPlayersEventWegpunktNearTouch(screenTouchScript.GetHitPos());
                            if(hitPlayer != null)
                            {
                                UnselectSelectedPlayer();
                                SelectNewPlayer(hitPlayer.transform);
                                SpielerWegpunkt result = selectedSpielerScript.IsAnyEventWegpunktNearTouch(screenTouchScript.GetHitPos());

                                if (result != null) //Event-Icon am Eis getroffen !
                                {
                                    timingLineScript.SelectEventIconThatIsReferredTo(result);
                                }
                                raStatus = RecordActionState.PLAYER_SELECTED;
                            }
                        }
                    }
                    // ----------------------------- ENDE -------------------------------
                    break;

                // With fewer than two touches, a tap changes the selection or picks an event, and
                // a drag on the selected player starts moving it. Two or more touches at once drop
                // the selection.
                case RecordActionState.PLAYER_SELECTED:     // Spieler ausgewählt
                    if (Input.touchCount < 2)
                    {
                        if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)
                        {
                            // ----------------------------- ANFANG -------------------------------
                            if (screenTouchScript.CheckIfRayHitSomething())
                            {
                                if (screenTouchScript.GetHitTransform().tag == "Spieler")
                                {
                                    // Tapping a different player switches the selection. Tapping
                                    // the same player again resets the timing-line icons and
                                    // highlights its last event.
                                    if (screenTouchScript.GetHitTransform() != selectedSpieler)
                                    {
                                        UnselectSelectedPlayer();
                                        SelectNewPlayer(screenTouchScript.GetHitTransform());
                                        raStatus = RecordActionState.PLAYER_SELECTED;
                                    }
                                    else
                                    {
                                        timingLineScript.AlleIconsAufInactive();
                                        timingLineScript.SelectLastEventIconOfSelectedPlayer();
                                    }
                                }
                                else if (screenTouchScript.GetHitTransform().tag == "DrawLine" ||
                                    screenTouchScript.GetHitTransform().tag == "Square" ||
                                    screenTouchScript.GetHitTransform().tag == "Circle" ||
                                    screenTouchScript.GetHitTransform().tag == "DrawText")
                                {
                                    // Choosing a shape drops the player selection and moves the
                                    // state to DRAWING_SELECTED.
                                    if (screenTouchScript.GetHitTransform().parent != selectedDrawingObject)
                                    {
                                        UnselectSelectedPlayer();
                                        SelectNewDrawingObject(screenTouchScript.GetHitTransform().parent);
                                        raStatus = RecordActionState.DRAWING_SELECTED;
                                    }
                                }
                                else if (screenTouchScript.GetHitTransform().tag == "Eis")
                                {

                                    // An ice tap is first checked against the selected player's
                                    // own event waypoints, then against every other player's. Only
                                    // when neither matches is the selection dropped.
                                    SpielerWegpunkt result = selectedSpielerScript.IsAnyEventWegpunktNearTouch(screenTouchScript.GetHitPos());

                                    if (result != null) //Event-Icon am Eis gertoffen !
                                    {
                                        timingLineScript.SelectEventIconThatIsReferredTo(result);
                                    }
                                    else
                                    {
                                        Spieler hitPlayer = spielfeldScript.IsAnyPlayersEventWegpunktNearTouch(screenTouchScript.GetHitPos());
                                        if (hitPlayer != null)
                                        {
                                            UnselectSelectedPlayer();
                                            SelectNewPlayer(hitPlayer.transform);
                                            result = selectedSpielerScript.IsAnyEventWegpunktNearTouch(screenTouchScript.GetHitPos());
                                            if (result != null) //Event-Icon am Eis gertoffen !
                                            {
                                                timingLineScript.SelectEventIconThatIsReferredTo(result);
                                            }
                                            raStatus = RecordActionState.PLAYER_SELECTED;
                                        }
                                        else
                                        {
                                            //hat nichts getroffen
                                            UnselectSelectedPlayer();
                                            // Restores the no-selection help text: the
                                            // player-select hint and the shape-select hint on two
                                            // lines.
                                            Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Select") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Shape_Select"),false,false);
                                            raStatus = RecordActionState.NO_SELECTED;
                                        }
                                    }

                                }
                            }
                            // ----------------------------- ENDE -------------------------------
                        }
                        else if (inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG || inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD || inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)
                        {
                            // A drag starts only if the timing checker is not ACTIVE and the ray
                            // hits the selected player itself. Dragging anywhere else does nothing
                            // in this state.
                            if (timingChecker.GetStatus() != TimingCheckState.ACTIVE && screenTouchScript.CheckIfRayHitSomething())
                            {
                                if (screenTouchScript.GetHitTransform() == selectedSpieler)
                                {
                                    // Called at drag start, before the state switches to
                                    // BEING_DRAGGED.
                                    selectedSpielerScript.SetzeMarkerIconPosition(true, new Vector3(0, 0, 0));

                                    raStatus = RecordActionState.BEING_DRAGGED;
                                    // Enlarged here and shrunk back with ScaleToNormalSize(5) in
                                    // DRAG_RELEASED.
                                    selectedSpieler.Find("Container").GetComponent<IconScaler>().ScaleToDragSize(5);
                                    // y is zeroed so the offset is measured in the ice plane. This
                                    // offset is applied every frame in BEING_DRAGGED.
                                    mousePoint = taktikCam.ScreenToWorldPoint(Input.mousePosition);
                                    mousePoint.y = 0;
                                    verschiebung = selectedSpieler.localPosition - mousePoint;

                                    // The skate button graphics get colour 1 while dragging and
                                    // are set back to 3 in DRAG_RELEASED.
                                    transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
                                    transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/Graphic1").GetComponent<ColorSetter>().SetUnitySpriteColor(1);

                                    timingLineScript.AlleIconsAufInactive();
                                }
                            }
                        }
                    }
                    else
                    {
                        // A second finger, such as a pinch, cancels the selection instead of being
                        // read as a tap or drag.
                        UnselectSelectedPlayer();
                        Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Select") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Shape_Select"), false, false);
                        raStatus = RecordActionState.NO_SELECTED;
                    }

                    break;

                // BEING_DRAGGED runs each frame while the player is being moved. It ends in
                // DRAG_RELEASED when the pointer is lifted, leaves the ice, or a second finger
                // touches.
                case RecordActionState.BEING_DRAGGED:  //Spieler wird gerade bewegt

                    // These two calls run every frame of the drag, before the input is checked.
                    selectedSpielerScript.FreePuckCheck();
                    selectedSpielerScript.AktiviereGUInachSpielerActions();
                    if (Input.touchCount < 2)
                    {
                        if (inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG || inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD || inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)
                        {

                            // If the ray no longer hits ice, the player has been pulled onto a
                            // boundary. The drag then ends where it is and keeps its timing
                            // unchanged.
                            if (screenTouchScript.CheckIfRayHitIce())
                            {
                                mousePoint = taktikCam.ScreenToWorldPoint(Input.mousePosition);
                                mousePoint.y = 0;
                                // The pointer position plus the offset stored at drag start gives
                                // the new player position.
                                selectedSpieler.localPosition = mousePoint + verschiebung;
                                selectedSpielerScript.BodyAnDragAnpassen();

                                // The path-extension step returns true when it changed the path.
                                // Only then are the timing displays updated. The field-wide
                                // maximum is recomputed only when this player's time has grown
                                // past it.
                                if (selectedSpielerScript.GetSpielerAnimation().Action_LaufwegFortsetzen() == true)
                                {
                                    if (selectedSpielerScript.GetMaxZeit() > spielfeldScript.GetMaxZeit())
                                    {
                                        spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
                                    }
                                    timingLineScript.UpdatePlayBarRedZoneUsingActualMaxZeitAnd(selectedSpielerScript.GetStartZeit(), selectedSpielerScript.GetMaxZeit());
                                    timingLineScript.EndEventIconEntfernenFallsDa();
                                    timingLineScript.HilfsEventIconAnzeigen();
                                    timingLineScript.VorschauIconPositionierenBei(selectedSpielerScript.GetMaxZeit(), spielfeldScript.GetMaxZeit());
                                    // Moves every other player's timing shadow to this player's
                                    // current end time, so the other positions at that moment stay
                                    // visible while dragging.
                                    spielfeldScript.BewegeAlleTimingSchattenVorwaertsZurZeitAusser(selectedSpielerScript.GetMaxZeit(), selectedSpielerScript.GetSpielerID());
                                }
                            }
                            else
                            {
                                //Spieler nach Audah-, Abah-, DOwn oder Up-Wall ziehen -> Losgelassen, aber Timing noch unverändert
                                raStatus = RecordActionState.DRAG_RELEASED;
                            }

                        }else if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED)
                        {
                            //Maus oder Touch losgelassen, nach verschieben:
                            raStatus = RecordActionState.DRAG_RELEASED;
                        }
                    }
                    else
                    {
                        // A second touch during a drag releases the player as well.
                        raStatus = RecordActionState.DRAG_RELEASED;
                    }

                     break;

                // DRAG_RELEASED runs for a single frame and then always returns to
                // PLAYER_SELECTED. If the last waypoint's event is a notation icon, no path is
                // closed and no record is written, but the visuals are still reset.
                case RecordActionState.DRAG_RELEASED:
                    // Zuerst prüfen ob der Baumodus vllt gerade an ist, sonst Laufweg crearen
                    if (selectedSpielerScript.GetSpielerAnimation().GetLetzterWegpunktDM().SpielerEvent.GetNotationIstIcon() == false) //Wenn letzter Wegpunkt keine Notation ist, erstelle Laufweg:
                    {
                        selectedSpielerScript.GetSpielerAnimation().Action_LaufAbschliessen();
                        // The Record is built after the path is closed, from the player's ID and
                        // the field data model, and is then added to the recordings.
                        Record playerMovedRecord = new Record(RecordType.SKATE, selectedSpielerScript.GetSpielerID(), spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(playerMovedRecord);

                        // The maximum time is recomputed before the timing line reloads.
                        spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
                        timingLineScript.TimingLineNeuLadenFuerBestehendenSpieler();

                    }
                   
                    selectedSpieler.Find("Container").GetComponent<IconScaler>().ScaleToNormalSize(5);
                    // The action buttons are rebuilt from the player's current state, for example
                    // whether it has the puck or skates forward.
                    Singleton<RecordActionGUI>.Instance.Enable_Buttons_ByAvailableActions(true, selectedSpielerScript.GetHatPuck(), selectedSpielerScript.GetVorwaertsFahren(), selectedSpielerScript.GetSpielerDM().DefaultSpeedSetting, selectedSpielerScript.GetAmPuckAufnehmen());

                    transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
                    transform.Find("NORMAL/DRILL/RECORD_ACTION/ACTIONS_Skate/ACT_Select_SKATE/Graphic1").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
                    // Hides the helper icon that HilfsEventIconAnzeigen showed during the drag.
                    timingLineScript.HilfsEventIconAusblenden();
                    raStatus = RecordActionState.PLAYER_SELECTED;
                    break;

                // SELECT_PASS_TO_OBJECT waits for a tap on a player other than the passer. Any
                // other input is ignored, and the state stays until a valid target is tapped.
                case RecordActionState.SELECT_PASS_TO_OBJECT:   //Pass-Knopf wurde gedrückt
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)
                        && screenTouchScript.CheckIfRayHitSomething() 
                        && screenTouchScript.GetHitTransform().tag == "Spieler" 
                        && screenTouchScript.GetHitTransform() != selectedSpieler)
                    {
                        Spieler newSpieler = screenTouchScript.GetHitTransform().GetComponent<Spieler>();
                        // A receiver that already has a puck is ignored, and the state does not
                        // change.
                        if (newSpieler.GetHatPuck() == false)
                        {


                            // The pass is accepted only if the passer's last waypoint is later
                            // than the receiver's last set event. Example: passer at 3.0 and
                            // receiver at 3.4 are rejected, and the help text suggests 3.5 (3.4 +
                            // 0.1, rounded to one decimal).
                            if (selectedSpielerScript.GetSpielerDM().GetLetzterWegpunkt().Timing > newSpieler.GetSpielerAnimation().GetLetztenGesetztenEventInLaufweg().Timing)
                            {
                                 //PASS
                                short puckAmStock = selectedSpielerScript.GetPuckAmStockID();
                                // The puck ID is read once and given to both sides of the pass.
                                // The receiver also gets the passer's last waypoint and that
                                // puck's end time.
                                selectedSpielerScript.PassDenPuckAn(newSpieler, puckAmStock);
                                newSpieler.PassAnnehmen(puckAmStock, selectedSpielerScript.GetSpielerDM().GetLetzterWegpunkt(), spielfeldScript.GetPuckScript(puckAmStock).GetEndTime());

                                //RECORD
                                Record playerPuckPassedRecord = new Record(RecordType.PASS, selectedSpielerScript.GetSpielerID(), spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(playerPuckPassedRecord);

                                //TIMING
                                timingLineScript.TimingLineNeuLadenFuerBestehendenSpieler();
                                // Order matters: the timing line is reloaded first, so the last
                                // event icon that gets the explosion marker is the pass just
                                // added.
                                timingLineScript.ExplosionsIconWerfenBeimLetztenEventIcon();

                                //PASS-Knöpfe aus, Rest an
                                Singleton<RecordActionGUI>.Instance.Pass_Deselect();
                                // The has-puck argument is false because the passer has just given
                                // the puck away.
                                Singleton<RecordActionGUI>.Instance.Enable_Buttons_ByAvailableActions(true, false, selectedSpielerScript.GetVorwaertsFahren(), selectedSpielerScript.GetSpielerDM().DefaultSpeedSetting, selectedSpielerScript.GetAmPuckAufnehmen());
                                raStatus = RecordActionState.PLAYER_SELECTED;

                                Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"),false,false);
                            }
                            else
                            {
                                //PASS zu fruęh (Hand-/Fehlerkorrektur)
                                Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Pass_TooEarly") + "\n" +Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Pass_Fix_1") + " " + System.Math.Round((newSpieler.GetSpielerAnimation().GetLetztenGesetztenEventInLaufweg().Timing+0.1f),1).ToString()+" " + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Pass_Fix_2"),true,false);


                                Singleton<RecordActionGUI>.Instance.Pass_Deselect();
                                // After a rejected pass the pass mode is left, and the buttons are
                                // set with an explicit flag list instead of from the player's
                                // actions.
                                Singleton<RecordActionGUI>.Instance.Enable_Buttons(false, selectedSpielerScript.GetVorwaertsFahren(), selectedSpielerScript.GetSpielerDM().DefaultSpeedSetting, false, false, false, false, false, false, false, false, true);
                                raStatus = RecordActionState.PLAYER_SELECTED;
                            }
                        }
                    }

                    break;

                // SELECT_SHOOT_AT_OBJECT needs a tap on a collider tagged Tor or TorTiny. Other
                // input is ignored, and the state stays.
                case RecordActionState.SELECT_SHOOT_AT_OBJECT:
              
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP) 
                        && screenTouchScript.CheckIfRayHitSomething() 
                        && (screenTouchScript.GetHitTransform().tag == "Tor" || screenTouchScript.GetHitTransform().tag=="TorTiny"))
                    {
                        // The goal object handed over is the hit collider's grandparent.
                        selectedSpielerScript.SchussAufTor(screenTouchScript.GetHitTransform().parent.parent);
                        timingLineScript.TimingLineNeuLadenFuerBestehendenSpieler();
                        // The timing line is reloaded first, so the explosion marker lands on the
                        // shot event just created.
                        timingLineScript.ExplosionsIconWerfenBeimLetztenEventIcon();

                        Record playerShootRecord = new Record(RecordType.SHOOT, selectedSpielerScript.GetSpielerID(), spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(playerShootRecord);

                        //SHOOT-Knöpfe aus, Rest an
                        Singleton<RecordActionGUI>.Instance.Shoot_Deselect();
                        Singleton<RecordActionGUI>.Instance.Enable_Buttons_ByAvailableActions(true, false, selectedSpielerScript.GetVorwaertsFahren(), selectedSpielerScript.GetSpielerDM().DefaultSpeedSetting, selectedSpielerScript.GetAmPuckAufnehmen());
                        Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" +  Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"),false,false);
                        raStatus = RecordActionState.PLAYER_SELECTED;
                    }

                    break;

                // In SELECT_DUMP_IN_POS, each ice tap either starts, extends or finishes the
                // dump-in path.
                case RecordActionState.SELECT_DUMP_IN_POS:
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP) 
                        && (screenTouchScript.CheckIfRayHitSomething()) 
                        && screenTouchScript.GetHitTransform().tag == "Eis")
                    {
                        Vector3 punkt = screenTouchScript.GetHitPos();
                        // Flattened to the ice plane, so the distance test below compares points
                        // at equal height.
                        punkt.y = 0;

                        // Only the first line of the completion hint differs between Ringette and
                        // the other sport modes.
                        if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
                        {
                            Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_DumpRing_Fin_1") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Dump_Fin_2"),false,true);
                        }
                        else
                        {
                            Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Dump_Fin_1") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Dump_Fin_2"),false,true);
                        }
                        

                        if (dumpStarted == true)
                        {
                            // The first tap after SetDumpStarted(true) starts the path at the
                            // stick position of the player's last waypoint. It then appends the
                            // tapped point and draws the first preview segment.
                            dumpPositions.Add(selectedSpielerScript.GetSpielerDM().GetLetzterWegpunkt().GetKellenPosition());

                            dumpPositions.Add(punkt);
                            tempDumpLinieErzeugen(dumpPositions[dumpPositions.Count - 2], dumpPositions[dumpPositions.Count - 1]);

                            TempDot.GetComponent<Renderer>().enabled = true;
                            dumpStarted = false;
                        }
                        else
                        {
                            // Later taps finish the path when they land within 1 unit of the
                            // previous point. Example: last point (5,0,2) and tap (5.6,0,2.5) are
                            // about 0.78 apart, so the path ends; a tap at (6,0,3) is about 1.41
                            // away and adds a point. Reading the last entry requires a non-empty
                            // list, which the first tap's branch provides.
                            if (Vector3.Magnitude((punkt - dumpPositions[dumpPositions.Count-1])) < 1) //Ende getroffen
                            {
                                // The previews are removed before DumpIn receives the complete
                                // point list.
                                TempDumpLinienClear();
                                selectedSpielerScript.DumpIn(dumpPositions);

                                timingLineScript.TimingLineNeuLadenFuerBestehendenSpieler();
                                // The timing line is reloaded before the explosion marker is
                                // placed, so the marker goes on the new dump event.
                                timingLineScript.ExplosionsIconWerfenBeimLetztenEventIcon();

                                Record dumpRecord = new Record(RecordType.DUMP, selectedSpielerScript.GetSpielerID(), spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(dumpRecord);

                                Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"),false,false);
                                Singleton<RecordActionGUI>.Instance.Dump_Deselect();
                                Singleton<RecordActionGUI>.Instance.Enable_Buttons_ByAvailableActions(true, false, selectedSpielerScript.GetVorwaertsFahren(), selectedSpielerScript.GetSpielerDM().DefaultSpeedSetting, selectedSpielerScript.GetAmPuckAufnehmen());
                                raStatus = RecordActionState.PLAYER_SELECTED;
                            }
                            else
                            {
                                // Too far from the previous point, so the path grows by one
                                // segment drawn from the previous point to this one.
                                dumpPositions.Add(punkt);
                                tempDumpLinieErzeugen(dumpPositions[dumpPositions.Count - 2], dumpPositions[dumpPositions.Count - 1]);
                            }
                        }

                    }
                    break;

                // In DRAWING_SELECTED, a tap switches to a player or another shape, and a tap on
                // bare ice clears the selection.
                case RecordActionState.DRAWING_SELECTED:
                    if ((inputScript.GetCurrentMouseEvent()==MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent()==TouchEvent.TAP) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        if (screenTouchScript.GetHitTransform().tag == "Spieler")
                        { 
                            // The shape is released first because UnselectSelectedDrawingObject
                            // sets the state to NO_SELECTED; the state is set to PLAYER_SELECTED
                            // only afterwards.
                            UnselectSelectedDrawingObject();
                            UnselectSelectedPlayer();
                            SelectNewPlayer (screenTouchScript.GetHitTransform());
                            raStatus = RecordActionState.PLAYER_SELECTED;
                        }
                        else if(screenTouchScript.GetHitTransform().tag == "DrawLine" ||
                            screenTouchScript.GetHitTransform().tag == "Square" ||
                            screenTouchScript.GetHitTransform().tag=="Circle" ||
                            screenTouchScript.GetHitTransform().tag == "DrawText")
                        {
                            // Tapping the shape that is already selected changes nothing.
                            if (screenTouchScript.GetHitTransform().parent != selectedDrawingObject)
                            {
                                UnselectSelectedDrawingObject();
                                SelectNewDrawingObject(screenTouchScript.GetHitTransform().parent);
                                raStatus = RecordActionState.DRAWING_SELECTED;
                            }
                        }
                        else if(screenTouchScript.GetHitTransform().tag == "Eis")
                        {
                            //hat nichts getroffen
                            UnselectSelectedDrawingObject();

                            // The state is already NO_SELECTED after
                            // UnselectSelectedDrawingObject; the assignment makes that explicit.
                            raStatus = RecordActionState.NO_SELECTED;
                            Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Select") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Shape_Select"),false,false);
                        }
                    }
                    break;

                default:
                    // Reached for any state value that is not handled above; it only logs.
                    print("Spieler selected: falscher Status!");
                    break;
            }
        }
    }
    private void tempDumpLinieErzeugen(Vector3 parStartPos, Vector3 parEndPos)
    {
        // Each segment is a separate instance placed under TempObjekte so TempDumpLinienClear can
        // find and destroy it.
        GameObject tempLine = Instantiate(NotationsLiniePrefab);
        tempLine.transform.parent = transform.Find("NORMAL/DRILL/RECORD_ACTION/TempObjekte");

        tempLinien.Add(tempLine);
        // The segment is drawn as a PUCK_PASS straight line between the two points.
        tempLine.GetComponent<NotationsLinie>().SetzeGerade(LinienType.PUCK_PASS, parStartPos, parEndPos);

        // Vector3 is a struct, so raising y to 1 moves only the dot and leaves the stored path
        // point at y = 0.
        parEndPos.y = 1;
        TempDot.transform.position = parEndPos;

    }
    
    /// <summary>
    /// Destroys all preview lines and hides the dot. dumpPositions is left unchanged, and only
    /// SetDumpStarted clears it.
    /// </summary>
    public void TempDumpLinienClear()
    {
        foreach (GameObject linie in tempLinien)
        {
            Destroy(linie);
        }
        tempLinien.Clear();
        TempDot.GetComponent<Renderer>().enabled = false;
    }
    /// <summary>
    /// Marks the player as selected, refreshes its actions, shows its timing line, and moves the
    /// other players' shadows to its end time. It does not release the previous player, so callers
    /// must call UnselectSelectedPlayer first.
    /// </summary>
    public void SelectNewPlayer (Transform newPlayer)
    {
        if (newPlayer != null)
        {
            selectedSpielerScript = newPlayer.GetComponent<Spieler>();
            selectedSpielerScript.SetSelected(true);
            selectedSpielerScript.FreePuckCheck();
            selectedSpielerScript.AktiviereGUInachSpielerActions();

            timingLineScript.AktiviereTimingLineFuerSpieler(selectedSpielerScript);
            spielfeldScript.BewegeAlleTimingSchattenVorwaertsZurZeitAusser(selectedSpielerScript.GetMaxZeit(), selectedSpielerScript.GetSpielerID());

            Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Skate") + "\n" +Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Timing"),false,false);
            // Assigned last; until then GetIsPlayerSelcted still reports the previous value.
            selectedSpieler = newPlayer;
        }
        else
        {
            // The null case logs and clears selectedSpieler but leaves selectedSpielerScript as it
            // was.
            print("selectedSpieler = null, dies darf nicht vorkommen!");
            selectedSpieler = null;
        }
    }
    /// <summary>
    /// Clears the player selection and resets the shadows, timing line and buttons; the timing line
    /// and buttons are reset even when nothing was selected. raStatus is left unchanged, so callers
    /// set the next state themselves.
    /// </summary>
    public void UnselectSelectedPlayer()
    {
        if (selectedSpieler != null)
        {
            selectedSpielerScript.SetSelected(false);
            selectedSpieler = null;
            selectedSpielerScript = null;
            spielfeldScript.AlleTimingSchattenZuruecksetzen();
        }
        timingLineScript.AktiviereTimingLineFuerSpieler(null);
        // Among the flags given here, only one varies: it follows whether any recordings exist.
        Singleton<RecordActionGUI>.Instance.Enable_Buttons(false, true, SpeedSetting.FAST, false, false, false, false, false, false, spielfeldScript.GetAufnahmen().HatAufnahmen(), false, false);
    }
    /// <summary>
    /// Does nothing at all while the timing line's interaction is on. Otherwise it marks the shape
    /// as selected and opens its timing line using the data model that matches its tag.
    /// </summary>
    public void SelectNewDrawingObject(Transform newDrawingObject)
    {
        if (!timingLineScript.InteractionOn)
        {
            if (newDrawingObject != null)
            {
                selectedDrawingBehaviourScript = newDrawingObject.GetComponent<DrawObjectBehaviour>();
                selectedDrawingBehaviourScript.SetSelected(true, false);
                // The tag decides which component to read the data model from and which
                // DrawingType to pass. A tag outside these four leaves the timing line unchanged.
                if (selectedDrawingBehaviourScript.transform.tag == "DrawLine")
                {
                
                    timingLineScript.AktiviereTimingLineFuerDrawing(selectedDrawingBehaviourScript.GetComponent<StraightLine>().GetLinieDM(), DrawingType.Line);

                }
                else if (selectedDrawingBehaviourScript.transform.tag == "Square")
                {

                    timingLineScript.AktiviereTimingLineFuerDrawing(selectedDrawingBehaviourScript.GetComponent<Square>().GetSquareDM(), DrawingType.Square);

                }
                else if (selectedDrawingBehaviourScript.transform.tag == "Circle")
                {
        
                    timingLineScript.AktiviereTimingLineFuerDrawing(selectedDrawingBehaviourScript.GetComponent<Circle>().GetCircleDM(), DrawingType.Circle);

                }
                else if (selectedDrawingBehaviourScript.transform.tag == "DrawText")
                {

                    timingLineScript.AktiviereTimingLineFuerDrawing(selectedDrawingBehaviourScript.GetComponent<DrawText>().GetTextDM(), DrawingType.Text);

                }

                Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Shape_Timing"), false, false);
                selectedDrawingObject = newDrawingObject;


            }
            else
            {
                print("selectedObject = null, dies darf nicht vorkommen!");
                selectedDrawingObject = null;
            }
        }
    }
    /// <summary>
    /// Clears the shape selection, resets the shadows, timing line and buttons, and sets raStatus
    /// to NO_SELECTED. Callers that select something afterwards therefore have to set their state
    /// after this call, as LateUpdate does.
    /// </summary>
    public void UnselectSelectedDrawingObject()
    {
        if (selectedDrawingObject != null)
        {
            selectedDrawingBehaviourScript.SetSelected(false, false);
            selectedDrawingObject = null;
            selectedDrawingBehaviourScript = null;     
            spielfeldScript.AlleTimingSchattenZuruecksetzen();
        }
        // Passing null clears the drawing timing line; the Line type has no effect in that case.
        timingLineScript.AktiviereTimingLineFuerDrawing(null, DrawingType.Line);
        Singleton<RecordActionGUI>.Instance.Enable_Buttons(false, true, SpeedSetting.FAST, false, false, false, false, false, false, spielfeldScript.GetAufnahmen().HatAufnahmen(),false,false);
        raStatus = RecordActionState.NO_SELECTED;

    }
    public Spieler GetSelectedSpielerScript()
    {
        return selectedSpielerScript;
    }
    public DrawObjectBehaviour GetSelectedDrawObjectBehaviourScript()
    {
        return selectedDrawingBehaviourScript;
    }
    /// <summary>
    /// Tests the transform field, which SelectNewPlayer sets last and UnselectSelectedPlayer
    /// clears.
    /// </summary>
    public bool GetIsPlayerSelcted()
    {
        if (selectedSpieler != null)
        {
            return true;
        }
        return false;
    }
    public void SetSelectedObject (Transform par)
    {

    }   
    /// <summary>
    /// Clears the collected points on every call, whether it is passed true or false.
    /// </summary>
    public void SetDumpStarted(bool par)
    {
        dumpStarted = par;
        dumpPositions.Clear();
    }
    /// <summary>
    /// Used from outside to enter modes such as SELECT_PASS_TO_OBJECT or SELECT_DUMP_IN_POS;
    /// LateUpdate acts on the new state from the next frame.
    /// </summary>
    public void SetRecordActionStatus( RecordActionState par)
    {
        raStatus = par;
    }
    /// <summary>
    /// Turning the mode on recomputes the maximum time, makes event icons bold and draws the second
    /// ticks. Turning it off resets the cancel and OK buttons and clears the dump previews. Both
    /// directions then reset drawings, the timing checker, the selection, the help text and the
    /// state.
    /// </summary>
    public void SetOn(bool par)
    {
        if (par)
        {
             spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
            spielfeldScript.AlleEventIconsAufBold(true);
            timingLineScript.SekundenStricheSetzen();
        }
        else
        {
            Singleton<RecordActionGUI>.Instance.RA_Cancel_Select();
            Singleton<RecordActionGUI>.Instance.RA_OK_Select();
            TempDumpLinienClear();
        }

        spielfeldScript.AktiviereAlleDrawings(par);
        timingChecker.SetOn(par);
        // The shape is released before the player, and raStatus is then set explicitly, so the
        // mode always starts or ends in NO_SELECTED.
        UnselectSelectedDrawingObject();
        UnselectSelectedPlayer();
        Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Select")+"\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Shape_Select"),false,false);
        raStatus = RecordActionState.NO_SELECTED;
        // Set last, so LateUpdate sees the mode as on only after everything above has finished.
        on = par;
    }
    public bool GetOn()
    {
        return on;
    }
    public RecordActionState GetState()
    {
        return raStatus;
    }
    /// <summary>
    /// While frozen, LateUpdate ignores all input until this method is called with false.
    /// </summary>
    public void SetInterActionFreeze(bool par)
    {
        

        if (par)
        {
            TempDumpLinienClear();
            spielfeldScript.AlleSpielerUnselect();
            Singleton<RecordActionGUI>.Instance.Enable_Buttons(false, true, SpeedSetting.FAST, false, false, false, false, false, false, spielfeldScript.GetAufnahmen().HatAufnahmen(), false, false);
            raStatus = RecordActionState.NO_SELECTED;
            Singleton<RecordActionGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Action_Help_Player_Select"), false, false);
            timingLineScript.AktiviereTimingLineFuerSpieler(null);
            // beforeStatus is saved after raStatus has been forced to NO_SELECTED, so unfreezing
            // always returns to NO_SELECTED, with no selection restored.
            beforeStatus = raStatus;
            raStatus = RecordActionState.INTERACTION_FREEZE;
        }
        else
        {
            // Restores the saved state, which is NO_SELECTED unless SetEventManipulation(true) has
            // overwritten beforeStatus in the meantime.
            raStatus = beforeStatus;
        }
    }
    /// <summary>
    /// Unlike the freeze, this saves the actual prior state, so turning it off resumes exactly
    /// where LateUpdate left off.
    /// </summary>
    public void SetEventManipulation(bool par)
    {
        if (par)
        {
            beforeStatus = raStatus;
            raStatus = RecordActionState.EVENT_MANIPULATION;
        }
        else
        {
            raStatus = beforeStatus;
        }
    }

}
