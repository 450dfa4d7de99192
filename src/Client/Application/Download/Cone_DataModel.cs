//Daten eines Hütchens auf dem Eis
[System.Serializable]
public class Cone_DataModel
{
    /// <summary>
    /// Leaves ConeID and both coordinates at zero.
    /// </summary>
    public Cone_DataModel() { }

    public Cone_DataModel(short parID, float parStartX, float parStartZ)
    {
        ConeID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
    }

    public short ConeID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }

    public Cone_DataModel CloneMe()
    {
        // Every property is a value type, so this shallow copy shares nothing with the original.
        return (Cone_DataModel)MemberwiseClone();
    }
}
