/*
 * Stores an axis-aligned rectangle as four corners in its Square_DataModel, in order around the
 * shape, so corners i and i+2 are opposite. Dragging a corner first calls BeginMovingJustAnchor to
 * record which anchor is held, then UpdateMovingJustAnchor for each move, which rebuilds both
 * neighbours from the dragged corner and its opposite. Every change ends in zeichnen, which
 * redraws the outline, hit area, anchors, handles and fill from the corners.
 */
using UnityEngine;

//Ein Rechteck auf dem Eis (achsenparallel), an jeder Ecke ein Anker (Anchor1..4), optional gefuellt
public class Square : Zeichnung
{
    private Square_DataModel squareDM;
    /// <summary>
    /// Index 0 to 3 of the dragged corner, set by BeginMovingJustAnchor or FixSquareInitialSetup
    /// and read by UpdateMovingJustAnchor.
    /// </summary>
    private int bewegteEcke;

    protected override DrawElement element { get { return squareDM; } }

    public void Initialisieren(Square_DataModel par)
    {
        squareDM = par;
        zeichnen();
        SelectSquare(false, false);
        MakeVisible(true, true);
    }

    public Square_DataModel GetSquareDM() { return squareDM; }

    public override DrawingType Typ { get { return DrawingType.Square; } }

    public void SelectSquare(bool par, bool ocMode) { Auswaehlen(par, ocMode); }

    public void SetFill(bool par)
    {
        squareDM.Fill = par;
        zeichnen();
    }

    //merkt sich die gezogene Ecke (Anchor1..4) und gibt ihre alte Position zurueck
    public Vector3 BeginMovingJustAnchor(Transform anker, float x, float z)
    {
        // Anchor names carry the corner number 1 to 4, so Anchor3 becomes index 2; a name with no
        // number after Anchor makes int.Parse throw.
        bewegteEcke = int.Parse(anker.name.Substring("Anchor".Length)) - 1;
        return new Vector3(squareDM.Corners[bewegteEcke].x, 0, squareDM.Corners[bewegteEcke].y);
    }

    //die gezogene Ecke folgt, die gegenueberliegende bleibt, die beiden anderen passen sich an
    public void UpdateMovingJustAnchor(bool erstesAufziehen, float x, float z)
    {
        Vector2[] c = squareDM.Corners;
        int i = bewegteEcke, j = (i + 2) % 4;
        c[i] = new Vector2(x, z);
        // The corner's parity decides whether the next neighbour takes the opposite corner's x or
        // its y, which keeps the corners in order around the rectangle. For example, dragging
        // corner 0 to (0,0) with corner 2 at (4,3) puts corner 1 at (4,0) and corner 3 at (0,3).
        bool gerade = i % 2 == 0;
        c[(i + 1) % 4] = gerade ? new Vector2(c[j].x, c[i].y) : new Vector2(c[i].x, c[j].y);
        c[(i + 3) % 4] = gerade ? new Vector2(c[i].x, c[j].y) : new Vector2(c[j].x, c[i].y);
        zeichnen();
    }

    public void FinishMovingAnchor(bool erstesAufziehen, float x, float z)
    {
        UpdateMovingJustAnchor(erstesAufziehen, x, z);
    }

    //ein beim Erstellen nur angetipptes Rechteck bekommt eine Mindestgroesse
    public void FixSquareInitialSetup()
    {
        Vector2[] c = squareDM.Corners;
        // Less than 0.5 in either width or depth counts as only tapped.
        if (Mathf.Abs(c[2].x - c[0].x) < 0.5f || Mathf.Abs(c[2].y - c[0].y) < 0.5f)
        {
            bewegteEcke = 2;
            // Corner 2 is placed 2 beyond corner 0 in both x and z, which gives a 2 by 2 square.
            UpdateMovingJustAnchor(true, c[0].x + 2f, c[0].y + 2f);
        }
    }

    public override Vector3 GetMitte()
    {
        Vector2[] c = squareDM.Corners;
        // The centre is the midpoint of the diagonal from corner 0 to corner 2.
        return new Vector3(c[0].x + c[2].x, 0, c[0].y + c[2].y) / 2;
    }

    public override void Verschieben(Vector3 delta)
    {
        for (int i = 0; i < 4; i++)
            squareDM.Corners[i] += new Vector2(delta.x, delta.z);
        zeichnen();
    }

    protected override void zeichnen()
    {
        // The fifth point repeats corner 0, which closes the outline.
        Vector3[] punkte = new Vector3[5];
        for (int i = 0; i < 5; i++)
            punkte[i] = new Vector3(squareDM.Corners[i % 4].x, 0, squareDM.Corners[i % 4].y);
        linienzug(transform.Find("Form").GetComponent<LineRenderer>(), punkte);
        trefferflaeche(transform.Find("Form"), punkte[0], punkte[2]);
        for (int i = 0; i < 4; i++)
            setzePunkt("Anchor" + (i + 1), punkte[i].x, punkte[i].z);
        setzePunkt("CenterHandle", GetMitte().x, GetMitte().z);
        // The delete handle sits one unit past the centre in z.
        setzePunkt("Delete", GetMitte().x, GetMitte().z + 1f);
        Transform fuellung = transform.Find("Form/Fill");
        fuellung.position = GetMitte();
        // The fill is scaled to the rectangle's width and depth; Abs is needed because the corners
        // can lie in either order.
        fuellung.localScale = new Vector3(Mathf.Abs(punkte[2].x - punkte[0].x), Mathf.Abs(punkte[2].z - punkte[0].z), 1);
        fuellung.gameObject.SetActive(squareDM.Fill);
    }
}
