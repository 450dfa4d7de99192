/*
 * Holds a rectangle drawing's four corners as x/z pairs on the ice, on top of the shared
 * DrawElement data. CloneMe copies the Corners array too, so editing a clone's corners leaves the
 * original unchanged.
 */
using UnityEngine;

//Daten eines Rechtecks mit seinen vier Ecken (x/z auf dem Eis)
[System.Serializable]
public class Square_DataModel : DrawElement
{
    public Square_DataModel()
    {
        Corners = new Vector2[4];
    }

    public Square_DataModel(short parID, short parSize, short parColor, bool parFill, float x1, float z1, float x2, float z2, float x3, float z3, float x4, float z4)
        : base(parID, parSize, parColor, parFill)
    {
        Corners = new Vector2[] { new Vector2(x1, z1), new Vector2(x2, z2), new Vector2(x3, z3), new Vector2(x4, z4) };
    }

    public Vector2[] Corners { get; set; }

    public Square_DataModel CloneMe()
    {
        Square_DataModel clone = (Square_DataModel)MemberwiseClone();
        clone.Corners = (Vector2[])Corners.Clone();
        return clone;
    }
}
