/*
 * Draws notation lines on the ice through the object's LineRenderer and its material. A line can
 * be built in one of four ways: as a straight two-point puck line (SetzeGerade), as a three-point
 * gap path (MacheGapLinie), point by point (NeuenLaufwegKreieren or NeueDrawLinieKreieren, then
 * LaufwegFortsetzen or DrawLinieFortsetzen), or as a complete copy (GanzenLaufwegSetzen). The line
 * type picks the texture and width. The material's horizontal texture scale is set to the line
 * length. Each line is placed at a fixed height for its layer, so player, puck and drawing lines
 * sit at different y values. A NotationsIcon child serves as the arrowhead and is reused while
 * notationsIconPfeil still refers to it.
 */
using UnityEngine;

public class NotationsLinie : MonoBehaviour {

    public Texture LaufenMitPuckTex, LaufenOhnePuckTex, LaufenRueckwaerts, PassTex, SchussTex;
    public GameObject NotationsIconPrefab;

    /// <summary>
    /// linie and linienMat are cached by the creating methods. LaufwegFortsetzen,
    /// DrawLinieFortsetzen, MaterialLaengeRefreshen, LetztenLaufwegPunktEntfernen and
    /// AllePunkteEntfernenAbUndPfeil use them without fetching, so one of the creating methods must
    /// run first.
    /// </summary>
    private Material linienMat;
    private LineRenderer linie;

    /// <summary>
    /// Heights for player paths, puck lines and freehand drawing, in that rising order. Drawn lines
    /// therefore lie above puck lines, and puck lines above player paths. spielerLinieYpos also
    /// serves as a threshold in MacheGapLinie, and puckLinieYPos as the pass arrow's scale.
    /// </summary>
    private const float spielerLinieYpos = 0.1f;
    private const float puckLinieYPos = 0.2f;
    private const float drawingLinieYPos = 0.3f;

    public short index = 0;
    private LinienType linienTyp;
    /// <summary>
    /// Mirrors linie.positionCount for the methods that add or remove points one at a time.
    /// </summary>
    private int anzahlPunkte;
    /// <summary>
    /// Transform of the arrowhead child, or null when the next PfeilIconSetzen call should create a
    /// new one.
    /// </summary>
    private Transform notationsIconPfeil;    

    /// <summary>
    /// Both ends are moved to puck height first, so the line lies flat whatever y the caller
    /// passed. A type outside the three puck cases prints a warning, but the two points are still
    /// set.
    /// </summary>
    public void SetzeGerade(LinienType parType, Vector3 startKoordinate, Vector3 schlussKoordinate)
    {
        linie = GetComponent<LineRenderer>();
        linienMat = GetComponent<Renderer>().material;

        linienTyp = parType;

        startKoordinate.y = puckLinieYPos;
        schlussKoordinate.y = puckLinieYPos;

        //setze die geraden Linien für den Puck
        anzahlPunkte = 2;
        linie.positionCount = anzahlPunkte;

        switch (linienTyp)
        {
            case LinienType.PUCK_PASS:
                linienMat.mainTexture = PassTex;
                linienMat.mainTextureOffset = new Vector2(1f, 1f);
                // Clearing the reference makes PfeilIconSetzen instantiate a new arrow instead of
                // reusing one.
                notationsIconPfeil = null;

                if (Vector3.Magnitude(schlussKoordinate - startKoordinate) > 1.5f)
                {
                    // The end is pulled back one unit toward the start, and the arrow sits at that
                    // shortened end. For example, start (0,0.2,0) and end (5,0.2,0) become end
                    // (4,0.2,0). The texture scale below is then taken from the shortened length.
                    schlussKoordinate += Vector3.Normalize(startKoordinate - schlussKoordinate);
                    PfeilIconSetzen(startKoordinate, schlussKoordinate, false);
                }

                linienMat.mainTextureScale = new Vector2(CalculationHelper.LaengeDerGeraden(startKoordinate, schlussKoordinate), 1f);
                break;

            case LinienType.PUCK_SHOT:
                linienMat.mainTexture = SchussTex;
                linienMat.mainTextureScale = new Vector2(1f, 1f);
                linienMat.mainTextureOffset = new Vector2(1f, 1f);
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;

                // Only shots longer than three units get an arrow; the end is shortened by three
                // units toward the start. This case does not clear notationsIconPfeil, so an
                // existing arrow is moved rather than recreated.
                if (Vector3.Magnitude(schlussKoordinate - startKoordinate) > 3f)
                {
                    schlussKoordinate += Vector3.Normalize(startKoordinate - schlussKoordinate) * 3;
                    PfeilIconSetzen(startKoordinate, schlussKoordinate, true);
                }
                break;

            case LinienType.PUCK_DUMP_IN:
                linienMat.mainTexture = PassTex;
                linienMat.mainTextureScale = new Vector2(CalculationHelper.LaengeDerGeraden(startKoordinate, schlussKoordinate), 1f);
                linienMat.mainTextureOffset = new Vector2(1f, 1f);
                notationsIconPfeil = null;
                break;

            default:

                print("achtung dieser typ ist keine Gerade!!");
                break;
        }

        //setze die erste Koordinate
        linie.SetPosition(0, startKoordinate);

        // und die Zweite
        linie.SetPosition(1, schlussKoordinate);
    }

