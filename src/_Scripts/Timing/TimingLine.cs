/*
 * A TimeLine that shows event icons for either one Spieler or one DrawElement. Each Aktiviere
 * method hides what is currently shown, sets the red zone from the object's start and end times,
 * and builds EventIcon instances into eventIconsListe. It then sets timingLineGeladen and
 * istFuerSpieler, which TimingCheckLogic reads. For a player it also shows and colours the
 * PreviewIcon and passes the player's animation to the TimePassedButton's TimingCheckLogic. Other
 * methods reach icons by index, and several treat the last entry as the player's final event.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimingLine : TimeLine
{
    public GameObject EventIcon;

    /// <summary>
    /// Neither Aktiviere method clears the other object field, so both may be set. Each call hides
    /// the icons for whichever is set before it loads.
    /// </summary>
    private Spieler     spielerScript; // im Spiel oder im Visuals
    private DrawElement drawingScript;
    private DrawingType drawingType;

    /// <summary>
    /// Holds icons in waypoint order, one per waypoint with icon notation, or [start, end] for a
    /// drawing. The list position is the index given to each EventIcon.
    /// </summary>
    private List<GameObject> eventIconsListe = new List<GameObject>();

    private Transform helpEventIcon;
    /// <summary>
    /// Mirrors the renderer state, so show and hide only touch the renderer when the state actually
    /// changes.
    /// </summary>
    private bool hilfEventEin;
    private VorschauIcon vorschauIconScript;
    private TimingCheckLogic timingCheckScript;
    private bool timingLineGeladen;
    private bool istFuerSpieler; // unterscheidung ob es fuer Spieler oder DrawingElement geladen wird

    public bool InteractionOn;



    /// <summary>
    /// Child lookups by path. These must exist before any Aktiviere call uses the preview icon or
    /// the handle.
    /// </summary>
    private void Start()
    {
        helpEventIcon           = transform.Find("PreviewIcon/PlayerIcon/HilfsEventIcon");
        hilfEventEin            = false;
        timingLineGeladen       = false;
        InteractionOn           = false;
        vorschauIconScript      = transform.Find("PreviewIcon").GetComponent<VorschauIcon>();
        timingCheckScript       = transform.Find("TimePassedButton").GetComponent<TimingCheckLogic>();
    }



    public void AktiviereTimingLineFuerSpieler(Spieler par)
    {
        // Alles alte ausblenden
        if (spielerScript != null)
        {
            // Hiding destroys every icon in the list whichever mode built it, so a second hide
            // call only switches off Graphic1.
            iconsUndLinieEinblendenFuerSpieler(false);
        }
        if (drawingScript != null)
        {
            iconsUndLinieEinblendenFuerDrawing(false);
        }

        // Nur wenn Spieler nicht NULL ist, soll das Timing aktualisiert werden. Wird 
        //par = null, gesendet, so wird das aktuelle Timing nicht angezeigt!
        spielerScript = par; 
        // The order matters here. Icons must be built before MoveVorschauSelectTo reads the list's
        // last entry, which needs at least one waypoint with icon notation.
        if (par != null)
        {
            // Zeitliche Kontrollleiste anpassen an den neuen Spieler, dessen Anfang und Ende mit dem des letzten Drills übereinstimmen
            UpdatePlayBarRedZoneUsingActualMaxZeitAnd(spielerScript.GetStartZeit(), spielerScript.GetMaxZeit());

            // Eventbilder, welche die Positionen und Art der Änderungen bei Wegpunkten auf der TimeLine visualisiert
            iconsUndLinieEinblendenFuerSpieler(true);
            
            // Vorschau-Icon in der Timeline aktivieren
            vorschauIconAktivieren(true);

            // Vorschau Icon korrekt auf der TimingLine setzen, dorthin positionieren, wo er aktuell im Spiel ist
            VorschauIconPositionierenBei(spielerScript.GetMaxZeit(), GetSpielfeldScript().GetMaxZeit());

            // Vorschau Select Icon auf die neue Position des Vorschau Spieler Icons bewegen:
            MoveVorschauSelectTo(eventIconsListe[eventIconsListe.Count - 1].transform);

            // Auch im timingCheckScript muss der Spieler gesetzt werden
            transform.Find("TimePassedButton").GetComponent<TimingCheckLogic>().SetSelectedSpielerAnimation(spielerScript.GetSpielerAnimation());

            // Zuletzt wird alles auf geladen gesetzt
            timingLineGeladen = true;
            istFuerSpieler = true;
        }
        else
        {
            // A null player hides the icons and the preview but leaves istFuerSpieler as it was.
            iconsUndLinieEinblendenFuerSpieler(false);
            vorschauIconAktivieren(false);
            timingLineGeladen = false;
        }
    }



    public void AktiviereTimingLineFuerDrawing(DrawElement par, DrawingType parDrawingType)
    {
        if (drawingScript != null)
        {
            iconsUndLinieEinblendenFuerDrawing(false);
        }

        if (spielerScript != null)
        {
            iconsUndLinieEinblendenFuerSpieler(false);
        }

        drawingScript = par;
        drawingType = parDrawingType;

        if (par != null)
        {
            // Zeitliche Kontrollleiste anpassen an das neue Drawing
            UpdatePlayBarRedZoneUsingActualMaxZeitAnd(drawingScript.StartTiming, drawingScript.GetEffektiveEndZeit());

            // Eventbilder, welche die Positionen und Art der Änderungen bei Wegpunkten auf der TimeLine visualisiert
            iconsUndLinieEinblendenFuerDrawing(true);

            // Zuletzt wird alles auf geladen gesetzt
            timingLineGeladen = true;
            istFuerSpieler = false;
        }
        else
        {
            iconsUndLinieEinblendenFuerDrawing(false);

            timingLineGeladen = false;
        }
    }



    /// <summary>
    /// Rebuilds the icons after the current player's waypoints change and expects spielerScript to
    /// be set. Destroy takes effect later in the frame, while Clear drops the references at once.
    /// </summary>
    public void TimingLineNeuLadenFuerBestehendenSpieler()
    {
        // Zeitliche Kontrollleiste anpassen an den neuen Spieler, dessen Anfang und Ende mit dem des letzten Drills übereinstimmen
        UpdatePlayBarRedZoneUsingActualMaxZeitAnd(spielerScript.GetStartZeit(), spielerScript.GetMaxZeit());

        foreach (GameObject obj in eventIconsListe)
        {
            Destroy(obj);
        }
        eventIconsListe.Clear();
        // Eventbilder, welche die Positionen und Art der Änderungen bei Wegpunkten auf der TimeLine visualisiert
        for (int i = 0; i < spielerScript.GetSpielerAnimation().GetAnzahlWegpunkte(); i++)
        {
            // Only waypoints whose event reports icon notation get an icon, so icon and waypoint
            // indices can differ. For example, if only waypoints 0 and 3 qualify, they become
            // icons 0 and 1.
            if (spielerScript.GetSpielerDM().SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
            {
                EventIconHinzufuegen(spielerScript.GetSpielerDM().SpielerWegpunkte[i]);
            }
        }

        // Vorschau Icon keep das gleiche wie es vorher war, Akualisierung stimmt ja noch
        VorschauIconPositionierenBei(spielerScript.GetMaxZeit(), GetSpielfeldScript().GetMaxZeit());
    }



    public void EventIconHinzufuegen(SpielerWegpunkt referenzWegpunkt)
    {
        GameObject tempEvent = Instantiate(EventIcon, new Vector3(), Quaternion.identity);
        tempEvent.transform.parent = this.transform;
        eventIconsListe.Add(tempEvent);
        // The icon's index is its position in the list, cast to short.
        tempEvent.GetComponent<EventIcon>().InitForPlayer(this, spielerScript.GetSpielerAnimation(), referenzWegpunkt , (short)(eventIconsListe.Count - 1));

    }



    /// <summary>
    /// Checks only the last icon and removes it when its event type is ENDE. The list must not be
    /// empty.
    /// </summary>
    public void EndEventIconEntfernenFallsDa()
    {
        GameObject entfernUndDestroyWennEnd = eventIconsListe[eventIconsListe.Count - 1];
        if (entfernUndDestroyWennEnd.GetComponent<EventIcon>().GetOnIceEventType() == OnIceEventType.ENDE)
        {
            eventIconsListe.Remove(entfernUndDestroyWennEnd);
            Destroy(entfernUndDestroyWennEnd);
        }
    }



    public void HilfsEventIconAnzeigen()
    {
        if (!hilfEventEin)
        {
            helpEventIcon.GetComponent<Renderer>().enabled = true;
            hilfEventEin = true;
        }
    }



    public void HilfsEventIconAusblenden()
    {
        if (hilfEventEin)
        {
            helpEventIcon.GetComponent<Renderer>().enabled = false;
            hilfEventEin = false;
        }
    }



    /// <summary>
    /// A COACH gets a black block with a white number. Any other position uses the player's block
    /// colour with a black number.
    /// </summary>
    private void vorschauIconAktivieren(bool ein)
    {
        if (ein)
        {
            vorschauIconScript.transform.gameObject.SetActive(true);

            IconSetter parIconSetter = transform.Find("PreviewIcon/PlayerIcon").GetComponent<IconSetter>();
            parIconSetter.SetSpielerPosition(spielerScript.GetSpielerPosition());
            parIconSetter.SetIstRechtshaendler(spielerScript.GetIstRechtshaendler());

            if (spielerScript.GetSpielerPosition() == SpielerPosition.COACH)
            {
                parIconSetter.SetBlockFarbe(Color.black); // von forward geändert wegen Automatik!
                parIconSetter.SetNummer(spielerScript.GetPlayerIconNummer());
                transform.Find("PreviewIcon/PlayerIcon/Nummer").GetComponent<TextMesh>().color = Color.white;
            }
            else
            {
                parIconSetter.SetBlockFarbe(spielerScript.GetBlockIconFarbe());// von forward geändert wegen Automatik!
                parIconSetter.SetNummer(spielerScript.GetPlayerIconNummer());
                transform.Find("PreviewIcon/PlayerIcon/Nummer").GetComponent<TextMesh>().color = Color.black;
            }
        }
        else
        {
            // Turns off the same PreviewIcon object that the cached script sits on.
            transform.Find("PreviewIcon").gameObject.SetActive(false);
        }
    }



    public void VorschauIconPositionierenBei(float zeit, float maxZeit)
    {
        vorschauIconScript.SetPlayerIconOnTimingLine(zeit, maxZeit);
    }



    public void MoveVorschauIconTo(Transform parEventIcon)
    {
        vorschauIconScript.MovePlayerIconTo(parEventIcon);
    }



    public void MoveVorschauSelectTo(Transform parEventIcon)
    {
        vorschauIconScript.MoveSelectTo(parEventIcon);
    }

    

    /// <summary>
    /// Showing appends icons without clearing first, so the list is expected to be empty
    /// beforehand.
    /// </summary>
    private void iconsUndLinieEinblendenFuerSpieler(bool par)
    {
        transform.Find("Graphic1").gameObject.SetActive(par);

        if (par == true)
        {
            for (int i = 0; i < spielerScript.GetSpielerAnimation().GetAnzahlWegpunkte(); i++)
            {
                if (spielerScript.GetSpielerDM().SpielerWegpunkte[i].SpielerEvent.GetNotationIstIcon())
                {
                    EventIconHinzufuegen(spielerScript.GetSpielerDM().SpielerWegpunkte[i]);
                }
            }
        }
        else
        {
            foreach (GameObject obj in eventIconsListe)
            {
                Destroy(obj);
            }
            eventIconsListe.Clear();
        }
    }



    /// <summary>
    /// A drawing always gets exactly two icons, initialised with indices 0 and 1.
    /// </summary>
    private void iconsUndLinieEinblendenFuerDrawing(bool par)
    {
        transform.Find("Graphic1").gameObject.SetActive(par);

        if (par == true)
        {
            GameObject firstIcon = Instantiate(EventIcon, new Vector3(), Quaternion.identity);
            firstIcon.transform.parent = this.transform;
            eventIconsListe.Add(firstIcon);
            firstIcon.GetComponent<EventIcon>().InitForDrawing(0, this, drawingScript, drawingType);
            GameObject secondIcon = Instantiate(EventIcon, new Vector3(), Quaternion.identity);
            secondIcon.transform.parent = this.transform;
            eventIconsListe.Add(secondIcon);
            secondIcon.GetComponent<EventIcon>().InitForDrawing(1, this, drawingScript, drawingType);
        }
        else
        {
            foreach (GameObject obj in eventIconsListe)
            {
                Destroy(obj);
            }
            eventIconsListe.Clear();
        }
    }



    public void ExplosionsIconWerfenBeimLetztenEventIcon()
    {
        // Triggers the ExplosionIcon child of the last icon in the list.
        eventIconsListe[eventIconsListe.Count - 1].transform.Find("ExplosionIcon").GetComponent<ExplosionIcon>().Explode();
    }



    public void SpeedIconAktualisierenVonEvent(int parIndex)
    {
        eventIconsListe[parIndex].GetComponent<EventIcon>().SpeedIconPosAndTextAktualisieren();
    }



    public Vector3 GetEventIconPos(int parIndex)
    {
        return eventIconsListe[parIndex].transform.localPosition;
    }


    public Spieler GetSpielerScript() { return spielerScript; }
    public bool GetTimingLineGeladen() { return timingLineGeladen; }
    public int AnzahlEventIcons() { return eventIconsListe.Count; }
    public EventIcon GetEventIconScript(int parIndex) { return eventIconsListe[parIndex].GetComponent<EventIcon>(); }
    public Transform GetLastEventIcon() { return eventIconsListe[eventIconsListe.Count - 1].transform; }



    public void AlleIconsAufInactive()
    {
        foreach(GameObject eventIcon in eventIconsListe)
        {
            eventIcon.GetComponent<EventIcon>().EventIconSelected(false);
        }
    }



    /// <summary>
    /// Clears all selections, then stops at the first icon that reports it refers to the given
    /// waypoint.
    /// </summary>
    public void SelectEventIconThatIsReferredTo(SpielerWegpunkt referenzWegpunkt)
    {
        AlleIconsAufInactive();
        foreach (GameObject eventIcon in eventIconsListe)
        {
            if (eventIcon.GetComponent<EventIcon>().SetSelectedIfReferenzWegpunkt(referenzWegpunkt))
                break;
        }
    }



    public void SelectLastEventIconOfSelectedPlayer()
    {
        // TimingCheckLogic calls this on release to reselect the player's final event icon.
        eventIconsListe[eventIconsListe.Count - 1].GetComponent<EventIcon>().EventIconSelected(true);
    }



    public bool IsTimingCheckerLogicAktive()
    {
        // True only while the handle is pressed or dragged.
        if (timingCheckScript.GetStatus() == TimingCheckState.ACTIVE)
            return true;

        return false;
    }



    public bool IstFuerSpieler() { return istFuerSpieler; }
}
