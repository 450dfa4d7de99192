/*
 * Holds a player's settings and ordered list of path waypoints. Time queries read timings straight
 * from the list: the first waypoint gives the start and the last the end, so both need a non-empty
 * list. DATAMODEL_FIXEN renumbers waypoint indices plus the icon and line indices in one pass and
 * reports whether anything changed.
 */
using System.Collections.Generic;

//Daten eines Spielers: Eigenschaften und sein Laufweg
[System.Serializable]
public class Spieler_DataModel
{
    public Spieler_DataModel()
    {
        SpielerWegpunkte = new List<SpielerWegpunkt>();
    }

    public Spieler_DataModel(short parID, short parBlock, SpeedSetting parSpeed, bool parRechtsHaender, SpielerPosition parPosition, short parNummer) : this()
    {
        SpielerID = parID;
        Block = parBlock;
        DefaultSpeedSetting = parSpeed;
        IstRechtsHaender = parRechtsHaender;
        SpielerPosition = parPosition;
        Nummer = parNummer;
    }

    public short SpielerID { get; set; }
    public SpielerPosition SpielerPosition { get; set; }
    public short Nummer { get; set; }
    public short Block { get; set; }
    public SpeedSetting DefaultSpeedSetting { get; set; }
    public bool IstRechtsHaender { get; set; }
    public List<SpielerWegpunkt> SpielerWegpunkte { get; set; }

    public Spieler_DataModel CloneMe()
    {
        // Deep copy: each waypoint is cloned along with its event.
        Spieler_DataModel clone = new Spieler_DataModel(SpielerID, Block, DefaultSpeedSetting, IstRechtsHaender, SpielerPosition, Nummer);
        foreach (SpielerWegpunkt item in SpielerWegpunkte)
            clone.SpielerWegpunkte.Add(item.CloneMe());
        return clone;
    }

    public SpielerWegpunkt GetLetzterWegpunkt()
    {
        return SpielerWegpunkte[SpielerWegpunkte.Count - 1];
    }

    public float GetMinZeit()
    {
        return SpielerWegpunkte[0].Timing;
    }

    public float GetMaxZeit()
    {
        return GetLetzterWegpunkt().Timing;
    }

    public float GetTimingBei(int parIndex)
    {
        return SpielerWegpunkte[parIndex].Timing;
    }

    //Alte Modelle: Indizes der Wegpunkte, Icons und Linien so nummerieren, wie sie beim Laden erzeugt werden
    public bool DATAMODEL_FIXEN()
    {
        bool geaendert = false;
        short icons = 0, linien = 0;
        for (short i = 0; i < SpielerWegpunkte.Count; i++)
        {
            SpielerWegpunkt wp = SpielerWegpunkte[i];
            short linie = wp.SpielerEvent.LinienIndex;
            short icon = wp.SpielerEvent.IconIndex;
            // Icon points get consecutive icon numbers and line -1; other points share a line
            // number that rises by one after each icon point.
            if (icon != -1)
            {
                icon = icons++;
                linie = -1;
            }
            else
            {
                // Example: icon, skate, skate, icon, skate yields icons 0, -1, -1, 1, -1 and lines
                // -1, 0, 0, -1, 1; points before the first icon get line -1.
                if (i > 0 && SpielerWegpunkte[i - 1].SpielerEvent.GetNotationIstIcon())
                    linien++;
                linie = (short)(linien - 1);
            }
            // Compared before the writes below, so a mismatch in any of the three indices makes
            // the method return true.
            geaendert |= wp.Index != i || icon != wp.SpielerEvent.IconIndex || linie != wp.SpielerEvent.LinienIndex;
            wp.Index = i;
            wp.SpielerEvent.IconIndex = icon;
            wp.SpielerEvent.LinienIndex = linie;
        }
        return geaendert;
    }
}