    //methode um eine Linie zu kreieren anhand von drei Koordinaten. Beim ersten Uebergabe Parameter handelt es sich immer um die Startkoordinate
    // bei der letzten handelt es sich immer um die Endkoordinate und bei der mittleren um den (quasi-)GapKoordinate
    public void MacheGapLinie(Vector3 koor1, Vector3 koor2, Vector3 koor3, LinienType parType, float laengeVorherigeLinie)
    {
        // The existing comment names the first and last coordinates. koor2 is the gap point.
        linie = GetComponent<LineRenderer>();
        linienMat = GetComponent<Renderer>().material;

        //Hinweis: Wenn die laengeVorherigeLinie ziemlich genau die Laenge X,something hat, dann macht das Tranformieren - ohne negativer Laenge -
        //das die Textur falsch spiegelt.
        //Hier geht es darum die Textur richtig rum darzustellen
        if (laengeVorherigeLinie - Mathf.Floor(laengeVorherigeLinie) > spielerLinieYpos && laengeVorherigeLinie - Mathf.Floor(laengeVorherigeLinie) < 0.6f)
        {
            linienMat.mainTextureScale = new Vector2(-CalculationHelper.LaengeAufWeg(koor1, koor2, koor3), 1f);
        }
        else
        {
            linienMat.mainTextureScale = new Vector2(CalculationHelper.LaengeAufWeg(koor1, koor2, koor3), 1f);
        }

        linienTyp = parType;

        koor1.y = spielerLinieYpos;
        koor2.y = spielerLinieYpos;
        koor3.y = spielerLinieYpos;

        //setze die Anzahl der Punkten. Im Falle einer Gapline beträgt sie 3.
        anzahlPunkte = 3;
        linie.positionCount = anzahlPunkte;

        switch (linienTyp)
        {
            case LinienType.PLAYER_LAUFEN_MIT_PUCK_VW:
                linienMat.mainTexture = LaufenMitPuckTex;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_VW:
                linienMat.mainTexture = LaufenOhnePuckTex;
                linie.startWidth = 0.17f;
                linie.endWidth = 0.17f;
                break;

            case LinienType.PLAYER_LAUFEN_MIT_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            // Both backward types use the same texture and the same 0.8 width; only forward travel
            // tells puck from no puck.
            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            default:
                print("Fehler NotationsLinie!");
                break;
        }

        //setze die erste Koordinate
        linie.SetPosition(0, koor1);

        // und die Zweite
        linie.SetPosition(1, koor2);

        // und die Dritte
        linie.SetPosition(2, koor3);
    }

