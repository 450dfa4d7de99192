/*
 * A draggable time handle on TimePassedButton that scrubs the whole field to the time it points
 * at. Start finds the parent TimingLine and the sibling PreviewIcon, and Init must then read the
 * handle range and the CreatorGUI scale. SetOn(true) arms the handle. A press on it switches
 * players and pucks into play mode and scrubs to the handle's time. Dragging shifts the handle by
 * the pointer delta, clamped to its range, and scrubs every frame. Release returns everything to
 * the editor state. When the line is loaded for a player, the preview icon follows the scrubbed
 * time but stays within that player's own min/max time.
 */
using UnityEngine;

public enum TimingCheckState
{
    INACTIVE,
    ACTIVE,
    SELECTED,
    STAY_FIX,
}

public class TimingCheckLogic : MonoBehaviour 
{
    /// <summary>
    /// Gates Update. SetOn(true) also resets status to INACTIVE.
    /// </summary>
    private bool                on;
    private TimingCheckState    status;
    private ScreenTouchObjectHit screenTouchScript;
    private SpielfeldLogik      spielfeldScript;

    private float               tempTime;
    /// <summary>
    /// Handle's local position. Init takes y and z from the transform, and only x changes
    /// afterwards.
    /// </summary>
    private Vector3             iconPos;
    private float               timingLineStartPos;
    private float               timingLineEndPos;

    /// <summary>
    /// Pointer world x from the previous frame, so each drag frame applies only the movement since
    /// then.
    /// </summary>
    private float           mouseX;
    private float           newMouseX;
    private float           dragDistance;
    private SpielerAnimation selectedSpielerAnimation;
    private VorschauIcon  vorschauIconScript;
    private TimingLine  timingLineScript;

    /// <summary>
    /// CreatorGUI's x scale. A world-space pointer delta is divided by it to get the handle's local
    /// units. For example, with scale 2, a 0.6 world move becomes 0.3 local.
    /// </summary>
    private float guiXskallierung;



    void Start () 
    {
        screenTouchScript   = new ScreenTouchObjectHit("CreatorGUICamCustom");
        spielfeldScript     = SpielfeldLogik.Instance;
        timingLineScript    = transform.parent.GetComponent<TimingLine>();
        vorschauIconScript  = transform.parent.Find("PreviewIcon").GetComponent<VorschauIcon>();
    }



