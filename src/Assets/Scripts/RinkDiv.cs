//Eine Bande (Rink Divider) auf dem Eis, drehbar
public class RinkDiv : EisObjekt
{
    /// <summary>
    /// This data model is handed in by Initialisieren and is null until then.
    /// </summary>
    private RinkDiv_DataModel dm;

    public void Initialisieren(RinkDiv_DataModel par)
    {
        dm = par;
        // A new rink divider starts unselected, with its select sprite inactive and its handles
        // off.
        MarkRinkDiv(false, false);
    }

    public RinkDiv_DataModel GetRinkDivDM()
    {
        return dm;
    }

    public void MarkRinkDiv(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }

    public void SetRinkDivFarbeAufSchwarz(bool par)
    {
        schwarzFaerben(par);
    }
}
