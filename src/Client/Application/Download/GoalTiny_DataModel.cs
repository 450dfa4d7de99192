//Daten eines kleinen Tores auf dem Eis
[System.Serializable]
public class GoalTiny_DataModel
{
    /// <summary>
    /// Leaves the ID, position and rotation at zero.
    /// </summary>
    public GoalTiny_DataModel() { }

    public GoalTiny_DataModel(short parID, float parStartX, float parStartZ, float parRotation)
    {
        GoalTinyID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
        Rotation = parRotation;
    }

    public short GoalTinyID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }
    /// <summary>
    /// Rotation is stored as given, with no unit or range applied here.
    /// </summary>
    public float Rotation { get; set; }

    public GoalTiny_DataModel CloneMe()
    {
        // Every property is a value type, so this shallow copy shares nothing with the original.
        return (GoalTiny_DataModel)MemberwiseClone();
    }
}
