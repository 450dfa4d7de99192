//Daten eines Textes auf dem Eis
[System.Serializable]
public class DrawText_DataModel : DrawElement
{
    public DrawText_DataModel()
    {
        Text = "";
    }

    /// <summary>
    /// Passes the shared appearance values to DrawElement, whose constructor also sets ShowOnExit
    /// to true.
    /// </summary>
    public DrawText_DataModel(short parID, short parSize, short parColor, bool parFill, string parText, float parStartX, float parStartZ, float parRotation, bool parBold)
        : base(parID, parSize, parColor, parFill)
    {
        // Text is stored as given; only the parameterless constructor starts it as an empty string
        // rather than null.
        Text = parText;
        StartX = parStartX;
        StartZ = parStartZ;
        Rotation = parRotation;
        Bold = parBold;
    }

    public string Text { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }
    public float Rotation { get; set; }
    public bool Bold { get; set; }

    public DrawText_DataModel CloneMe()
    {
        // Text is shared with the clone, yet strings cannot be changed in place.
        return (DrawText_DataModel)MemberwiseClone();
    }
}
