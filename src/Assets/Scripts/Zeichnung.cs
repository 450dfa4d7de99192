using UnityEngine;

//Gemeinsames der Zeichnungen auf dem Eis (Linie, Rechteck, Kreis, Text): Aussehen, Auswahl,
//Sichtbarkeit im Ablauf und Verschieben. Die Form liegt im Kind "Form", die Griffe daneben.
public abstract class Zeichnung : MonoBehaviour
{
    protected static readonly Color[] farben = { Color.black, Color.red, Color.blue, new Color(0f, 0.6f, 0f), Color.yellow, Color.white };
    private const float blendZeit = 0.5f;

    protected abstract DrawElement element { get; }
    public abstract DrawingType Typ { get; }

    //Mitte der Zeichnung auf dem Eis und Verschieben aller ihrer Punkte
    public abstract Vector3 GetMitte();
    public abstract void Verschieben(Vector3 delta);

    //Form und Griffe nach den Daten neu setzen
    protected abstract void zeichnen();

    public DrawObjectBehaviour GetDrawObjectBehaviour()
    {
        return GetComponent<DrawObjectBehaviour>();
    }

    public void SetSize(short par)
    {
        element.Size = par;
        zeichnen();
    }

    public void SetColor(short par)
    {
        element.Color = par;
        setAlpha(1f);
    }

    protected Color farbe(float alpha)
    {
        Color c = farben[Mathf.Clamp(element.Color - 1, 0, farben.Length - 1)];
        c.a = alpha;
        return c;
    }

    protected virtual void setAlpha(float alpha)
    {
        foreach (LineRenderer linie in transform.GetComponentsInChildren<LineRenderer>(true))
        {
            linie.startColor = farbe(alpha);
            linie.endColor = farbe(alpha);
        }
        foreach (SpriteRenderer sprite in transform.Find("Form").GetComponentsInChildren<SpriteRenderer>(true))
            sprite.color = farbe(alpha * 0.4f);
    }

    //Auswahl: Anker und Loeschen-Griff zeigen
    public virtual void Auswaehlen(bool par, bool ocMode)
    {
        foreach (Transform kind in transform)
            if (kind.tag == "Anchor" || kind.tag == "Delete")
            {
                kind.GetComponent<Renderer>().enabled = par && ocMode;
                kind.GetComponent<Collider>().enabled = par && ocMode;
            }
        transform.Find("CenterHandle").GetComponent<ColorSetter>().SetUnitySpriteColor(par ? (ocMode ? 2 : 1) : 3);
    }

    public void MakeVisible(bool sichtbar, bool deckend)
    {
        foreach (Renderer r in transform.Find("Form").GetComponentsInChildren<Renderer>(true))
            r.enabled = sichtbar;
        if (deckend)
            setAlpha(1f);
    }

    public void SwitchOnExitVisibility()
    {
        element.ShowOnExit = !element.ShowOnExit;
        MakeVisible(element.ShowOnExit, true);
    }

    //sichtbar zwischen Start- und Endzeit, mit Ein- und Ausblenden falls gewuenscht
    public void Blend(float zeit)
    {
        float ende = element.GetEffektiveEndZeit();
        bool sichtbar = zeit >= element.StartTiming && zeit <= ende;
        MakeVisible(sichtbar, false);
        float alpha = 1f;
        if (element.StartFade)
            alpha = Mathf.Min(alpha, (zeit - element.StartTiming) / blendZeit);
        if (element.EndFade)
            alpha = Mathf.Min(alpha, (ende - zeit) / blendZeit);
        setAlpha(Mathf.Clamp01(alpha));
    }

    public void ActivateHandle_InitialSetup()
    {
        zeichnen();
        GetDrawObjectBehaviour().CenterHandleActivate(true);
    }

    protected void setzePunkt(string kind, float x, float z)
    {
        transform.Find(kind).localPosition = new Vector3(x, 0.05f, z);
    }

    //die Form als Linienzug durch die Punkte (y knapp ueber dem Eis)
    protected void linienzug(LineRenderer linie, Vector3[] punkte)
    {
        linie.positionCount = punkte.Length;
        for (int i = 0; i < punkte.Length; i++)
            linie.SetPosition(i, new Vector3(punkte[i].x, 0.05f, punkte[i].z));
        linie.startWidth = 0.1f * element.Size;
        linie.endWidth = 0.1f * element.Size;
    }

    //Trefferflaeche der Form: Box ueber den Punkten
    protected void trefferflaeche(Transform form, Vector3 a, Vector3 b)
    {
        BoxCollider box = form.GetComponent<BoxCollider>();
        box.center = (a + b) / 2;
        box.size = new Vector3(Mathf.Abs(b.x - a.x) + 0.1f * element.Size, 0.1f, Mathf.Abs(b.z - a.z) + 0.1f * element.Size);
    }
}