    /// <summary>
    /// Only disables rendering. The object, its points and its arrow remain, and the arrow's sprite
    /// renderer is hidden as well.
    /// </summary>
    public void LinieKomplettAusblenden()
    {
        GetComponent<Renderer>().enabled = false;
        if(notationsIconPfeil != null)
        {
            notationsIconPfeil.GetComponent<SpriteRenderer>().enabled = false;
        }        
    }

    /// <summary>
    /// The arrow is created at nach only when none exists yet. It is parented to this line and then
    /// positioned and rotated by InitAsPfeilIcon, using a y angle derived from the direction nach
    /// minus von. Shot arrows are scaled to 0.3; every other arrow is scaled to 0.2.
    /// </summary>
    public void PfeilIconSetzen(Vector3 von, Vector3 nach, bool schuss)
    {
        von.y = puckLinieYPos;
        nach.y = puckLinieYPos;
        if (notationsIconPfeil == null)
        {
            GameObject pfeilIcon = Instantiate(NotationsIconPrefab, nach, Quaternion.identity);
            notationsIconPfeil = pfeilIcon.transform;
            notationsIconPfeil.transform.parent = transform;
        }
        
        notationsIconPfeil.GetComponent<NotationsIcon>().InitAsPfeilIcon(new Vector3(0, CalculationHelper.BerechneTranformRotation(nach - von), 0), nach);

        if (schuss)
        {
            notationsIconPfeil.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
        else
        {
            notationsIconPfeil.localScale = new Vector3(puckLinieYPos, puckLinieYPos, puckLinieYPos);
        }
    }    

    /// <summary>
    /// Prepares an empty path for LaufwegFortsetzen. The point count goes back to 0, and the
    /// texture and width follow the type. The arrow reference is not touched.
    /// </summary>
    public void NeuenLaufwegKreieren(LinienType parType)
    {
        linie = GetComponent<LineRenderer>();
        linienMat = GetComponent<Renderer>().material;

        linienTyp = parType;

        switch (linienTyp)
        {
            case LinienType.PLAYER_LAUFEN_MIT_PUCK_VW:
                linienMat.mainTexture = LaufenMitPuckTex;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_VW:
                linienMat.mainTexture = LaufenOhnePuckTex;
                linie.startWidth = 0.17f;
                linie.endWidth = 0.17f;
                break;

            case LinienType.PLAYER_LAUFEN_MIT_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            default:
                print("Fehler NotationsLinie!");
                break;
        }

        //die anzahl der punkte auf 0 setzen
        anzahlPunkte = 0;
        linie.positionCount = anzahlPunkte;
    }

    /// <summary>
    /// Like NeuenLaufwegKreieren, but puck types are allowed, and there is no case for the backward
    /// type with puck. The pass case sets neither width nor scale, so the values already on the
    /// renderer stay. DrawLinieFortsetzen later sets the scale.
    /// </summary>
    public void NeueDrawLinieKreieren(LinienType parType)
    {
        linie = GetComponent<LineRenderer>();
        linienMat = GetComponent<Renderer>().material;

        linienTyp = parType;

        switch (linienTyp)
        {
            case LinienType.PLAYER_LAUFEN_MIT_PUCK_VW:
                linienMat.mainTexture = LaufenMitPuckTex;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_VW:
                linienMat.mainTexture = LaufenOhnePuckTex;
                linie.startWidth = 0.17f;
                linie.endWidth = 0.17f;
                break;
                
            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            case LinienType.PUCK_PASS:
                linienMat.mainTexture = PassTex;
                linienMat.mainTextureOffset = new Vector2(1f, 1f);
                notationsIconPfeil = null;
                break;

            case LinienType.PUCK_SHOT:
                linienMat.mainTexture = SchussTex;
                linienMat.mainTextureScale = new Vector2(1f, 1f);
                linienMat.mainTextureOffset = new Vector2(1f, 1f);
                linie.startWidth = 0.8f;
                linie.endWidth = 0.8f;
                break;

            default:
                print("Fehler DrawLinie!");
                break;
        }

        //die anzahl der punkte auf 0 setzen
        anzahlPunkte = 0;
        linie.positionCount = anzahlPunkte;
    }

    //Wird benutzt wenn der Spieler Notations macht(im NotationsMode)
    public void LaufwegFortsetzen(Vector3 parKoordinate, float laengeDesLaufweges)
    {
        parKoordinate.y = spielerLinieYpos;
        anzahlPunkte++;
        linie.positionCount = anzahlPunkte;
        linie.SetPosition(anzahlPunkte - 1, parKoordinate);

        linienMat.mainTextureScale = new Vector2(laengeDesLaufweges, 1f);
    }

    //Wird benutzt wenn der Spieler eine Puck-Linie macht(im DrawMode)
    public void DrawLinieFortsetzen(Vector3 parKoordinate, float laengeDesLaufweges)
    {
        parKoordinate.y = drawingLinieYPos;
        anzahlPunkte++;
        linie.positionCount = anzahlPunkte;
        linie.SetPosition(anzahlPunkte - 1, parKoordinate);

        linienMat.mainTextureScale = new Vector2(laengeDesLaufweges, 1f);
    }
    public void MaterialLaengeRefreshen(float laengeDesLaufweges)
    {
        linienMat.mainTextureScale = new Vector2(laengeDesLaufweges, 1f);
    }

    /// <summary>
    /// Drops the last point by shrinking both the counter and the renderer; the caller must make
    /// sure a point exists.
    /// </summary>
    public void LetztenLaufwegPunktEntfernen()
    {
        anzahlPunkte--;
        linie.positionCount = anzahlPunkte;
    }

    /// <summary>
    /// Keeps only the first parAnzahl renderer points, resets the texture length and places a
    /// shot-sized arrow between the two given positions.
    /// </summary>
    public void AllePunkteEntfernenAbUndPfeil(int parAnzahl, float laengeDerStrecke, Vector3 pfeilStart, Vector3 pfeilNach)
    {
        linie.positionCount = parAnzahl;

        MaterialLaengeRefreshen(laengeDerStrecke);

        PfeilIconSetzen(pfeilStart, pfeilNach, true);
    }

    //methode um beim Cloneprozess der ursprunglichen Notations den Spielerlaufweg direkt zu setzen.
    public void GanzenLaufwegSetzen(LinienType parType, Vector3[] koordinaten, float laengeDesLaufweges)
    {
        linie = GetComponent<LineRenderer>();
        linienMat = GetComponent<Renderer>().material;

        linienTyp = parType;

        switch (linienTyp)
        {
            case LinienType.PLAYER_LAUFEN_MIT_PUCK_VW:
                linienMat.mainTexture = LaufenMitPuckTex;
                break;

            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_VW:
                linienMat.mainTexture = LaufenOhnePuckTex;
                linie.startWidth = 0.17f;
                linie.endWidth = 0.17f;
                break;

            case LinienType.PLAYER_LAUFEN_MIT_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                break;

            case LinienType.PLAYER_LAUFEN_OHNE_PUCK_RW:
                linienMat.mainTexture = LaufenRueckwaerts;
                break;
            default:
                print("Fehler NotationsLinie!");
                break;
        }

        foreach(Vector3 koor in koordinaten)
        {
            anzahlPunkte++;
            linie.positionCount = anzahlPunkte;
            linie.SetPosition(anzahlPunkte - 1, new Vector3(koor.x, spielerLinieYpos, koor.z));
        }

        linienMat.mainTextureScale = new Vector2(laengeDesLaufweges, 1f);
    }

    public int GetAnzahlPunkte()
    {
        return anzahlPunkte;
    }

    public LinienType GetLinienTyp()
    {
        return linienTyp;
    }

    public short Index
    {
        get { return index; }
        set { index = value; }
    }

} //end of class NotationsLinie
