/*
 * Records one player's path as a list of waypoints in the player's data model and keeps three
 * visual layers in step with that list: a notation icon for each event waypoint, notation lines
 * for runs of plain skate waypoints, and a LineRenderer marker with one position per waypoint. The
 * Action_ methods append waypoints as the player is moved or performs puck actions. Most of them
 * first drop a trailing ENDE waypoint; continuing the run instead turns it back into a skate
 * point. Each new waypoint's timing comes from the distance to the previous one at the player's
 * default speed. Puck actions also drive the puck scripts and set gaze rotations. Query methods
 * interpolate position, body rotation and speed over time. Initialisieren must run before any
 * other call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpielerAnimation : MonoBehaviour {

	#region Variablen

	/* Prefabs-------------------------------------------------- */
	public GameObject NotationsLiniePrefab;
	/// <summary>
	/// Instantiated once per event waypoint by recordNotationIconErzeugen; the icon's Index is its
	/// position in notationsIconsListe.
	/// </summary>
	public GameObject NotationsIconPrefab;
	/// <summary>
	/// Text label that is parented under the START icon and shows the player's number.
	/// </summary>
	public GameObject NummerPrefab;
	
	/* Dynamische Variablen--------------------------------------- */
	private Spieler spielerScript;
	/// <summary>
	/// Its SpielerWegpunkte list is the path; every waypoint's Index is set to its list position
	/// when recorded, and the lookups below index the list with it.
	/// </summary>
	private Spieler_DataModel spielerDM;
	/// <summary>
	/// Its local y angle is stored as the body rotation of every recorded waypoint except the
	/// first.
	/// </summary>
	private Transform bodyTr; //enthält beide Modelle
	/// <summary>
	/// Scratch fields shared by the query methods. Each call overwrites them, so they carry no
	/// state between calls.
	/// </summary>
	private SpielerWegpunkt tempVordererPunkt, tempHintererPunkt;
	private SpielfeldLogik spielfeldScript;
    /// <summary>
    /// Icons sit highest, then run lines, then the marker line. Stored waypoint positions keep
    /// their own y, and the start point is stored with y 0.
    /// </summary>
    private const float iconYPos = 0.11f;
    private const float laufLinieYpos = 0.052f;
    private const float markierLinieYpos = 0.05f;

    /// <summary>
    /// A line's Index equals its position here, and SpielerEvent.LinienIndex points into this list.
    /// </summary>
    private List<Transform> notationsLinienListe = new List<Transform>();
	/// <summary>
	/// SpielerEvent.IconIndex points into this list, and removal only ever takes the last entry, so
	/// indices stay equal to positions.
	/// </summary>
	private List<Transform> notationsIconsListe = new List<Transform>();

	private float tempRotation; //wird für schnelle temp Rechnungen verwendet
	/// <summary>
	/// Its positionCount is kept equal to the waypoint count, and position i mirrors waypoint i.
	/// </summary>
	private LineRenderer markierLinie; //der helle Balken welcher die Trajektorie eines Spielers zeigt
	/// <summary>
	/// End time of the last pass, shot or dump animation. A value above 0 makes finishing the path
	/// or receiving a pass spread gaze rotations over the last run.
	/// </summary>
	private float keepFocusUntil;
	private Vector3 focusOnLocation;

    #endregion

    #region SpielerWegpunkt-Spezifische-Methoden
    /// <summary>
    /// Needs a LineRenderer on this object and a "Container/Body" child under the parent. Every
    /// other method uses the references set here.
    /// </summary>
    public void Initialisieren(SpielfeldLogik parSpielfeldScript, Spieler parSpielerScript)
	{
        spielfeldScript = parSpielfeldScript;//NICHT THREADSAVE!
        spielerScript = parSpielerScript; //NICHT THREADSAVE!
		spielerDM = spielerScript.GetSpielerDM(); //NICHT THREADSAVE!
        markierLinie = transform.GetComponent<LineRenderer>(); //NICHT THREADSAVE!
        bodyTr = transform.parent.Find("Container/Body"); //NICHT THREADSAVE!
    }
	
	/// <summary>
	/// The list is empty here, so this waypoint gets Index 0 and timing 0. Its START icon also
	/// receives the player's number label.
	/// </summary>
	public void Create_ErstenPunktSetzen(Vector3 pos, float rot)
	{
		recordSpielerWegpunktDMSpeichern(pos, rot, true, recordIconEventErstellen(OnIceEventType.START, pos));
		recordMarkierLiniePunktHinzufuegen(pos);
	}

    /// <summary>
    /// Only the lone start waypoint may move. The same vector is written three times with different
    /// heights: icon height, 0 for the data model and marker height. Changing the order would store
    /// the wrong y.
    /// </summary>
    public void Create_WegpunktPunktPositionNeuSetzen(Vector3 parNewPos)
    {
        //Achtung -> nur der Rahmen in Icon wird neu gesetzt
        if (spielerDM.SpielerWegpunkte.Count == 1)
        {
            parNewPos.y = iconYPos;
            GetIcon(GetLetzterWegpunktDM().SpielerEvent.IconIndex).GetComponent<NotationsIcon>().ReSetStartPos(parNewPos);

            parNewPos.y = 0;
            GetLetzterWegpunktDM().Position = parNewPos;

            parNewPos.y = markierLinieYpos;
            markierLinie.SetPosition(0, parNewPos);
        }
        else
            print("Achtung, die Position darf nur neu gesetzt werden wenn der Spieler noch keinen Laufweg hat");
    }

    /// <summary>
    /// Returns false and records nothing while the player is within 0.5 of the last waypoint.
    /// Otherwise it adds floor(distance / 0.5) points spaced 0.5 apart toward the player. For
    /// example, a distance of 1.3 adds points at 0.5 and 1.0, and the remaining 0.3 is picked up by
    /// a later call.
    /// </summary>
    public bool Action_LaufwegFortsetzen()
	{
		float distanz = (spielerScript.transform.localPosition - GetLetzterWegpunktDM().Position).magnitude;

        if (distanz > 0.5f)
        {
            // A finished path ends in an ENDE icon. Turning it back into a skate point lets the
            // run continue without leaving an end marker in the middle.
            if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
                recordEndEventInSkateUmwandeln();

            int anzahlZusaetzlichePunkte = (int)(distanz / 0.5f);

    		Vector3 letztePos = GetLetzterWegpunktDM().Position;
    		for (int i = 1; i <= anzahlZusaetzlichePunkte; i++)
    		{
    			// The offset is measured from letztePos captured before the loop. The direction is
    			// recomputed from the newest waypoint each time, but it stays on the same line
    			// toward the player.
    			Vector3 neuePos = letztePos + (0.5f * i) * (spielerScript.transform.localPosition - GetLetzterWegpunktDM().Position).normalized;

    			// A change between forwards and backwards records a DREHEN icon event instead of a
    			// skate point, so the next skate point starts a new line.
    			if (GetLetzterWegpunktDM().Vorwaerts != spielerScript.GetVorwaertsFahren())
    			{
    				// The waypoint must exist before the TimingLine reload, so the reload sees the
    				// new DREHEN event.
    				recordSpielerWegpunktDMSpeichern(neuePos, bodyTr.localEulerAngles.y, spielerScript.GetVorwaertsFahren(), recordIconEventErstellen(OnIceEventType.DREHEN, neuePos, spielerScript.GetPuckAmStockID())); //SCHRITT ZUERST ERSTELLEN!

                    GameObject.Find("TimingLine").GetComponent<TimingLine>().TimingLineNeuLadenFuerBestehendenSpieler();
                    GameObject.Find("TimingLine").GetComponent<TimingLine>().ExplosionsIconWerfenBeimLetztenEventIcon();
                }
                else
    			{
    				// When the previous waypoint is an icon, no open line exists yet. The new one
    				// is typed by direction and puck possession.
    				if (GetLetzterWegpunktDM().SpielerEvent.LinienIndex == -1) //heisst es muss zuerst einer erstellt werden
						recordNotationsLinieErzeugen(spielerScript.GetVorwaertsFahren(), spielerScript.GetHatPuck());

					// recordSkateEventErstellen takes the last line index, so the line above has
					// to exist first.
					recordSpielerWegpunktDMSpeichern(neuePos, bodyTr.localEulerAngles.y, spielerScript.GetVorwaertsFahren(), recordSkateEventErstellen());

                    // Runs after the waypoint is stored, because the line's path length is
                    // measured over waypoint indices up to this one.
                    recordNeueKoordinateDerLetztenLaufwegLinieHinzufuegen(neuePos, GetLetzterWegpunktDM().Index);
				}

                // Must follow the waypoint insert, because the marker is resized to the new
                // waypoint count.
                recordMarkierLiniePunktHinzufuegen(neuePos);
            }
            return true;
        }
        else
            return false;
    }

	/// <summary>
	/// Appends an ENDE icon at the parent's world position. If a puck release is still in flight,
	/// gaze is spread over the last run, and then body rotations are recomputed for the whole path.
	/// </summary>
	public void Action_LaufAbschliessen() //heisst es ist der letzte Path vor dem aussetzen der Figur
	{
        // The ENDE waypoint carries the ID of the puck currently on the stick.
        recordSpielerWegpunktDMSpeichern(transform.parent.position, bodyTr.localEulerAngles.y, spielerScript.GetVorwaertsFahren(), recordIconEventErstellen(OnIceEventType.ENDE, transform.parent.position, spielerScript.GetPuckAmStockID()));     
        recordMarkierLiniePunktHinzufuegen(transform.parent.position);

        if (keepFocusUntil > 0)
            verteileBlickRotationenAufLetztemLaufwegAbgegeben(keepFocusUntil, focusOnLocation);

        //koerperRotation an Läufer draufsetzen
        koerperRotationenFuerGanzenLaufwegEinstellen();
    }

	/// <summary>
	/// Replaces a trailing ENDE with a TIMING_PUNKT at the current position. The previous forward
	/// flag is kept because the player stands still. The scene's maximum time is then recalculated.
	/// </summary>
	public void Action_Timing()
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
			RecordLetztenWegpunktKomplettEntfernen();

		// After any ENDE removal, the last waypoint's Vorwaerts is taken from the point the timing
		// event follows.
		recordSpielerWegpunktDMSpeichern(transform.parent.localPosition, bodyTr.localEulerAngles.y, GetLetzterWegpunktDM().Vorwaerts, recordIconEventErstellen(OnIceEventType.TIMING_PUNKT, transform.parent.localPosition, spielerScript.GetPuckAmStockID()));
        recordMarkierLiniePunktHinzufuegen(transform.parent.position);

        spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
    }

	/// <summary>
	/// Records a PUCK_AUFNAHME icon for puckID. It then lets the puck on the stick adjust its last
	/// rest animation to this waypoint's timing and index.
	/// </summary>
	public void Action_PuckAufnehmen(short puckID)
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
			RecordLetztenWegpunktKomplettEntfernen();

		recordSpielerWegpunktDMSpeichern(transform.parent.localPosition, bodyTr.localEulerAngles.y, GetLetzterWegpunktDM().Vorwaerts, recordIconEventErstellen(OnIceEventType.PUCK_AUFNAHME, transform.parent.localPosition, puckID));
		recordMarkierLiniePunktHinzufuegen(transform.parent.localPosition);

        spielfeldScript.GetPuckScript(spielerScript.GetPuckAmStockID()).LetzteRuheZeitAnimationBearbeiten(GetLetzterWegpunktDM().Timing, spielerDM.SpielerID, GetLetzterWegpunktDM().Index);
    }

    /// <summary>
    /// Records a PASS, then asks the puck for a pass animation from this waypoint to the receiver's
    /// current last waypoint. Its end time and the receiver's position become the pending gaze
    /// focus.
    /// </summary>
    public void Action_PassDenPuck(short parPuckID, short parNachSpielerID)
    {
        if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
            RecordLetztenWegpunktKomplettEntfernen();

        recordSpielerWegpunktDMSpeichern(transform.parent.localPosition, bodyTr.localEulerAngles.y, GetLetzterWegpunktDM().Vorwaerts, recordIconEventErstellen(OnIceEventType.PASS, transform.parent.localPosition, parPuckID));
        recordMarkierLiniePunktHinzufuegen(transform.parent.localPosition);

		// The receiver's last waypoint is read at the moment of the pass; the receiver's path so
		// far decides where the pass goes.
		SpielerWegpunkt spWegpRempfaenger = spielfeldScript.GetSpielerAnimation(parNachSpielerID).GetLetzterWegpunktDM();
		float endTimeAnimation = spielfeldScript.GetPuckScript(parPuckID).PassAnimationHinzufuegen(spielerDM.SpielerID, GetLetzterWegpunktDM(), parNachSpielerID, spWegpRempfaenger);

		//BlickRotation setzen
		Vector3 vektorRotationen;
		vektorRotationen.x = spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 2].SpielerEvent.BlickRotation;
		vektorRotationen.y = spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1].SpielerEvent.BlickRotation;
		vektorRotationen.z = 0;
		// The pass waypoint and the one before it both face the receiver. This needs at least two
		// waypoints in the list.
		spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 2].SpielerEvent.BlickRotation = CalculationHelper.BerechneTranformRotation(spWegpRempfaenger.Position - transform.parent.localPosition);
		spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1].SpielerEvent.BlickRotation = CalculationHelper.BerechneTranformRotation(spWegpRempfaenger.Position - transform.parent.localPosition);
		
		keepFocusUntil = endTimeAnimation;
		focusOnLocation = spWegpRempfaenger.Position;
	}

	/// <summary>
	/// Records a PUCK_AUFNAHME and re-times the run since the previous event waypoint so that the
	/// catch lands exactly at parAnnahmeTiming. Gaze rotations are then set toward the passer.
	/// </summary>
	public void Action_PassAnnehmen(short puckID, float parAnnahmeTiming, SpielerWegpunkt parVonWegpunkt)
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
			RecordLetztenWegpunktKomplettEntfernen();

        recordSpielerWegpunktDMSpeichern(transform.parent.localPosition, bodyTr.localEulerAngles.y, GetLetzterWegpunktDM().Vorwaerts, recordIconEventErstellen(OnIceEventType.PUCK_AUFNAHME, transform.parent.localPosition, puckID));
        recordMarkierLiniePunktHinzufuegen(transform.parent.localPosition);

        // With only the start waypoint there is no run to re-time, so only the catch is recorded.
        if (GetAnzahlWegpunkte() > 1)
        {
            SpielerWegpunkt sp2 = GetVorherigenSpielerWegpunktMitEvent(GetLetzterWegpunktDM().Index);
            // Spreads the time between the previous event's timing and the catch time in
            // proportion to the distance covered; see VerteileTimingZwischen2Wegpunkten.
            VerteileTimingZwischen2Wegpunkten(sp2.Index, GetLetzterWegpunktDM().Index, sp2.Timing, parAnnahmeTiming);
            // Clears or sets gaze from this player's own earlier release first. The receiving
            // rotations that follow can then override waypoints after the passer's release time.
            if (keepFocusUntil > 0)
                verteileBlickRotationenAufLetztemLaufwegAbgegeben(keepFocusUntil, focusOnLocation);
            verteileBlickRotationenAufLetztemLaufwegAngenommen(parVonWegpunkt.Timing, parVonWegpunkt.Position);
		}

        spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
    }

	/// <summary>
	/// Records SCHUSS_GEZOGEN, adds the shot animation toward zielOrt, and lets the puck rest at
	/// its final point one time unit later. The shooter looks at the target.
	/// </summary>
	public void Action_SchussAufTor(short parPuckID, Vector3 zielOrt)
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
			RecordLetztenWegpunktKomplettEntfernen();

		recordSpielerWegpunktDMSpeichern(transform.parent.localPosition, bodyTr.localEulerAngles.y, GetLetzterWegpunktDM().Vorwaerts, recordIconEventErstellen(OnIceEventType.SCHUSS_GEZOGEN, transform.parent.localPosition, parPuckID));
		recordMarkierLiniePunktHinzufuegen(transform.parent.localPosition);

        Puck puckScript = spielfeldScript.GetPuckScript(parPuckID);
		float endTimeAnimation = puckScript.SchussAnimationHinzufuegen(spielerDM.SpielerID, GetLetzterWegpunktDM(), zielOrt);
        // The rest starts one second after the puck's last waypoint, measured in the same unit as
        // the timings.
        puckScript.RuheZeitAnimationHinzufuegen(puckScript.GetLetztenPuckWegpunkt().Position, puckScript.GetLetztenPuckWegpunkt().Timing + 1);

        GetLetzterWegpunktDM().SpielerEvent.BlickRotation = CalculationHelper.BerechneTranformRotation(zielOrt - GetLetzterWegpunktDM().Position);

        keepFocusUntil = endTimeAnimation;
		focusOnLocation = zielOrt;
        spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
    }

    /// <summary>
    /// Like the shot, but the puck follows the given stellen points. The dump animation's end time
    /// becomes keepFocusUntil directly.
    /// </summary>
    public void Action_DumpIn(short parPuckID, List<Vector3> stellen)
    {
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
			RecordLetztenWegpunktKomplettEntfernen();

		recordSpielerWegpunktDMSpeichern(transform.parent.localPosition, bodyTr.localEulerAngles.y, GetLetzterWegpunktDM().Vorwaerts, recordIconEventErstellen(OnIceEventType.PUCK_DUMP_IN, transform.parent.localPosition, parPuckID));
		recordMarkierLiniePunktHinzufuegen(transform.parent.localPosition);

        Puck puckScript = spielfeldScript.GetPuckScript(parPuckID);
        keepFocusUntil = puckScript.DumpInAnimationHinzufuegen(spielerDM.SpielerID, GetLetzterWegpunktDM(), stellen);
        puckScript.RuheZeitAnimationHinzufuegen(puckScript.GetLetztenPuckWegpunkt().Position, puckScript.GetLetztenPuckWegpunkt().Timing + 1);

        // Gaze is fixed on the second entry, so stellen needs at least two points.
        focusOnLocation = stellen[1];
        GetLetzterWegpunktDM().SpielerEvent.BlickRotation = CalculationHelper.BerechneTranformRotation(focusOnLocation - GetLetzterWegpunktDM().Position);

        spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings();
    }

	/// <summary>
	/// The icon is created first so that its list index can be stored in the event. Line index is
	/// -1 and gaze -1. Puck ID defaults to -1 when none is passed.
	/// </summary>
	private SpielerEvent recordIconEventErstellen(OnIceEventType par, Vector3 anPos, short beteiligtePuckID = -1)
	{
		Transform ni = recordNotationIconErzeugen(anPos, par);
		return new SpielerEvent(par, beteiligtePuckID, ni.GetComponent<NotationsIcon>().Index, -1, -1f);
	}

	/// <summary>
	/// A skate event belongs to the newest line, so a line must exist before this is called.
	/// </summary>
	private SpielerEvent recordSkateEventErstellen()
	{
		return new SpielerEvent(OnIceEventType.SKATE, spielerScript.GetPuckAmStockID(), -1, GetLetzteLinieIndex(), -1f);
	}

	/// <summary>
	/// Timing is the previous timing plus distance at the default speed. For example, at MEDIUM (14
	/// km/h, about 3.89 per second) a 0.5 step adds about 0.129. The first waypoint gets 0. Index
	/// is the count before the add, so it matches the list position.
	/// </summary>
	private void recordSpielerWegpunktDMSpeichern(Vector3 parKoordinate, float parKoerperRotation, bool parVorwaerts, SpielerEvent parSpielerEvent)
	{		
		float timing = 0;
		if (spielerDM.SpielerWegpunkte.Count >= 1)
		{
			timing = GetLetzterWegpunktDM().Timing + berechneZeitFuerEineDistanzBei(getSpeedFromDefaultSpeedSetting(spielerDM.DefaultSpeedSetting), GetLetzterWegpunktDM().Position, parKoordinate); 	
		}

		SpielerWegpunkt spieler = new SpielerWegpunkt((short)spielerDM.SpielerWegpunkte.Count, parKoordinate, parKoerperRotation, parVorwaerts, timing, parSpielerEvent); //also ohne den ersten Wegpunkt ist die erste Nummer eins
		spielerDM.SpielerWegpunkte.Add(spieler);
	}

	/// <summary>
	/// Adds the point at run-line height. The second argument is the path length from the first
	/// waypoint after the previous event to this one. It is 0 while the line has fewer than two
	/// points.
	/// </summary>
	private void recordNeueKoordinateDerLetztenLaufwegLinieHinzufuegen(Vector3 parKoordinate, short wegpunktIndex)
	{
        Transform laufWegLinie = GetLetzteLinie();
		
		if (laufWegLinie.GetComponent<NotationsLinie>().GetAnzahlPunkte() < 2)
        		laufWegLinie.GetComponent<NotationsLinie>().LaufwegFortsetzen(new Vector3(parKoordinate.x, laufLinieYpos, parKoordinate.z), 0);
        else  		
            laufWegLinie.GetComponent<NotationsLinie>().LaufwegFortsetzen(new Vector3(parKoordinate.x, laufLinieYpos, parKoordinate.z), GetDistanzAufPfadZwischen2Wegpunten(GetVorherigenSpielerWegpunktMitEvent_Plus1(wegpunktIndex).Index, wegpunktIndex));
    }
	
	/// <summary>
	/// Grows or shrinks the marker to the waypoint count and writes only the last slot, so callers
	/// add the waypoint first.
	/// </summary>
	private void recordMarkierLiniePunktHinzufuegen(Vector3 koordinate)
	{
        markierLinie.positionCount = spielerDM.SpielerWegpunkte.Count;
        markierLinie.SetPosition(spielerDM.SpielerWegpunkte.Count - 1, new Vector3(koordinate.x, markierLinieYpos, koordinate.z));
    }
	
	/// <summary>
	/// Removes the ENDE icon. If the waypoint before it was an icon, a new line is opened with this
	/// waypoint's direction and puck flag. The event is then retyped as skate on the newest line
	/// and its position appended to that line.
	/// </summary>
	private void recordEndEventInSkateUmwandeln()
	{
		//erst den iconWegmachen
		if (GetLetzterWegpunktDM().SpielerEvent.LinienIndex == -1)
		{
			recordLetztesIconEntfernen();
			if (GetWegpunkt((short)(GetLetzterWegpunktDM().Index - 1)).SpielerEvent.GetNotationIstIcon())
				recordNotationsLinieErzeugen(GetLetzterWegpunktDM().Vorwaerts, GetLetzterWegpunktDM().SpielerEvent.HatPuck());
			GetLetzterWegpunktDM().SpielerEvent.EndEventWiederInSkate(GetLetzteLinieIndex());
			recordNeueKoordinateDerLetztenLaufwegLinieHinzufuegen(GetLetzterWegpunktDM().Position, GetLetzterWegpunktDM().Index);
		}
		else
			print("Achtung, dies darf nicht geschehen!");
	}

	/// <summary>
	/// Changes the last waypoint and the newest icon together. This assumes the newest icon belongs
	/// to the last waypoint, which holds while the last waypoint is an ENDE icon.
	/// </summary>
	public void RecordEndEventInTimeEventUmwandeln()
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.ENDE)
		{
			GetLetzterWegpunktDM().SpielerEvent.OnIceEventType = OnIceEventType.TIMING_PUNKT;
            notationsIconsListe[notationsIconsListe.Count-1].GetComponent<NotationsIcon>().ResetType(OnIceEventType.TIMING_PUNKT);
		}
		else
			print("sollte kontrolliert angewendet werden");
	}

	/// <summary>
	/// Also clears the puck ID, so the point no longer counts as a puck event.
	/// </summary>
	private void aufnahmeEventInTimeEventUmwandeln()
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.PUCK_AUFNAHME)
		{
			GetLetzterWegpunktDM().SpielerEvent.OnIceEventType = OnIceEventType.TIMING_PUNKT;
			GetLetzterWegpunktDM().SpielerEvent.BeteiligtePuckID = -1;
            notationsIconsListe[notationsIconsListe.Count - 1].GetComponent<NotationsIcon>().ResetType(OnIceEventType.TIMING_PUNKT);
		}
		else
			print("sollte kontrolliert angewendet werden");
	}

	/// <summary>
	/// Looks the icon up by its NotationsIcon.Index rather than by list position, and retypes only
	/// the first match.
	/// </summary>
	public void ResetNotationsIcon(int iconIndex, OnIceEventType parIntoType) //kommt von puck
	{
		foreach (Transform icon in notationsIconsListe)
		{
			if (icon.GetComponent<NotationsIcon>().Index == iconIndex)
			{
				icon.GetComponent<NotationsIcon>().ResetType(parIntoType);
				break;
			}
		}
	}

	/// <summary>
	/// Removes the matching visual (the icon, or the last point of the newest line) before dropping
	/// the waypoint, then shrinks the marker. An empty list only prints.
	/// </summary>
	public void RecordLetztenWegpunktKomplettEntfernen() //Entfernt auch nur wenn man noch ganz am anfang ist
	{
		if (spielerDM.SpielerWegpunkte.Count > 0)
		{			
			if (GetLetzterWegpunktDM().SpielerEvent.GetNotationIstIcon())
				recordLetztesIconEntfernen();
			else
				recordLetztenPunktAufLaufwegLinieEntfernen();
			
			spielerDM.SpielerWegpunkte.RemoveAt(spielerDM.SpielerWegpunkte.Count - 1);

            markierLinie.positionCount = spielerDM.SpielerWegpunkte.Count;
		}
		else
			print("Fehler RecordLetztenWegpunktKomplettEntfernen: keine wegpunkte zu entfernen vorhanden!");
	}
	
	private void recordLetztesIconEntfernen()
	{
		Transform notation = notationsIconsListe[notationsIconsListe.Count - 1];
		notationsIconsListe.RemoveAt(notationsIconsListe.Count - 1);
		Destroy(notation.gameObject);
	}

	/// <summary>
	/// When the line's last point is gone, the line object is removed too, so the next skate point
	/// after an icon starts a fresh line.
	/// </summary>
	private void recordLetztenPunktAufLaufwegLinieEntfernen()
	{
		Transform letzteLinie = notationsLinienListe[notationsLinienListe.Count - 1];
		letzteLinie.GetComponent<NotationsLinie>().LetztenLaufwegPunktEntfernen();
		if (letzteLinie.GetComponent<NotationsLinie>().GetAnzahlPunkte() == 0)
		{
			notationsLinienListe.RemoveAt(notationsLinienListe.Count - 1);
			Destroy(letzteLinie.gameObject);
		}
	}

	#region forAnimation

	/// <summary>
	/// Retypes only when the last waypoint is a PASS. Data and newest icon are changed together.
	/// </summary>
	public void LetztenPassInDumpUmwandeln()
	{
		if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.PASS)
		{
			GetLetzterWegpunktDM().SpielerEvent.OnIceEventType = OnIceEventType.PUCK_DUMP_IN;
			notationsIconsListe[notationsIconsListe.Count - 1].GetComponent<NotationsIcon>().ResetType(OnIceEventType.PUCK_DUMP_IN);
		}
		else
		{
			print(GetLetzterWegpunktDM().SpielerEvent.OnIceEventType);
			print("Achtung dies darf nicht vorkommen!!!");
		}
	}

    #endregion

    /// <summary>
    /// Needs more than the start waypoint. A trailing puck pickup is undone by releasing the puck,
    /// restoring the puck animation and turning the pickup into a timing point. Otherwise every
    /// waypoint after the previous event waypoint is removed.
    /// </summary>
    public void RemoveLastPath()
    {
        if (spielerDM.SpielerWegpunkte.Count > 1)
        {
            if (GetLetzterWegpunktDM().SpielerEvent.OnIceEventType == OnIceEventType.PUCK_AUFNAHME)
            {
                spielerScript.PuckLosLassen(); //Dadurch wird auch Timing herausgelöscht
                spielfeldScript.GetPuckScript(GetLetzterWegpunktDM().SpielerEvent.BeteiligtePuckID).LetzteAnimationAnpassen();
                spielfeldScript.GetPuckScript(GetLetzterWegpunktDM().SpielerEvent.BeteiligtePuckID).SetPuckAnLetztePosition();

                aufnahmeEventInTimeEventUmwandeln();
            }
            else
            {
                int patLetzterEventPathsIndex = GetVorherigenSpielerWegpunktMitEvent(spielerDM.SpielerWegpunkte.Count - 1).Index;

                // i always equals the current last index, because each pass removes the last
                // waypoint.
                for (int i = spielerDM.SpielerWegpunkte.Count - 1; i > patLetzterEventPathsIndex; i--)
                {

                    // Before a release waypoint disappears, the puck drops every animation from
                    // this player's waypoint onward, so no pass or shot survives without its
                    // origin.
                    if (spielerDM.SpielerWegpunkte[i].SpielerEvent.IstPuckAbgabeEvent())
                    {
                        spielfeldScript.GetPuckScript(spielerDM.SpielerWegpunkte[i].SpielerEvent.BeteiligtePuckID).AllePuckAnimationenEntfernenAbDerjenigenMit(spielerDM.SpielerID, spielerDM.SpielerWegpunkte[i].Index);
                    }

                    RecordLetztenWegpunktKomplettEntfernen();
                }
            }
        }
    }

    /// <summary>
    /// Keeps waypoints 0 through parIndex. For example, with 10 waypoints and parIndex 3, six
    /// removals leave four.
    /// </summary>
    public void RemoveAlleWegpunkteBis(int parIndex)
    {
        if (spielerDM.SpielerWegpunkte.Count > parIndex)
        {
            for (int i = spielerDM.SpielerWegpunkte.Count - 1; i > parIndex; i--)
            {
                RecordLetztenWegpunktKomplettEntfernen();
            }
        }
    }

	/// <summary>
	/// The icon is placed at icon height, parented here and turned 90 degrees about x to lie flat.
	/// Its index is its new list position, and it is drawn with the non-bold style while the
	/// ObjectCreatorLogic singleton is on.
	/// </summary>
	private Transform recordNotationIconErzeugen(Vector3 parPos, OnIceEventType parType)
	{
        parPos.y = iconYPos;
        GameObject labelNotation = Instantiate(NotationsIconPrefab, parPos, Quaternion.identity) as GameObject;
		labelNotation.transform.parent = transform;
        labelNotation.transform.localEulerAngles = new Vector3(90, 0, 0);
		notationsIconsListe.Add(labelNotation.transform);
		
		NotationsIcon notationIcon = labelNotation.GetComponent<NotationsIcon>();
		notationIcon.Init(parPos, parType, (short)(notationsIconsListe.Count - 1));

        if (Singleton<ObjectCreatorLogic>.Instance.GetOn())
            notationIcon.SetupIconStyle(false);

		if (parType == OnIceEventType.START)
			recordStartIconNummerErzeugen(parPos, spielerScript.GetPlayerIconNummer(), labelNotation.transform);

		return labelNotation.transform;
	}

	/// <summary>
	/// The line's index is its new list position. The type is chosen from the forward and puck
	/// flags, for example backwards with puck gives PLAYER_LAUFEN_MIT_PUCK_RW.
	/// </summary>
	private Transform recordNotationsLinieErzeugen(bool parVorwaerts, bool parHatPuck)
	{
        GameObject labelLinie = Instantiate(NotationsLiniePrefab) as GameObject;
		labelLinie.transform.parent = transform;
		notationsLinienListe.Add(labelLinie.transform);
		
		NotationsLinie notationLinie = labelLinie.GetComponent<NotationsLinie>();
		notationLinie.Index = (short)(notationsLinienListe.Count - 1);
		LinienType parLinienType;
		
		if (parVorwaerts)
		{
			if (parHatPuck)
				parLinienType = LinienType.PLAYER_LAUFEN_MIT_PUCK_VW;
			else
				parLinienType = LinienType.PLAYER_LAUFEN_OHNE_PUCK_VW;
		}
		else
		{
			if (parHatPuck)
				parLinienType = LinienType.PLAYER_LAUFEN_MIT_PUCK_RW;
			else
				parLinienType = LinienType.PLAYER_LAUFEN_OHNE_PUCK_RW;
		}
		notationLinie.NeuenLaufwegKreieren(parLinienType);

		return labelLinie.transform;
	}

	private void recordStartIconNummerErzeugen(Vector3 parPos, string label, Transform startIcon)
	{
        // The label is raised to 0.2, lies flat and is parented under the start icon, where
        // SetSpielerNummerAufStartIcon later finds it by its clone name.
        GameObject spielerNummerText = Instantiate(NummerPrefab, new Vector3(parPos.x, 0.2f, parPos.z), Quaternion.identity) as GameObject; //y 0.2f durch textmesh scale verändert!
        spielerNummerText.GetComponent<TextMesh>().text = label;
        spielerNummerText.transform.localEulerAngles = (new Vector3(90, 0, 0));
        spielerNummerText.transform.parent = startIcon;

        // View 0 of the tactics camera keeps the label upright; any other view turns it 270
        // degrees.
        if ((int)Singleton<TaktikKamera>.Instance.GetView() == 0)
            StartIconOrientationOben(true);
        else
            StartIconOrientationOben(false);
	}


	#endregion

	#region aufRequests--------------------------------------------


	/// <summary>
	/// Before the first or after the last timing the end positions are returned. In between, the
	/// position is interpolated linearly between the found waypoint and the one before it. For
	/// example, timings 1 and 2 at z 0 and 1 give z 0.5 at time 1.5.
	/// </summary>
	public Vector3 GetPositionAufLaufweg(float parZeit)
	{
		if (spielerDM.SpielerWegpunkte.Count > 1)
		{
			tempHintererPunkt = spielerDM.SpielerWegpunkte[0];
			if (parZeit <= tempHintererPunkt.Timing)
			{
				return tempHintererPunkt.Position;
			}
			
			tempHintererPunkt = spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1];
			if (parZeit >= tempHintererPunkt.Timing)
			{
				return tempHintererPunkt.Position;
			}

			tempVordererPunkt = spielerDM.SpielerWegpunkte[
				CalculationHelper.SchnelleSucheSpielerWegpunktTiming(false, false, parZeit, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)];
			// Works because a waypoint's Index equals its list position.
			tempHintererPunkt = spielerDM.SpielerWegpunkte[tempVordererPunkt.Index - 1];
			
			return (tempHintererPunkt.Position + (tempVordererPunkt.Position - tempHintererPunkt.Position) / (tempVordererPunkt.Timing - tempHintererPunkt.Timing) * (parZeit - tempHintererPunkt.Timing));
		}
		else
		{
			return spielerDM.SpielerWegpunkte[0].Position;
		}
	}

    /// <summary>
    /// The events come from the waypoint the CalculationHelper search finds for the given flag
    /// combination, the same search the position and rotation queries use.
    /// </summary>
    public SpielerEvent GetOnIceEventVorher(float parZeit)
    {
        return spielerDM.SpielerWegpunkte[
            CalculationHelper.SchnelleSucheSpielerWegpunktTiming(true, false, parZeit, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)].SpielerEvent;
    }

    public SpielerEvent GetOnIceEventNachher(float parZeit)
    {
        return spielerDM.SpielerWegpunkte[
            CalculationHelper.SchnelleSucheSpielerWegpunktTiming(false, false, parZeit, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)].SpielerEvent;
    }

    public SpielerWegpunkt GetWegpunktVorher(float parZeit)
	{
		return spielerDM.SpielerWegpunkte[
			CalculationHelper.SchnelleSucheSpielerWegpunktTiming(true, false, parZeit, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)];
	}
	
	public SpielerWegpunkt GetWegpunktVorherGleich(float parZeit)
	{
		return spielerDM.SpielerWegpunkte[
			CalculationHelper.SchnelleSucheSpielerWegpunktTiming(true, true, parZeit, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)];
	}

	/// <summary>
	/// Adjacent indices just take the two timings. Otherwise the factor is the new time span over
	/// the path length, and each waypoint gets t1 plus factor times the distance covered. For
	/// example, t1 2, t2 4 and segments 0.5, 0.5 and 1 give 2.5, 3 and 4.
	/// </summary>
	public void VerteileTimingZwischen2Wegpunkten(int parIndex1, int parIndex2, float parTiming1, float parTiming2)
	{
		if (parIndex2 - parIndex1 == 1)
        {
			spielerDM.SpielerWegpunkte[parIndex1].Timing = parTiming1;
			spielerDM.SpielerWegpunkte[parIndex2].Timing = parTiming2;
		}
		else
        {
			float neueZeitDifferenz = parTiming2 - parTiming1;
			// Despite its name, this variable holds the path length between the two waypoints, not
			// a time.
			float aktuelleZeitDifferenz = GetDistanzAufPfadZwischen2Wegpunten(parIndex1, parIndex2);
			float neuerTimingFaktor = neueZeitDifferenz / aktuelleZeitDifferenz;
			
			float distanzBisZuerst = 0;
			Vector3 txPos, letztePos = spielerDM.SpielerWegpunkte[parIndex1].Position;
			
			spielerDM.SpielerWegpunkte[parIndex1].Timing = parTiming1;
			
			for (int i = (parIndex1 + 1); i <= parIndex2; i++)
			{
				SpielerWegpunkt temp = spielerDM.SpielerWegpunkte[i];
				
				txPos = temp.Position;
				distanzBisZuerst += Vector3.Magnitude(txPos - letztePos);
				temp.Timing = spielerDM.SpielerWegpunkte[parIndex1].Timing + neuerTimingFaktor * distanzBisZuerst;
				letztePos = txPos;
			}
		}
	}

	/// <summary>
	/// Over the waypoints after the second-to-last event, those earlier than endTiming face the
	/// focus as seen from that event's position, and the rest return to default gaze.
	/// </summary>
	private void verteileBlickRotationenAufLetztemLaufwegAbgegeben(float endTiming, Vector3 fokusPosition)
	{
        SpielerWegpunkt temp;
        SpielerWegpunkt spWegpVorherigerEvent = getVorletzterEventInWegpunkte();

        for (int i = spWegpVorherigerEvent.Index + 1; i <= GetLetzterWegpunktDM().Index; i++)
        {
            temp = spielerDM.SpielerWegpunkte[i];

            if (temp.Timing < endTiming)
            {
                temp.SpielerEvent.BlickRotation = CalculationHelper.BerechneTranformRotation(fokusPosition - spWegpVorherigerEvent.Position);
            }
            else
                temp.SpielerEvent.SetBlickRotationToDefault();
        }
    }

    /// <summary>
    /// Only waypoints without a puck, timed after the passer's release, turn toward the passer, and
    /// the direction is taken from the player's current position.
    /// </summary>
    private void verteileBlickRotationenAufLetztemLaufwegAngenommen(float seitTiming, Vector3 fokusPosition)
	{
		SpielerWegpunkt temp;
		SpielerWegpunkt spWegpVorherigerEvent = getVorletzterEventInWegpunkte();

		for (int i = spWegpVorherigerEvent.Index + 1; i <= GetLetzterWegpunktDM().Index; i++)
		{
			temp = spielerDM.SpielerWegpunkte[i];

			if (temp.SpielerEvent.BeteiligtePuckID == -1)
			{
				if (temp.Timing > seitTiming)
				{
					temp.SpielerEvent.BlickRotation = CalculationHelper.BerechneTranformRotation(fokusPosition - transform.parent.localPosition);
				}
			}			
		}
	}

    /// <summary>
    /// Resets gaze to default on every waypoint after the second-to-last event waypoint.
    /// </summary>
    private void setztBlickRotationAufLetztemLaufwegAufDefault()
    {
        SpielerWegpunkt spWegpVorherigerEvent = getVorletzterEventInWegpunkte();

        for (int i = spWegpVorherigerEvent.Index + 1; i <= GetLetzterWegpunktDM().Index; i++)
        {
            spielerDM.SpielerWegpunkte[i].SpielerEvent.SetBlickRotationToDefault();
        }
    }

	/// <summary>
	/// Starts at waypoint 1, so the start keeps its recorded rotation. A skate waypoint that is not
	/// followed by a DREHEN and has a different next position faces that position when skating
	/// forwards and the opposite way when backwards. This needs at least two waypoints.
	/// </summary>
	private void koerperRotationenFuerGanzenLaufwegEinstellen()
	{			
		tempHintererPunkt = spielerDM.SpielerWegpunkte[1];

		for (int i = 2; i < spielerDM.SpielerWegpunkte.Count; i++)
		{
			tempVordererPunkt = spielerDM.SpielerWegpunkte[i];
			
			if (tempHintererPunkt.SpielerEvent.OnIceEventType == OnIceEventType.SKATE)
			{
				if(tempVordererPunkt.SpielerEvent.OnIceEventType != OnIceEventType.DREHEN)
				{
					if (tempVordererPunkt.Position != tempHintererPunkt.Position)
					{
						if (tempVordererPunkt.Vorwaerts)
						{														
							tempHintererPunkt.KoerperRotation = CalculationHelper.BerechneTranformRotation(tempVordererPunkt.Position - tempHintererPunkt.Position);
						}
						else
						{
							tempHintererPunkt.KoerperRotation = CalculationHelper.BerechneTranformRotation(tempHintererPunkt.Position - tempVordererPunkt.Position);
						}
					}
				}
			}			
			tempHintererPunkt = tempVordererPunkt;
		}
	}
	
	#region LadeRaum--------------------------------------------------------------
	
	/// <summary>
	/// Rebuilds icons, lines and marker for an already loaded waypoint. Waypoints must come in
	/// index order with the data model already holding the earlier ones. A created index that
	/// differs from the saved one is only printed.
	/// </summary>
	public void SpielerWegpunktLaden(short parIndex, Vector3 parKoordinate, bool parVorwaerts,
		OnIceEventType parOnIceEventType, short parIconIndex, short parLinienIndex, short parPuckID)
	{
		if (parIconIndex != -1)
        {
			Transform wegpunktIcon = recordNotationIconErzeugen(parKoordinate, parOnIceEventType);
			
			if (wegpunktIcon.GetComponent<NotationsIcon>().Index != parIconIndex)
            {
				print(wegpunktIcon.GetComponent<NotationsIcon>().Index + " - " + parIconIndex);
				print("Fehler beim Laden, falscher iconIndex, dies darf nicht vorkommen!");
			}
		}
		else
        {
			// A skate point right after an icon opens a new line, typed with puck when a puck ID
			// was saved.
			if (GetWegpunkt((short)(parIndex - 1)).SpielerEvent.GetNotationIstIcon())
            {
                Transform wegpunktLinie;
                if (parPuckID == -1)
                    wegpunktLinie = recordNotationsLinieErzeugen(parVorwaerts, false);
                else
                    wegpunktLinie = recordNotationsLinieErzeugen(parVorwaerts, true);

				if (wegpunktLinie.GetComponent<NotationsLinie>().Index != parLinienIndex)
                {
					print(wegpunktLinie.GetComponent<NotationsLinie>().Index + " : " + parLinienIndex);
					print("Fehler beim Laden, falscher linienIndex, dies darf nicht vorkommen!");
				}
			}
			recordNeueKoordinateDerLetztenLaufwegLinieHinzufuegen(parKoordinate, parIndex);
		}

        markierLinie.positionCount = parIndex + 1;
        markierLinie.SetPosition(parIndex, new Vector3(parKoordinate.x, markierLinieYpos, parKoordinate.z));
    }
	
	#endregion
	
	#region Getters---------------------------------------------------
	
	/// <summary>
	/// Walks backwards and returns the latest icon waypoint that is not an ENDE, or null when there
	/// is none.
	/// </summary>
	public SpielerWegpunkt GetLetztenGesetztenEventInLaufweg()
	{
		for (int i = spielerDM.SpielerWegpunkte.Count - 1; i >= 0; i--)
		{
			SpielerWegpunkt temp = spielerDM.SpielerWegpunkte[i];
			if (temp.SpielerEvent.OnIceEventType != OnIceEventType.ENDE)
				if (temp.SpielerEvent.GetNotationIstIcon())
					return temp;
		}
		print("Es hat keinen Laufweg");
		return null;
	}
	
	/// <summary>
	/// Returns the second icon waypoint counted from the end, which is the event where the last run
	/// began. It returns null when fewer than two exist.
	/// </summary>
	private SpielerWegpunkt getVorletzterEventInWegpunkte()
	{
		int i2 = 0;
		for (int i = spielerDM.SpielerWegpunkte.Count - 1; i >= 0; i--)
		{
			SpielerWegpunkt temp = spielerDM.SpielerWegpunkte[i];
			if (temp.SpielerEvent.GetNotationIstIcon())
			{
				i2++;
				if (i2 >= 2)
					return temp;
			}
		}
		print("Es hat keinen Laufweg");
		return null;
	}

	/// <summary>
	/// Starts one before the last waypoint and returns the latest icon waypoint that has a puck or
	/// is the START.
	/// </summary>
	private SpielerWegpunkt getVorletzterEventMitPuckInWegpunkte()
	{
		for (int i = spielerDM.SpielerWegpunkte.Count - 2; i >= 0; i--)
		{
			SpielerWegpunkt temp = spielerDM.SpielerWegpunkte[i];
			if (temp.SpielerEvent.GetNotationIstIcon())
			{
				if (temp.SpielerEvent.BeteiligtePuckID != -1 || temp.SpielerEvent.OnIceEventType == OnIceEventType.START)
				{
					return temp;
				}
			}
		}
		print("Es hat keinen Laufweg");
		return null;
	}

	private float getMaxLaengeDesLaufweges()
	{
		float gesamteDistanz = 0;
		Vector3 lastPosition = spielerDM.SpielerWegpunkte[0].Position, thisPosition;
		
		for (int i = 1; i < spielerDM.SpielerWegpunkte.Count; i++)
		{
			thisPosition = spielerDM.SpielerWegpunkte[i].Position;
			gesamteDistanz += Vector3.Magnitude(lastPosition - thisPosition);
			lastPosition = thisPosition;
		}
		
		return gesamteDistanz;
	}

	/// <summary>
	/// Sums straight segment lengths from kleinerIndex to grosserIndex; equal indices give 0.
	/// </summary>
	public float GetDistanzAufPfadZwischen2Wegpunten(int kleinerIndex, int grosserIndex)
    {
		float gesamteDistanz = 0;
		SpielerWegpunkt lastPosition = spielerDM.SpielerWegpunkte[kleinerIndex], thisPosition;
		for (int i = kleinerIndex + 1; i <= grosserIndex; i++)
		{
			thisPosition = spielerDM.SpielerWegpunkte[i];
			gesamteDistanz += Vector3.Magnitude(thisPosition.Position - lastPosition.Position);
			lastPosition = thisPosition;
		}
		
		return gesamteDistanz;
	}

	/// <summary>
	/// Distance per time times 3600/1000 gives the km/h scale of the speed settings. For example, 5
	/// over 1 second gives 18.
	/// </summary>
	public float GetSpeedAufPfadZwischen2Wegpunkten(int kleinerIndex, int grosserIndex)
	{
        return GetDistanzAufPfadZwischen2Wegpunten(kleinerIndex, grosserIndex) / (spielerDM.SpielerWegpunkte[grosserIndex].Timing - spielerDM.SpielerWegpunkte[kleinerIndex].Timing) * 3600 / 1000;
    }

    public float GetSpeedAufPfadZwischen2WegpunktenBeiGegebenerZeit(int kleinerIndex, int grosserIndex, float zeit1, float zeit2)
    {
        return GetDistanzAufPfadZwischen2Wegpunten(kleinerIndex, grosserIndex) / (zeit2 - zeit1) * 3600 / 1000;
    }

    public SpielerWegpunkt GetWegpunkt(short index)
	{
		return spielerDM.SpielerWegpunkte[index];
	}
	
	public int GetAnzahlWegpunkte()
	{
		return spielerDM.SpielerWegpunkte.Count;
	}
	
	public SpielerWegpunkt GetLetzterWegpunktDM()
	{
		return spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1];
	}
	
	public Transform GetIcon(int index)
	{
		return notationsIconsListe[index];
	}
	
	public Transform GetLinie(int index)
	{
		return notationsLinienListe[index];
	}

	/// <summary>
	/// Measures from the first waypoint after the previous event to the last waypoint, which is the
	/// span of the newest run.
	/// </summary>
	public float GetLaengeDerLetztenLinie()
	{
		return GetDistanzAufPfadZwischen2Wegpunten(GetVorherigenSpielerWegpunktMitEvent_Plus1(GetLetzterWegpunktDM().Index).Index, GetLetzterWegpunktDM().Index);
	}
	
	/// <summary>
	/// Each later waypoint on a different line hides that line and every line after it in the list.
	/// </summary>
	public void AlleWeiterenLinienAusblendenAbWegpunktIndex(int par)
	{
		int currentIndex = spielerDM.SpielerWegpunkte[par].SpielerEvent.LinienIndex;
		for (int i = par + 1; i < spielerDM.SpielerWegpunkte.Count; i++)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex != currentIndex && spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex != -1)
			{
				for (int i2 = spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex; i2 < notationsLinienListe.Count; i2++)
					GetLinie(i2).GetComponent<Renderer>().enabled = false;
			}
		}
	}

	public void AlleWeiterenIconsAusblendenAbWegpunktIndex(int par)
	{
		int currentIndex = spielerDM.SpielerWegpunkte[par].SpielerEvent.IconIndex;
		for (int i = par + 1; i < spielerDM.SpielerWegpunkte.Count; i++)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.IconIndex != currentIndex && spielerDM.SpielerWegpunkte[i].SpielerEvent.IconIndex != -1)
			{
				for (int i2 = spielerDM.SpielerWegpunkte[i].SpielerEvent.IconIndex; i2 < notationsIconsListe.Count; i2++)
					GetIcon(i2).GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Walks back from the last waypoint hiding icons until the first line waypoint, puts an arrow
	/// on that line toward the following waypoint and stops. Only runs when any icon exists.
	/// </summary>
	public void FallsLinieVorhandenAlleEventIconsAmSchlussAusblendenUndPfeilErstellen()
	{
		if (HatNotationsLinien())
		{
			for (int i = spielerDM.SpielerWegpunkte.Count - 1; i > 0; i--)
			{
				if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
				{
					GetIcon(spielerDM.SpielerWegpunkte[i].SpielerEvent.IconIndex).GetComponent<Renderer>().enabled = false;
				}
				else
				{
					if (spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex != -1)
					{
						if (i < spielerDM.SpielerWegpunkte.Count - 1)
						{
							GetLinie(spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex).GetComponent<NotationsLinie>().PfeilIconSetzen(spielerDM.SpielerWegpunkte[i].Position, spielerDM.SpielerWegpunkte[i + 1].Position, true);
							return;
						}
						else
							Debug.LogError("Auch dies sollte im Normalfall nicht vorkommen!");
					}
					else
						Debug.LogError("Achtung, dies darf nicht vorkommen!");
				}
			}
		}
	}
	
	/// <summary>
	/// Same walk as above but starts at bisIndex and has no icon check, so waypoint bisIndex must
	/// exist.
	/// </summary>
	public void FallsLinieVorhandenEventIconsWegUndPfeilErstellenBis(short bisIndex)
	{
		for (int i = bisIndex; i > 0; i--)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
			{
				GetIcon(spielerDM.SpielerWegpunkte[i].SpielerEvent.IconIndex).GetComponent<Renderer>().enabled = false;
			}
			else
			{
				if (spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex != -1)
				{
					if (i < spielerDM.SpielerWegpunkte.Count - 1)
					{
						GetLinie(spielerDM.SpielerWegpunkte[i].SpielerEvent.LinienIndex).GetComponent<NotationsLinie>().PfeilIconSetzen(spielerDM.SpielerWegpunkte[i].Position, spielerDM.SpielerWegpunkte[i + 1].Position, true);
						return;
					}
					else
						Debug.LogError("Auch dies sollte im Normalfall nicht vorkommen!");
				}
				else
					Debug.LogError("Achtung, dies darf nicht vorkommen!");
			}
		}
	}
	
	/// <summary>
	/// Only applies to waypoints between the first and the last. The icon sprite is hidden. When
	/// the waypoint before is a line point, the icon draws a gap line through itself to a later
	/// waypoint, matching that line's texture scale.
	/// </summary>
	public void EventIconDurchPfadErsetzenFallsMoeglich(short parWegpunktIndex)
	{
		if (parWegpunktIndex > 0 && parWegpunktIndex < GetAnzahlWegpunkte() - 1)
		{
			if (GetWegpunkt((short)(parWegpunktIndex - 1)).SpielerEvent.IconIndex == -1)
			{
				SpielerWegpunkt wegPunkt = GetWegpunkt(parWegpunktIndex);
				GetIcon(wegPunkt.SpielerEvent.IconIndex).GetComponent<SpriteRenderer>().enabled = false;
				
				int forwardEqualDistIndex = 1;
				// Looks ahead for the first line waypoint, stopping before Count - 2. For example,
				// with 10 waypoints at index 4 it checks 5 to 7 and falls back to 8.
				for (; forwardEqualDistIndex < GetAnzahlWegpunkte() - 2 - parWegpunktIndex; forwardEqualDistIndex++)
				{
					if (GetWegpunkt((short)(parWegpunktIndex + forwardEqualDistIndex)).SpielerEvent.IconIndex == -1)
						break;
				}

				GetIcon(wegPunkt.SpielerEvent.IconIndex).GetComponent<NotationsIcon>().AddNotationsLinieForGap(GetSpielerDM().SpielerWegpunkte[parWegpunktIndex-1].Position, wegPunkt.Position, GetSpielerDM().SpielerWegpunkte[parWegpunktIndex+forwardEqualDistIndex].Position, GetSpielerDM().SpielerWegpunkte[parWegpunktIndex-1].Vorwaerts, GetSpielerDM().SpielerWegpunkte[parWegpunktIndex - 1].SpielerEvent.HatPuck(), GetLinie(GetWegpunkt((short)(parWegpunktIndex - 1)).SpielerEvent.LinienIndex).GetComponent<Renderer>().material.mainTextureScale.x);
			}
			else //falls auch eines nach dem Icon vorhanden ist, wenn nicht dann kann es einfach gelöscht werden
			{
				SpielerWegpunkt wegPunkt = GetWegpunkt(parWegpunktIndex);
				GetIcon(wegPunkt.SpielerEvent.IconIndex).GetComponent<SpriteRenderer>().enabled = false;
			}
		}
	}

	public void AlleEventIconsBoldAnzeigen(bool par)
	{
        for (int i = 0; i < notationsIconsListe.Count; i++)
        {
            GetIcon(i).GetComponent<NotationsIcon>().SetupIconStyle(par);
        }
    }

	#endregion

	#region Checking

	/// <summary>
	/// Compares against the last waypoint's Index, which equals Count - 1.
	/// </summary>
	public bool IstWegpunktDerLetzte(int parWegpunktIndex)
	{
		if (spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1].Index == parWegpunktIndex)
			return true;
		return false;
	}
	
	public Transform GetLetzteLinie()
	{
		return notationsLinienListe[notationsLinienListe.Count - 1];
	}
	
	public short GetLetzteLinieIndex()
	{
		return (short)(notationsLinienListe.Count - 1);
	}
	
	public bool HatNotationsLinien() //soll checken ob ein Icon vorhanden ist (heisst Laufwege) 
	{
		if (notationsIconsListe.Count > 0)
			return true;
		return false;
	}
	
	public SpielfeldLogik GetSpielfeldScrip()
	{
		return spielfeldScript;
	}
	
	/// <summary>
	/// Checks from abIndex - 1 down to 1; waypoint 0 is the fallback, so the start counts as an
	/// event.
	/// </summary>
	public SpielerWegpunkt GetVorherigenSpielerWegpunktMitEvent(int abIndex)
	{
		for (int i = abIndex-1; i > 0; i--)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
				return spielerDM.SpielerWegpunkte[i];
		}
		return spielerDM.SpielerWegpunkte[0];
	}
	
	/// <summary>
	/// Checks up to Count - 2; the last waypoint is the fallback.
	/// </summary>
	public SpielerWegpunkt GetNaechstenSpielerWegpunktMitEvent(int abIndex)
	{
		for (int i = abIndex+1; i < spielerDM.SpielerWegpunkte.Count - 1; i++)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
				return spielerDM.SpielerWegpunkte[i];
		}
		return spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1];
	}
	
	/// <summary>
	/// Returns the waypoint after the found event, which is the first point of the run since that
	/// event. Waypoint 1 is the fallback.
	/// </summary>
	public SpielerWegpunkt GetVorherigenSpielerWegpunktMitEvent_Plus1(int abIndex)
	{
		for (int i = abIndex-1; i > 0; i--)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
				return spielerDM.SpielerWegpunkte[i+1];
		}
		return spielerDM.SpielerWegpunkte[1];
	}

	/// <summary>
	/// Returns the waypoint before the next event, with Count - 2 as the fallback.
	/// </summary>
	public SpielerWegpunkt GetNaechstenSpielerWegpunktMitEvent_Minus1(int abIndex)
	{
		for (int i = abIndex+1; i < spielerDM.SpielerWegpunkte.Count - 2; i++)
		{
			if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
				return spielerDM.SpielerWegpunkte[i - 1];
		}
		return spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 2];
	}

	/// <summary>
	/// Speed of the current segment as a fraction of the default speed, and 0 outside the path. For
	/// example, a 0.5 step over 0.129 at MEDIUM gives about 13.95 / 14, roughly 1.
	/// </summary>
	public float GetSpeedPercentageAt(float parTime)
	{
		if (parTime <= spielerDM.SpielerWegpunkte[0].Timing)
		{
			return 0;
		}
		
		if (parTime >= spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1].Timing)
		{
			return 0;
		}
		
		tempVordererPunkt = spielerDM.SpielerWegpunkte[
			CalculationHelper.SchnelleSucheSpielerWegpunktTiming(false, false, parTime, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)];
		tempHintererPunkt = spielerDM.SpielerWegpunkte[tempVordererPunkt.Index - 1];
		
		float distancePerTime = Vector3.Magnitude(tempVordererPunkt.Position - tempHintererPunkt.Position) / (tempVordererPunkt.Timing - tempHintererPunkt.Timing);
		return (distancePerTime * 3.6f / getSpeedFromDefaultSpeedSetting(spielerDM.DefaultSpeedSetting));
	}

	/// <summary>
	/// Clamps to the end rotations outside the path. In between, the found waypoint and the next by
	/// Index go to the active model animation. The result is wrapped once into 0 to 360, so -30
	/// becomes 330.
	/// </summary>
	public float GetKoerperRotationAufLaufweg(float parZeit)
	{
        if (spielerDM.SpielerWegpunkte.Count > 1)
        {
            tempHintererPunkt = spielerDM.SpielerWegpunkte[0];

			if (parZeit <= tempHintererPunkt.Timing)
				return tempHintererPunkt.KoerperRotation;

			tempHintererPunkt = spielerDM.SpielerWegpunkte[spielerDM.SpielerWegpunkte.Count - 1];

			if (parZeit >= tempHintererPunkt.Timing)
				return tempHintererPunkt.KoerperRotation;

			tempHintererPunkt = spielerDM.SpielerWegpunkte[CalculationHelper.SchnelleSucheSpielerWegpunktTiming(true, true, parZeit, spielerDM.SpielerWegpunkte, 0, spielerDM.SpielerWegpunkte.Count - 1)];

			tempVordererPunkt = spielerDM.SpielerWegpunkte[tempHintererPunkt.Index + 1];

			tempRotation = spielerScript.GetActiveModellAnimation().GetRotation(tempHintererPunkt, tempVordererPunkt, parZeit);
			
			if (tempRotation < 0)
				tempRotation += 360;
			else if (tempRotation > 360)
				tempRotation -= 360;

            return tempRotation;
        }
        else
        {
            tempHintererPunkt = spielerDM.SpielerWegpunkte[0];
            return tempHintererPunkt.KoerperRotation;
        }
	}

	public short GetSpielerID()
	{
		return spielerDM.SpielerID;
	}

	public string GetSpielerIconNummer()
	{
		return spielerScript.GetPlayerIconNummer();
	}

	public bool GetIstRechtsHaender()
	{
		return spielerDM.IstRechtsHaender;
	}
	
	public Spieler_DataModel GetSpielerDM()
	{
		return spielerDM;
	}
		
	public void SetSpielerNummerAufStartIcon(string par)
	{
        // Needs the START icon at list slot 0 with its number label as a child.
        notationsIconsListe[0].Find("Nummer(Clone)").GetComponent<TextMesh>().text = par;
    }

	/// <summary>
	/// The label's orientation is set through notationsIconsListe[0] and assumes that entry is the
	/// START icon.
	/// </summary>
	public void StartIconOrientationOben(bool par)
	{
		if (par)
			notationsIconsListe[0].localEulerAngles = new Vector3(90, 0, 0);
		else
			notationsIconsListe[0].localEulerAngles = new Vector3(90, 270, 0);
	}
	
	
	#endregion
	
	#endregion
	
	#region generelle-Methoden
	
	/// <summary>
	/// km/h divided by 3.6 gives units per second. Zero distance returns 0.1, so consecutive
	/// timings always increase. For example, 0.5 at 10 km/h takes 0.18.
	/// </summary>
	private float berechneZeitFuerEineDistanzBei(float kmh, Vector3 punkt1, Vector3 punkt2)
	{
		float metersPerSecond = kmh / 3.6f;
		float distanz = Vector3.Magnitude(punkt2 - punkt1);
		if (distanz > 0)
			return distanz / metersPerSecond;
		else
			return 0.1f;
	}
	
	public void DebugAllerWegpunkte()
	{
		for (int i = 0; i < spielerDM.SpielerWegpunkte.Count; i++)
		{
			SpielerWegpunkt temp = spielerDM.SpielerWegpunkte[i];
			print(temp.Index + " : " + temp.SpielerEvent.OnIceEventType + " : " + temp.Timing + " : " + temp.KoerperRotation);
		}
	}

	/// <summary>
	/// FAST, MEDIUM and SLOW map to 20, 14 and 10 km/h; any other value prints and falls back to
	/// 20.
	/// </summary>
	private float getSpeedFromDefaultSpeedSetting(SpeedSetting par)
	{
		if (par == SpeedSetting.FAST)
			return 20.0f;
		else if (par == SpeedSetting.MEDIUM)
			return 14.0f;
		else if (par == SpeedSetting.SLOW)
			return 10.0f;
		else
		{
			print("Achtung dies darf nicht vorkommen!");
			return 20.0f;
		}
	}

    /// <summary>
    /// When the path ends in an ENDE, the speed of its last run picks the highest setting whose
    /// speed minus 1 it exceeds. For example, 15 gives MEDIUM and 9.5 gives SLOW. Slower runs, or
    /// paths without an end, take parOtherwise.
    /// </summary>
    public void CalculateDefaultSkateSpeedFromLastPathAndSetItIfNecessaryOtherwiseSet(SpeedSetting parOtherwise)
    {
        if (spielerDM.SpielerWegpunkte.Count > 1 && spielerDM.GetLetzterWegpunkt().SpielerEvent.GetIstEnde())//es muss mindestens ein weiterer als der Start vorhanden sein
        {
            float speedLetzte = 0;

            // The run starts at the nearest icon waypoint before the ENDE.
            for (int i = spielerDM.GetLetzterWegpunkt().Index - 1; i >= 0; i--)
            {
                if (spielerDM.SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
                {
                    speedLetzte = GetSpeedAufPfadZwischen2Wegpunkten(i, spielerDM.GetLetzterWegpunkt().Index);
                    break;
                }
            }
            if (speedLetzte > getSpeedFromDefaultSpeedSetting(SpeedSetting.FAST) - 1)
                spielerDM.DefaultSpeedSetting = SpeedSetting.FAST;
            else if (speedLetzte > getSpeedFromDefaultSpeedSetting(SpeedSetting.MEDIUM) - 1)
                spielerDM.DefaultSpeedSetting = SpeedSetting.MEDIUM;
            else if (speedLetzte > getSpeedFromDefaultSpeedSetting(SpeedSetting.SLOW) - 1)
                spielerDM.DefaultSpeedSetting = SpeedSetting.SLOW;
            else
            {
                Debug.LogError("dies sollte eigentlich nicht vorkommen. Bei Ende muss es immer ein DefaultSpeed haben");
                spielerDM.DefaultSpeedSetting = parOtherwise;
            }
        }
        else 
            spielerDM.DefaultSpeedSetting = parOtherwise;
    }

    public void SpielerSelectMarkerEinblenden(bool par)
    {
		spielerScript.MarkerEinblenden(par);
    }

    #endregion
}
