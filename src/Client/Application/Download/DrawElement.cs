//Gemeinsame Daten aller Zeichnungen (Linie, Rechteck, Kreis, Text): Aussehen und Sichtbarkeit im Ablauf
[System.Serializable]
public class DrawElement
{
    public DrawElement() { }

    public DrawElement(short parID, short parSize, short parColor, bool parFill)
    {
        DrawingID = parID;
        Size = parSize;
        Color = parColor;
        Fill = parFill;
        ShowOnExit = true;
    }

    public short DrawingID { get; set; }
    public short Size { get; set; }
    public short Color { get; set; }
    public bool Fill { get; set; }
    public bool EndTimingHasBeenEdited { get; set; }
    public float StartTiming { get; set; }
    public float EndTiming { get; set; }
    public bool StartFade { get; set; }
    public bool EndFade { get; set; }
    public bool ShowOnExit { get; set; }

    //ohne eigenes Ende bleibt die Zeichnung bis zum Schluss des Ablaufs
    public float GetEffektiveEndZeit()
    {
        return EndTimingHasBeenEdited ? EndTiming : Singleton<SpielfeldLogik>.Instance.GetMaxZeit();
    }
}
