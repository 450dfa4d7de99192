//Ein Reifen auf dem Eis
public class Tire : EisObjekt
{
    private Tire_DataModel dm;

    public void Initialisieren(Tire_DataModel par)
    {
        // Held by reference, so GetTireDM returns the very object passed in here.
        dm = par;
        // Starts unmarked in both marking modes.
        MarkTire(false, false);
    }

    public Tire_DataModel GetTireDM()
    {
        return dm;
    }

    public void MarkTire(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }

    public void SetTireFarbeAufSchwarz(bool par)
    {
        schwarzFaerben(par);
    }
}
