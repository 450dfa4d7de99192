//Daten eines Reifens auf dem Eis
[System.Serializable]
public class Tire_DataModel
{
    /// <summary>
    /// Leaves TireID and both coordinates at zero.
    /// </summary>
    public Tire_DataModel() { }

    public Tire_DataModel(short parID, float parStartX, float parStartZ)
    {
        TireID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
    }

    public short TireID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }

    public Tire_DataModel CloneMe()
    {
        // All properties are value types, so the clone is fully separate.
        return (Tire_DataModel)MemberwiseClone();
    }
}
