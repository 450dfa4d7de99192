/*
 * Stores one section of puck motion: its kind, a line index and the ordered waypoints. CloneMe
 * rebuilds the section and clones each waypoint, so the copy's list and entries are independent of
 * the original.
 */
using System.Collections.Generic;

//Ein Abschnitt der Puckbewegung (Ruhe, Pass, Schuss, Dump-In) mit seinen Wegpunkten
[System.Serializable]
public class PuckAnimation
{
    public PuckAnimation()
    {
        Wegpunkte = new List<PuckWegpunkt>();
    }

    public PuckAnimation(short parIndex, PuckAnimationType parType, short parLinienIndex) : this()
    {
        Index = parIndex;
        PuckAnimationType = parType;
        LinienIndex = parLinienIndex;
    }

    public short Index { get; set; }
    public short LinienIndex { get; set; }
    public PuckAnimationType PuckAnimationType { get; set; }
    public List<PuckWegpunkt> Wegpunkte { get; set; }

    public PuckAnimation CloneMe()
    {
        PuckAnimation clone = new PuckAnimation(Index, PuckAnimationType, LinienIndex);
        foreach (PuckWegpunkt item in Wegpunkte)
            clone.Wegpunkte.Add(item.CloneMe());
        return clone;
    }

    public PuckWegpunkt GetLetzenPuckWegpunkt()
    {
        // Throws when the list is empty; callers need at least one waypoint.
        return Wegpunkte[Wegpunkte.Count - 1];
    }
}
