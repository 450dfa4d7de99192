//Eine freie Zeichnung (Freihand-Zeichnen ist im Creator noch nicht aktiv; geladen wird sie wie die anderen Zeichnungen)
public class FreeDraw : Zeichnung
{
    private FreeDraw_DataModel freeDrawDM;

    protected override DrawElement element { get { return freeDrawDM; } }
    public override DrawingType Typ { get { return DrawingType.Line; } }

    public void Initialisieren(FreeDraw_DataModel par)
    {
        freeDrawDM = par;
        MakeVisible(true, true);
    }

    public FreeDraw_DataModel GetFreeDrawDM() { return freeDrawDM; }

    public override UnityEngine.Vector3 GetMitte() { return transform.position; }

    public override void Verschieben(UnityEngine.Vector3 delta) { transform.position += delta; }

    protected override void zeichnen() { }
}
