/*
 * Runs the object creator for the tactics field. While it is switched on, LateUpdate drives a
 * state machine keyed on ocStatus. Each frame it takes the mouse or touch event and the ray hit
 * from screenTouchScript and uses them to create, select, move, rotate, resize and delete players,
 * pucks, goals, training gear and drawings. New objects go into the field data model before their
 * scene object is loaded from it. Each creation and each completed edit ends with a Record
 * snapshot for undo and a refresh of the undo button. The Select methods set selectedObj and the
 * matching *_SELECTED state, gesture states such as SET_NEW_STARTPOS or ROTATE_* lead back to that
 * state on release, and UnselectSelectedObj returns to the matching CREATE_* state.
 * SetObjectCreatorStatus makes the state changes, keeping one step of history in oldStatus for
 * cancelled gestures and recomputing tooManyObjs and the help text. SetInterActionFreeze bypasses
 * it with its own saved state.
 */
using System;
using UnityEngine;

/// <summary>
/// Derives from Singleton, so the GUI and other scripts reach this instance through
/// Singleton&lt;ObjectCreatorLogic&gt;.Instance, and UnselectSelectedObj reads the selection
/// through that same accessor. All of its state lives in the private fields below. That state
/// changes only through the public Select, Unselect and Set methods and through the LateUpdate
/// state machine.
/// </summary>
public class ObjectCreatorLogic : Singleton<ObjectCreatorLogic>
{
    //internal vars
    private bool on;

    /// <summary>
    /// Text of the selected DrawText as it was when SelectText ran. UnselectSelectedObj compares
    /// the current text against it and stores an EDIT_DRAWING_TEXT record only when the two differ,
    /// so selecting a text and leaving it unchanged adds nothing to the undo history.
    /// </summary>
    private string selectedTextWhenFirstSelected = "";

    //status of this section, changes if creator is on, most important method
    private ObjectCreatorState ocStatus;
    /// <summary>
    /// Only one level deep: each forward change in SetObjectCreatorStatus copies ocStatus here, and
    /// a call with backToOldStatus true copies it back without touching this field. Example: from
    /// PLAYER_SELECTED a drag enters SET_NEW_STARTPOS and stores PLAYER_SELECTED here; a release
    /// off the ice then returns to PLAYER_SELECTED.
    /// </summary>
    private ObjectCreatorState oldStatus; //save old ObjectCreatorStates when using showShape because of so many dependencies on last state

    /// <summary>
    /// State saved by SetInterActionFreeze(true) and written back by SetInterActionFreeze(false).
    /// Keeping it apart from oldStatus means a freeze and unfreeze do not overwrite the one-step
    /// history that cancelled drags rely on.
    /// </summary>
    private ObjectCreatorState beforeFreezeStatus;


    //inputScript for furture check if interaction working...
    private InputHandler inputScript;
    //spielfeldScript for creating objects on field
    private SpielfeldLogik spielfeldScript;

    //several object memories
    private Transform selectedObj;
    /// <summary>
    /// Ray helper built in Awake for the camera named TaktikCam. The cases ask it whether anything,
    /// the ice or a hockey object was hit and which transform that was, and the drag states use its
    /// camera to convert the cursor position.
    /// </summary>
    private ScreenTouchObjectHit screenTouchScript;
    /// <summary>
    /// Cursor position converted to world space and shared between the drag and release branches of
    /// the move, anchor and drawing states. The move and anchor states set its y to 0;
    /// CREATE_DRAWING and the *_STARTED states use only its x and z.
    /// </summary>
    private Vector3 mousePointOnIce;
    /// <summary>
    /// Fallback position for a drag or a new drawing whose release lands off the ice. It is
    /// captured when the gesture starts: the start position from the data model for pieces, or the
    /// point returned by the drawing scripts' Begin or Start methods.
    /// </summary>
    private Vector3 oldPos;


    //too many objs bool
    private bool tooManyObjs;

    //for drawing memory
    private StraightLine selectedLineScript;
    private Square selectedSquareScript;
    private Circle selectedCircleScript;
    private DrawText selectedTextScript;
    /// <summary>
    /// Behaviour used to move a whole drawing. The drawing *_SELECTED cases fetch it from the
    /// matching drawing script when the CenterHandle is dragged, and SET_NEW_STARTPOS then drives
    /// it with UpdateResettingPositionTo during the drag and EndResettingPosition on release.
    /// </summary>
    private DrawObjectBehaviour selectedDrawingBehaviourScript;
    /// <summary>
    /// Set true by the four drawing Select methods and false by every piece Select method.
    /// SET_NEW_STARTPOS reads it to move drawings through selectedDrawingBehaviourScript instead of
    /// localPosition and to skip the icon scaling that pieces get.
    /// </summary>
    private bool isDrawing; //if isDrawing -> don't make player blink big...


    //Methods
    private void Awake()
    {
        // Caches these two singletons once. Other singletons such as ObjectCreatorGUI,
        // TaktikKamera and LanguageSetter are looked up again at each use.
        inputScript = Singleton<InputHandler>.Instance;
        spielfeldScript = Singleton<SpielfeldLogik>.Instance;
        // The ray helper is created here rather than found in the scene; every ray query and
        // camera conversion in the class goes through this one instance.
        screenTouchScript = new ScreenTouchObjectHit("TaktikCam");
    }

    /// <summary>
    /// Runs once per frame after every Update call. The press events (CLICK_STARTED or TAP) select,
    /// create or start a gesture, the drag events (DRAG or HOLD) move things, and the release
    /// events (CLICK_FINISHED or TAP_RELEASED) finish a gesture and store its undo record.
    /// </summary>
    private void LateUpdate()
    {
        // Nothing below runs until SetOn(true) has set this flag.
        if (on)
        {
            // Exactly one case runs per frame. A state change made inside a case takes effect on
            // the next frame, so a press that starts a gesture and the first drag update of that
            // gesture never run in the same frame.
            switch (ocStatus)
            {
                // Entered through SetInterActionFreeze; all input is ignored until it restores the
                // state saved in beforeFreezeStatus.
                case ObjectCreatorState.INTERACTION_FREEZE: break;

                // These two states take no input in this method; they only stop the default case
                // from printing its warning.
                case ObjectCreatorState.CREATE_DRAWING_FREE: break;
                case ObjectCreatorState.FREEDRAWING_ON: break;

                //Create Object Tag Player
                case ObjectCreatorState.CREATE_PLAYER:
                    // Acts only on a press that frame, and only when the ray hit something; drags
                    // and releases in this state are ignored.
                    if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        // Creation needs a hit whose tag is Eis and no player limit reached. Any
                        // other hit, including ice while tooManyObjs is set, goes to
                        // switchIfHitObjectKnown, which selects a known object or, for ice, only
                        // clears the selection.
                        if (screenTouchScript.GetHitTransform().tag == "Eis" && !tooManyObjs)
                        {
                            // The data model takes the GUI's current block, handedness, position
                            // and number, and the speed follows from the position, so a STURM
                            // player gets FAST. The ID is read from NaechsteSpielerID before
                            // AddNewPlayer runs.
                            Spieler_DataModel newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                             Singleton<ObjectCreatorGUI>.Instance.GetBlockSelected(),
                                                                             GetSpeedSettingFromPlayerPos(Singleton<ObjectCreatorGUI>.Instance.GetSpielerPos()),
                                                                             Singleton<ObjectCreatorGUI>.Instance.GetRightSelected(),
                                                                             Singleton<ObjectCreatorGUI>.Instance.GetSpielerPos(),
                                                                             Singleton<ObjectCreatorGUI>.Instance.GetPlayerNumber());
                            // Added to the field data before FeldspielerLaden builds the scene
                            // object and before the Record below is made, so the snapshot already
                            // contains the new player.
                            spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
                            Transform player;

                            // Facing depends on the camera view: -90 degrees in the LEFT view, 180
                            // in any other view. The same angle goes into the first waypoint, so
                            // the stored start pose matches the spawned model; goals use the same
                            // rule.
                            if (Singleton<TaktikKamera>.Instance.GetView() == TaktikView.LEFT)
                            {
                                player = spielfeldScript.FeldspielerLaden(newP, screenTouchScript.GetRayHit().point, -90);
                                player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(screenTouchScript.GetRayHit().point, -90);
                            }
                            else
                            {
                                player = spielfeldScript.FeldspielerLaden(newP, screenTouchScript.GetRayHit().point, 180);
                                player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(screenTouchScript.GetRayHit().point, 180);
                            }

                            // Plays the start-up scaling on the new player's icon Container.
                            player.transform.Find("Container").GetComponent<IconScaler>().ScaleUpAtBeginning();

                            // Refreshes the number shown in the GUI after the new player exists;
                            // UnselectSelectedObj makes the same call.
                            Singleton<ObjectCreatorGUI>.Instance.Update_NR_by_LastPlus1();

                            // Creation records carry -1 instead of an object ID, while the edit
                            // records further down carry the edited object's ID. The record is
                            // built from the field data model after the new player was added.
                            Record r = new Record(RecordType.CREATE_PLAYER, -1, spielfeldScript.GetSpielfeldDM());
                            spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                            
                           
                            // Refreshes the undo button now that a record exists; this call
                            // follows each MakeNewRecord in the class.
                            Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            
                            // Re-entering CREATE_PLAYER with the check on recounts the players, so
                            // tooManyObjs and the help text switch to the limit message once this
                            // player reached the limit. It also stores CREATE_PLAYER in oldStatus.
                            SetObjectCreatorStatus(ObjectCreatorState.CREATE_PLAYER, false, true); // are there no more too many objects left => -> on helptext second setup
                        }
                        else
                        {
                            // Also reached when the ice was hit but the limit is reached;
                            // switchIfHitObjectKnown then sees the Eis tag and only clears any
                            // selection.
                            switchIfHitObjectKnown();
                        }
                    }
                    break;

                //Create Object Tag Puck
                case ObjectCreatorState.CREATE_PUCK:
                    // Same gate as for players: a press, a hit, the Eis tag and no puck limit.
                    if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        if (screenTouchScript.GetHitTransform().tag == "Eis" && !tooManyObjs)
                        {
                            // With the many-pucks option one tap creates six pucks through
                            // createManyPucks, otherwise one through createPuck; either way only
                            // one CREATE_PUCK record is stored for the tap.
                            if (Singleton<ObjectCreatorGUI>.Instance.GetManyPucksSelected())
                                createManyPucks(screenTouchScript.GetRayHit().point.x, screenTouchScript.GetRayHit().point.z);
                            else
                                createPuck(screenTouchScript.GetRayHit().point.x, screenTouchScript.GetRayHit().point.z);

                            Record r = new Record(RecordType.CREATE_PUCK, -1, spielfeldScript.GetSpielfeldDM());
                            spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                            
                            Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            
                            // Rechecks the puck limit after this tap's pucks are in the data
                            // model, and refreshes the help text for the current sport and pile
                            // option.
                            SetObjectCreatorStatus(ObjectCreatorState.CREATE_PUCK, false, true); // are there no more too many objects left => -> on helptext second setup
                        }
                        else
                        {
                            switchIfHitObjectKnown();
                        }
                    }
                break;

