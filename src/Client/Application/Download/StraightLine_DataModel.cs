//Daten einer geraden Linie mit optionalen Pfeilen
[System.Serializable]
public class StraightLine_DataModel : DrawElement
{
    /// <summary>
    /// Leaves both ends at zero and both arrows off; StraightLine.FixLineInitialSetup stretches a
    /// line this short to 2 units along x.
    /// </summary>
    public StraightLine_DataModel() { }

    /// <summary>
    /// Unlike the parameterless constructor, this one reaches DrawElement's full constructor, which
    /// sets ShowOnExit to true.
    /// </summary>
    public StraightLine_DataModel(short parID, short parSize, short parColor, bool parFill, float parStartX, float parStartZ, float parEndX, float parEndZ, bool parStartArrow, bool parEndArrow)
        : base(parID, parSize, parColor, parFill)
    {
        StartX = parStartX;
        StartZ = parStartZ;
        EndX = parEndX;
        EndZ = parEndZ;
        StartArrow = parStartArrow;
        EndArrow = parEndArrow;
    }

    public float StartX { get; set; }
    public float StartZ { get; set; }
    public float EndX { get; set; }
    public float EndZ { get; set; }
    public bool StartArrow { get; set; }
    public bool EndArrow { get; set; }

    public StraightLine_DataModel CloneMe()
    {
        // Only value-type properties, so a shallow copy is a full copy.
        return (StraightLine_DataModel)MemberwiseClone();
    }
}
