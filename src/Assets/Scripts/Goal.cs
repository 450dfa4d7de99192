//Ein Tor auf dem Eis, drehbar
public class Goal : EisObjekt
{
    /// <summary>
    /// This data model is handed in by Initialisieren and is null until then.
    /// </summary>
    private Goal_DataModel dm;

    public void Initialisieren(Goal_DataModel par)
    {
        dm = par;
        // A new goal starts unselected, with its select sprite inactive and its handles off.
        MarkGoal(false, false);
    }

    public Goal_DataModel GetGoalDM()
    {
        return dm;
    }

    public void MarkGoal(bool par, bool ocMode)
    {
        markieren(par, ocMode);
    }

    public void SetGoalFarbeAufSchwarz(bool par)
    {
        schwarzFaerben(par);
    }
}
