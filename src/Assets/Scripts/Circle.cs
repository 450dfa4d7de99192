/*
 * Draws an editable circle or ellipse on the ice from the four edge points in its data model. The
 * centre is the midpoint of opposite edges and each radius is half a span, so every change
 * rewrites the edges and redraws. Creation runs Begin, Update and then FinishInitialSetup, with
 * the first point as the centre. Dragging an anchor runs BeginMovingJustAnchor, then Update and
 * FinishMovingAnchor, which change only one radius.
 */
using UnityEngine;

//Ein Kreis bzw. eine Ellipse auf dem Eis; Edges sind die Randpunkte links, oben, rechts, unten (Anchor1..4)
public class Circle : Zeichnung
{
    /// <summary>
    /// The outline gets 37 points, so the last repeats the first and closes the loop.
    /// </summary>
    private const int randPunkte = 36;
    private Circle_DataModel circleDM;
    private int bewegterRand;
    private Vector3 mitteBeimAufziehen;

    protected override DrawElement element { get { return circleDM; } }

    public void Initialisieren(Circle_DataModel par)
    {
        circleDM = par;
        zeichnen();
        SelectCircle(false, false);
        MakeVisible(true, true);
    }

    public Circle_DataModel GetCircleDM() { return circleDM; }

    public override DrawingType Typ { get { return DrawingType.Circle; } }

    public void SelectCircle(bool par, bool ocMode) { Auswaehlen(par, ocMode); }

    public void SetFill(bool par)
    {
        circleDM.Fill = par;
        zeichnen();
    }

    //Aufziehen beim Erstellen: der erste Punkt ist die Mitte, der Zeiger bestimmt den Radius
    public Vector3 BeginInitialSetup(Vector3 pos)
    {
        mitteBeimAufziehen = new Vector3(pos.x, 0, pos.z);
        return mitteBeimAufziehen;
    }

    public void UpdateInitialSetup(Vector3 pos)
    {
        // The radius is the distance from the centre in the x z plane, kept at least 0.1 so the
        // shape never collapses.
        float radius = Mathf.Max(0.1f, Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(mitteBeimAufziehen.x, mitteBeimAufziehen.z)));
        setzeRadien(mitteBeimAufziehen, radius, radius);
    }

    public void FinishInitialSetup(Vector3 pos)
    {
        UpdateInitialSetup(pos);
        // A tap, or a drag shorter than 0.5, leaves a default circle of radius 1 instead of a tiny
        // one.
        if (getRadien().x < 0.5f)
            setzeRadien(mitteBeimAufziehen, 1f, 1f);
    }

    //merkt sich den gezogenen Randpunkt (Anchor1..4) und gibt seine alte Position zurueck
    public Vector3 BeginMovingJustAnchor(Transform anker, float x, float z)
    {
        // Anchor1..4 map to edge indices 0..3; for example, Anchor3 gives 2, the right edge.
        bewegterRand = int.Parse(anker.name.Substring("Anchor".Length)) - 1;
        return new Vector3(circleDM.Edges[bewegterRand].x, 0, circleDM.Edges[bewegterRand].y);
    }

    //links/rechts aendert den Radius in x, oben/unten den in z
    public void UpdateMovingJustAnchor(float x, float z)
    {
        Vector3 mitte = GetMitte();
        Vector2 radien = getRadien();
        // Even indices are the left and right edges, odd ones the top and bottom. For example,
        // dragging the right edge to x 7 around a centre at x 4 gives an x radius of 3.
        if (bewegterRand % 2 == 0)
            radien.x = Mathf.Max(0.1f, Mathf.Abs(x - mitte.x));
        else
            radien.y = Mathf.Max(0.1f, Mathf.Abs(z - mitte.z));
        setzeRadien(mitte, radien.x, radien.y);
    }

    public void FinishMovingAnchor(float x, float z)
    {
        UpdateMovingJustAnchor(x, z);
    }

    private Vector2 getRadien()
    {
        // The x radius is half of right minus left, and the z radius is half of top minus bottom.
        return new Vector2((circleDM.Edges[2].x - circleDM.Edges[0].x) / 2, (circleDM.Edges[1].y - circleDM.Edges[3].y) / 2);
    }

    private void setzeRadien(Vector3 mitte, float rx, float rz)
    {
        // All four edges are rebuilt symmetric about the centre.
        circleDM.Edges = new[] { new Vector2(mitte.x - rx, mitte.z), new Vector2(mitte.x, mitte.z + rz), new Vector2(mitte.x + rx, mitte.z), new Vector2(mitte.x, mitte.z - rz) };
        zeichnen();
    }

    public override Vector3 GetMitte()
    {
        return new Vector3(circleDM.Edges[0].x + circleDM.Edges[2].x, 0, circleDM.Edges[1].y + circleDM.Edges[3].y) / 2;
    }

    public override void Verschieben(Vector3 delta)
    {
        // Shifting every edge by the same amount leaves both radii unchanged.
        for (int i = 0; i < 4; i++)
            circleDM.Edges[i] += new Vector2(delta.x, delta.z);
        zeichnen();
    }

    protected override void zeichnen()
    {
        Vector3 mitte = GetMitte();
        Vector2 radien = getRadien();
        Vector3[] punkte = new Vector3[randPunkte + 1];
        for (int i = 0; i <= randPunkte; i++)
        {
            float winkel = 2 * Mathf.PI * i / randPunkte;
            punkte[i] = mitte + new Vector3(Mathf.Cos(winkel) * radien.x, 0, Mathf.Sin(winkel) * radien.y);
        }
        linienzug(transform.Find("Form").GetComponent<LineRenderer>(), punkte);
        trefferflaeche(transform.Find("Form"), mitte - new Vector3(radien.x, 0, radien.y), mitte + new Vector3(radien.x, 0, radien.y));
        for (int i = 0; i < 4; i++)
            setzePunkt("Anchor" + (i + 1), circleDM.Edges[i].x, circleDM.Edges[i].y);
        setzePunkt("CenterHandle", mitte.x, mitte.z);
        // The delete handle sits 1 unit beyond the top edge.
        setzePunkt("Delete", mitte.x, mitte.z + radien.y + 1f);
        Transform fuellung = transform.Find("Form/Fill");
        fuellung.position = mitte;
        fuellung.localScale = new Vector3(2 * radien.x, 2 * radien.y, 1);
        fuellung.gameObject.SetActive(circleDM.Fill);
    }
}
