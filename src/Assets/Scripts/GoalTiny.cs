//Ein kleines Tor auf dem Eis, drehbar
public class GoalTiny : EisObjekt
{
    /// <summary>
    /// This data model is handed in by Initialisieren and is null until then.
    /// </summary>
    private GoalTiny_DataModel dm;

    public void Initialisieren(GoalTiny_DataModel par)
    {
        dm = par;
        // A new small goal starts unselected, with its handles off.
        MarkGoalTiny(false, false);
    }

    public GoalTiny_DataModel GetGoalTinyDM()
    {
        return dm;
    }

    public void MarkGoalTiny(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }
}
