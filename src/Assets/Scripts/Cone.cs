//Ein Huetchen auf dem Eis
public class Cone : EisObjekt
{
    /// <summary>
    /// This data model is handed in by Initialisieren and is null until then.
    /// </summary>
    private Cone_DataModel dm;

    public void Initialisieren(Cone_DataModel par)
    {
        dm = par;
        // A new cone starts unselected, with its select sprite in the inactive color and its
        // handles off.
        MarkCone(false, false);
    }

    public Cone_DataModel GetConeDM()
    {
        return dm;
    }

    public void MarkCone(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }

    public void SetConeFarbeAufSchwarz(bool par)
    {
        schwarzFaerben(par);
    }
}