                //Create Object Tag Other
                case ObjectCreatorState.CREATE_OTHER:
                    if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        // Unlike the player, puck and goal cases, this one asks the ray helper
                        // whether the ice was hit and no hockey object was hit, instead of
                        // checking the tag of the first hit.
                        if(screenTouchScript.CheckIfRayHitIce() && !screenTouchScript.CheckIfRayHitAHockeyObject() && !tooManyObjs)
                        {
                            // GetOtherSelected picks the kind: 1 cone, 2 stick, 3 rink divider, 4
                            // tire, 5 tire cart. Each branch adds the data model, loads it at the
                            // hit point's x and z, stores its own CREATE_* record and refreshes
                            // undo.
                            if (Singleton<ObjectCreatorGUI>.Instance.GetOtherSelected() == 1)
                            {
                                // A cone needs only its ID and the hit point's x and z; it has no
                                // rotation and no rotator.
                                Cone_DataModel newC = new Cone_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteConeID,
                                                                           screenTouchScript.GetRayHit().point.x,
                                                                           screenTouchScript.GetRayHit().point.z);
                                spielfeldScript.GetSpielfeldDM().AddNewCone(newC);
                                spielfeldScript.ConeLaden(newC);

                                Record r = new Record(RecordType.CREATE_CONE, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (Singleton<ObjectCreatorGUI>.Instance.GetOtherSelected() == 2)
                            {
                                // Sticks and rink dividers start with rotation 0; they can be
                                // turned later through OTHER_SELECTED and ROTATE_OTHER.
                                Stick_DataModel newS = new Stick_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteStickID,
                                                                             screenTouchScript.GetRayHit().point.x,
                                                                             screenTouchScript.GetRayHit().point.z,
                                                                             0);
                                spielfeldScript.GetSpielfeldDM().AddNewStick(newS);
                                spielfeldScript.StickLaden(newS);

                                Record r = new Record(RecordType.CREATE_STICK, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (Singleton<ObjectCreatorGUI>.Instance.GetOtherSelected() == 3)
                            {
                                RinkDiv_DataModel newRD = new RinkDiv_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteRinkDivID,
                                                                             screenTouchScript.GetRayHit().point.x,
                                                                             screenTouchScript.GetRayHit().point.z,
                                                                              0);
                                spielfeldScript.GetSpielfeldDM().AddNewRinkDiv(newRD);
                                spielfeldScript.RinkDivLaden(newRD);

                                Record r = new Record(RecordType.CREATE_RINKDIV, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (Singleton<ObjectCreatorGUI>.Instance.GetOtherSelected() == 4)
                            {
                                // Tires and tire carts, like cones, take only position;
                                // OTHER_SELECTED gives them no rotator path.
                                Tire_DataModel newTire = new Tire_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteTireID,
                                                                           screenTouchScript.GetRayHit().point.x,
                                                                           screenTouchScript.GetRayHit().point.z);
                                spielfeldScript.GetSpielfeldDM().AddNewTire(newTire);
                                spielfeldScript.TireLaden(newTire);

                                Record r = new Record(RecordType.CREATE_TIRE, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                               
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (Singleton<ObjectCreatorGUI>.Instance.GetOtherSelected() == 5)
                            {
                                TireCart_DataModel newTireC = new TireCart_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteTireCartID,
                                                                           screenTouchScript.GetRayHit().point.x,
                                                                           screenTouchScript.GetRayHit().point.z);
                                spielfeldScript.GetSpielfeldDM().AddNewTireCart(newTireC);
                                spielfeldScript.TireCartLaden(newTireC);

                                Record r = new Record(RecordType.CREATE_TIRECART, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else
                                print("Ausnahmezustand!! Das Create Object definieren!");

                            // Runs even when the number matched no branch, so the help text is
                            // refreshed and the limit check's own default case prints a second
                            // warning.
                            SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true); // are there no more too many objects left => -> on helptext second setup
                        }
                        else
                        {
                            //hit somethin other than Ice, such as Creator GUI -> functionality to set new object selected
                            switchIfHitObjectKnown();
                        }
                    }
                    break;

                //Create Object Tag Goal
                case ObjectCreatorState.CREATE_GOAL:
                    if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        // Same gate as players and pucks, with the goal limit for whichever goal
                        // kind is selected.
                        if (screenTouchScript.GetHitTransform().tag == "Eis" && !tooManyObjs)
                        {
                            // GetTinyGoalSelected chooses between the tiny goal and the full goal.
                            // Each has its own ID counter, data model list, loader and record
                            // type, and both follow the LEFT view facing rule used for players.
                            if(Singleton<ObjectCreatorGUI>.Instance.GetTinyGoalSelected()) {
                                GoalTiny_DataModel newG;
                                if (Singleton<TaktikKamera>.Instance.GetView() == TaktikView.LEFT)
                                    newG = new GoalTiny_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteGoalTinyID,
                                                                  screenTouchScript.GetRayHit().point.x,
                                                                  screenTouchScript.GetRayHit().point.z,
                                                                  -90);
                                else
                                    newG = new GoalTiny_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteGoalTinyID,
                                                                  screenTouchScript.GetRayHit().point.x,
                                                                  screenTouchScript.GetRayHit().point.z,
                                                                  180);

                                spielfeldScript.GetSpielfeldDM().AddNewGoalTiny(newG);
                                spielfeldScript.GoalTinyLaden(newG);

                                Record r = new Record(RecordType.CREATE_GOAL_TINY, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            } else {
                                Goal_DataModel newG;
                                if (Singleton<TaktikKamera>.Instance.GetView() == TaktikView.LEFT)
                                    newG = new Goal_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteGoalID,
                                                              screenTouchScript.GetRayHit().point.x,
                                                              screenTouchScript.GetRayHit().point.z,
                                                              -90);
                                else
                                    newG = new Goal_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteGoalID,
                                                              screenTouchScript.GetRayHit().point.x,
                                                              screenTouchScript.GetRayHit().point.z,
                                                              180);


                                spielfeldScript.GetSpielfeldDM().AddNewGoal(newG);
                                spielfeldScript.GoalLaden(newG);

                                Record r = new Record(RecordType.CREATE_GOAL, -1, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            // The check reads GetTinyGoalSelected again and tests the limit for
                            // the kind that is selected now.
                            SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true); // are there no more too many objects left => -> on helptext second setup
                        }
                        else
                        {
                            switchIfHitObjectKnown();
                        }
                    }
                    break;