    void Update() 
    {
        if (on)
        {
            switch (status)
            {
                case TimingCheckState.INACTIVE:
                    if (InputHandler.Instance.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || InputHandler.Instance.GetCurrentTouchEvent() == TouchEvent.TAP)
                    {
                        if (screenTouchScript.CheckIfRayHitSomething())
                        {
                            if (screenTouchScript.GetHitTransform() == this.transform)
                            {
                                checkTimingSelected(true);
                                // Captured right at the press, so the first drag frame measures
                                // its delta from the press point.
                                mouseX = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition).x;
                            }
                        }
                    }
                    break;
                case TimingCheckState.ACTIVE:
                    // HOLD counts as well, so a still press keeps re-scrubbing with a zero delta.
                    if (InputHandler.Instance.GetCurrentTouchEvent() == TouchEvent.DRAG || InputHandler.Instance.GetCurrentTouchEvent() == TouchEvent.HOLD || InputHandler.Instance.GetCurrentMouseEvent() == MouseEvent.DRAG)
                    {
                        newMouseX = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition).x;
                        dragDistance = newMouseX - mouseX;
                        dragDistance /= guiXskallierung;
                        mouseX = newMouseX;

                        iconPos.x += dragDistance;

                        // Keeps the handle between the TimeButton start and end positions from the
                        // parent TimeLine.
                        if (iconPos.x < timingLineStartPos)
                        {
                            iconPos.x = timingLineStartPos;
                        }
                        else if (iconPos.x > timingLineEndPos)
                        {
                            iconPos.x = timingLineEndPos;
                        }

                        this.transform.localPosition = iconPos;

                        // Players, free pucks and drawings are all re-evaluated at the new time on
                        // every drag frame.
                        tempTime = getTimeForASpecificPositionOnTheTimingLine(iconPos.x);
                        spielfeldScript.BewegeAlleSpielerZurZeitUndFuehreEventAusFallsDa(tempTime);
                        spielfeldScript.BewegeAlleFreienPucks(tempTime);
                        spielfeldScript.AlleDrawingsBlendenNachTiming(tempTime);
                        

                        // The preview icon is pinned to the player's nearer bound when the
                        // scrubbed time is outside them. For example, with min 2, max 8 and handle
                        // time 10, the icon sits at 8.
                        if (timingLineScript.GetTimingLineGeladen() && timingLineScript.IstFuerSpieler()) // kann auch fuer DM sein!! sonst springt icon zurueck wenn timing drag
                        {
                            // vorschau Icon adjustieren!
                            if (tempTime < selectedSpielerAnimation.GetSpielerDM().GetMinZeit())
                            {
                                vorschauIconScript.SetPlayerIconOnTimingLine(selectedSpielerAnimation.GetSpielerDM().GetMinZeit(), spielfeldScript.GetMaxZeit());
                            }
                            else if (tempTime > selectedSpielerAnimation.GetSpielerDM().GetMaxZeit())
                            {
                                vorschauIconScript.SetPlayerIconOnTimingLine(selectedSpielerAnimation.GetSpielerDM().GetMaxZeit(), spielfeldScript.GetMaxZeit());
                            }
                            else
                            {
                                vorschauIconScript.SetPlayerIconOnTimingLine(tempTime, spielfeldScript.GetMaxZeit());
                            }
                        }
                    }
                    else if (InputHandler.Instance.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED || InputHandler.Instance.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED)
                    {
                        checkTimingSelected(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }



    /// <summary>
    /// Maps a 0..1 proportion onto the handle range without clamping.
    /// </summary>
    public void SetPositionOnTimingLine(float part)
    {
        iconPos.x = timingLineStartPos + part * (timingLineEndPos - timingLineStartPos);
        this.transform.localPosition = iconPos;
    }



    /// <summary>
    /// true enters scrub mode and false restores the editor state. Both paths first switch player
    /// animations and pucks with the same flag.
    /// </summary>
    private void checkTimingSelected(bool par)
    {
        spielfeldScript.IniziereAlleSpielerAnimationen(par);
        spielfeldScript.SetAllePucksAufPlay(par);


        if (par)
        {
            RecordActionGUI.Instance.RA_Cancel_Select();
            RecordActionGUI.Instance.RA_OK_Select();

            // ColorSetter index 1 is used while the handle is active, and index 3 after release.
            transform.Find("Icon/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
            status = TimingCheckState.ACTIVE;

            // Scrubs at once to the press position, so the field matches the handle before any
            // drag.
            tempTime = getTimeForASpecificPositionOnTheTimingLine(iconPos.x);
            spielfeldScript.BewegeAlleSpielerZurZeitUndFuehreEventAusFallsDa(tempTime);
            spielfeldScript.BewegeAlleFreienPucks(tempTime);
            spielfeldScript.AlleDrawingsBlendenNachTiming(tempTime);

            if (timingLineScript.GetTimingLineGeladen() && timingLineScript.IstFuerSpieler()) // kann auch fuer DM sein!! sonst springt icon zurueck wenn timing drag
            {
                // On a player-loaded line, the timing shadows are reset, and the event icon
                // selection, preview Select and player select marker are hidden while scrubbing.
                // The release path shows them again.
                spielfeldScript.AlleTimingSchattenZuruecksetzen();

                timingLineScript.AlleIconsAufInactive();
                vorschauIconScript.SelectEinblenden(false);
                selectedSpielerAnimation.SpielerSelectMarkerEinblenden(false);

                // vorschau Icon adjustieren!
                if (tempTime < selectedSpielerAnimation.GetSpielerDM().GetMinZeit())
                {
                    vorschauIconScript.SetPlayerIconOnTimingLine(selectedSpielerAnimation.GetSpielerDM().GetMinZeit(), spielfeldScript.GetMaxZeit());
                }
                else if (tempTime > selectedSpielerAnimation.GetSpielerDM().GetMaxZeit())
                {
                    vorschauIconScript.SetPlayerIconOnTimingLine(selectedSpielerAnimation.GetSpielerDM().GetMaxZeit(), spielfeldScript.GetMaxZeit());
                }
                else
                {
                    vorschauIconScript.SetPlayerIconOnTimingLine(tempTime, spielfeldScript.GetMaxZeit());
                }
            }
        }
        else
        {
            transform.Find("Icon/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
            status = TimingCheckState.INACTIVE;

            // Jetzt alle Pucks resetten:
            spielfeldScript.BewegeAllePucksAnLetztePosition();

            // Jetzt alle SpielerAnimationen für den Edit Animation State vorbereiten:
            spielfeldScript.AlleSpielerBackToEditorState();

            // Alle SpielerDrawings wieder einblenden
            spielfeldScript.AlleDrawingsResettenAufVisible();


            // On release, the preview icon goes back to the player's max time. The other players'
            // timing shadows move to the field's max time, skipping the selected player's ID. The
            // player's last event icon is then selected before all icons are set inactive, and the
            // selected player's puck and GUI checks are rerun.
            if (timingLineScript.GetTimingLineGeladen() && timingLineScript.IstFuerSpieler()) // kann auch fuer DM sein!! sonst springt icon zurueck wenn timing drag
            {
                vorschauIconScript.SetPlayerIconOnTimingLine(selectedSpielerAnimation.GetSpielerDM().GetMaxZeit(), spielfeldScript.GetMaxZeit());
                // neu: alle TimingSchatten verschiebe ich an die letzte Pos:
                spielfeldScript.BewegeAlleTimingSchattenVorwaertsZurZeitAusser(spielfeldScript.GetMaxZeit(), selectedSpielerAnimation.GetSpielerID());
                timingLineScript.SelectLastEventIconOfSelectedPlayer();
                timingLineScript.AlleIconsAufInactive();
                vorschauIconScript.SelectEinblenden(true);
                selectedSpielerAnimation.SpielerSelectMarkerEinblenden(true);
                RecordActionLogic.Instance.GetSelectedSpielerScript().FreePuckCheck();

                RecordActionLogic.Instance.GetSelectedSpielerScript().AktiviereGUInachSpielerActions();
            }
        }
    }



    /// <summary>
    /// Inverse of SetPositionOnTimingLine. For example, with range 0..5, max 20 s and x 2, the time
    /// is 20 / 5 * 2 = 8 s.
    /// </summary>
    private float getTimeForASpecificPositionOnTheTimingLine(float par)
    {
        return spielfeldScript.GetMaxZeit() / (timingLineEndPos - timingLineStartPos) * (par - timingLineStartPos);
    }



    public void SetSelectedSpielerAnimation(SpielerAnimation par) { selectedSpielerAnimation = par; }
    public TimingCheckState GetStatus() { return status; }
    public void SetOn(bool par) 
    { 
        on = par;
        if (on)
        {
            status = TimingCheckState.INACTIVE;
        }         
    }

    /// <summary>
    /// GetComponent&lt;TimeLine&gt; also returns the parent's TimingLine, because TimingLine
    /// derives from TimeLine. This must run before any drag, since the range and scale are zero
    /// until then.
    /// </summary>
    public void Init()
    {
        timingLineStartPos = transform.parent.GetComponent<TimeLine>().TimeButtonStartPos;
        timingLineEndPos = transform.parent.GetComponent<TimeLine>().TimeButtonEndPos;
        iconPos = transform.localPosition;

        guiXskallierung = CreatorGUI.Instance.transform.localScale.x;
    }

    /// <summary>
    /// Re-reads the range and GUI scale through Init, then puts the handle at the range start.
    /// </summary>
    public void ResetToStartPos()
    {
        Init();

        iconPos.x = timingLineStartPos;
        this.transform.localPosition = iconPos;
    }
}
