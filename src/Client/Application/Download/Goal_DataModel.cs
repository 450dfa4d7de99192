//Daten eines Tores auf dem Eis
[System.Serializable]
public class Goal_DataModel
{
    /// <summary>
    /// Leaves GoalID, position and rotation at zero until the properties are set.
    /// </summary>
    public Goal_DataModel() { }

    public Goal_DataModel(short parID, float parStartX, float parStartZ, float parRotation)
    {
        GoalID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
        Rotation = parRotation;
    }

    public short GoalID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }
    public float Rotation { get; set; }

    public Goal_DataModel CloneMe()
    {
        // All four properties are value types, so the clone is fully separate.
        return (Goal_DataModel)MemberwiseClone();
    }
}
