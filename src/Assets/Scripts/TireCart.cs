//Ein Reifenwagen auf dem Eis
public class TireCart : EisObjekt
{
    private TireCart_DataModel dm;

    public void Initialisieren(TireCart_DataModel par)
    {
        // Held by reference, so GetTireCartDM returns the very object passed in here.
        dm = par;
        // Starts unmarked in both marking modes.
        MarkTireCart(false, false);
    }

    public TireCart_DataModel GetTireCartDM()
    {
        return dm;
    }

    public void MarkTireCart(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }

    public void SetTireCartFarbeAufSchwarz(bool par)
    {
        schwarzFaerben(par);
    }
}
