/*
 * Holds one puck waypoint: index, 3D position, timing, and an optional link to a player and that
 * player's waypoint index, where -1 means no link.
 */
using UnityEngine;

//Ein Punkt einer Puck-Animation; BeteiligterSpielerID/SpielerWegpunktIndex verbinden ihn mit einem Spieler (-1 = frei)
[System.Serializable]
public class PuckWegpunkt
{
    public PuckWegpunkt() { }

    public PuckWegpunkt(short parIndex, Vector3 parPosition, float parTiming, short parSpielerID, short parSpielerWegpunktIndex)
    {
        Index = parIndex;
        Position = parPosition;
        Timing = parTiming;
        BeteiligterSpielerID = parSpielerID;
        SpielerWegpunktIndex = parSpielerWegpunktIndex;
    }

    public short Index { get; set; }
    public Vector3 Position { get; set; }
    public float Timing { get; set; }
    public short BeteiligterSpielerID { get; set; }
    public short SpielerWegpunktIndex { get; set; }

    public PuckWegpunkt CloneMe()
    {
        // Every property is a value type, the Vector3 included, so the shallow copy is fully
        // independent.
        return (PuckWegpunkt)MemberwiseClone();
    }
}
