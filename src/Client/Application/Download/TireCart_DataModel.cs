//Daten eines Reifenwagens auf dem Eis
[System.Serializable]
public class TireCart_DataModel
{
    /// <summary>
    /// Leaves TireCartID and both coordinates at zero.
    /// </summary>
    public TireCart_DataModel() { }

    public TireCart_DataModel(short parID, float parStartX, float parStartZ)
    {
        TireCartID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
    }

    public short TireCartID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }

    public TireCart_DataModel CloneMe()
    {
        // All properties are value types, so the clone shares nothing with the original.
        return (TireCart_DataModel)MemberwiseClone();
    }
}