                //Player Selected
                case ObjectCreatorState.PLAYER_SELECTED:
                    // A press acts on the rotator, the delete button or another object, and a drag
                    // or hold on the player itself starts a move. Releases are ignored here.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                    {
                        if (screenTouchScript.CheckIfRayHitSomething())
                        {
                            // Collider tags decide what was pressed. The Rotator collider sits two
                            // levels below the player root, so its grandparent must be the
                            // selected player before rotation starts.
                            if (screenTouchScript.GetHitTransform().tag == "Rotator")
                            {
                                if (screenTouchScript.GetHitTransform().parent.parent == selectedObj)
                                {
                                    // Starts the player's rotator; ROTATE_PLAYER then only waits
                                    // for the release to store the angle and the record.
                                    selectedObj.GetComponent<Spieler>().StartRotator(true);
                                    SetObjectCreatorStatus(ObjectCreatorState.ROTATE_PLAYER, false, false); //here no toomany -> nextstate-> on help gui reset
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    // A rotator that belongs to a different object clears the
                                    // selection instead of rotating anything.
                                    UnselectSelectedObj();
                                }
                            }
                            else if (screenTouchScript.GetHitTransform().tag == "Delete")
                            {
                                // The delete button is a direct child of the player root; the
                                // deletion itself is left to
                                // ObjectCreatorGUI.Delete_Player_Select.
                                if (screenTouchScript.GetHitTransform().parent == selectedObj)
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.Delete_Player_Select();
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    UnselectSelectedObj();
                                }
                            }
                            else
                            {
                                // Any other hit may select another known object or, on ice, clear
                                // the selection.
                                switchIfHitObjectKnown();
                            }
                        }
                    }
                    else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        // A move starts only when the drag is over the selected player itself and
                        // it has exactly one waypoint. This is the same case in which
                        // SelectNewPlayer marks the player with its third flag true.
                        if (screenTouchScript.GetHitTransform().tag == "Spieler" && selectedObj == screenTouchScript.GetHitTransform() && selectedObj.GetComponent<Spieler>().GetSpielerAnimation().GetAnzahlWegpunkte() == 1)
                        {
                            // Enlarges the icon while dragging; SET_NEW_STARTPOS scales it back to
                            // normal on release, on both the commit and the cancel path.
                            selectedObj.Find("Container").GetComponent<IconScaler>().ScaleToDragSize(5);
                            // The first waypoint's position is the fallback if the drag ends off
                            // the ice.
                            oldPos = selectedObj.GetComponent<Spieler>().GetSpielerAnimation().GetWegpunkt(0).Position;
                            // This change stores PLAYER_SELECTED in oldStatus, which is where a
                            // cancelled move returns.
                            SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);//here toomany -> no check
                        }
                    }
                    break;

                case ObjectCreatorState.PUCK_SELECTED:
                    // Like the player case but without a rotator: a press can only delete or
                    // switch, and a drag on the puck itself starts a move.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                    {
                        if (screenTouchScript.CheckIfRayHitSomething())
                        {
                            if (screenTouchScript.GetHitTransform().tag == "Delete")
                            {
                                if (screenTouchScript.GetHitTransform().parent == selectedObj)
                                {
                                    // Deletion of the puck is left to ObjectCreatorGUI; this class
                                    // only routes the press.
                                    Singleton<ObjectCreatorGUI>.Instance.Delete_Puck_Select();
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    UnselectSelectedObj();
                                }
                            }
                            else
                            {
                                switchIfHitObjectKnown();
                            }
                        }
                    }
                    else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        // Dragging is allowed only for a puck with exactly one entry in
                        // PuckAnimationen.
                        if (screenTouchScript.GetHitTransform().tag == "Puck" && selectedObj == screenTouchScript.GetHitTransform() && selectedObj.GetComponent<Puck>().GetPuckDM().PuckAnimationen.Count == 1)
                        {
                            selectedObj.Find("Container").GetComponent<IconScaler>().ScaleToDragSize(5);
                            // The fallback is the puck's StartX and StartZ with y 0, not its
                            // current transform position.
                            oldPos = new Vector3(selectedObj.GetComponent<Puck>().GetPuckDM().StartX, 0, selectedObj.GetComponent<Puck>().GetPuckDM().StartZ);
                            SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);//here no too many  -> no check
                        }

                    }
                    break;

                case ObjectCreatorState.OTHER_SELECTED:
                        // Shared by cones, sticks, rink dividers, tires and tire carts, which are
                        // told apart by the tag of the selected root or of the hit collider.
                        if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                        {
                            if (screenTouchScript.CheckIfRayHitSomething())
                            {
                                if (screenTouchScript.GetHitTransform().tag == "Rotator")
                                {
                                    // The rotator collider must sit two levels below the selected
                                    // root.
                                    if (screenTouchScript.GetHitTransform().parent.parent == selectedObj)
                                    {
                                        // Only sticks and rink dividers rotate here; a rotator hit
                                        // on a root with any other tag leaves the state unchanged.
                                        if (selectedObj.transform.tag == "Stick")
                                        {
                                            selectedObj.GetComponent<Stick>().StartRotator(true);
                                            SetObjectCreatorStatus(ObjectCreatorState.ROTATE_OTHER, false, false);//here no too many  -> no check
                                        }
                                        else if (selectedObj.transform.tag == "RinkDiv")
                                        {
                                            selectedObj.GetComponent<RinkDiv>().StartRotator(true);
                                            SetObjectCreatorStatus(ObjectCreatorState.ROTATE_OTHER, false, false);//here no too many  -> no check
                                        }
                                    }
                                    else
                                    {
                                        print("Hier sollte  man eigentlich nicht hinkommen");
                                        UnselectSelectedObj();
                                    }
                                }
                                else if (screenTouchScript.GetHitTransform().tag == "Delete")
                                {
                                    if (screenTouchScript.GetHitTransform().parent == selectedObj)
                                    {
                                        // Deletion for all five kinds goes through the same GUI
                                        // method, Delete_Other_Select.
                                        Singleton<ObjectCreatorGUI>.Instance.Delete_Other_Select();
                                    }
                                    else
                                    {
                                        print("Hier sollte  man eigentlich nicht hinkommen");
                                        UnselectSelectedObj();
                                    }
                                }
                                else
                                {
                                    switchIfHitObjectKnown();
                                }
                            }
                        }
                        else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                        {
                            // The dragged collider must be two levels below the selected root. The
                            // hit collider's tag picks which data model gives oldPos; if none of
                            // the five tags match, oldPos keeps its previous value.
                            if (selectedObj == screenTouchScript.GetHitTransform().parent.parent)
                            {
                                selectedObj.Find("Container").GetComponent<IconScaler>().ScaleToDragSize(5);

                                if (screenTouchScript.GetHitTransform().tag == "Cone")
                                    oldPos = new Vector3(selectedObj.GetComponent<Cone>().GetConeDM().StartX, 0, selectedObj.GetComponent<Cone>().GetConeDM().StartZ);
                                else if (screenTouchScript.GetHitTransform().tag == "Stick")
                                    oldPos = new Vector3(selectedObj.GetComponent<Stick>().GetStickDM().StartX, 0, selectedObj.GetComponent<Stick>().GetStickDM().StartZ);
                                else if (screenTouchScript.GetHitTransform().tag == "RinkDiv")
                                    oldPos = new Vector3(selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().StartX, 0, selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().StartZ);
                                else if (screenTouchScript.GetHitTransform().tag == "Tire")
                                    oldPos = new Vector3(selectedObj.GetComponent<Tire>().GetTireDM().StartX, 0, selectedObj.GetComponent<Tire>().GetTireDM().StartZ);
                                else if (screenTouchScript.GetHitTransform().tag == "TireCart")
                                    oldPos = new Vector3(selectedObj.GetComponent<TireCart>().GetTireCartDM().StartX, 0, selectedObj.GetComponent<TireCart>().GetTireCartDM().StartZ);

                                // oldStatus becomes OTHER_SELECTED here, which a release off the
                                // ice returns to.
                                SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);//here to many  -> no check
                            }
                        }
                        break;

                case ObjectCreatorState.GOAL_SELECTED:
                        // Same pattern as the player case, with the Goal component and the
                        // collider tag Tor.
                        if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                        {
                            if (screenTouchScript.CheckIfRayHitSomething())
                            {
                                if (screenTouchScript.GetHitTransform().tag == "Rotator")
                                {
                                    if (screenTouchScript.GetHitTransform().parent.parent == selectedObj)
                                    {
                                        // Starts the goal's rotator; ROTATE_GOAL stores the
                                        // Container angle on release.
                                        selectedObj.GetComponent<Goal>().StartRotator(true);
                                        SetObjectCreatorStatus(ObjectCreatorState.ROTATE_GOAL, false, false);
                                    }
                                    else
                                    {
                                        print("Hier sollte  man eigentlich nicht hinkommen");
                                        UnselectSelectedObj();
                                    }
                                }
                                else if (screenTouchScript.GetHitTransform().tag == "Delete")
                                {
                                    if (screenTouchScript.GetHitTransform().parent == selectedObj)
                                    {
                                        // Full goals are deleted through Delete_Goal_Select.
                                        Singleton<ObjectCreatorGUI>.Instance.Delete_Goal_Select();
                                    }
                                    else
                                    {
                                        print("Hier sollte  man eigentlich nicht hinkommen");
                                        UnselectSelectedObj();
                                    }
                                }
                                else
                                {
                                    switchIfHitObjectKnown();
                                }
                            }
                        }
                        else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                        {
                            // A move starts from a drag on a collider tagged Tor two levels below
                            // the selected goal.
                            if ((screenTouchScript.GetHitTransform().tag == "Tor") && (selectedObj == screenTouchScript.GetHitTransform().parent.parent))
                            {
                                selectedObj.Find("Container").GetComponent<IconScaler>().ScaleToDragSize(5);
                                // The goal's StartX and StartZ become the fallback for a release
                                // off the ice.
                                oldPos = new Vector3(selectedObj.GetComponent<Goal>().GetGoalDM().StartX, 0, selectedObj.GetComponent<Goal>().GetGoalDM().StartZ);
                                SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);
                            }
                        }

                        break;

                case ObjectCreatorState.GOAL_TINY_SELECTED:
                    // Mirror of the goal case for tiny goals, using GoalTiny, the tag TorTiny and
                    // ROTATE_GOAL_TINY.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                    {
                        if (screenTouchScript.CheckIfRayHitSomething())
                        {
                            if (screenTouchScript.GetHitTransform().tag == "Rotator")
                            {
                                if (screenTouchScript.GetHitTransform().parent.parent == selectedObj)
                                {
                                    selectedObj.GetComponent<GoalTiny>().StartRotator(true);
                                    SetObjectCreatorStatus(ObjectCreatorState.ROTATE_GOAL_TINY, false, false);
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    UnselectSelectedObj();
                                }
                            }
                            else if (screenTouchScript.GetHitTransform().tag == "Delete")
                            {
                                if (screenTouchScript.GetHitTransform().parent == selectedObj)
                                {
                                    // Deletion of tiny goals goes through the same
                                    // Delete_Goal_Select used for full goals.
                                    Singleton<ObjectCreatorGUI>.Instance.Delete_Goal_Select();
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    UnselectSelectedObj();
                                }
                            }
                            else
                            {
                                switchIfHitObjectKnown();
                            }
                        }
                    }
                    else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        // Only a drag on a collider tagged TorTiny whose grandparent is the
                        // selected tiny goal starts a move.
                        if ((screenTouchScript.GetHitTransform().tag == "TorTiny") && (selectedObj == screenTouchScript.GetHitTransform().parent.parent))
                        {
                            selectedObj.Find("Container").GetComponent<IconScaler>().ScaleToDragSize(5);
                            oldPos = new Vector3(selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().StartX, 0, selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().StartZ);
                            SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);
                        }
                    }
                    break;

                //Rotate Pevent things
                case ObjectCreatorState.ROTATE_OTHER:
                    // Waits only for the press to end; where the pointer is when it is released
                    // does not matter.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        if (selectedObj != null) //the active rotator belongs to the selected object in this state, wherever the pointer is released
                        {
                            // Branches on the selected root's tag, because OTHER_SELECTED let only
                            // sticks and rink dividers enter this state.
                            if (selectedObj.transform.tag == "Stick")
                            {
                                // The stored angle is the local y rotation of the Container child
                                // that the rotator turned. It is written into the data model
                                // before the rotator is stopped.
                                selectedObj.GetComponent<Stick>().GetStickDM().Rotation = selectedObj.Find("Container").transform.localEulerAngles.y;
                                selectedObj.GetComponent<Stick>().StartRotator(false);
                                // Refreshes the hook and delete colliders at their rotated
                                // positions so later presses still hit them.
                                fixChildCollidersFor(selectedObj);

                                // Edit records pass the edited object's ID, here the stick's, so
                                // the record names which object changed.
                                Record r = new Record(RecordType.ROTATE_STICK, selectedObj.GetComponent<Stick>().GetStickDM().StickID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.transform.tag == "RinkDiv")
                            {
                                selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().Rotation = selectedObj.Find("Container").transform.localEulerAngles.y;
                                selectedObj.GetComponent<RinkDiv>().StartRotator(false);
                                fixChildCollidersFor(selectedObj);

                                Record r = new Record(RecordType.ROTATE_RINKDIV, selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().RinkDivID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else
                                print("Dieser rotate muss noch definiert werden!!!");
                        }
                        // Returns to OTHER_SELECTED even when selectedObj was null or the tag
                        // matched neither branch, so the state does not remain ROTATE_OTHER.
                        SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);
                    }
                break;

                case ObjectCreatorState.ROTATE_GOAL:

                    // Same steps as for sticks but with no null check on selectedObj.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        selectedObj.GetComponent<Goal>().GetGoalDM().Rotation = selectedObj.Find("Container").transform.localEulerAngles.y;
                        selectedObj.GetComponent<Goal>().StartRotator(false);
                        fixChildCollidersFor(selectedObj);

                        // The status changes before the record is made. The record still reads
                        // selectedObj, which SetObjectCreatorStatus leaves in place.
                        SetObjectCreatorStatus(ObjectCreatorState.GOAL_SELECTED, false, false);

                        Record r = new Record(RecordType.ROTATE_GOAL, selectedObj.GetComponent<Goal>().GetGoalDM().GoalID, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                    }
                    break;
                case ObjectCreatorState.ROTATE_GOAL_TINY:

                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        // Tiny goals also take the Container angle, stored in their own data
                        // model, and return to GOAL_TINY_SELECTED.
                        selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().Rotation = selectedObj.Find("Container").transform.localEulerAngles.y;
                        selectedObj.GetComponent<GoalTiny>().StartRotator(false);
                        fixChildCollidersFor(selectedObj);

                        SetObjectCreatorStatus(ObjectCreatorState.GOAL_TINY_SELECTED, false, false);
                        
                        Record r = new Record(RecordType.ROTATE_GOAL_TINY, selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().GoalTinyID, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                    }
                    break;

                case ObjectCreatorState.ROTATE_PLAYER:
                    // Completes the rotation started from PLAYER_SELECTED once the press ends.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        // For players the angle comes from Container/Body and is stored as
                        // KoerperRotation of the first waypoint rather than on the player data
                        // model itself.
                        selectedObj.GetComponent<Spieler>().GetSpielerDM().SpielerWegpunkte[0].KoerperRotation = selectedObj.Find("Container/Body").transform.localEulerAngles.y;
                        selectedObj.GetComponent<Spieler>().StartRotator(false);
                        fixChildCollidersFor(selectedObj);
                        SetObjectCreatorStatus(ObjectCreatorState.PLAYER_SELECTED, false, false);

                        // The record names the player by SpielerID from its data model.
                        Record r = new Record(RecordType.ROTATE_PLAYER, selectedObj.GetComponent<Spieler>().GetSpielerDM().SpielerID, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                    }
                    break;

                //CHANGE POS PART
                case ObjectCreatorState.SET_NEW_STARTPOS:
                    // While dragging, the cursor is converted to world space each frame. Pieces
                    // follow through localPosition and drawings through their behaviour script,
                    // and nothing is written to the data model until release.
                    if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)))
                    {
                        mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                        // y is forced to 0 so the dragged object stays on the ice plane whatever
                        // depth the camera conversion returns.
                        mousePointOnIce.y = 0;

                        // isDrawing, set by the last Select call, decides whether the transform is
                        // moved directly or the drawing's own move logic is used.
                        if (!isDrawing)
                            selectedObj.localPosition = mousePointOnIce;
                        else
                            selectedDrawingBehaviourScript.UpdateResettingPositionTo(mousePointOnIce);

                    }

                    else if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        // A release on the ice commits the move. The object is placed, its data
                        // model start position is updated per tag, colliders are refreshed, the
                        // state returns to the matching *_SELECTED state and a SET_NEW_POS_*
                        // record is stored.
                        if (screenTouchScript.CheckIfRayHitIce())
                        {
                            mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                            mousePointOnIce.y = 0;

                            // Drawings are not placed through localPosition here; their
                            // EndResettingPosition calls below place them.
                            if (!isDrawing)
                                selectedObj.localPosition = mousePointOnIce;

                            // Players keep their start in the first waypoint, so the animation
                            // helper moves that waypoint instead of setting StartX and StartZ.
                            if (selectedObj.tag == "Spieler")
                            {
                                selectedObj.GetComponent<Spieler>().GetSpielerAnimation().Create_WegpunktPunktPositionNeuSetzen(mousePointOnIce);
                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.PLAYER_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_PLAYER, selectedObj.GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Puck")
                            {
                                // Pucks keep the start in two places: StartX and StartZ, and the
                                // first two waypoints of the first animation, which both get the
                                // same point.
                                selectedObj.GetComponent<Puck>().GetPuckDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<Puck>().GetPuckDM().StartZ = mousePointOnIce.z;

                                Vector3 tempold = mousePointOnIce;//doing this so that the z only starts from ice and not like 23 off the ice...
                                tempold.y = 0;
                                selectedObj.GetComponent<Puck>().GetPuckDM().PuckAnimationen[0].Wegpunkte[0].Position = tempold;
                                selectedObj.GetComponent<Puck>().GetPuckDM().PuckAnimationen[0].Wegpunkte[1].Position = tempold;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.PUCK_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_PUCK, selectedObj.GetComponent<Puck>().GetPuckID(), spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Cone")
                            {
                                // Cones, sticks, tires, tire carts and rink dividers store only
                                // StartX and StartZ, then go back to the shared OTHER_SELECTED
                                // state.
                                selectedObj.GetComponent<Cone>().GetConeDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<Cone>().GetConeDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_CONE, selectedObj.GetComponent<Cone>().GetConeDM().ConeID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Stick")
                            {
                                selectedObj.GetComponent<Stick>().GetStickDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<Stick>().GetStickDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_STICK, selectedObj.GetComponent<Stick>().GetStickDM().StickID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Tire")
                            {
                                selectedObj.GetComponent<Tire>().GetTireDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<Tire>().GetTireDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_TIRE, selectedObj.GetComponent<Tire>().GetTireDM().TireID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "TireCart")
                            {
                                selectedObj.GetComponent<TireCart>().GetTireCartDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<TireCart>().GetTireCartDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_TIRECART, selectedObj.GetComponent<TireCart>().GetTireCartDM().TireCartID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "RinkDiv")
                            {
                                selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_RINKDIV, selectedObj.GetComponent<RinkDiv>().GetRinkDivDM().RinkDivID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Tor")
                            {
                                // Full and tiny goals store their start the same way but return to
                                // their own selected states.
                                selectedObj.GetComponent<Goal>().GetGoalDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<Goal>().GetGoalDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.GOAL_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_GOAL, selectedObj.GetComponent<Goal>().GetGoalDM().GoalID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "TorTiny")
                            {
                                selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().StartX = mousePointOnIce.x;
                                selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().StartZ = mousePointOnIce.z;

                                fixChildCollidersFor(selectedObj);
                                SetObjectCreatorStatus(ObjectCreatorState.GOAL_TINY_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_GOAL_TINY, selectedObj.GetComponent<GoalTiny>().GetGoalTinyDM().GoalTinyID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "DrawLine")
                            {
                                // Drawings finish through selectedDrawingBehaviourScript, fetched
                                // when the CenterHandle drag began, and then return to their own
                                // *_SELECTED state. They do not get the collider refresh that
                                // pieces get.
                                selectedDrawingBehaviourScript.EndResettingPosition(mousePointOnIce);
                                SetObjectCreatorStatus(ObjectCreatorState.LINE_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_LINE, selectedObj.GetComponent<StraightLine>().GetLinieDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Square")
                            {
                                selectedDrawingBehaviourScript.EndResettingPosition(mousePointOnIce);
                                SetObjectCreatorStatus(ObjectCreatorState.SQUARE_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_SQUARE, selectedObj.GetComponent<Square>().GetSquareDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Circle")
                            {
                                selectedDrawingBehaviourScript.EndResettingPosition(mousePointOnIce);

                                SetObjectCreatorStatus(ObjectCreatorState.CIRCLE_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_CIRCLE, selectedObj.GetComponent<Circle>().GetCircleDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "DrawText")
                            {
                                selectedDrawingBehaviourScript.EndResettingPosition(mousePointOnIce);
                                SetObjectCreatorStatus(ObjectCreatorState.TEXT_SELECTED, false, false);

                                Record r = new Record(RecordType.SET_NEW_POS_TEXT, selectedObj.GetComponent<DrawText>().GetTextDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                        }
                        else
                        {
                            // A release off the ice cancels the move. The object goes back to
                            // oldPos and no record is stored.
                            if (!isDrawing)
                                selectedObj.localPosition = oldPos;
                            else
                                selectedDrawingBehaviourScript.EndResettingPosition(oldPos);

                            // backToOldStatus returns to the state saved in oldStatus when the
                            // drag began, which is the matching *_SELECTED state; NONE is not
                            // applied, because par only matters for forward changes and the check
                            // is off.
                            SetObjectCreatorStatus(ObjectCreatorState.NONE, true, false);
                        }

                        // Only pieces were enlarged when the drag started, so only they are scaled
                        // back; this runs after both the commit and the cancel paths.
                        if(!isDrawing)
                            selectedObj.Find("Container").GetComponent<IconScaler>().ScaleToNormalSize(5);
                    }

                break;

                case ObjectCreatorState.SET_PRESET:

                // A press on the ice either selects a hockey object under the cursor or replaces
                // the field with a preset line-up at the nearest spot.
                if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitIce())
                {
                    if (screenTouchScript.CheckIfRayHitAHockeyObject())
                        switchIfHitObjectKnown();

                    else
                    {
                        // ClearField runs first, so the new line-up is built on the cleared field
                        // and the SET_FIELD record snapshots the result.
                        spielfeldScript.ClearField(false, true);

                        // checkBullyPoint maps the ice hit to one of nine spots and
                        // GetPresetSelected gives the player counts. Example: a tap at x 8, z 4
                        // with preset 1 puts five against five around the spot at x 5.64, z 8.
                        createBlockOfPlayersAndPuckByBully(checkBullyPoint(screenTouchScript.GetIcehHitPos()), Singleton<ObjectCreatorGUI>.Instance.GetPresetSelected());

                        Record r = new Record(RecordType.SET_FIELD, -1, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                        
                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                    }

                 }
                break;


                //Draw Stuff
                case ObjectCreatorState.CREATE_DRAWING:
                    
                    // A press on free ice creates the drawing kind chosen in the GUI. Lines,
                    // squares and circles then follow the drag in their *_STARTED state, while
                    // text is finished at once.
                    if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        if (screenTouchScript.CheckIfRayHitIce() && !screenTouchScript.CheckIfRayHitAHockeyObject() && !tooManyObjs)
                        {
                            // Unlike in the move states, y is not cleared here; only x and z of
                            // this point are passed on.
                            mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);

                            // Values: 1 line, 2 square, 3 circle, 4 text. Any other value only
                            // prints a warning and creates nothing.
                            switch (Singleton<ObjectCreatorGUI>.Instance.GetDrawingSelected())
                            {
                                case 1:
                                    // Both line ends start at the press point, and the end anchor
                                    // is then dragged out in LINE_STARTED.
                                    StraightLine_DataModel newLDM = new StraightLine_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteLineID,
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingSize(),
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingColor(),
                                                                        false,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z,
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingLineArrowStart(),
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingLineArrowEnd());
                                    spielfeldScript.GetSpielfeldDM().AddNewLinie(newLDM);
                                    selectedLineScript = spielfeldScript.LinieLaden(newLDM).GetComponent<StraightLine>();
                                    // The false flag picks the end anchor; LINE_SELECTED passes
                                    // true when AnchorStart is grabbed. The returned point becomes
                                    // oldPos, used if the press ends off the ice.
                                    oldPos = selectedLineScript.BeginMovingJustAnchor(mousePointOnIce.x, mousePointOnIce.z, false);
                                    SetObjectCreatorStatus(ObjectCreatorState.LINE_STARTED, false, false);
                                    
                                    break;

                                case 2:
                                    // All four corners start at the press point; the drag then
                                    // moves the corner named Anchor3.
                                    Square_DataModel newSqDM = new Square_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSquareID,
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingSize(),
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingColor(),
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingFill(),
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z);
                                    spielfeldScript.GetSpielfeldDM().AddNewSquare(newSqDM);
                                    selectedSquareScript = spielfeldScript.SquareLaden(newSqDM).GetComponent<Square>();
                                    oldPos = selectedSquareScript.BeginMovingJustAnchor(selectedSquareScript.transform.Find("Anchor3"),mousePointOnIce.x, mousePointOnIce.z);
                                    SetObjectCreatorStatus(ObjectCreatorState.SQUARE_STARTED, false, false);

                                    break;

                                case 3:
                                    // The four circle points start 0.1 off the press point in -x,
                                    // +z, +x and -z. Example: a press at x 2, z 3 gives (1.9, 3),
                                    // (2, 3.1), (2.1, 3) and (2, 2.9).
                                    Circle_DataModel newCirDM = new Circle_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteCircleID,
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingSize(),
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingColor(),
                                                                        Singleton<ObjectCreatorGUI>.Instance.GetDrawingFill(),
                                                                        mousePointOnIce.x - 0.1f,
                                                                        mousePointOnIce.z,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z + 0.1f,
                                                                        mousePointOnIce.x + 0.1f,
                                                                        mousePointOnIce.z,
                                                                        mousePointOnIce.x,
                                                                        mousePointOnIce.z - 0.1f);
                                    spielfeldScript.GetSpielfeldDM().AddNewCircle(newCirDM);
                                    selectedCircleScript = spielfeldScript.CircleLaden(newCirDM).GetComponent<Circle>();                                  
                                    // BeginInitialSetup takes the press point and returns the
                                    // fallback used if CIRCLE_STARTED ends off the ice.
                                    oldPos = selectedCircleScript.BeginInitialSetup(mousePointOnIce);
                                    SetObjectCreatorStatus(ObjectCreatorState.CIRCLE_STARTED, false, false);

                                    break;

                                case 4:
                                    // Text takes its content from the MyInputField under this
                                    // creator's transform and is placed with rotation 180. It is
                                    // recorded at once with no drag state, and the state stays
                                    // CREATE_DRAWING with a fresh limit check.
                                    DrawText_DataModel newDrDM = new DrawText_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteTextID,
                                                                         Singleton<ObjectCreatorGUI>.Instance.GetDrawingSize(),
                                                                         Singleton<ObjectCreatorGUI>.Instance.GetDrawingColor(),
                                                                         false,
                                                                         transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().GetFinalText(),
                                                                         mousePointOnIce.x,
                                                                         mousePointOnIce.z,
                                                                         180,
                                                                         Singleton<ObjectCreatorGUI>.Instance.GetDrawingTextBold());
                                    spielfeldScript.GetSpielfeldDM().AddNewDrawText(newDrDM);
                                    selectedTextScript = spielfeldScript.DrawTextLaden(newDrDM).GetComponent<DrawText>();

                                    Record r = new Record(RecordType.CREATE_DRAWING_TEXT, -1, spielfeldScript.GetSpielfeldDM());
                                    spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                    
                                    Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                                    SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
                
                                    break;

                                default:
                                    print("Ausnahmezustand!! Das Create Object definieren!");
                                    break;
                            }
                        }
                        else
                        {
                            switchIfHitObjectKnown();
                        }
                    }

                break;


                // Follows the drag with the end anchor until release. The new line is already in
                // the data model; its CREATE_DRAWING_LINE record is stored only on release.
                case ObjectCreatorState.LINE_STARTED:

                    if ((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG))
                    {

                        mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                        selectedLineScript.UpdateMovingJustAnchor(mousePointOnIce.x, mousePointOnIce.z);
                    }

                    else if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        // A release off the ice puts the anchor back at oldPos, the point where
                        // the press began, so the end always lands on the ice.
                        if (screenTouchScript.CheckIfRayHitIce())
                        {
                            mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                            selectedLineScript.FinishMovingAnchor(mousePointOnIce.x, mousePointOnIce.z);
                        }
                        else
                        {
                            selectedLineScript.FinishMovingAnchor(oldPos.x, oldPos.z);
                        }

                        // Finalises the line and turns on its handle before the snapshot is taken.
                        selectedLineScript.FixLineInitialSetup();
                        selectedLineScript.ActivateHandle_InitialSetup();

                        Record r = new Record(RecordType.CREATE_DRAWING_LINE, -1, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                        
                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                        // Back to CREATE_DRAWING with the limit check, so the next press can start
                        // another drawing or the line limit message shows.
                        SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
                    }
                    break;

                // Same flow as lines for the corner Anchor3. The first argument is true during
                // this initial setup and false when an existing square's anchor is moved in
                // SET_NEW_ANCHORPOS.
                case ObjectCreatorState.SQUARE_STARTED:

                    if ((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG))
                    {

                        mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                        selectedSquareScript.UpdateMovingJustAnchor(true,mousePointOnIce.x, mousePointOnIce.z);
                    }

                    else if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        if (screenTouchScript.CheckIfRayHitIce())
                        {
                            mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                            selectedSquareScript.FinishMovingAnchor(true,mousePointOnIce.x, mousePointOnIce.z);
                        }
                        else
                        {
                            selectedSquareScript.FinishMovingAnchor(true, oldPos.x, oldPos.z);
                        }

                        // Finalises the square's setup and turns on its handle before the
                        // CREATE_DRAWING_SQUARE snapshot.
                        selectedSquareScript.FixSquareInitialSetup();
                        selectedSquareScript.ActivateHandle_InitialSetup();

                        Record r = new Record(RecordType.CREATE_DRAWING_SQUARE, -1, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                        
                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                        SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
                    }
                    break;

                // Same flow through the circle's own InitialSetup methods; circles go straight
                // from the finish call to ActivateHandle_InitialSetup.
                case ObjectCreatorState.CIRCLE_STARTED:
                    
                    if ((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG))
                    {
                       
                        mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                        selectedCircleScript.UpdateInitialSetup(mousePointOnIce);
                    }

                    else if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        if (screenTouchScript.CheckIfRayHitIce())
                        {
                            mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                            selectedCircleScript.FinishInitialSetup(mousePointOnIce);
                        }
                        else
                        {
                            selectedCircleScript.FinishInitialSetup(oldPos);
                        }

                        selectedCircleScript.ActivateHandle_InitialSetup();

                        Record r = new Record(RecordType.CREATE_DRAWING_CIRCLE, -1, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                        
                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                        // Returning to CREATE_DRAWING rechecks the limit for whichever drawing
                        // kind is selected in the GUI.
                        SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
                    }
                    break;


                //If Drawing Selected: here i wanna be able to Mark the Lines when hit them -> if so change to SELECTED... if something other hit -> do the same thing i did up here...
                case ObjectCreatorState.LINE_SELECTED:
                        // A press on the line's own parts only reacts to the Delete button, and
                        // other parts are ignored; a press elsewhere may switch the selection.
                        if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                        {
                            if (screenTouchScript.CheckIfRayHitSomething())
                            {
                                // Parts sit one or two levels below the drawing root, so both
                                // parent and grandparent are compared with selectedObj.
                                if ((screenTouchScript.GetHitTransform().parent.parent == selectedObj)||(screenTouchScript.GetHitTransform().parent == selectedObj))
                                {
                                    if (screenTouchScript.GetHitTransform().tag == "Delete")
                                    {
                                        Singleton<ObjectCreatorGUI>.Instance.Delete_Drawing_Select();
                                    }
                                }
                                else
                                {
                                    switchIfHitObjectKnown();
                                }
                            }
                            
                        }
                        else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                        {
                            // Drags count only on a direct child of the drawing: an Anchor starts
                            // resizing and a child named CenterHandle starts a move of the whole
                            // line.
                            if (selectedObj == screenTouchScript.GetHitTransform().parent)
                            {
                                if(screenTouchScript.GetHitTransform().tag == "Anchor")
                                {   
                                    if(selectedObj.tag == "DrawLine")
                                    {
                                        // The hit anchor's name decides which end moves:
                                        // AnchorStart passes true, AnchorEnd false.
                                        if(screenTouchScript.GetHitTransform().name == "AnchorStart")
                                    {
                                        oldPos = selectedObj.GetComponent<StraightLine>().BeginMovingJustAnchor(mousePointOnIce.x, mousePointOnIce.z, true);
                                    }
                                    else if(screenTouchScript.GetHitTransform().name == "AnchorEnd")
                                    {
                                        oldPos = selectedObj.GetComponent<StraightLine>().BeginMovingJustAnchor(mousePointOnIce.x, mousePointOnIce.z, false);
                                    }
                                    else
                                    {
                                        print("Hier sollte  man eigentlich nicht hinkommen");
                                    }
                                    
                                    }
                                    
                                    // oldPos now holds the anchor's starting point, which
                                    // SET_NEW_ANCHORPOS uses if the release is off the ice.
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_ANCHORPOS, false, false);
                                } 
                                else if(screenTouchScript.GetHitTransform().name == "CenterHandle")
                                {
                                    // The move uses selectedLineScript, set by SelectDrawLine, to
                                    // fetch the line's DrawObjectBehaviour; StartResettingPosition
                                    // returns the fallback position.
                                    selectedDrawingBehaviourScript = selectedLineScript.GetDrawObjectBehaviour();
                                    oldPos = selectedDrawingBehaviourScript.StartResettingPosition();
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);
                                
                                }
                            }
                        }

                break;

                // Same as the line case, but the hit anchor transform itself is passed to
                // BeginMovingJustAnchor, so any of the square's anchors can be moved.
                case ObjectCreatorState.SQUARE_SELECTED:
                        if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                        {
                            if (screenTouchScript.CheckIfRayHitSomething())
                            {
                                if ((screenTouchScript.GetHitTransform().parent.parent == selectedObj)||(screenTouchScript.GetHitTransform().parent == selectedObj))
                                {
                                    if (screenTouchScript.GetHitTransform().tag == "Delete")
                                    {
                                        Singleton<ObjectCreatorGUI>.Instance.Delete_Drawing_Select();
                                    }
                                }
                                else
                                {
                                    switchIfHitObjectKnown();
                                }
                            }
                            
                        }
                        else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                        {
                            if (selectedObj == screenTouchScript.GetHitTransform().parent)
                            {
                                if(screenTouchScript.GetHitTransform().tag == "Anchor")
                                {   
                                    if(selectedObj.tag == "Square")
                                    {
                                    oldPos = selectedObj.GetComponent<Square>().BeginMovingJustAnchor(screenTouchScript.GetHitTransform(),mousePointOnIce.x, mousePointOnIce.z);
                                    }
                                    
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_ANCHORPOS, false, false);
                                } else if(screenTouchScript.GetHitTransform().name == "CenterHandle")
                                {
                                    selectedDrawingBehaviourScript = selectedSquareScript.GetDrawObjectBehaviour();
                                    oldPos = selectedDrawingBehaviourScript.StartResettingPosition();
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);
                                
                                }
                            }
                        }

                break;

                // Same pattern with the Circle component; its anchors are passed by transform like
                // the square's.
                case ObjectCreatorState.CIRCLE_SELECTED:
                        if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                        {
                            if (screenTouchScript.CheckIfRayHitSomething())
                            {
                                if ((screenTouchScript.GetHitTransform().parent.parent == selectedObj)||(screenTouchScript.GetHitTransform().parent == selectedObj))
                                {
                                    if (screenTouchScript.GetHitTransform().tag == "Delete")
                                    {
                                        Singleton<ObjectCreatorGUI>.Instance.Delete_Drawing_Select();
                                    }
                                }
                                else
                                {
                                    switchIfHitObjectKnown();
                                }
                            }
                            
                        }
                        else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                        {
                            if (selectedObj == screenTouchScript.GetHitTransform().parent)
                            {
                                if(screenTouchScript.GetHitTransform().tag == "Anchor")
                                {   
                                    if(selectedObj.tag == "Circle")
                                    {
                                    oldPos = selectedObj.GetComponent<Circle>().BeginMovingJustAnchor(screenTouchScript.GetHitTransform(),mousePointOnIce.x, mousePointOnIce.z);
                                    }
                                    
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_ANCHORPOS, false, false);
                                } else if (screenTouchScript.GetHitTransform().name == "CenterHandle")
                                {
                                    // Whole-circle moves use selectedCircleScript, set by
                                    // SelectCircle or by CREATE_DRAWING.
                                    selectedDrawingBehaviourScript = selectedCircleScript.GetDrawObjectBehaviour();
                                    oldPos = selectedDrawingBehaviourScript.StartResettingPosition();
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);

                                }
                            }
                        }

                break;

                case ObjectCreatorState.TEXT_SELECTED:

                    // Text has a rotator and a delete button but no anchors, so its size is not
                    // changed by dragging here.
                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP))
                    {
                        if (screenTouchScript.CheckIfRayHitSomething())
                        {
                            if (screenTouchScript.GetHitTransform().tag == "Rotator")
                            {
                                // The text's rotator sits three levels below the root and its
                                // delete button two, deeper than on the pieces.
                                if (screenTouchScript.GetHitTransform().parent.parent.parent == selectedObj)
                                {
                                    selectedTextScript.StartRotator(true);
                                    SetObjectCreatorStatus(ObjectCreatorState.ROTATE_TEXT, false, false);
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    UnselectSelectedObj();
                                }
                            }
                            else if (screenTouchScript.GetHitTransform().tag == "Delete")
                            {
                                if (screenTouchScript.GetHitTransform().parent.parent == selectedObj)
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.Delete_Drawing_Select();
                                }
                                else
                                {
                                    print("Hier sollte  man eigentlich nicht hinkommen");
                                    UnselectSelectedObj();
                                }
                            }
                            else
                            {
                                switchIfHitObjectKnown();
                            }
                        }
                    }
                        else if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)) && screenTouchScript.CheckIfRayHitSomething())
                        {
                            // Only the CenterHandle, a direct child, starts a move; it then goes
                            // through SET_NEW_STARTPOS like the other drawings.
                            if (selectedObj == screenTouchScript.GetHitTransform().parent)
                            {
                                if (screenTouchScript.GetHitTransform().name == "CenterHandle")
                                {
                                    selectedDrawingBehaviourScript = selectedTextScript.GetDrawObjectBehaviour();
                                    oldPos = selectedDrawingBehaviourScript.StartResettingPosition();
                                    SetObjectCreatorStatus(ObjectCreatorState.SET_NEW_STARTPOS, false, false);

                                }
                            }
                        }

                    break;

                case ObjectCreatorState.ROTATE_TEXT:

                    if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        // SaveRotation stores the turned angle before the rotator stops. The
                        // record then names the text by DrawingID.
                        selectedTextScript.SaveRotation();
                        selectedTextScript.StartRotator(false);
                        SetObjectCreatorStatus(ObjectCreatorState.TEXT_SELECTED, false, false);

                        Record r = new Record(RecordType.ROTATE_DRAWING_TEXT, selectedTextScript.GetTextDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                        spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                        Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                    }
                break;

                //Changing size of drawings stuff form here on

                case ObjectCreatorState.SET_NEW_ANCHORPOS:
                    // During the drag the chosen anchor follows the cursor, picked by the root's
                    // tag. On release it is committed with an EDIT_DRAWING_* record if on the ice,
                    // or put back at oldPos with no record if off the ice.
                    if (((inputScript.GetCurrentTouchEvent() == TouchEvent.DRAG) || (inputScript.GetCurrentTouchEvent() == TouchEvent.HOLD) || (inputScript.GetCurrentMouseEvent() == MouseEvent.DRAG)))
                    {

                        mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                        mousePointOnIce.y = 0;

                        if (selectedObj.tag == "DrawLine")
                        {
                            selectedObj.GetComponent<StraightLine>().UpdateMovingJustAnchor(mousePointOnIce.x, mousePointOnIce.z);

                        }
                        else if (selectedObj.tag == "Square")
                        {
                            // The false flag marks an edit of an existing square, unlike the true
                            // passed during SQUARE_STARTED.
                            selectedObj.GetComponent<Square>().UpdateMovingJustAnchor(false, mousePointOnIce.x, mousePointOnIce.z);

                        }
                        else if (selectedObj.tag == "Circle")
                        {
                            selectedObj.GetComponent<Circle>().UpdateMovingJustAnchor(mousePointOnIce.x, mousePointOnIce.z);

                        }
                    }

                    else if ((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED))
                    {
                        // Committing needs the release ray on the ice; the other branch restores
                        // oldPos.
                        if (screenTouchScript.CheckIfRayHitIce())
                        {
                            mousePointOnIce = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition);
                            mousePointOnIce.y = 0;

                            //update object carriing the choosen LeftAnchor respectively it's LIE
                            if (selectedObj.tag == "DrawLine")
                            {
                                selectedObj.GetComponent<StraightLine>().FinishMovingAnchor(mousePointOnIce.x, mousePointOnIce.z);
                                SetObjectCreatorStatus(ObjectCreatorState.LINE_SELECTED, false, false);

                                // Anchor edits are recorded as EDIT_DRAWING_* with the drawing's
                                // ID, separate from the SET_NEW_POS_* records of whole-drawing
                                // moves.
                                Record r = new Record(RecordType.EDIT_DRAWING_LINE, selectedObj.GetComponent<StraightLine>().GetLinieDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else if (selectedObj.tag == "Square")
                            {
                                selectedObj.GetComponent<Square>().FinishMovingAnchor(false, mousePointOnIce.x, mousePointOnIce.z);
                                SetObjectCreatorStatus(ObjectCreatorState.SQUARE_SELECTED, false, false);

                                Record r = new Record(RecordType.EDIT_DRAWING_SQUARE, selectedObj.GetComponent<Square>().GetSquareDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                                
                            }
                            else if (selectedObj.tag == "Circle")
                            {
                                selectedObj.GetComponent<Circle>().FinishMovingAnchor(mousePointOnIce.x, mousePointOnIce.z);
                                SetObjectCreatorStatus(ObjectCreatorState.CIRCLE_SELECTED, false, false);

                                Record r = new Record(RecordType.EDIT_DRAWING_CIRCLE, selectedObj.GetComponent<Circle>().GetCircleDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                                spielfeldScript.GetAufnahmen().MakeNewRecord(r);
                                
                                Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                            }
                            else
                            {
                                print("should not happen!");
                                SetObjectCreatorStatus(ObjectCreatorState.NONE, true, false);//should not happen...critical event..
                            }
                        }
                        else
                        {
                            // No record is stored on this path, since the drawing ends where it
                            // started.
                            if (selectedObj.tag == "DrawLine")
                            {
                                selectedObj.GetComponent<StraightLine>().FinishMovingAnchor(oldPos.x, oldPos.z);
                                SetObjectCreatorStatus(ObjectCreatorState.LINE_SELECTED, false, false);
                            }
                            else if (selectedObj.tag == "Square")
                            { 
                                selectedObj.GetComponent<Square>().FinishMovingAnchor(false, oldPos.x, oldPos.z);
                                SetObjectCreatorStatus(ObjectCreatorState.SQUARE_SELECTED, false, false);
                            }
                            else if (selectedObj.tag == "Circle")
                            {
                                selectedObj.GetComponent<Circle>().FinishMovingAnchor(oldPos.x, oldPos.z);
                                SetObjectCreatorStatus(ObjectCreatorState.CIRCLE_SELECTED, false, false);
                            }
                            else
                            {
                                print("should not happen 2!");
                                SetObjectCreatorStatus(ObjectCreatorState.NONE, true, false);
                            }

                        }
                    }

                    break;

                // A press on a drawing calls SwitchOnExitVisibility on its component, which lives
                // on the hit collider's parent.
                case ObjectCreatorState.EXIT_CREATOR_SHOWSHAPES:

                    if (((inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED) || (inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)) && screenTouchScript.CheckIfRayHitSomething())
                    {
                        bool hit_yes = false;

                        switch(screenTouchScript.GetHitTransform().tag)
                        {
                            case "DrawLine": screenTouchScript.GetHitTransform().parent.GetComponent<StraightLine>().SwitchOnExitVisibility(); hit_yes = true; break;
                            case "Square": screenTouchScript.GetHitTransform().parent.GetComponent<Square>().SwitchOnExitVisibility(); hit_yes = true; break;
                            case "Circle": screenTouchScript.GetHitTransform().parent.GetComponent<Circle>().SwitchOnExitVisibility(); hit_yes = true; break;
                            case "DrawText": screenTouchScript.GetHitTransform().parent.GetComponent<DrawText>().SwitchOnExitVisibility(); hit_yes = true; break;
                    
                        }

                        // Pieces and empty hits are ignored. Only a drawing hit refreshes the
                        // show-shapes checkbox in CreatorGUI and stores a CHANGE_SHAPE_VISIBILITY
                        // record.
                        if (hit_yes)
                        {
                            Singleton<CreatorGUI>.Instance.RefreshShowShapesChecked();

                            Record r = new Record(RecordType.CHANGE_SHAPE_VISIBILITY, -1, spielfeldScript.GetSpielfeldDM());
                            spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                            Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                        }
                    }

                break;

                // States without a case print a warning every frame while the creator is on.
                default:
                    print(ocStatus);
                    print("Achtung dieser status wurde noch nicht implementiert!");
                    break;
            }
        }
    }

    //Overall Object Creator Logik

    private void fixChildCollidersFor(Transform par)
    {
        // Switches on the tag of par but changes the colliders under selectedObj, and every call
        // in this class passes selectedObj. Turning each collider off and on again makes the
        // physics engine register it anew at the object's current pose, so later ray checks find
        // the hook and delete button where they now are. Players, sticks, rink dividers and both
        // goal kinds have a Rotator/Hook and a Delete collider; pucks, cones, tires and tire carts
        // have only Delete.
        switch (par.tag)
        {
            case "Spieler":
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = true;

                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "Puck":
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "Cone":
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "Stick":
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = true;

                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "Tire":
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "TireCart":
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "RinkDiv":
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = true;

                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "Tor":
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = true;

                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;
            case "TorTiny":
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = true;

                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = false;
                selectedObj.transform.Find("Delete").GetComponent<Collider>().enabled = true;
                break;

            // Drawings and other tags only print a warning; no drawing path in this class calls
            // this method.
            default: print("Achtung: Dieses Objekt wurden noch nicht gefixt!"); break;
        }
    }

    private void switchIfHitObjectKnown()
    {
        // Does nothing when the hit is the selected root itself. Otherwise the hit tag picks a
        // Select method and its help text. The root passed in is the hit itself for players and
        // pucks, its grandparent for cones, sticks, tires, tire carts, rink dividers and goals,
        // and its parent for drawings. Ice clears the selection and unknown tags change nothing.
        if (screenTouchScript.GetHitTransform() != selectedObj)
        {
            if (screenTouchScript.GetHitTransform().tag == "Spieler")
            {
                SelectNewPlayer(screenTouchScript.GetHitTransform());

                // A player with more than one waypoint gets the edit help text and one with a
                // single waypoint gets the reset and rotation text, matching the one-waypoint rule
                // for dragging in PLAYER_SELECTED.
                if (selectedObj.GetComponent<Spieler>().GetSpielerDM().SpielerWegpunkte.Count > 1)
                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Player_Edit_1") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Player_Edit_2"),false);
                else
                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Player_Reset") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_All_Rotation"), false);

            }
            else if (screenTouchScript.GetHitTransform().tag == "Puck")
            {
                SelectPuck(screenTouchScript.GetHitTransform());

                // Ringette shows ring wording instead of puck wording; the limit messages in
                // SetObjectCreatorStatus use the same switch.
                if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Ring_Reset"), false);
                else
                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Puck_Reset"), false);
            }

            else if (screenTouchScript.GetHitTransform().tag == "Cone")
            {
                // Cones and the other gear are hit on a collider two levels below their root, so
                // that grandparent is what gets selected.
                SelectCone(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Cone_Reset"), false);
            }

            else if (screenTouchScript.GetHitTransform().tag == "Stick")
            {
                SelectStick(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Stick_Reset"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "Tire")
            {
                SelectTire(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Tire_Reset"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "TireCart")
            {
                SelectTireCart(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_TireC_Reset"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "RinkDiv")
            {
                SelectRinkDiv(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_RinkD_Reset"), false);
            }

            else if (screenTouchScript.GetHitTransform().tag == "Tor")
            {
                SelectGoal(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Goal_Reset") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_All_Rotation"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "TorTiny")
            {
                SelectGoalTiny(screenTouchScript.GetHitTransform().parent.parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_TinyGoal_Reset") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_All_Rotation"), false);
            }

            else if (screenTouchScript.GetHitTransform().tag == "DrawLine")
            {
                // Drawings are hit on a direct child, so the parent is the drawing root.
                SelectDrawLine(screenTouchScript.GetHitTransform().parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Line_Edit_1") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Line_Edit_2"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "Square")
            {
                SelectSquare(screenTouchScript.GetHitTransform().parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Square_Edit_1") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Square_Edit_2"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "Circle")
            {
                SelectCircle(screenTouchScript.GetHitTransform().parent);
                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Circle_Edit_1") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Circle_Edit_2"), false);
            }
            else if (screenTouchScript.GetHitTransform().tag == "DrawText")
            {
                SelectText(screenTouchScript.GetHitTransform().parent);
                // Selecting a text shows its help in the text input's title instead of the help
                // text, with ColorSetter index 2 for the area and 1 for the title; the text-limit
                // message in SetObjectCreatorStatus uses the reverse pair.
                transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/Title").GetComponent<TextMesh>().text = Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Text_Edit");
                transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/BG_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
                transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/Title").GetComponent<ColorSetter>().SetTextMeshColor(1);
            }
            else if (screenTouchScript.GetHitTransform().tag == "Eis")
            {
                // A hit on the ice clears the selection, which also moves the state back to the
                // matching CREATE_* state.
                UnselectSelectedObj();
            }

        }
    }

    private int checkBullyPoint(Vector3 klickKoordinate)
    {
        // Maps a click to one of nine spots. z above 0 is the upper half (1 to 5) and anything
        // else the lower half (6 to 9), and x is cut at -13, -3, 3 and 13. Both halves return 3
        // for the middle band. Examples: x 8, z 4 gives 4; x -15, z -2 gives 6; x 0, z 0 counts as
        // lower half and gives 3.
        if (klickKoordinate.z > 0)
        {
            if (klickKoordinate.x < -13)
                return 1;
            else if (klickKoordinate.x < -3)
                return 2;
            else if (klickKoordinate.x < 3)
                return 3;
            else if (klickKoordinate.x < 13)
                return 4;
            else
                return 5;
        }
        else
        {
            if (klickKoordinate.x < -13)
                return 6;
            else if (klickKoordinate.x < -3)
                return 7;
            else if (klickKoordinate.x < 3)
                return 3;
            else if (klickKoordinate.x < 13)
                return 8;
            else
                return 9;
        }
    }

    private void createBlockOfPlayersAndPuckByBully(int bully, int preset)
    {
        int playersUp = 0;
        int playersDown = 0;

        // preset sets how many field players each side gets: playersUp goes to the team with
        // leftTeam false and playersDown to the left team. Example: preset 4 gives 5 and 4. An
        // unknown preset prints a warning and leaves both at 0, and createBlockOfPlayers still
        // places its three forwards for each team.
        switch (preset)
        {
            case 1: playersUp = 5; playersDown = 5; break;
            case 2: playersUp = 4; playersDown = 4; break;
            case 3: playersUp = 3; playersDown = 3; break;
            case 4: playersUp = 5; playersDown = 4; break;
            case 5: playersUp = 5; playersDown = 3; break;
            case 6: playersUp = 4; playersDown = 3; break;
            case 7: playersUp = 4; playersDown = 5; break;
            case 8: playersUp = 3; playersDown = 5; break;
            case 9: playersUp = 3; playersDown = 4; break;
            default: print("Achtung, Fehler eingeschlichen!"); break;

        }

        // Each spot gets both teams' blocks around it, both goalies and one puck on the spot
        // itself. Spot x values are -20, -5.64, 0, 5.64 and 20, with z 8 above or -8 below, and
        // spot 3 at the origin. An unknown spot number creates nothing.
        switch (bully)
        {
            case 1: createBlockOfPlayers(false, new Vector3(-20, 0, 8), playersUp); createBlockOfPlayers(true, new Vector3(-20, 0, 8), playersDown); createGoalie(false); createGoalie(true); createPuck(-20, 8); break;
            case 2: createBlockOfPlayers(false, new Vector3(-5.64f, 0, 8), playersUp); createBlockOfPlayers(true, new Vector3(-5.64f, 0, 8), playersDown); createGoalie(false); createGoalie(true); createPuck(-5.64f, 8); break;
            case 3: createBlockOfPlayers(false, new Vector3(0, 0, 0), playersUp); createBlockOfPlayers(true, new Vector3(0, 0, 0), playersDown); createGoalie(false); createGoalie(true); createPuck(0,0); break;
            case 4: createBlockOfPlayers(false, new Vector3(5.64f, 0, 8), playersUp); createBlockOfPlayers(true, new Vector3(5.64f, 0, 8), playersDown); createGoalie(false); createGoalie(true); createPuck(5.64f, 8); break;
            case 5: createBlockOfPlayers(false, new Vector3(20, 0, 8), playersUp); createBlockOfPlayers(true, new Vector3(20, 0, 8), playersDown); createGoalie(false); createGoalie(true); createPuck(20, 8); break;

            case 6: createBlockOfPlayers(false, new Vector3(-20, 0, -8), playersUp); createBlockOfPlayers(true, new Vector3(-20, 0, -8), playersDown); createGoalie(false); createGoalie(true); createPuck(-20, -8); break;
            case 7: createBlockOfPlayers(false, new Vector3(-5.64f, 0, -8), playersUp); createBlockOfPlayers(true, new Vector3(-5.64f, 0, -8), playersDown); createGoalie(false); createGoalie(true); createPuck(-5.64f, -8); break;
            case 8: createBlockOfPlayers(false, new Vector3(5.64f, 0, -8), playersUp); createBlockOfPlayers(true, new Vector3(5.64f, 0, -8), playersDown); createGoalie(false); createGoalie(true); createPuck(5.64f, -8); break;
            case 9: createBlockOfPlayers(false, new Vector3(20, 0, -8), playersUp); createBlockOfPlayers(true, new Vector3(20, 0, -8), playersDown); createGoalie(false); createGoalie(true); createPuck(20, -8); break;
            default: break;
        }
    }

    private void createBlockOfPlayers(bool leftTeam, Vector3 coordinate, int playersCount)
    {

        // coordinate is a struct that each player step changes, so every step first restores it
        // from this saved spot.
        Vector3 tempKoord = coordinate;//muss sonst bei den vielen spielern verloren gehen : /
        // toMonogon is the side sign for x offsets (1 for leftTeam false, -1 for the left team),
        // teamMonogon goes into the block slot (1 or 4), and ausrichtung is the facing (-90 or
        // 90). normalUp and normalDown go into the number slot and swap between the teams.
        short toMonogon = 1;
        short teamMonogon = 1;
        float ausrichtung = -90;
        short normalUp = -2;
        short normalDown = -3;

        if (leftTeam)
        {
            toMonogon = (-1);
            teamMonogon = 4;
            ausrichtung = 90;

            normalUp = -3;
            normalDown = -2;
        }

        //3 standart stürmer
        coordinate.x -= (1.5f * toMonogon);
        // The first forward stands on the spot's row, 1.5 back on the team's side: at spot x 5.64
        // that is x 4.14 for leftTeam false and 7.14 for the left team. It gets -1 in the number
        // slot.
        Spieler_DataModel newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                  teamMonogon,
                                                                  GetSpeedSettingFromPlayerPos(SpielerPosition.STURM),
                                                                  true,
                                                                  SpielerPosition.STURM,
                                                                 -1);

        spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
        Transform player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
        player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);


        coordinate = tempKoord;
        coordinate.x -= (1.5f * toMonogon);
        // The second and third forwards stand 5 above and 5 below the first; at a spot with z 8
        // they are at z 13 and z 3.
        coordinate.z += 5;
        newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                  teamMonogon,
                                                                  GetSpeedSettingFromPlayerPos(SpielerPosition.STURM),
                                                                  true,
                                                                  SpielerPosition.STURM,
                                                                 normalUp);
        spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
        player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
        player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);


        coordinate = tempKoord;
        coordinate.x -= (1.5f * toMonogon);
        coordinate.z -= 5;
        newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                  teamMonogon,
                                                                  GetSpeedSettingFromPlayerPos(SpielerPosition.STURM),
                                                                  true,
                                                                  SpielerPosition.STURM,
                                                                  normalDown);
        spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
        player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
        player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);


        int ofenMonogon;

        // This test reads coordinate after the third forward, so its value is the spot's z minus
        // 5. Spots at z 8 give 3 and use ofenMonogon 1; spots at z 0 or -8 give -5 or -13 and use
        // -1.
        if (coordinate.z > 0)
        {
            ofenMonogon = 1;

            // Counts of 3 or less end after the forwards; 4 adds one defender and 5 adds two.
            if(playersCount > 3)
            {
                //4. Spieler -> Defense Down
                coordinate = tempKoord;
                // Defenders stand 5 back from the spot on the team's side and 2.5 along z. At spot
                // (5.64, 8) the fourth player for leftTeam false is at (0.64, 5.5) and the fifth
                // at (0.64, 10.5).
                coordinate.x -= (5 * toMonogon);
                coordinate.z -= (2.5f * ofenMonogon);
                newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                         teamMonogon,
                                                                         GetSpeedSettingFromPlayerPos(SpielerPosition.VERTEIDIGUNG),
                                                                        true,
                                                                        SpielerPosition.VERTEIDIGUNG,
                                                                        normalDown);
                spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
                player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
                player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);

                if (playersCount > 4)
                {

                    //5. Spieler -> Defense up
                    coordinate = tempKoord;
                    coordinate.x -= (5 * toMonogon);
                    coordinate.z += (2.5f * ofenMonogon);
                    newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                             teamMonogon,
                                                                             GetSpeedSettingFromPlayerPos(SpielerPosition.VERTEIDIGUNG),
                                                                            true,
                                                                            SpielerPosition.VERTEIDIGUNG,
                                                                            normalUp);

                    spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
                    player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
                    player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);
                }

            }


        }
        else
        {
            // Below the middle the z offsets flip. At spot (5.64, -8) the fourth player for
            // leftTeam false is at z -5.5 and the fifth at z -10.5, and the values in the number
            // slot swap compared with the upper branch.
            ofenMonogon = (-1);
            if (playersCount > 3)
            {
                //4. Spieler -> Defense down
                coordinate = tempKoord;
                coordinate.x -= (5 * toMonogon);
                coordinate.z -= (2.5f * ofenMonogon);
                newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                         teamMonogon,
                                                                         GetSpeedSettingFromPlayerPos(SpielerPosition.VERTEIDIGUNG),
                                                                        true,
                                                                        SpielerPosition.VERTEIDIGUNG,
                                                                        normalUp);
                spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
                player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
                player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);


                if (playersCount > 4)
                {

                    //5. Spieler -> Defense up
                    coordinate = tempKoord;
                    coordinate.x -= (5 * toMonogon);
                    coordinate.z += (2.5f * ofenMonogon);
                    newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                             teamMonogon,
                                                                             GetSpeedSettingFromPlayerPos(SpielerPosition.VERTEIDIGUNG),
                                                                            true,
                                                                            SpielerPosition.VERTEIDIGUNG,
                                                                            normalDown);

                    spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
                    player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);
                    player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);
                }
            }
            


            
        }


    }

    private void createGoalie(bool leftTeam)
    {
        // Uses the same team signs and facings as createBlockOfPlayers, so each goalie faces the
        // same way as its team's skaters.
        short toMonogon = 1;
        short teamMonogon = 1;
        float ausrichtung = (-90);


        if (leftTeam)
        {
            teamMonogon = 4;
            toMonogon = (-1);
            ausrichtung = 90;
        }
        Spieler_DataModel newP;
        // The goalie stands on the z 0 line at x -25.4 for leftTeam false and x 25.4 for the left
        // team, whatever spot was chosen.
        Vector3 coordinate = new Vector3(25.4f * (-1) * toMonogon, 0, 0);

        // Goalies get -8 in the number slot and the TORHUETER speed, MEDIUM.
        newP = new Spieler_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteSpielerID,
                                                                  teamMonogon,
                                                                  GetSpeedSettingFromPlayerPos(SpielerPosition.TORHUETER),
                                                                  true,
                                                                  SpielerPosition.TORHUETER,
                                                                  -8);
        spielfeldScript.GetSpielfeldDM().AddNewPlayer(newP);
        Transform player = spielfeldScript.FeldspielerLaden(newP, coordinate, ausrichtung);

        player.GetComponent<Spieler>().GetSpielerAnimation().Create_ErstenPunktSetzen(coordinate, ausrichtung);

    }

    private void createPuck(float xCoordinate, float zCoordinate)
    {
        // Adds the puck data model and loads it. It then adds a rest animation at its spot with
        // GetMaxZeit as the time, looking the puck script up by the new PuckID after PuckLaden has
        // loaded it.
        Puck_DataModel newP = new Puck_DataModel(spielfeldScript.GetSpielfeldDM().NaechstePuckID,
                         xCoordinate,
                         zCoordinate);



        //DATENMODEL UPDATE*********************************
        spielfeldScript.GetSpielfeldDM().AddNewPuck(newP);
        spielfeldScript.PuckLaden(newP);
        spielfeldScript.GetPuckScript(newP.PuckID).RuheZeitAnimationHinzufuegen(new Vector3(xCoordinate, 0, zCoordinate), spielfeldScript.GetMaxZeit());
    }

    private void createManyPucks(float xCoordinate, float zCoordinate)
    {

        //edge corrigation

        if (xCoordinate > 29.3f)
        {
            // x above 29.3 is clamped to 29.3 and x below -29.3 to -29.3; z gets the same
            // treatment at plus or minus 14.2 below.
            xCoordinate = 29.3f;
        }

        else if (xCoordinate < (-29.3f))
        {
            xCoordinate = (-29.3f);
        }

        if(zCoordinate > 14.2f)
        {
            zCoordinate = 14.2f;
        } else if (zCoordinate < (-14.2f))
        {
            zCoordinate = (-14.2f);
        }

        // Six pucks at fixed offsets around the clamped point. Example: a tap at (31, 2) becomes
        // (29.3, 2) and gives pucks at (29.3, 2), (28.8, 2.5), (28.7, 2.2), (28.75, 1.6), (29.8,
        // 2.6) and (29.85, 1.7), so the offsets reach up to 0.55 past the clamp.
        createPuck(xCoordinate, zCoordinate);
        createPuck(xCoordinate-0.5f, zCoordinate+0.5f);
        createPuck(xCoordinate - 0.6f, zCoordinate + 0.2f);
        createPuck(xCoordinate - 0.55f, zCoordinate - 0.4f);
        createPuck(xCoordinate + 0.5f, zCoordinate + 0.6f);
        createPuck(xCoordinate + 0.55f, zCoordinate - 0.3f);

    }


    //Player Obj Select
    public void SelectNewPlayer(Transform newObj)
    {
        // Marks the player and copies its handedness, block, position and number into the GUI so
        // the controls show this player, then stores it as selectedObj and enters PLAYER_SELECTED.
        // A null argument only prints a warning and changes nothing.
        if (newObj != null)
        {
            // Pieces are moved through localPosition and get icon scaling in SET_NEW_STARTPOS, so
            // this flag must be false for them.
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Player_Select();
            Spieler s = newObj.GetComponent<Spieler>();

            // The third MarkPlayer flag is true only with exactly one waypoint, the same case in
            // which PLAYER_SELECTED allows dragging the start position.
            if (s.GetSpielerDM().SpielerWegpunkte.Count == 1)
                s.MarkPlayer(true, true, true);
            else
                s.MarkPlayer(true, true, false);

            // These GUI setters only change what the controls show, so the next creation will use
            // the selected player's settings unless the user changes them.
            Singleton<ObjectCreatorGUI>.Instance.SetRightSelectedOnlyGUI(s.GetIstRechtshaendler());
            Singleton<ObjectCreatorGUI>.Instance.SetBlockSelectedOnlyGUI(s.GetBlock());
            Singleton<ObjectCreatorGUI>.Instance.SetSpielerPosOnlyGUI(s.GetSpielerPosition());
            Singleton<ObjectCreatorGUI>.Instance.SetPlayerNRonGUI(s.GetNummer());
            Singleton<ObjectCreatorGUI>.Instance.PlayerSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.PLAYER_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectPuck(Transform newObj)
    {
        // Same steps for a puck. The marker is also told whether the puck has events with players,
        // as reported by HatPuckEventsMitSpielern on the field data.
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Puck_Select();
            Puck p = newObj.GetComponent<Puck>();

            p.MarkPuck(true, true);

            Singleton<ObjectCreatorGUI>.Instance.PuckSelectedMarker(true, spielfeldScript.GetSpielfeldDM().HatPuckEventsMitSpielern(p.GetPuckDM().PuckID));

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.PUCK_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectCone(Transform newObj)
    {
        // Cones, sticks, tires, tire carts and rink dividers share OTHER_SELECTED; each Select
        // method sets the GUI sub-selection for its own kind before marking the object.
        if (newObj != null)
        {
            isDrawing = false;
            Singleton<ObjectCreatorGUI>.Instance.Other_Select();
            Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_Cone_Select();


            newObj.GetComponent<Cone>().MarkCone(true, true);
            Singleton<ObjectCreatorGUI>.Instance.OtherSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectStick(Transform newObj)
    {
        // Sticks, like rink dividers, can be rotated from OTHER_SELECTED because that case checks
        // for these two tags.
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Other_Select();
            Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_Stick_Select();


            newObj.GetComponent<Stick>().MarkStick(true, true);
            Singleton<ObjectCreatorGUI>.Instance.OtherSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectTire(Transform newObj)
    {
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Other_Select();
            Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_Tire_Select();


            newObj.GetComponent<Tire>().MarkTire(true, true);
            Singleton<ObjectCreatorGUI>.Instance.OtherSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectTireCart(Transform newObj)
    {
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Other_Select();
            Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_TireCart_Select();


            newObj.GetComponent<TireCart>().MarkTireCart(true, true);
            Singleton<ObjectCreatorGUI>.Instance.OtherSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectRinkDiv(Transform newObj)
    {
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Other_Select();
            Singleton<ObjectCreatorGUI>.Instance.Other_SubSelect_RinkDivider_Select();


            newObj.GetComponent<RinkDiv>().MarkRinkDiv(true, true);
            Singleton<ObjectCreatorGUI>.Instance.OtherSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.OTHER_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectGoal(Transform newObj)
    {
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.Goal_Select();

            newObj.GetComponent<Goal>().MarkGoal(true, true);
            Singleton<ObjectCreatorGUI>.Instance.GoalSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.GOAL_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectGoalTiny(Transform newObj)
    {
        // Full and tiny goals share GoalSelectedMarker but enter different states, GOAL_SELECTED
        // and GOAL_TINY_SELECTED, which LateUpdate handles with their own components and tags.
        if (newObj != null)
        {
            isDrawing = false;

            Singleton<ObjectCreatorGUI>.Instance.GoalTiny_Select();

            newObj.GetComponent<GoalTiny>().MarkGoalTiny(true, true);
            Singleton<ObjectCreatorGUI>.Instance.GoalSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.GOAL_TINY_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectDrawLine(Transform newObj)
    {
        // Drawing selections set isDrawing true and store the component in the matching
        // selected*Script field used by the drag cases. They also copy size, colour and, for
        // lines, both arrow settings into the GUI.
        if (newObj != null)
        {
            isDrawing = true;

            Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
            Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Line_Select();

            StraightLine linie = newObj.GetComponent<StraightLine>();

            linie.SelectLine(true, true);

            // LINE_SELECTED fetches the move behaviour from this field, so it must point at the
            // selected line before that state runs.
            selectedLineScript = linie;
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingSizeOnGUI(linie.GetLinieDM().Size);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingColorSelectedOnGUI(linie.GetLinieDM().Color);
            Singleton<ObjectCreatorGUI>.Instance.SetLineStartArrowOnGUI(linie.GetLinieDM().StartArrow);
            Singleton<ObjectCreatorGUI>.Instance.SetLineEndArrowOnGUI(linie.GetLinieDM().EndArrow);

            Singleton<ObjectCreatorGUI>.Instance.DrawingSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.LINE_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectSquare(Transform newObj)
    {
        // Squares copy their fill setting instead of arrows; SQUARE_SELECTED reads
        // selectedSquareScript for whole-square moves.
        if (newObj != null)
        {
            isDrawing = true;

            Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
            Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Square_Select();

            Square sqr = newObj.GetComponent<Square>();

            sqr.SelectSquare(true,true);

            selectedSquareScript= sqr;
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingSizeOnGUI(sqr.GetSquareDM().Size);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingColorSelectedOnGUI(sqr.GetSquareDM().Color);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingFillOnGUI(sqr.GetSquareDM().Fill);

            Singleton<ObjectCreatorGUI>.Instance.DrawingSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.SQUARE_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectCircle(Transform newObj)
    {
        // Circles copy size, colour and fill like squares; CIRCLE_SELECTED reads
        // selectedCircleScript for whole-circle moves.
        if (newObj != null)
        {
            isDrawing = true;

            Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
            Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Circle_Select();

            Circle crcl = newObj.GetComponent<Circle>();

            crcl.SelectCircle(true, true);

            selectedCircleScript = crcl;
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingSizeOnGUI(crcl.GetCircleDM().Size);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingColorSelectedOnGUI(crcl.GetCircleDM().Color);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingFillOnGUI(crcl.GetCircleDM().Fill);

            Singleton<ObjectCreatorGUI>.Instance.DrawingSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.CIRCLE_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    public void SelectText(Transform newObj)
    {
        // Besides the GUI sync, links this DrawText to the text input through
        // SetLinkSelectedText_toEditor; UnselectSelectedObj removes that link again.
        if (newObj != null)
        {
            isDrawing = true;

            Singleton<ObjectCreatorGUI>.Instance.Drawing_Select();
            Singleton<ObjectCreatorGUI>.Instance.Drawing_SubSelect_Text_Select();

            DrawText txt = newObj.GetComponent<DrawText>();

            txt.SelectText(true, true);

            transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().SetLinkSelectedText_toEditor(txt);

            selectedTextScript = txt;
            // Saved so UnselectSelectedObj can tell whether the text changed while it was
            // selected.
            selectedTextWhenFirstSelected = txt.GetTextDM().Text;
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingSizeOnGUI(txt.GetTextDM().Size);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingColorSelectedOnGUI(txt.GetTextDM().Color);
            Singleton<ObjectCreatorGUI>.Instance.SetDrawingTextBoldOnGUI(txt.GetTextDM().Bold);

            Singleton<ObjectCreatorGUI>.Instance.DrawingSelectedMarker(true);

            selectedObj = newObj;

            SetObjectCreatorStatus(ObjectCreatorState.TEXT_SELECTED, false, false);
        }
        else
            print("darf nicht vorkommen");
    }

    //Quarter Selection
    public void UnselectSelectedObj()
    {
        // Identifies the selection by the object name Unity gives instantiated copies, the prefab
        // name plus (Clone), together with the current state. Only the matching pair is unmarked
        // and moved to its CREATE_* state with a limit check. In a gesture state such as
        // ROTATE_PLAYER or SET_NEW_STARTPOS no pair matches, only a warning prints, and
        // selectedObj is still cleared.
        if (selectedObj != null)
        {
            if ((selectedObj.name == "Feldspieler(Clone)") && (ocStatus == ObjectCreatorState.PLAYER_SELECTED))
            {
                selectedObj.GetComponent<Spieler>().MarkPlayer(false, false, false);
                // Returning to CREATE_PLAYER with the check on also refreshes the help text and
                // tooManyObjs for players.
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_PLAYER, false, true); //player abwahl -> second overview         
            }
            else if ((selectedObj.name == "Puck(Clone)") && (ocStatus == ObjectCreatorState.PUCK_SELECTED))
            {
                selectedObj.GetComponent<Puck>().MarkPuck(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_PUCK, false, true); //player abwahl -> second overview
            }
            else if ((selectedObj.name == "Cone(Clone)") && (ocStatus == ObjectCreatorState.OTHER_SELECTED))
            {
                selectedObj.GetComponent<Cone>().MarkCone(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true); //player abwahl -> second overview
            }
            else if ((selectedObj.name == "Stick(Clone)") && (ocStatus == ObjectCreatorState.OTHER_SELECTED))
            {
                selectedObj.GetComponent<Stick>().MarkStick(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true); //player abwahl -> second overview                   
            }
            else if ((selectedObj.name == "RinkDiv(Clone)") && (ocStatus == ObjectCreatorState.OTHER_SELECTED))
            {
                selectedObj.GetComponent<RinkDiv>().MarkRinkDiv(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true); //player abwahl -> second overview    
            }
            else if ((selectedObj.name == "Tire(Clone)") && (ocStatus == ObjectCreatorState.OTHER_SELECTED))
            {
                selectedObj.GetComponent<Tire>().MarkTire(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true); //player abwahl -> second overview
            }
            else if ((selectedObj.name == "TireCart(Clone)") && (ocStatus == ObjectCreatorState.OTHER_SELECTED))
            {
                selectedObj.GetComponent<TireCart>().MarkTireCart(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true); //player abwahl -> second overview
            }
            else if ((selectedObj.name == "Tor(Clone)") && (ocStatus == ObjectCreatorState.GOAL_SELECTED))
            {
                // Both goal kinds return to CREATE_GOAL, whose limit check reads the GUI's
                // tiny-goal choice.
                selectedObj.GetComponent<Goal>().MarkGoal(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true);
            }

            else if ((selectedObj.name == "TorTiny(Clone)") && (ocStatus == ObjectCreatorState.GOAL_TINY_SELECTED))
            {
                selectedObj.GetComponent<GoalTiny>().MarkGoalTiny(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true);
            }

            else if ((selectedObj.name == "Linie(Clone)") && (ocStatus == ObjectCreatorState.LINE_SELECTED))
            {
                // Drawings return to CREATE_DRAWING, whose limit check reads the GUI's drawing
                // choice.
                selectedObj.GetComponent<StraightLine>().SelectLine(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
            }
            else if ((selectedObj.name == "Square(Clone)") && (ocStatus == ObjectCreatorState.SQUARE_SELECTED))
            {
                selectedObj.GetComponent<Square>().SelectSquare(false,false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
            }

            else if ((selectedObj.name == "Circle(Clone)") && (ocStatus == ObjectCreatorState.CIRCLE_SELECTED))
            {
                selectedObj.GetComponent<Circle>().SelectCircle(false, false);
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
            }

            else if ((selectedObj.name == "DrawText(Clone)") && (ocStatus == ObjectCreatorState.TEXT_SELECTED))
            {
                // A text edit is recorded only here, at unselect, and only when the text differs
                // from selectedTextWhenFirstSelected.
                if(selectedTextScript.GetTextDM().Text != selectedTextWhenFirstSelected)
                {
                    Record r = new Record(RecordType.EDIT_DRAWING_TEXT, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<DrawText>().GetTextDM().DrawingID, spielfeldScript.GetSpielfeldDM());
                    spielfeldScript.GetAufnahmen().MakeNewRecord(r);

                    Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
                }

                selectedObj.GetComponent<DrawText>().SelectText(false, false);
                // The editor link made in SelectText is removed before the state goes back to
                // CREATE_DRAWING.
                transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().UnlinkTextEditor();
                SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
            }
                
            

            else
            {
                print(selectedObj.name);
                print("Achtung das deselektieren dieses Objektes muss noch implementiert werden");
            }

            // Cleared in every case, even when no branch matched.
            selectedObj = null;
        }

        // These GUI resets run even when nothing was selected, so SetOn and SetInterActionFreeze
        // can call this method as a general reset.
        Singleton<ObjectCreatorGUI>.Instance.UnselectAllMarkers();
        Singleton<ObjectCreatorGUI>.Instance.Update_NR_by_LastPlus1();
    }


    //Gets
    public Transform GetSelectedObject()
    {
        return selectedObj;
    }

    public bool GetOn()
    {
        return on;
    }

    public ObjectCreatorState GetObjectCreatorStatus()
    {
        return ocStatus;
    }

    public SpeedSetting GetSpeedSettingFromPlayerPos(SpielerPosition par)
    {
        // Forwards and defenders get FAST, goalies and coaches MEDIUM. Any other position prints a
        // warning and falls back to SLOW.
        switch (par)
        {
            case SpielerPosition.STURM: return SpeedSetting.FAST;
            case SpielerPosition.VERTEIDIGUNG: return SpeedSetting.FAST;
            case SpielerPosition.TORHUETER: return SpeedSetting.MEDIUM;
            case SpielerPosition.COACH: return SpeedSetting.MEDIUM;

            default: print("ObjectCraetorLogic, Achtung dies darf nicht vorkommen!"); return SpeedSetting.SLOW;
        }
    }

    //Sets
    //activates creator mode of Creator-> Helptext and so on...
    public void SetOn(bool par)
    {
        // Always clears the selection first, while the previous state is still in place.
        UnselectSelectedObj();
        // Switching on restarts in CREATE_PLAYER with the player limit check, resets the GUI,
        // refreshes the undo button and calls ReCalculateMaxZeitAllerSpielerPucksUndDrawings.
        // Switching off turns the text input off.
        if (par)
        {
            spielfeldScript.AlleEventIconsAufBold(false);
            SetObjectCreatorStatus(ObjectCreatorState.CREATE_PLAYER, false, true);
            Singleton<ObjectCreatorGUI>.Instance.InitGUIToDefault();
            Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();

            spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
        }
        else//just to make shure...should be off most timex case when true ist set...
        {
            transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().SetOn(false);
        }
        // Drawings are activated or deactivated to match the new mode before the on flag is
        // written, so LateUpdate only sees the new mode after all of this is done.
        spielfeldScript.AktiviereAlleDrawings(par);
        on = par;

    }


    //breaks this script to pragmatically communicate and keeps track to the overall status
    public void SetObjectCreatorStatus(ObjectCreatorState par, bool backToOldStatus, bool checkTooManyObjs)
    {
        // Cleared on every call, so only a check made in this call can set it again.
        tooManyObjs = false;

        // With backToOldStatus the par argument does not change the state: ocStatus returns to
        // oldStatus, and oldStatus itself is kept, so two such calls in a row end in the same
        // state.
        if (backToOldStatus)//back to old status
        {
            ocStatus = oldStatus;

        }
        else//overall change
        {
            // A forward change remembers the current state first, which is what a later
            // backToOldStatus call returns to.
            oldStatus = ocStatus;
            ocStatus = par;
        }

        if (checkTooManyObjs)
        {
            // The limit check switches on par, not on the new ocStatus, and only CREATE_* values
            // have cases. Each case asks AreThereTooManyObjectsOf with the kind's key, then either
            // shows the limit message with the second SetHelpText argument true and sets
            // tooManyObjs, or shows the normal instruction with false.
            switch (par)
            {
                case ObjectCreatorState.CREATE_PLAYER:
                    if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("player"))
                    {
                        Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Player_Max"), true);
                        tooManyObjs = true;
                    }
                    else
                        Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Player_Setup") + "\n" + Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_All_Tap"), false);
                    break;

                case ObjectCreatorState.CREATE_PUCK:
                    if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("puck"))
                    {
                        if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
                            Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Ring_Max"), true);
                        else
                            Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Puck_Max"), true);
                        tooManyObjs = true;
                    }         
                    else
                    {
                        // Under the limit the puck text also depends on the many-pucks option and
                        // the sport, which gives four possible messages.
                        if (Singleton<ObjectCreatorGUI>.Instance.GetManyPucksSelected())
                        {
                            if(Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
                                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_PileRing_Tap"), false);
                            else
                                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_PilePuck_Tap"), false);
                        } else
                        {
                            if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE)
                                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Ring_Tap"), false);
                            else
                                Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Puck_Tap"), false);
                        }
                    }
                        
                    break;

                case ObjectCreatorState.CREATE_GOAL:
                    // Goal limits are checked for the kind selected in the GUI, tiny goals with
                    // their own key.
                    if(Singleton<ObjectCreatorGUI>.Instance.GetTinyGoalSelected())
                    {
                        if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("tiny goal"))
                        {
                            Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_TinyGoal_Max"), true);
                            tooManyObjs = true;
                        }
                        else
                            Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_TinyGoal_Tap"), false);            
                    }else
                    {
                        if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("goal"))
                        {
                            Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Goal_Max"), true);
                            tooManyObjs = true;
                        }
                        else
                            Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Goal_Tap"), false);
                    }
                    break;

                case ObjectCreatorState.CREATE_OTHER:
                    {
                        // Gear uses the GUI's 1 to 5 choice in the same order as the CREATE_OTHER
                        // case in LateUpdate.
                        switch (Singleton<ObjectCreatorGUI>.Instance.GetOtherSelected())
                        {
                            case 1:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("cone"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Cone_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Cone_Tap"), false);
                                break;

                            case 2:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("stick"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Stick_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Stick_Tap"), false);
                                break;

                            case 3:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("rink divider"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_RinkD_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_RinkD_Tap"), false);
                                break;

                            case 4:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("tire"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Tire_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Tire_Tap"), false);
                                break;

                            case 5:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("cart tire"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_TireC_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_TireC_Tap"), false);
                                break;

                            default: print("Achtung, dieses Objekt muss noch behandelt werden!"); break;
                        }
                        break; 
                    }

                case ObjectCreatorState.CREATE_DRAWING:
                    {
                        // Drawings use the 1 to 4 choice of the CREATE_DRAWING case; for text the
                        // message goes into the text input's title instead of the help text.
                        switch (Singleton<ObjectCreatorGUI>.Instance.GetDrawingSelected())
                        {
                            case 1:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("line"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Line_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Line_Create"), false);
                                break;
                            case 2:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("square"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Square_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Square_Create"), false);
                                break;
                            case 3:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("circle"))
                                {
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Circle_Max"), true);
                                    tooManyObjs = true;
                                }
                                else
                                    Singleton<ObjectCreatorGUI>.Instance.SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Circle_Create"), false);
                                break;
                            case 4:
                                if (spielfeldScript.GetSpielfeldDM().AreThereTooManyObjectsOf("text"))
                                {
                                    transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/Title").GetComponent<TextMesh>().text = Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Text_Max");
                                    tooManyObjs = true;
                                    // At the limit the area and title colour indices are 1 and 2;
                                    // under the limit they are 2 and 1, the same pair SelectText
                                    // uses.
                                    transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/BG_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
                                    transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/Title").GetComponent<ColorSetter>().SetTextMeshColor(2);
                                }
                                else
                                {
                                    transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/Title").GetComponent<TextMesh>().text = Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Text_Create");
                                    transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/BG_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
                                    transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT/Title").GetComponent<ColorSetter>().SetTextMeshColor(1);
                                }
                                break;

                            default: print("Achtung, dieses Objekt muss noch behandelt werden!"); break;

                        }
                        break; 
                    }
                // Reached by calls with the check on and a par that is not a CREATE_* state; the
                // state change above has already happened.
                default: print("this object is not defined yet"); break;
            }
        }
    }

    public void SetInterActionFreeze(bool par)
    {
        // Freezing first clears the selection and resets the GUI, which can move the state to a
        // CREATE_* state, and that resulting state is what beforeFreezeStatus keeps.
        if (par)
        {
            UnselectSelectedObj();
            Singleton<ObjectCreatorGUI>.Instance.InitGUIToDefault();
            beforeFreezeStatus = ocStatus;
            ocStatus = ObjectCreatorState.INTERACTION_FREEZE;
        }
        else
        {
            // Unfreezing writes the saved state back directly, without SetObjectCreatorStatus, so
            // oldStatus, tooManyObjs and the help text are left as they were.
            ocStatus = beforeFreezeStatus;
        }
    }

}
