//Daten einer Bande (Rink Divider) auf dem Eis
[System.Serializable]
public class RinkDiv_DataModel
{
    /// <summary>
    /// Leaves RinkDivID, position and rotation at zero.
    /// </summary>
    public RinkDiv_DataModel() { }

    public RinkDiv_DataModel(short parID, float parStartX, float parStartZ, float parRotation)
    {
        RinkDivID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
        Rotation = parRotation;
    }

    public short RinkDivID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }
    /// <summary>
    /// Stored as given; no unit or range is applied here.
    /// </summary>
    public float Rotation { get; set; }

    public RinkDiv_DataModel CloneMe()
    {
        // Every property is a value type, so the shallow copy shares nothing.
        return (RinkDiv_DataModel)MemberwiseClone();
    }
}
