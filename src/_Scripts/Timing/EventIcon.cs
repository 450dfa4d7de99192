/*
 * Places an icon on the timeline at an x position proportional to its time over the scene's
 * maximum time. The icon stands either for a player waypoint with an event or for the start or end
 * of a drawing. Pressing it selects it and fixes the allowed time range from the neighbouring
 * events. While it is dragged, Update turns horizontal pointer movement into a new time clamped to
 * that range and writes it at once into the drawing, or into the waypoint, the waypoints between
 * it and its neighbours, and any attached puck waypoints. On release, a changed time triggers a
 * new maximum time, a new record and a refreshed timeline. One of the two Init methods must run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//Ein Icon auf der Zeitleiste (TimingLine) fuer einen Event-Wegpunkt eines Spielers oder fuer Beginn/Ende
//einer Zeichnung; liegt an der Stelle seiner Zeit. Ausgewaehlt zeigt es seine Details (EventIconDetails).
//Entlang der Zeitleiste gezogen aendert es die Zeit seines Events.
public class EventIcon : MonoBehaviour
{
    private const float abstand = 0.1f; //kleinster Zeitabstand zwischen zwei Events (wie beim Aufnehmen auf der Stelle)

    private TimingLine timingLine;
    private SpielerAnimation spielerAnimation;
    private SpielerWegpunkt wegpunkt;
    private DrawElement drawing;
    private DrawingType drawingType;
    /// <summary>
    /// For a player, this is the icon's position among the timeline's event icons. For a drawing, 0
    /// marks the start and 1 the end.
    /// </summary>
    private short index;

    private bool gezogen;
    private ScreenTouchObjectHit screenTouchScript;
    /// <summary>
    /// mouseX is the last pointer x in world units, startZeit the time at press, and minZeit and
    /// maxZeit the clamp range set by grenzenSetzen.
    /// </summary>
    private float mouseX, startZeit, zeit, minZeit, maxZeit;
    private List<PuckWegpunkt> puckWegpunkte = new List<PuckWegpunkt>(); //Puck-Wegpunkte, die an diesem Wegpunkt des Spielers haengen

    public void InitForPlayer(TimingLine parTimingLine, SpielerAnimation parSpielerAnimation, SpielerWegpunkt parWegpunkt, short parIndex)
    {
        timingLine = parTimingLine;
        spielerAnimation = parSpielerAnimation;
        wegpunkt = parWegpunkt;
        index = parIndex;
        positionieren(wegpunkt.Timing);
        details.SetupForPlayer(wegpunkt, spielerAnimation.IstWegpunktDerLetzte(wegpunkt.Index));
        details.PlaceOptionsAndNavis();
        SpeedIconPosAndTextAktualisieren();
        EventIconSelected(false);
    }

    //nr 0 = Beginn, 1 = Ende der Zeichnung
    public void InitForDrawing(int nr, TimingLine parTimingLine, DrawElement parDrawing, DrawingType typ)
    {
        timingLine = parTimingLine;
        drawing = parDrawing;
        drawingType = typ;
        index = (short)nr;
        positionieren(nr == 0 ? drawing.StartTiming : drawing.GetEffektiveEndZeit());
        details.SetupForDrawing(drawing, nr == 0);
        details.PlaceOptionsAndNavis();
        EventIconSelected(false);
    }

    /// <summary>
    /// Looked up again by child name on every access.
    /// </summary>
    private EventIconDetails details { get { return transform.Find("EventIconDetails").GetComponent<EventIconDetails>(); } }

    private void positionieren(float zeit)
    {
        float maxZeit = Singleton<SpielfeldLogik>.Instance.GetMaxZeit();
        // Linear mapping: for example, time 2 with a maximum of 8 lands a quarter of the way from
        // the start position to the end position. A maximum of 0 puts every icon at the start.
        float x = Mathf.Lerp(timingLine.TimeButtonStartPos, timingLine.TimeButtonEndPos, maxZeit > 0 ? zeit / maxZeit : 0);
        transform.localPosition = new Vector3(x, 0, -0.1f);
    }

    public OnIceEventType GetOnIceEventType()
    {
        // Only for player icons, which have wegpunkt set.
        return wegpunkt.SpielerEvent.OnIceEventType;
    }

    //Drehrichtung (links/rechts) des Wegpunkts aendern
    public void SetIcon(OnIceEventType par)
    {
        wegpunkt.SpielerEvent.OnIceEventType = par;
        spielerAnimation.ResetNotationsIcon(wegpunkt.SpielerEvent.IconIndex, par);
    }

    public void EventIconSelected(bool par)
    {
        GetComponent<ColorSetter>().SetUnitySpriteColor(par ? 1 : 3);
        details.gameObject.SetActive(par);
        if (par) //keine Navi-Pfeile ueber das erste und letzte Icon hinaus
            details.ActivateNavis(index == 0, index == timingLine.AnzahlEventIcons() - 1);
    }

    public bool SetSelectedIfReferenzWegpunkt(SpielerWegpunkt par)
    {
        // Selects or deselects this icon and reports whether it belongs to the given waypoint.
        EventIconSelected(par == wegpunkt);
        return par == wegpunkt;
    }

    //Geschwindigkeit (km/h) auf dem Weg vom vorherigen Event bis hier
    public void SpeedIconPosAndTextAktualisieren()
    {
        TextMesh speed = transform.Find("Speed").GetComponent<TextMesh>();
        // The first waypoint has no earlier event, so no speed is shown.
        if (wegpunkt.Index == 0)
        {
            speed.text = "";
            return;
        }
        int vorher = spielerAnimation.GetVorherigenSpielerWegpunktMitEvent(wegpunkt.Index).Index;
        // Rounded to whole km/h, so 17.6 becomes 18.
        speed.text = Mathf.RoundToInt(spielerAnimation.GetSpeedAufPfadZwischen2Wegpunkten(vorher, wegpunkt.Index)) + " km/h";
        //mittig zwischen dem vorherigen Event-Icon und diesem
        speed.transform.localPosition = new Vector3((timingLine.GetEventIconPos(index - 1).x - transform.localPosition.x) / 2, speed.transform.localPosition.y, speed.transform.localPosition.z);
    }

    //Gedrueckt: auswaehlen und ziehen beginnen
    public void EventIcon_Down()
    {
        // All other icons are deselected first, so only this one shows its details.
        timingLine.AlleIconsAufInactive();
        EventIconSelected(true);
        // The bounds are fixed at press time and used for the whole drag.
        grenzenSetzen();
        screenTouchScript = new ScreenTouchObjectHit("CreatorGUICamCustom");
        // The pointer's world x at press is the reference for the first drag step.
        mouseX = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition).x;
        gezogen = true;
        timingLine.InteractionOn = true;
        Singleton<RecordActionLogic>.Instance.SetEventManipulation(true);
    }

    private void Update()
    {
        if (!gezogen)
            return;
        InputHandler input = Singleton<InputHandler>.Instance;
        if (input.GetCurrentTouchEvent() == TouchEvent.DRAG || input.GetCurrentTouchEvent() == TouchEvent.HOLD || input.GetCurrentMouseEvent() == MouseEvent.DRAG)
        {
            float newMouseX = screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition).x;
            // Pointer movement in world units is divided by the GUI scale to get local timeline
            // units. For example, a move of 0.2 at scale 2 shifts the icon by 0.1.
            float x = transform.localPosition.x + (newMouseX - mouseX) / Singleton<CreatorGUI>.Instance.transform.localScale.x;
            mouseX = newMouseX;
            // Inverse of positionieren: the local x is turned back into a time.
            float neueZeit = (x - timingLine.TimeButtonStartPos) / (timingLine.TimeButtonEndPos - timingLine.TimeButtonStartPos) * Singleton<SpielfeldLogik>.Instance.GetMaxZeit();
            // Clamped to the range from minZeit to maxZeit, so the icon cannot pass a neighbour.
            zeitSetzen(Mathf.Min(Mathf.Max(neueZeit, minZeit), maxZeit));
        }
        else if (input.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED || input.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED)
        {
            ziehenBeenden();
        }
    }

    //Grenzen: die Nachbar-Events (Spieler: auf seinem Weg und im Ablauf angehaengter Pucks), der Anfang und das Ende des Ablaufs
    private void grenzenSetzen()
    {
        SpielfeldLogik spielfeld = Singleton<SpielfeldLogik>.Instance;
        // Cleared so that only pucks attached at this press move with the waypoint.
        puckWegpunkte.Clear();
        if (drawing != null)
        {
            // A drawing's start may move from 0 to just before its end, and its end from just
            // after its start to the maximum time. For example, a start of 1 and an end of 3 give
            // the start a range of 0 to 2.9.
            zeit = index == 0 ? drawing.StartTiming : drawing.GetEffektiveEndZeit();
            minZeit = index == 0 ? 0 : drawing.StartTiming + abstand;
            maxZeit = index == 0 ? drawing.GetEffektiveEndZeit() - abstand : spielfeld.GetMaxZeit();
        }
        else
        {
            zeit = wegpunkt.Timing;
            // The first waypoint may go down to 0 and the last up to the maximum time. Every other
            // waypoint stays abstand away from the previous and next event waypoints.
            minZeit = wegpunkt.Index == 0 ? 0 : spielerAnimation.GetVorherigenSpielerWegpunktMitEvent(wegpunkt.Index).Timing + abstand;
            maxZeit = spielerAnimation.IstWegpunktDerLetzte(wegpunkt.Index) ? spielfeld.GetMaxZeit() : spielerAnimation.GetNaechstenSpielerWegpunktMitEvent(wegpunkt.Index).Timing - abstand;
            foreach (Puck_DataModel puck in spielfeld.GetSpielfeldDM().PuckListe)
            {
                // All waypoints of all animations of one puck form one list, so a neighbour may
                // belong to a different animation of that puck.
                List<PuckWegpunkt> alle = puck.PuckAnimationen.SelectMany(a => a.Wegpunkte).ToList();
                for (int i = 0; i < alle.Count; i++)
                {
                    // Only puck waypoints tied to this player's waypoint move with it, and their
                    // neighbours in the puck's list narrow the range further.
                    if (alle[i].BeteiligterSpielerID != spielerAnimation.GetSpielerID() || alle[i].SpielerWegpunktIndex != wegpunkt.Index)
                        continue;
                    puckWegpunkte.Add(alle[i]);
                    if (i > 0)
                        minZeit = Mathf.Max(minZeit, alle[i - 1].Timing + abstand);
                    if (i < alle.Count - 1)
                        maxZeit = Mathf.Min(maxZeit, alle[i + 1].Timing - abstand);
                }
            }
        }
        startZeit = zeit;
        minZeit = Mathf.Min(minZeit, zeit); //liegen die Nachbarn schon naeher, bleibt die jetzige Zeit erlaubt
        maxZeit = Mathf.Max(maxZeit, zeit);
    }

    private void zeitSetzen(float parZeit)
    {
        zeit = parZeit;
        positionieren(zeit);
        if (drawing != null)
        {
            if (index == 0)
                drawing.StartTiming = zeit;
            else
            {
                drawing.EndTiming = zeit;
                drawing.EndTimingHasBeenEdited = true;
            }
            return;
        }
        //die Wegpunkte vom vorherigen bis zum naechsten Event neu verteilen
        wegpunkt.Timing = zeit;
        // The first waypoint has no earlier event to spread timings against.
        if (wegpunkt.Index > 0)
        {
            SpielerWegpunkt vorher = spielerAnimation.GetVorherigenSpielerWegpunktMitEvent(wegpunkt.Index);
            spielerAnimation.VerteileTimingZwischen2Wegpunkten(vorher.Index, wegpunkt.Index, vorher.Timing, zeit);
        }
        if (!spielerAnimation.IstWegpunktDerLetzte(wegpunkt.Index))
        {
            SpielerWegpunkt nachher = spielerAnimation.GetNaechstenSpielerWegpunktMitEvent(wegpunkt.Index);
            spielerAnimation.VerteileTimingZwischen2Wegpunkten(wegpunkt.Index, nachher.Index, zeit, nachher.Timing);
        }
        // Attached puck waypoints take exactly the player's time.
        foreach (PuckWegpunkt puckWegpunkt in puckWegpunkte)
            puckWegpunkt.Timing = zeit;
        timingLine.MoveVorschauIconTo(transform);
        timingLine.SpeedIconAktualisierenVonEvent(index);
        // The next icon's speed label also depends on this time, if a next icon exists.
        if (index < timingLine.AnzahlEventIcons() - 1)
            timingLine.SpeedIconAktualisierenVonEvent(index + 1);
    }

    //Losgelassen: eine geaenderte Zeit wird aufgenommen, die Zeitleiste auf den neuen Ablauf gesetzt
    private void ziehenBeenden()
    {
        gezogen = false;
        timingLine.InteractionOn = false;
        Singleton<RecordActionLogic>.Instance.SetEventManipulation(false);
        // An unchanged time, such as a press without movement, adds no record and leaves the
        // timeline as it is.
        if (zeit == startZeit)
            return;
        SpielfeldLogik spielfeld = Singleton<SpielfeldLogik>.Instance;
        // Recalculated first, because the moved event may have set or now sets the maximum time.
        spielfeld.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
        if (drawing != null)
        {
            //MOVE_EVENT_TIMING_LINE, _SQUARE, _CIRCLE, _TEXT stehen in der Reihenfolge der DrawingTypes
            spielfeld.GetAufnahmen().MakeNewRecord(new Record(RecordType.MOVE_EVENT_TIMING_LINE + (int)drawingType, drawing.DrawingID, spielfeld.GetSpielfeldDM()));
            timingLine.AktiviereTimingLineFuerDrawing(drawing, drawingType);
            return;
        }
        spielfeld.GetAufnahmen().MakeNewRecord(new Record(RecordType.MOVE_EVENT_TIME, spielerAnimation.GetSpielerID(), spielfeld.GetSpielfeldDM()));
        timingLine.TimingLineNeuLadenFuerBestehendenSpieler();
        // After the timeline is reloaded, the icon referring to the same waypoint is selected
        // again.
        timingLine.SelectEventIconThatIsReferredTo(wegpunkt);
        spielfeld.BewegeAlleTimingSchattenVorwaertsZurZeitAusser(spielerAnimation.GetLetzterWegpunktDM().Timing, spielerAnimation.GetSpielerID());
    }

    public TimingLine GetTimingLine() { return timingLine; }
    public short GetIndex() { return index; }
}
