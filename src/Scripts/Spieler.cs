/*
 * Controls one player figure on the rink. Initialisieren binds it to its data model, child
 * transforms and scene singletons, and after that the setters write to the data model and then
 * update the matching visuals: marker, number text, block colour, position sprite, active 3D
 * model, gear and handedness. Puck possession means the puck Transform is reparented under the
 * body's stick point. puckAmStockID (-1 for none) and puckAmStock record that state, and
 * GetHatPuck reads only the ID. Actions such as pick-up, pass, shot and dump-in first call
 * SpielerAnimation and then attach or detach the puck. During playback, RunToTime places the
 * figure and DoEvent brings possession in line with the waypoint event at that time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spieler : MonoBehaviour
{

    public GameObject nummerPrefab;
    /// <summary>
    /// Block tints for blocks 1 to 6. The plain colours tint the skater body material, the Goalie*
    /// colours go into the goalie materials' _TintColor, and the Icon* colours go to the Position
    /// sprite and to GetBlockIconFarbe.
    /// </summary>
    public Color Red, Yellow, Green, Blue, White, Grey, GoalieRed, GoalieYellow, GoalieGreen, GoalieBlue, GoalieWhite, GoalieGrey, IconRed, IconYellow, IconGreen, IconBlue, IconWhite, IconGrey;
    /// <summary>
    /// Position sprites that SetSpielerPosition picks. COACH reuses PlayerIconPosOff.
    /// </summary>
    public Sprite PlayerIconPosOff, PlayerIconPosDef, PlayerIconPosGoa;
    /// <summary>
    /// Skater body textures set by setGear. PlayerInline is used for INLINE and RINGETTE, and
    /// PlayerDefault for EISHOCKEY.
    /// </summary>
    public Texture PlayerDefault, PlayerInline;

    /// <summary>
    /// Shared data model. Every Set* method here writes its value into it before changing any
    /// visuals, so the model still holds the value even when the visual switch rejects it.
    /// </summary>
    private Spieler_DataModel spielerDM;
    private SpielerAnimation spielerAnimation;
    /// <summary>
    /// Taken from the model that activateModel last switched on. Switching a model off does not
    /// clear it.
    /// </summary>
    private ModellAnimation activeModellAnimation;
    private RecordActionGUI raGUI;
    private SpielfeldLogik spielfeldScript;
    private BlickVerhalten blickVerhalten;

    private InputHandler inputScript;
    /// <summary>
    /// Reference point for BodyAnDragAnpassen. It only moves once the figure has travelled more
    /// than 0.5 units away from it, and MoveToLetzterWegpunktAndRotate and Initialisieren also
    /// reset it.
    /// </summary>
    private Vector3 oldPosition;
    /// <summary>
    /// Passed to the GUI in AktiviereGUInachSpielerActions so that buttons reflect whether this
    /// player is selected.
    /// </summary>
    private bool selected;
    /// <summary>
    /// -1 means no puck is held. GetHatPuck looks only at this value, and puckAnKelleKleben is the
    /// only place that changes it.
    /// </summary>
    private short puckAmStockID = -1;
    private Vector3 distanceMouseObjekt;
    private Transform bodyTr;
    private Transform timingSchatten;
    /// <summary>
    /// Reused buffer so that the y value can be overwritten before the position is assigned.
    /// </summary>
    private Vector3 timingSchattenPos;
    /// <summary>
    /// Toggled by SpielerDrehen. When false, BodyAnDragAnpassen turns the body against the
    /// direction of travel.
    /// </summary>
    private bool vorwaertsFahren = true;
    /// <summary>
    /// Starts true, and SetNotationEin only touches renderers when the requested value differs from
    /// this one.
    /// </summary>
    private bool notationenEin = true;
    /// <summary>
    /// True while a free puck lies near the stick and has not been taken yet. Every attach or
    /// detach in puckAnKelleKleben resets it to false.
    /// </summary>
    private bool amPuckAufnehmen = false;
    /// <summary>
    /// Holds the puck on the stick, or, while amPuckAufnehmen is true, the nearby free puck that
    /// PuckAufnehmen will attach next.
    /// </summary>
    private Transform puckAmStock;
    /// <summary>
    /// Waypoint looked up by DoEvent for the requested time.
    /// </summary>
    private SpielerWegpunkt tempSW;

    /// <summary>
    /// Must run before most other members, since they use the references cached here. Afterwards it
    /// pushes the data model's own values through the setters so that the visuals match the model.
    /// </summary>
    public void Initialisieren(Spieler_DataModel parSpielerDM)
    {

        spielerDM = parSpielerDM;
        // Looks up a scene object by name. GameObject.Find returns null when no such object
        // exists.
        inputScript = GameObject.Find("CREATOR").GetComponent<InputHandler>();
        raGUI = Singleton<RecordActionGUI>.Instance;
        // The SpielfeldLogik is read from the parent, so the figure must already be parented under
        // the rink object when this runs.
        spielfeldScript = transform.parent.GetComponent<SpielfeldLogik>();
        blickVerhalten = transform.Find("Container/Blick").GetComponent<BlickVerhalten>();
        bodyTr = transform.Find("Container/Body");
        timingSchatten = transform.Find("Container/TimingSchatten");
        spielerAnimation = transform.Find("Animation").GetComponent<SpielerAnimation>();
        // Initialised before the setters below, because SetSpielerPosition calls into
        // spielerAnimation to recalculate the skate speed.
        spielerAnimation.Initialisieren(spielfeldScript, this);

        SetIstRechtshaender(spielerDM.IstRechtsHaender);
        SetSpielerPosition(spielerDM.SpielerPosition);
        SetBlock(spielerDM.Block);
        SetPlayerIconNummer(spielerDM.Nummer);

       // The camera's view decides the icon orientation: LEFT turns the Position and Nummer icons
       // upright (y 0), any other view turns them to y 270. The false argument leaves the start
       // icon untouched.
       if (Singleton<TaktikKamera>.Instance.GetView().Equals(TaktikView.LEFT))
       {
            SetOrientierungNachOben(true, false);
       }
       else
       {
            SetOrientierungNachOben(false, false);
       }
        // Seeds the drag reference so that the first BodyAnDragAnpassen measures from the initial
        // position.
        oldPosition = transform.localPosition;
        // Brings marker, hook, delete button, the Animation renderer and the container scale into
        // the unselected state.
        SetSelected(false); //nur damit nix schief geht
    }

    /// <summary>
    /// Selecting shows the marker in colour 1 and the Animation renderer. Deselecting resets the
    /// marker to colour 3, disables hook and delete, hides the Animation renderer and scales the
    /// container back to normal size.
    /// </summary>
    public void SetSelected(bool par)
    {
        if (par)
        {
            selected = par; 
            // Not in object-creator mode, so neither the hook nor the delete button is enabled
            // here.
            MarkPlayer(true,false,false);
            transform.Find("Animation").GetComponent<Renderer>().enabled = true;
        }
        else
        {
            selected = par;
            MarkPlayer(false,false,false); 
            transform.Find("Animation").GetComponent<Renderer>().enabled = false;
            // The container is only rescaled on deselect, and 5 is passed to ScaleToNormalSize.
            transform.Find("Container").GetComponent<IconScaler>().ScaleToNormalSize(5);
        }
    }
    /// <summary>
    /// Spieler Drehung passend zur Bewegung anpassen
    /// </summary>

    public void BodyAnDragAnpassen()
    {
        // Only turns the body once it has moved more than 0.5 units from oldPosition, which
        // filters out small drag jitter. Example: from (0,0,0) to (0.3,0,0.3) the distance is
        // about 0.42 and nothing happens; at (0.4,0,0.4) it is about 0.57, so the body turns and
        // the reference moves there.
        if ((transform.localPosition - oldPosition).magnitude > 0.5f)
        {
            if (vorwaertsFahren)
            {
                bodyTr.localEulerAngles = new Vector3(0f, CalculationHelper.BerechneTranformRotation(transform.localPosition - oldPosition), 0f);
            } else
            {
                // Skating backwards uses the reversed movement vector, so the body faces opposite
                // to the direction of travel.
                bodyTr.localEulerAngles = new Vector3(0f, CalculationHelper.BerechneTranformRotation(oldPosition - transform.localPosition), 0f);
            }
            // Moving the reference only after a turn means the next turn measures from the last
            // pose that was actually applied, not from the previous frame.
            oldPosition = transform.localPosition;
        }
    }

    private void setOldPositionToLocalPosition()
    {
        oldPosition = transform.localPosition;
    }


    /// <summary>
    /// checkt ob in der Nähe des Stocks ein freier Puck liegt
    /// </summary>
    public void FreePuckCheck()
    {
        // Only looks for a free puck while none is held. In the first state it raises
        // amPuckAufnehmen when a puck is found. In the second state it queries again each call, so
        // puckAmStock follows whatever free puck is currently near, and the flag drops once none
        // is.
        if (!GetHatPuck())
        {
            if (!amPuckAufnehmen)
            {
                // The as-cast yields null if the returned object is not a Transform, and null
                // counts as no puck nearby.
                puckAmStock = spielfeldScript.CheckObFreierPuckInDerNaehe(transform.position) as Transform;
                if (puckAmStock != null)
                {
                    amPuckAufnehmen = true;
                    // Returning straight away leaves puckAmStock pointing at the candidate that
                    // PuckAufnehmen will attach.
                    return;
                }
            } else
            {
                puckAmStock = spielfeldScript.CheckObFreierPuckInDerNaehe(transform.position) as Transform;
                if (puckAmStock == null)
                {
                    // puckAmStock is already null at this point, so both the flag and the
                    // candidate are now cleared.
                    amPuckAufnehmen = false;
                }
            }

        }
    }

    public void AktiviereGUInachSpielerActions()
    {
        // The GUI decides which action buttons are available from selection, possession, skating
        // direction, the default speed setting and whether a pick-up is possible.
        raGUI.Enable_Buttons_ByAvailableActions(selected, GetHatPuck(), vorwaertsFahren, spielerDM.DefaultSpeedSetting, amPuckAufnehmen);
    }

    /// <summary>
    /// checkt ob ein Event in der Nähe liegt wird für den Puck aufheben benötigt
    /// </summary>
    public SpielerWegpunkt IsAnyEventWegpunktNearTouch(Vector3 pos)
    {
        // Returns the first waypoint, in list order, whose event is shown as an icon and which
        // lies strictly closer than 1 unit to pos, or null if there is none. Example: a waypoint
        // at (2,0,3) and pos (2.6,0,3.5) are about 0.78 apart, so that waypoint is returned.
        foreach (SpielerWegpunkt sw in spielerDM.SpielerWegpunkte)
        {
            if (sw.SpielerEvent.GetNotationIstIcon())
            {
                if (Vector3.Magnitude(sw.Position - pos) < 1)
                {
                    return sw;
                }
            } 
        }
        return null;
    }


    /// <summary>
    /// Requires puckAmStock to hold the candidate found by FreePuckCheck. The puck is attached
    /// first, so that GetPuckAmStockID already returns its ID when the animation records the
    /// pick-up.
    /// </summary>
    public void PuckAufnehmen()
    {
        puckAnKelleKleben(true, puckAmStock);
        spielerAnimation.Action_PuckAufnehmen(GetPuckAmStockID());
        // The GUI refresh passes true for selected, because these actions are triggered on the
        // selected player.
        raGUI.Enable_Buttons_ByAvailableActions(true, GetHatPuck(), vorwaertsFahren, spielerDM.DefaultSpeedSetting, amPuckAufnehmen);
    }

    public void SpielerTiming()
    {
        // Records a timing action in the animation and then refreshes the action buttons for the
        // selected player.
        spielerAnimation.Action_Timing();
        raGUI.Enable_Buttons_ByAvailableActions(true, GetHatPuck(), vorwaertsFahren, spielerDM.DefaultSpeedSetting, amPuckAufnehmen);
    }

    public void SpielerDrehen()
    {
        // Toggles the skating direction, which changes how BodyAnDragAnpassen orients the body and
        // what the GUI is told.
        if (vorwaertsFahren)
        {
            vorwaertsFahren = false;
        } else
        {
            vorwaertsFahren = true;
        }
    }

    public void PassDenPuckAn(Spieler parSpieler, short puckID)
    {
        // Consistency check between the passed ID and the held puck. A mismatch only prints a
        // message, and execution continues.
        if (puckID != puckAmStockID) print("Achtung hier ist was falsch");

        // Releases the held puck, then records the pass with the passed puckID and the receiver's
        // player ID.
        puckAnKelleKleben(false, puckAmStock);
        spielerAnimation.Action_PassDenPuck(puckID, parSpieler.GetSpielerID());
    }

    public void PassAnnehmen(short parPuckID, SpielerWegpunkt parVonWegpunkt, float annahmeTiming)
    {
        // The reception is recorded first and then the puck with parPuckID is attached to this
        // stick, which replaces puckAmStock and puckAmStockID.
        spielerAnimation.Action_PassAnnehmen(parPuckID, annahmeTiming, parVonWegpunkt);
        puckAnKelleKleben(true, spielfeldScript.GetPuck(parPuckID));
    }

    public void SchussAufTor(Transform parTorOderTiny)
    {
        // The held puck is first moved onto the target's Container/ZielOrt child, so its position
        // is the shot's end point when the animation records it. Afterwards it is released and
        // stays there.
        puckAmStock.position = parTorOderTiny.Find("Container/ZielOrt").position;        
        spielerAnimation.Action_SchussAufTor(puckAmStock.GetComponent<Puck>().GetPuckID(), puckAmStock.position);       
        puckAnKelleKleben(false, puckAmStock);      
    }
    
    public void DumpIn(List<Vector3> stellen)
    {
        // The animation receives every point of the dump-in, and the puck is left on the last one.
        // An empty list makes stellen[stellen.Count-1] index -1, which List throws on.
        spielerAnimation.Action_DumpIn(puckAmStock.GetComponent<Puck>().GetPuckID(), stellen);
        puckAmStock.position = stellen[stellen.Count-1];
        puckAnKelleKleben(false, puckAmStock);
    }

    /// <summary>
    /// Places the figure and body rotation on the recorded path at parTime. The drag reference
    /// oldPosition is not updated here.
    /// </summary>
    public void RunToTime(float parTime)
    {
        transform.localPosition = spielerAnimation.GetPositionAufLaufweg(parTime);
        bodyTr.localEulerAngles = new Vector3(0,spielerAnimation.GetKoerperRotationAufLaufweg(parTime),0);
    }

    public void MoveTimingSchattenToTime(float parTime)
    {
        // The shadow follows the path position at parTime, but its height is fixed at 2.7 in world
        // space.
        timingSchattenPos = spielerAnimation.GetPositionAufLaufweg(parTime);
        timingSchattenPos.y = 2.7f;
        timingSchatten.position = timingSchattenPos;
    }

    public void TimingSchattenReset()
    {
        // The reset uses local space, while MoveTimingSchattenToTime sets world space. With an
        // unrotated, unscaled parent at height 0 both give the same height.
        timingSchatten.localPosition = new Vector3(0,2.7f,0);
    }

    /// <summary>
    /// Switches the player's first-person camera on or off. The viewport rect uses normalised
    /// screen units: mobile uses the full screen, while desktop starts at 0.103 from the bottom
    /// with height 0.768 in the PLAYER state and 0.712 otherwise. Example: in PLAYER state the view
    /// covers y 0.103 to 0.871 of the screen.
    /// </summary>
    public void FirstPersonCamOn(bool par)
    {
        //setzen der Sichtbarkeit des Arena Views!
        transform.Find("Container/Blick/Camera").GetComponent<Camera>().enabled = par;
       
        // The rect is set in both switch directions, so turning the camera off also leaves the
        // rect at its current layout.
        if (Singleton<CreatorControl>.Instance.MobileVersion)
        {
            Rect screenspace = new Rect(0f, 0f, 1f, 1f);
            transform.Find("Container/Blick/Camera").GetComponent<Camera>().rect = screenspace; 
        }
        else
        {
            if(Singleton<CreatorGUI>.Instance.GetCreatorState().Equals(CreatorState.PLAYER)){
                Rect screenspace = new Rect(0f, 0.103f, 1f, 0.768f);
                transform.Find("Container/Blick/Camera").GetComponent<Camera>().rect = screenspace;
            } else
            {
                Rect screenspace = new Rect(0f, 0.103f, 1f, 0.712f);
                transform.Find("Container/Blick/Camera").GetComponent<Camera>().rect = screenspace;
            }
           
        }

        // Gaze damping and touch input follow the camera state. FollowHead also receives the
        // player's position, which it is passed to use for following.
        blickVerhalten.SetPlayDampingOn(par);
        blickVerhalten.SetListenToTouch(par);
        transform.Find("Container/Blick/Camera").GetComponent<FollowHead>().SetOn(par, spielerDM.SpielerPosition);
     }

    /// <summary>
    /// Same viewport layout rules as FirstPersonCamOn, applied to the outside camera. Here
    /// BlickVerhalten is told about third-person mode, and FollowHead is not touched.
    /// </summary>
    public void ThirdPersonCamOn(bool par)
    {
        //setzen der Sichtbarkeit des Arena Views!
        transform.Find("Container/Blick/AussenCamera").GetComponent<Camera>().enabled = par;
        // Reaches the same Container/Blick component that blickVerhalten cached in Initialisieren.
        transform.Find("Container/Blick").GetComponent<BlickVerhalten>().SetThirdPersonCamOn(par);

        //setzen der Größen
        if (Singleton<CreatorControl>.Instance.MobileVersion)
        {
            Rect screenspace = new Rect(0f, 0f, 1f, 1f);
            transform.Find("Container/Blick/AussenCamera").GetComponent<Camera>().rect = screenspace;
        }
        else
        {
            if(Singleton<CreatorGUI>.Instance.GetCreatorState().Equals(CreatorState.PLAYER)){
                Rect screenspace = new Rect(0f, 0.103f, 1f, 0.768f);
                transform.Find("Container/Blick/AussenCamera").GetComponent<Camera>().rect = screenspace;
            } else
            {
                Rect screenspace = new Rect(0f, 0.103f, 1f, 0.712f);
                transform.Find("Container/Blick/AussenCamera").GetComponent<Camera>().rect = screenspace;
            }
        }

        blickVerhalten.SetPlayDampingOn(par);
        blickVerhalten.SetListenToTouch(par);
    }

    /// <summary>
    /// Brings possession in line with the waypoint at or before parTime. A waypoint with no puck,
    /// or with a release event, drops a held puck. A puck event when nothing is held attaches that
    /// puck. A different puck replaces the held one. Example: holding puck 2 at an event for puck 3
    /// detaches 2 and attaches 3. Holding the same puck changes nothing.
    /// </summary>
    public void DoEvent(float parTime)
    {
        tempSW = spielerAnimation.GetWegpunktVorherGleich(parTime);
        if (tempSW.SpielerEvent.BeteiligtePuckID == -1 || tempSW.SpielerEvent.IstPuckAbgabeEvent())//nur wenn GetHatPuck auch stimmt
        {
            // The GetHatPuck guard is needed because puckAnKelleKleben(false, null) would
            // dereference a null puck.
            if(GetHatPuck()) puckAnKelleKleben(false, puckAmStock);
        }
        else if (!GetHatPuck())
        {
            puckAnKelleKleben(true, spielfeldScript.GetPuck(tempSW.SpielerEvent.BeteiligtePuckID)); 
        }
        else if(GetPuckAmStockID()!= tempSW.SpielerEvent.BeteiligtePuckID)
        {
            // Detaching first frees the old puck back onto the rink before the event's puck takes
            // its place on the stick.
            puckAnKelleKleben(false, puckAmStock);
            puckAnKelleKleben(true, spielfeldScript.GetPuck(tempSW.SpielerEvent.BeteiligtePuckID)); 
        }

       // The gaze target comes from the same waypoint: an event with gaze focus aims at its
       // BlickRotation, otherwise the gaze target is cleared.
       if (tempSW.SpielerEvent.GetHatBlickFokus())
        {
            blickVerhalten.SetZiel(tempSW.SpielerEvent.BlickRotation);
        } else
        {
            blickVerhalten.SetKeinZiel();
        }
    }
    
    /// <summary>
    /// The single place where possession changes. Attaching marks the puck as not free, reparents
    /// it under the stick point keeping its world pose, then zeroes its local position so it snaps
    /// onto the stick. Detaching marks it free and reparents it under the object named Spielfeld,
    /// where it stays at its current world position. Both paths clear amPuckAufnehmen.
    /// </summary>
    private void puckAnKelleKleben(bool par, Transform parPuck)
    {
        if (par)
        {                      
            parPuck.GetComponent<Puck>().SetFrei(false);
            // With worldPositionStays true, Unity adjusts the local scale to keep the world scale.
            // Under a strongly scaled parent that can leave a tiny local y, which is why the check
            // below follows.
            parPuck.SetParent(transform.Find("Container/Body/KellenPosition"), true);
            // A local y scale below 0.1 is reset to (1, 0.8, 1). This is the same rule as in the
            // detach branch.
            if (parPuck.localScale.y < 0.1f)
            {
                //Problem Puck is too small
                parPuck.localScale = new Vector3(1f, 0.8f, 1f);
            }
            // The puck is snapped exactly onto the stick point after its local scale has been
            // adjusted.
            parPuck.localPosition = new Vector3(0f,0f,0f);
            // The ID comes from the Puck component, and GetHatPuck becomes true from here on.
            puckAmStockID = parPuck.GetComponent<Puck>().GetPuckID();
            puckAmStock = parPuck;
            amPuckAufnehmen = false;
        } else
        {
            parPuck.GetComponent<Puck>().SetFrei(true);
            // The puck is reparented to a scene object found by name every time, so an object
            // named Spielfeld must exist whenever a puck is released.
            parPuck.SetParent(GameObject.Find("Spielfeld").transform, true);
            if (parPuck.localScale.y < 0.1f)
            {
                //Problem Puck is too small
                parPuck.localScale = new Vector3(1f, 0.8f, 1f);
            }
            // Clearing both fields together keeps GetHatPuck and GetPuckAmStock consistent after a
            // release.
            puckAmStockID = -1;
            puckAmStock = null;
            amPuckAufnehmen = false;
        }
    }

    public void PuckLosLassen()
    {
        // Releases the held puck. It needs puckAmStock to be non-null.
        puckAnKelleKleben(false, puckAmStock);
    }

    public bool GetVorwaertsFahren()
    {
        return vorwaertsFahren;
    }

    /// <summary>
    /// Possession depends only on the ID. While amPuckAufnehmen is true, puckAmStock can be set
    /// while this still returns false.
    /// </summary>
    public bool GetHatPuck()
    {
        if (puckAmStockID == -1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public Transform GetPuckAmStock()
    { 
        return puckAmStock;
    }

    public short GetPuckAmStockID()
    {
        return puckAmStockID;
    }

    public float GetMaxZeit()
    {
        // The timing of the last waypoint, which is the end of this player's path.
        return spielerAnimation.GetLetzterWegpunktDM().Timing;
    }
    public float GetStartZeit()
    {
        // The timing of waypoint 0, which is the start of the path.
        return spielerAnimation.GetWegpunkt(0).Timing;
    }

    public SpielerAnimation GetSpielerAnimation()
    {
        return spielerAnimation;
    }

    public bool GetIstRechtshaendler()
    {
        return spielerDM.IstRechtsHaender;
    }

    public bool GetAmPuckAufnehmen()
    {
        return amPuckAufnehmen;
    }

    public short GetBlock()
    {
        return spielerDM.Block;
    }
    /// <summary>
    /// Blocks 1 to 6 map to the Icon colours. Any other value prints a message and returns cyan.
    /// </summary>
    public Color GetBlockIconFarbe()
    {
        switch (spielerDM.Block)
        {
            case 1:
                return IconRed;
            case 2:
                return IconYellow;
            case 3:
                return IconGreen;
            case 4:
                return IconBlue;
            case 5:
                return IconWhite;
            case 6:
                return IconGrey;
            default:
                print("falscher block!!");
                return Color.cyan;
        }
    }

    public short GetSpielerID()
    {
        return spielerDM.SpielerID;
    }

    public short GetNummer()
    {
        return spielerDM.Nummer;
    }

    public Spieler_DataModel GetSpielerDM()
    {
        return spielerDM;
    }

    public SpielerPosition GetSpielerPosition()
    {
        return spielerDM.SpielerPosition;
    }

    /// <summary>
    /// The Position and Nummer icons are laid flat with x at 90 and turned about y to 0 when par is
    /// true or 270 when it is false. The start icon in the animation is only turned along when
    /// auchAufStartIcon is set.
    /// </summary>
    public void SetOrientierungNachOben (bool par, bool auchAufStartIcon)
    {
        if(par)
        {
            transform.Find("Container/Position").localEulerAngles = new Vector3(90, 0, 0);
            transform.Find("Container/Nummer").localEulerAngles = new Vector3(90, 0, 0);
        } else
        {
            transform.Find("Container/Position").localEulerAngles = new Vector3(90, 270, 0);
            transform.Find("Container/Nummer").localEulerAngles = new Vector3(90, 270, 0);
        }if (auchAufStartIcon) spielerAnimation.StartIconOrientationOben(par); 
    }
    /// <summary>
    /// Writes the position to the model, hides all three body models, then shows the one for this
    /// position. It also sets the position sprite, recalculates the default skate speed from that
    /// position's speed setting, and applies the gear for the current sport.
    /// </summary>
    public void SetSpielerPosition(SpielerPosition par)
    {
        spielerDM.SpielerPosition = par;
        // Hiding every model first ensures only one is visible after the switch. An unknown
        // position leaves all three hidden.
        activateModel("hockey010", false);
        activateModel("Goalie_Melribex", false);
        activateModel("Trainer_Melribex", false);

        switch (par)
        {
            case SpielerPosition.STURM:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().sprite = PlayerIconPosOff;
                activateModel("hockey010", true);
                // The speed setting for each position is supplied by ObjectCreatorLogic, and
                // SpielerAnimation decides whether to derive it from the last path or to set it
                // directly.
                spielerAnimation.CalculateDefaultSkateSpeedFromLastPathAndSetItIfNecessaryOtherwiseSet(Singleton<ObjectCreatorLogic>.Instance.GetSpeedSettingFromPlayerPos(SpielerPosition.STURM));
                break;
            case SpielerPosition.VERTEIDIGUNG:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().sprite = PlayerIconPosDef;
                activateModel("hockey010", true);
                spielerAnimation.CalculateDefaultSkateSpeedFromLastPathAndSetItIfNecessaryOtherwiseSet(Singleton<ObjectCreatorLogic>.Instance.GetSpeedSettingFromPlayerPos(SpielerPosition.VERTEIDIGUNG));
                break;
            case SpielerPosition.TORHUETER:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().sprite = PlayerIconPosGoa;
                activateModel("Goalie_Melribex", true);
                spielerAnimation.CalculateDefaultSkateSpeedFromLastPathAndSetItIfNecessaryOtherwiseSet(Singleton<ObjectCreatorLogic>.Instance.GetSpeedSettingFromPlayerPos(SpielerPosition.TORHUETER));
                break;
            case SpielerPosition.COACH:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().sprite = PlayerIconPosOff;
                activateModel("Trainer_Melribex", true);
                spielerAnimation.CalculateDefaultSkateSpeedFromLastPathAndSetItIfNecessaryOtherwiseSet(Singleton<ObjectCreatorLogic>.Instance.GetSpeedSettingFromPlayerPos(SpielerPosition.COACH));
                break;
            default:
                print("achtung darf nicht vorkommen");
                break;
        }
        // Gear is applied after the model switch because setGear toggles renderers inside the
        // model that was just activated.
        setGear(Singleton<CreatorControl>.Instance.SportSelected, par);
    }

    /// <summary>
    /// Shows or hides a model by toggling leaf renderers beneath Container/Body/&lt;model&gt;.
    /// activeModellAnimation is only updated when a model is switched on.
    /// </summary>
    private void activateModel(string model, bool parActivate)
    {
        Transform modelTr = transform.Find("Container/Body/" + model);
        //Components remove or not ( Equipment ) 
        foreach(Transform tr in modelTr.GetComponentInChildren<Transform>())
        {
            // A child that has children of its own is descended into instead, and its own
            // Renderer, if it has one, is left unchanged.
            if (tr.childCount > 0)
            {
                digDeeperOrSetRenderer(tr, parActivate);
            }
            else if (tr.GetComponent<Renderer>()!=null){
                tr.GetComponent<Renderer>().enabled = parActivate;
            }        
        }
        if (parActivate) activeModellAnimation = modelTr.GetComponent<ModellAnimation>();
    }

    /// <summary>
    /// Sets the visible equipment for a position and sport. Each branch toggles the eight roller
    /// meshes and, for non-goalies, the two stick meshes, and then returns. A sport other than
    /// INLINE, EISHOCKEY or RINGETTE changes nothing.
    /// </summary>
    private void setGear(Sportmode parSport, SpielerPosition parPos)
    {
        switch (parPos)
        {
            case SpielerPosition.STURM:
            case SpielerPosition.VERTEIDIGUNG:
                if (parSport.Equals(Sportmode.INLINE))
                {
                    // INLINE: the rollers are shown on both feet, the inline texture is used, the
                    // hockey stick is shown and the ringette stick is hidden.
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = true;
                    // Unity's materials property gives this renderer its own material instances,
                    // so the texture change does not reach other players.
                    transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = PlayerInline;
                    transform.Find("Container/Body/hockey010/Hockey_Stick").GetComponent<SkinnedMeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/spine/chest/upper_arm_R/forearm_R/hand_R/hockeystick/Ringette_Stick").GetComponent<MeshRenderer>().enabled = false;
                    return;
                }
                if (parSport.Equals(Sportmode.EISHOCKEY))
                {
                    // EISHOCKEY: the rollers are hidden, the default texture is used, the hockey
                    // stick is shown and the ringette stick is hidden.
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = PlayerDefault;
                    transform.Find("Container/Body/hockey010/Hockey_Stick").GetComponent<SkinnedMeshRenderer>().enabled = true;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/spine/chest/upper_arm_R/forearm_R/hand_R/hockeystick/Ringette_Stick").GetComponent<MeshRenderer>().enabled = false;
                    return;
                }
                if (parSport.Equals(Sportmode.RINGETTE))
                {
                    // RINGETTE: the rollers are hidden, the inline texture is kept, the hockey
                    // stick is hidden and the ringette stick is shown.
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = PlayerInline;
                    transform.Find("Container/Body/hockey010/Hockey_Stick").GetComponent<SkinnedMeshRenderer>().enabled = false;
                    transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/spine/chest/upper_arm_R/forearm_R/hand_R/hockeystick/Ringette_Stick").GetComponent<MeshRenderer>().enabled = true;
                    return;
                }
                break;
            case SpielerPosition.COACH:
                // The COACH branches mirror the skater rules on the COACH model but never change
                // its texture.
                if (parSport.Equals(Sportmode.INLINE))
                {
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/Hockey_Stick").GetComponent<SkinnedMeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/spine/chest/upper_arm_R/forearm_R/hand_R/hockeystick/Ringette_Stick").GetComponent<MeshRenderer>().enabled = false;
                    return;
                }
                if (parSport.Equals(Sportmode.EISHOCKEY))
                {
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/Hockey_Stick").GetComponent<SkinnedMeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/spine/chest/upper_arm_R/forearm_R/hand_R/hockeystick/Ringette_Stick").GetComponent<MeshRenderer>().enabled = false;
                    return;
                }
                if (parSport.Equals(Sportmode.RINGETTE))
                {
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_L/shin_L/foot_L/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/thigh_R/shin_R/foot_R/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/Hockey_Stick").GetComponent<SkinnedMeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Trainer_Melribex/metarig/root/hips_Main/hips_bone/hips/spine/chest/upper_arm_R/forearm_R/hand_R/hockeystick/Ringette_Stick").GetComponent<MeshRenderer>().enabled = true;
                    return;
                }
                break;
            case SpielerPosition.TORHUETER:
                // TORHUETER only toggles rollers: they are shown for INLINE and hidden for
                // EISHOCKEY and RINGETTE.
                if (parSport.Equals(Sportmode.INLINE))
                {
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = true;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = true;
                    return;
                }
                if (parSport.Equals(Sportmode.EISHOCKEY)|| parSport.Equals(Sportmode.RINGETTE))
                {
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/L_Leg_null/L_Hip_jnt/L_Knee_jnt/L_Foot_jnt/L_Toe_jnt/RollersL/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle (1)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle (2)").GetComponent<MeshRenderer>().enabled = false;
                    transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Root_null_jnt/Spine_FK_null/R_Leg_null/R_Hip_jnt/R_Knee_jnt/R_Foot_jnt/R_Toe_jnt/RollersR/Rolle (3)").GetComponent<MeshRenderer>().enabled = false;
                    return;
                }
                break;
            default:
                // Reached for a position without gear rules. It only prints a message.
                print("Achtung dies Position wurde nicht berücksichtigt!");
                break;
        }
    }

    /// <summary>
    /// Recursive helper for activateModel. It applies parBool to every Renderer on a leaf Transform
    /// anywhere below parTr, and the recursion depth equals the depth of the hierarchy.
    /// </summary>
    private void digDeeperOrSetRenderer(Transform parTr, bool parBool)
    {
        foreach (Transform tr in parTr.GetComponentInChildren<Transform>())
        {
            if (tr.childCount > 0)
            {
                digDeeperOrSetRenderer(tr, parBool);
            }
            else if (tr.GetComponent<Renderer>() != null)
            {
                tr.GetComponent<Renderer>().enabled = parBool;
            }
        }
    }

    /// <summary>
    /// Stores the number and shows it on the icon. COACH gets white text: "C" plus the number for
    /// positive values and "C" for 0. Other players get black text: the digits for positive values,
    /// empty text for 0, and letter codes for -1 to -10. Values out of range keep the old text, but
    /// the model still stores them. Examples: 17 shows "17", coach 3 shows "C3", -6 shows "LD".
    /// </summary>
    public void SetPlayerIconNummer(short par)
    {
        spielerDM.Nummer = par;

       if (spielerDM.SpielerPosition.Equals(SpielerPosition.COACH))
        {
            transform.Find("Container/Nummer").GetComponent<TextMesh>().color = Color.white;
            if (par > 0)
            {       
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "C" + par.ToString();
            }
            else if (par == 0)
            {      
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "C";
            }
            else
            {
                // A negative coach number only logs an error, and the previous text stays.
                Debug.LogError("Achtung dier Spielernummer wurde falsch gesetzt für den Coach!");
            } 
            return;
        } //sonst Spieler
        transform.Find("Container/Nummer").GetComponent<TextMesh>().color = Color.black;

        // Positive numbers return early, so the switch below only sees 0 and negative values.
        if (par > 0)
        {
            transform.Find("Container/Nummer").GetComponent<TextMesh>().text = par.ToString();
            return;
        }
        switch (par)
        {
            case 0:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "";
                break;
            case -1:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "C";
                break;
            case -2:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "L";
                break;
            case -3:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "R";
                break;
            case -4:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "LW";
                break;
            case -5:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "RW";
                break;
            case -6:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "LD";
                break;
            case -7:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "RD";
                break;
            case -8:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "G";
                break;
            case -9:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "F";
                break;
            case -10:
                transform.Find("Container/Nummer").GetComponent<TextMesh>().text = "D";
                break;
            // Values below -10 print a message and leave the old text.
            default:
                print("Achtung, Nummer zu klein, dies darf nicht vorkommen!");
                break;
        }
    }

    /// <summary>
    /// Returns the displayed text, not the stored number. For example, number -4 gives "LW" and 0
    /// gives an empty string.
    /// </summary>
    public string GetPlayerIconNummer ()
    {
        return transform.Find("Container/Nummer").GetComponent<TextMesh>().text;
    }

    /// <summary>
    /// Right-handedness mirrors all three body models with a negative x scale and turns the stick
    /// icon from (270,0,0) to (90,180,0). All three are changed, so the setting survives a later
    /// model switch.
    /// </summary>
    public void SetIstRechtshaender(bool par)
    {
        spielerDM.IstRechtsHaender = par;

        if (par)
        {
            transform.Find("Container/Body/StockIcon").localEulerAngles = new Vector3(90f, 180f, 0f);
            transform.Find("Container/Body/hockey010").localScale = new Vector3(-0.75f, 0.75f, 0.75f);
            transform.Find("Container/Body/Trainer_Melribex").localScale = new Vector3(-0.75f, 0.74f, 0.75f);
            transform.Find("Container/Body/Goalie_Melribex").localScale = new Vector3(-1.2f, 1.2f, 1.2f);
        }
        else
        {
            transform.Find("Container/Body/StockIcon").localEulerAngles = new Vector3(270f, 0f, 0f);
            transform.Find("Container/Body/hockey010").localScale = new Vector3(0.75f, 0.75f, 0.75f);
            transform.Find("Container/Body/Trainer_Melribex").localScale = new Vector3(0.75f, 0.74f, 0.75f);
            transform.Find("Container/Body/Goalie_Melribex").localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
    }

    /// <summary>
    /// Stores the block and applies its colours. COACH only gets a black position sprite and
    /// returns without tinting any model. For blocks 1 to 6, the icon, the skater material and
    /// FixSphere, and the goalie _TintColor and FixSphere are all tinted, whichever model is
    /// visible.
    /// </summary>
    public void SetBlock(short par)
    {
        spielerDM.Block = par;
        if (spielerDM.SpielerPosition.Equals(SpielerPosition.COACH))
        {
            transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = Color.black;
            return;
        }
        switch (par)
        {
            case 1:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = IconRed;               
                // Goalie and skater materials are tinted together so that a later
                // SetSpielerPosition switch already shows the block colour. Renderer.material
                // gives each renderer its own instance.
                transform.Find("Container/Body/Goalie_Melribex/null/main/player_obj/player").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieRed);
                transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<Renderer>().material.color = Red;
                transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Master_con_/Torso_con_/FixSphere").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieRed);
                transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/FixSphere").GetComponent<Renderer>().material.color = Red;
                break;
            case 2:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = IconYellow;
                transform.Find("Container/Body/Goalie_Melribex/null/main/player_obj/player").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieYellow);
                transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<Renderer>().material.color = Yellow;
                transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Master_con_/Torso_con_/FixSphere").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieYellow);
                transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/FixSphere").GetComponent<Renderer>().material.color = Yellow;
                break;
            case 3:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = IconGreen;
                transform.Find("Container/Body/Goalie_Melribex/null/main/player_obj/player").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieGreen);
                transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<Renderer>().material.color = Green;
                transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Master_con_/Torso_con_/FixSphere").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieGreen);
                transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/FixSphere").GetComponent<Renderer>().material.color = Green;
                break;
            case 4:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = IconBlue;
                transform.Find("Container/Body/Goalie_Melribex/null/main/player_obj/player").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieBlue);
                transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<Renderer>().material.color = Blue;
                transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Master_con_/Torso_con_/FixSphere").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieBlue);
                transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/FixSphere").GetComponent<Renderer>().material.color = Blue;
                break;
            case 5:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = IconWhite;
                transform.Find("Container/Body/Goalie_Melribex/null/main/player_obj/player").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieWhite);
                transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<Renderer>().material.color = White;
                transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Master_con_/Torso_con_/FixSphere").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieWhite);
                transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/FixSphere").GetComponent<Renderer>().material.color = White;
                break;
            case 6:
                transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = IconGrey;
                transform.Find("Container/Body/Goalie_Melribex/null/main/player_obj/player").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieGrey);
                transform.Find("Container/Body/hockey010/Player_Cunucks").GetComponent<Renderer>().material.color = Grey;
                transform.Find("Container/Body/Goalie_Melribex/null/main/Charakter/Biped_rig/Master_con_/Torso_con_/FixSphere").GetComponent<Renderer>().material.SetColor("_TintColor", GoalieGrey);
                transform.Find("Container/Body/hockey010/metarig/root/hips_Main/hips_bone/hips/FixSphere").GetComponent<Renderer>().material.color = Grey;
                break;
            default:
                // Any other block only prints a message and leaves every colour unchanged.
                print("falscher block");
                break;
        }
    }

    /// <summary>
    /// Shows or hides the notation renderers beneath the Animation child, but only when the state
    /// changes. The renderer on the Animation object itself is skipped, because SetSelected
    /// controls it. GetComponentsInChildren without includeInactive skips inactive objects.
    /// </summary>
    public void SetNotationEin(bool par)
    {
        if (par != notationenEin)
        {
            notationenEin = par;
            foreach (Renderer r in transform.Find("Animation").GetComponentsInChildren<Renderer>())
            {
                if(r.transform.name != "Animation") r.enabled = notationenEin;
            }            
        }
    }

    public bool GetNotationEin()
    {
        return notationenEin;
    }

    public ModellAnimation GetActiveModellAnimation()
    {
        return activeModellAnimation;
    }

    /// <summary>
    /// Greying only recolours the position sprite. Ending it calls SetBlock, which reapplies the
    /// icon and all model tints for the stored block.
    /// </summary>
    public void SetFarbeGrau(bool par)
    {
        if (par)
        {
            transform.Find("Container/Position").GetComponent<SpriteRenderer>().color = Color.grey;
        }
        else
        {
            SetBlock(spielerDM.Block);
        }

    }

    public void StartRotator(bool par)
    {
        transform.Find("Rotator").GetComponent<Rotator>().SetOn(par);
    }

    /// <summary>
    /// Jumps to the final waypoint's position and body rotation and moves the drag reference there,
    /// so the next drag turns relative to this pose.
    /// </summary>
    public void MoveToLetzterWegpunktAndRotate()
    {
        transform.localPosition = spielerAnimation.GetLetzterWegpunktDM().Position;
        bodyTr.localEulerAngles = new Vector3(0, spielerAnimation.GetLetzterWegpunktDM().KoerperRotation, 0);
        setOldPositionToLocalPosition();
    }

    /// <summary>
    /// The default spot puts the marker at local (0, 0.05, 0) at scale 5.4. Otherwise it goes to
    /// the given world x and z at height 0.05 with the smaller scale 4.4.
    /// </summary>
    public void SetzeMarkerIconPosition(bool anDefaultStelle, Vector3 oderAnGlobalePosition)
    {
        if (anDefaultStelle)
        {
            transform.Find("Container/Select").localPosition = new Vector3(0f, 0.05f, 0f);
            transform.Find("Container/Select").localScale = new Vector3(5.4f, 5.4f, 1.8f);
        }
        else
        {
            transform.Find("Container/Select").position = new Vector3(oderAnGlobalePosition.x, 0.05f, oderAnGlobalePosition.z);
            transform.Find("Container/Select").localScale = new Vector3(4.4f, 4.4f, 1.8f);
        }
    }

    public void MarkerEinblenden(bool par)
    {
        transform.Find("Container/Select").GetComponent<SpriteRenderer>().enabled = par;
    }

    /// <summary>
    /// par false sets the marker to colour 3 and disables the hook and the delete button. par true
    /// puts the marker at its default spot. In object-creator mode (ocMode) the marker gets colour
    /// 2, the hook is optionally enabled, and delete is offered when allowed; otherwise the marker
    /// gets colour 1.
    /// </summary>
    public void MarkPlayer(bool par, bool ocMode, bool activateHook) {
        if (par)
        {
            // The vector is ignored because the default spot is requested.
            SetzeMarkerIconPosition(true, new Vector3(1,1,1));
            if (ocMode)
            {
                transform.Find("Container/Select").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
                // Without activateHook the hook keeps whatever state it already had.
                if (activateHook)
                {
                    transform.Find("Rotator/Hook").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
                    transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = true;
                }
                // The delete button and its collider are only enabled when the rink data reports
                // no events linking this player's ID to other players.
                if (!spielfeldScript.GetSpielfeldDM().HatSpielerEventsMitAnderenSpielern(GetSpielerDM().SpielerID))
                {
                    transform.Find("Delete").GetComponent<Renderer>().enabled = true;
                    transform.Find("Delete/Tex").GetComponent<Renderer>().enabled = true;
                    transform.Find("Delete").GetComponent<Collider>().enabled = true;
                }else
                {
                    transform.Find("Delete").GetComponent<Renderer>().enabled = false;
                    transform.Find("Delete/Tex").GetComponent<Renderer>().enabled = false;
                    transform.Find("Delete").GetComponent<Collider>().enabled = false;
                }
            }
            else
            {
                transform.Find("Container/Select").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
            }
        }
        else { 
            transform.Find("Container/Select").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
            transform.Find("Rotator/Hook").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
            transform.Find("Rotator/Hook").GetComponent<Collider>().enabled = false;
            transform.Find("Delete").GetComponent<Renderer>().enabled = false;
            transform.Find("Delete/Tex").GetComponent<Renderer>().enabled = false;
            transform.Find("Delete").GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Ends playback for this player. It turns off the first-person camera and gaze damping, places
    /// the figure at its final waypoint, and then sets possession from the final event. If that
    /// event names a puck and is not a pass, shot, dump-in or drop, the puck is attached; otherwise
    /// any held puck is released.
    /// </summary>
    public void UnselectPlayerDisableCamSetToEndPosAndRotAndHandlePuck()
    {
        transform.Find("Container/Blick/Camera").GetComponent<Camera>().enabled = false;
        blickVerhalten.SetPlayDampingOn(false);
        MoveToLetzterWegpunktAndRotate();
        // The listed event types hand the puck away, so a puck named by one of them is not kept on
        // the stick at the end.
        if (spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.BeteiligtePuckID != -1 &&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.PASS &&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_GEZOGEN &&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_SLAP&&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_SNAP&&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.SCHUSS_BACKHAND&&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.PUCK_DUMP_IN&&
            spielerAnimation.GetLetzterWegpunktDM().SpielerEvent.OnIceEventType != OnIceEventType.PUCK_DROP)
        {
            // The puck ID is read from the data model's last waypoint, and attaching only happens
            // if GetPuck returns a Transform for it.
            Transform tempPuck = spielfeldScript.GetPuck(spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1].SpielerEvent.BeteiligtePuckID);
            if (tempPuck != null)
            {
                puckAnKelleKleben(true, tempPuck);
            }
        }
        else
        {
            // A held puck is released so that possession at the end matches an event without a
            // puck or with a release.
            if (puckAmStockID != -1)
            {
                puckAnKelleKleben(false, puckAmStock);
            }
        }
    }
}
