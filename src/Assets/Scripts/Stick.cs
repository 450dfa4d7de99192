//Ein Stock auf dem Eis, drehbar
public class Stick : EisObjekt
{
    private Stick_DataModel dm;

    public void Initialisieren(Stick_DataModel par)
    {
        // Held by reference, so GetStickDM returns the same object passed in here.
        dm = par;
        // Starts unmarked in both marking modes.
        MarkStick(false, false);
    }

    public Stick_DataModel GetStickDM()
    {
        return dm;
    }

    public void MarkStick(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }
}
