/*
 * Holds an ellipse drawing's four edge points as x/z pairs on the ice, on top of the shared
 * DrawElement data. CloneMe copies the Edges array as well, so moving a clone's points leaves the
 * original untouched.
 */
using UnityEngine;

//Daten eines Kreises (einer Ellipse) mit seinen vier Randpunkten (x/z auf dem Eis)
[System.Serializable]
public class Circle_DataModel : DrawElement
{
    public Circle_DataModel()
    {
        Edges = new Vector2[4];
    }

    public Circle_DataModel(short parID, short parSize, short parColor, bool parFill, float x1, float z1, float x2, float z2, float x3, float z3, float x4, float z4)
        : base(parID, parSize, parColor, parFill)
    {
        Edges = new Vector2[] { new Vector2(x1, z1), new Vector2(x2, z2), new Vector2(x3, z3), new Vector2(x4, z4) };
    }

    public Vector2[] Edges { get; set; }

    public Circle_DataModel CloneMe()
    {
        Circle_DataModel clone = (Circle_DataModel)MemberwiseClone();
        clone.Edges = (Vector2[])Edges.Clone();
        return clone;
    }
}
