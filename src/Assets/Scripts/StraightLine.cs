/*
 * Draws one straight line on the ice from a StraightLine_DataModel and lets the user reshape it.
 * Every edit writes new coordinates into that shared model first and then calls zeichnen, which
 * rebuilds the line, hit box, handles and arrow heads from the model. Dragging an end takes three
 * calls in order: BeginMovingJustAnchor records which end is held, UpdateMovingJustAnchor moves
 * it, and FinishMovingAnchor applies the last position.
 */
using UnityEngine;

//Eine gerade Linie auf dem Eis mit Pfeilen an Start und/oder Ende; die Anker liegen an den Enden
public class StraightLine : Zeichnung
{
    private StraightLine_DataModel linieDM;
    /// <summary>
    /// Set by BeginMovingJustAnchor and read by each later update; true moves the start point,
    /// false the end point.
    /// </summary>
    private bool startAnkerBewegen;

    protected override DrawElement element { get { return linieDM; } }

    public void Initialisieren(StraightLine_DataModel par)
    {
        linieDM = par;
        zeichnen();
        SelectLine(false, false);
        MakeVisible(true, true);
    }

    public StraightLine_DataModel GetLinieDM() { return linieDM; }

    public override DrawingType Typ { get { return DrawingType.Line; } }

    public void SelectLine(bool par, bool ocMode) { Auswaehlen(par, ocMode); }

    public void ArrowStartActivate(bool par)
    {
        linieDM.StartArrow = par;
        zeichnen();
    }

    public void ArrowEndActivate(bool par)
    {
        linieDM.EndArrow = par;
        zeichnen();
    }

    //merkt sich den gezogenen Anker und gibt seine alte Position zurueck
    public Vector3 BeginMovingJustAnchor(float x, float z, bool startAnker)
    {
        startAnkerBewegen = startAnker;
        return startAnker ? new Vector3(linieDM.StartX, 0, linieDM.StartZ) : new Vector3(linieDM.EndX, 0, linieDM.EndZ);
    }

    public void UpdateMovingJustAnchor(float x, float z)
    {
        // Relies on BeginMovingJustAnchor having run first; until then the field is false, so the
        // end point would move.
        if (startAnkerBewegen)
        {
            linieDM.StartX = x;
            linieDM.StartZ = z;
        }
        else
        {
            linieDM.EndX = x;
            linieDM.EndZ = z;
        }
        zeichnen();
    }

    public void FinishMovingAnchor(float x, float z)
    {
        UpdateMovingJustAnchor(x, z);
    }

    //eine beim Erstellen nur angetippte Linie bekommt eine Mindestlaenge
    public void FixLineInitialSetup()
    {
        // Points closer than 0.5 are stretched; e.g. start (3, 1) and end (3.2, 1.1), about 0.22
        // apart, become end (5, 1).
        if (Vector2.Distance(new Vector2(linieDM.StartX, linieDM.StartZ), new Vector2(linieDM.EndX, linieDM.EndZ)) < 0.5f)
        {
            linieDM.EndX = linieDM.StartX + 2f;
            linieDM.EndZ = linieDM.StartZ;
        }
        zeichnen();
    }

    public override Vector3 GetMitte()
    {
        // Midpoint of the two ends; e.g. start (0, 0) and end (4, 2) give (2, 0, 1).
        return new Vector3(linieDM.StartX + linieDM.EndX, 0, linieDM.StartZ + linieDM.EndZ) / 2;
    }

    public override void Verschieben(Vector3 delta)
    {
        // Both ends shift by the same x/z delta, so length and direction stay the same; delta.y is
        // not used.
        linieDM.StartX += delta.x;
        linieDM.StartZ += delta.z;
        linieDM.EndX += delta.x;
        linieDM.EndZ += delta.z;
        zeichnen();
    }

    protected override void zeichnen()
    {
        Vector3 start = new Vector3(linieDM.StartX, 0, linieDM.StartZ), ende = new Vector3(linieDM.EndX, 0, linieDM.EndZ);
        linienzug(transform.Find("Form").GetComponent<LineRenderer>(), new[] { start, ende });
        // The hit box covers the axis-aligned rectangle between the ends plus the line width, so a
        // diagonal line's box also covers ice beside it.
        trefferflaeche(transform.Find("Form"), start, ende);
        setzePunkt("AnchorStart", start.x, start.z);
        setzePunkt("AnchorEnd", ende.x, ende.z);
        setzePunkt("CenterHandle", GetMitte().x, GetMitte().z);
        setzePunkt("Delete", GetMitte().x, GetMitte().z + 1f);
        pfeil("Form/ArrowStart", start, ende, linieDM.StartArrow);
        pfeil("Form/ArrowEnd", ende, start, linieDM.EndArrow);
    }

    private void pfeil(string kind, Vector3 spitze, Vector3 von, bool an)
    {
        Transform pfeil = transform.Find(kind);
        pfeil.position = new Vector3(spitze.x, 0.06f, spitze.z);
        pfeil.eulerAngles = new Vector3(90, CalculationHelper.BerechneTranformRotation(spitze - von), 0);
        pfeil.gameObject.SetActive(an);
    }
}
