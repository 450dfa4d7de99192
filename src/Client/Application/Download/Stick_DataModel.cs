//Daten eines Stocks auf dem Eis
[System.Serializable]
public class Stick_DataModel
{
    /// <summary>
    /// Leaves StickID, position and rotation at zero.
    /// </summary>
    public Stick_DataModel() { }

    public Stick_DataModel(short parID, float parStartX, float parStartZ, float parRotation)
    {
        StickID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
        Rotation = parRotation;
    }

    public short StickID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }
    /// <summary>
    /// Stored as given; no unit or range is applied here.
    /// </summary>
    public float Rotation { get; set; }

    public Stick_DataModel CloneMe()
    {
        // Every property is a value type, so this shallow copy shares nothing.
        return (Stick_DataModel)MemberwiseClone();
    }
}
