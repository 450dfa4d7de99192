/*
 * Holds a puck's start point and its animations in order. CloneMe clones every animation and,
 * through it, every waypoint, while WirdVonMehrerernSpielernVerwendet scans all waypoints for
 * linked players.
 */
using System.Collections.Generic;

//Daten eines Pucks: Startposition und seine Animationen nacheinander
[System.Serializable]
public class Puck_DataModel
{
    public Puck_DataModel()
    {
        PuckAnimationen = new List<PuckAnimation>();
    }

    public Puck_DataModel(short parID, float parStartX, float parStartZ) : this()
    {
        PuckID = parID;
        StartX = parStartX;
        StartZ = parStartZ;
    }

    public short PuckID { get; set; }
    public float StartX { get; set; }
    public float StartZ { get; set; }
    public List<PuckAnimation> PuckAnimationen { get; set; }

    public Puck_DataModel CloneMe()
    {
        Puck_DataModel clone = new Puck_DataModel(PuckID, StartX, StartZ);
        foreach (PuckAnimation item in PuckAnimationen)
            clone.PuckAnimationen.Add(item.CloneMe());
        return clone;
    }

    public PuckAnimation GetLetztePuckAnimation()
    {
        // Throws on an empty list, as the last-waypoint lookup in PuckAnimation does.
        return PuckAnimationen[PuckAnimationen.Count - 1];
    }

    public bool WirdVonMehrerernSpielernVerwendet()
    {
        // Counts distinct player IDs, skipping -1; e.g. waypoints linked to players 3, 3 and 5
        // give a set of two, so true.
        HashSet<short> spieler = new HashSet<short>();
        foreach (PuckAnimation animation in PuckAnimationen)
            foreach (PuckWegpunkt wp in animation.Wegpunkte)
                if (wp.BeteiligterSpielerID != -1)
                    spieler.Add(wp.BeteiligterSpielerID);
        return spieler.Count > 1;
    }
}
