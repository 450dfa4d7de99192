/*
 * Stores a puck's movement as an ordered list of animations in its Puck_DataModel, each animation
 * being a list of timed waypoints. It draws one notation line for each pass, shot or dump-in. The
 * add methods append to the end, chaining timings from the starting player waypoint plus travel
 * distance at fixed speeds. Removal cuts the list from a given animation to the end. Playback
 * interpolates linearly between consecutive waypoints across all animations, so timings are
 * expected not to decrease. SetZeit moves the puck only while frei is set.
 */
using System.Collections.Generic;
using UnityEngine;

//Ein Puck (beim Ringette ein Ring) auf dem Eis. Seine Bewegung ist eine Folge von Animationen:
//Ruhe (STILL) an einer Stelle, Pass, Schuss oder Dump-In; jede Linien-Animation hat ihre Notationslinie
public class Puck : EisObjekt
{
    public GameObject NotationsLiniePrefab;

    /// <summary>
    /// Flight time is distance divided by speed: a 30 m pass takes 2 s and a 30 m shot takes 1 s.
    /// </summary>
    private const float passGeschwindigkeit = 15f, schussGeschwindigkeit = 30f; //Meter pro Sekunde
    private Puck_DataModel puckDM;
    private bool frei = true;
    /// <summary>
    /// Holds the line transforms, indexed by each animation's LinienIndex, so an animation's index
    /// has to match its line's position in this list.
    /// </summary>
    private List<Transform> linien = new List<Transform>();

    public void Initialisieren(Puck_DataModel par)
    {
        puckDM = par;
        // The selected sport decides which of the two sprites is shown.
        bool ring = Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE;
        transform.Find("Container/RingSprite").GetComponent<SpriteRenderer>().enabled = ring;
        transform.Find("Container/PuckSprite").GetComponent<SpriteRenderer>().enabled = !ring;
        MarkPuck(false, false);
    }

    public Puck_DataModel GetPuckDM() { return puckDM; }
    public short GetPuckID() { return puckDM.PuckID; }
    public void SetFrei(bool par) { frei = par; }
    public bool GetFrei() { return frei; }
    public void SetPlay(bool par) { }

    public void MarkPuck(bool par, bool ocMode)
    {
        // The delete handle stays hidden while the field data reports puck events with players for
        // this puck.
        markieren(par, ocMode, !Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM().HatPuckEventsMitSpielern(puckDM.PuckID));
    }

    #region Animationen anlegen
    public void RuheZeitAnimationHinzufuegen(Vector3 pos, float bisZeit)
    {
        // A rest starts where the previous animation ends, or at 0 if it is the first animation.
        float von = puckDM.PuckAnimationen.Count == 0 ? 0 : GetEndTime();
        PuckAnimation ruhe = neueAnimation(PuckAnimationType.STILL, -1);
        ruhe.Wegpunkte.Add(new PuckWegpunkt(0, pos, von, -1, -1));
        // Max stops a rest from ending before it starts: von 4 with bisZeit 3 gives a zero-length
        // rest at 4.
        ruhe.Wegpunkte.Add(new PuckWegpunkt(1, pos, Mathf.Max(von, bisZeit), -1, -1));
    }

    //ein Spieler nimmt den ruhenden Puck zur Zeit timing auf
    public void LetzteRuheZeitAnimationBearbeiten(float timing, short spielerID, short spielerWegpunktIndex)
    {
        // This edits the last waypoint of whatever animation is last, so it only fits while the
        // rest is the last animation.
        PuckWegpunkt ende = GetLetztenPuckWegpunkt();
        ende.Timing = timing;
        ende.BeteiligterSpielerID = spielerID;
        ende.SpielerWegpunktIndex = spielerWegpunktIndex;
    }

    //die Aufnahme wurde entfernt: der Puck bleibt wieder frei liegen
    public void LetzteAnimationAnpassen()
    {
        PuckWegpunkt ende = GetLetztenPuckWegpunkt();
        ende.BeteiligterSpielerID = -1;
        ende.SpielerWegpunktIndex = -1;
        // The rest is stretched to at least GetMaxZeit, so the puck lies still until then.
        ende.Timing = Mathf.Max(ende.Timing, Singleton<SpielfeldLogik>.Instance.GetMaxZeit());
    }

    public float PassAnimationHinzufuegen(short vonSpielerID, SpielerWegpunkt vonWegpunkt, short nachSpielerID, SpielerWegpunkt nachWegpunkt)
    {
        PuckAnimation pass = linienAnimation(PuckAnimationType.PASS, LinienType.PUCK_PASS, vonSpielerID, vonWegpunkt);
        // Flight time is distance divided by pass speed: starting at timing 2 over 15 m, the pass
        // ends at 3.
        float ende = vonWegpunkt.Timing + Vector3.Distance(vonWegpunkt.Position, nachWegpunkt.Position) / passGeschwindigkeit;
        //die Annahme wird der naechste Wegpunkt des Empfaengers (ein End-Wegpunkt wird durch sie ersetzt)
        short annahmeIndex = (short)(nachWegpunkt.SpielerEvent.GetIstEnde() ? nachWegpunkt.Index : nachWegpunkt.Index + 1);
        pass.Wegpunkte.Add(new PuckWegpunkt(1, nachWegpunkt.Position, ende, nachSpielerID, annahmeIndex));
        linieZeichnen(pass, LinienType.PUCK_PASS);
        return ende;
    }

    public float SchussAnimationHinzufuegen(short spielerID, SpielerWegpunkt vonWegpunkt, Vector3 ziel)
    {
        PuckAnimation schuss = linienAnimation(PuckAnimationType.SHOT, LinienType.PUCK_SHOT, spielerID, vonWegpunkt);
        float ende = vonWegpunkt.Timing + Vector3.Distance(vonWegpunkt.Position, ziel) / schussGeschwindigkeit;
        // A shot ends with no player, so the puck lies free at the target.
        schuss.Wegpunkte.Add(new PuckWegpunkt(1, ziel, ende, -1, -1));
        linieZeichnen(schuss, LinienType.PUCK_SHOT);
        return ende;
    }

    public float DumpInAnimationHinzufuegen(short spielerID, SpielerWegpunkt vonWegpunkt, List<Vector3> stellen)
    {
        PuckAnimation dump = linienAnimation(PuckAnimationType.DUMP, LinienType.PUCK_DUMP_IN, spielerID, vonWegpunkt);
        float zeit = vonWegpunkt.Timing;
        Vector3 letzte = vonWegpunkt.Position;
        foreach (Vector3 stelle in stellen)
        {
            // Each leg is timed by its own length: legs of 15 m and then 30 m starting at timing 1
            // arrive at 2 and then at 4.
            zeit += Vector3.Distance(letzte, stelle) / passGeschwindigkeit;
            // Waypoint indices continue from 1, because the start waypoint is 0.
            dump.Wegpunkte.Add(new PuckWegpunkt((short)dump.Wegpunkte.Count, stelle, zeit, -1, -1));
            letzte = stelle;
        }
        linieZeichnen(dump, LinienType.PUCK_DUMP_IN);
        return zeit;
    }

    private PuckAnimation neueAnimation(PuckAnimationType typ, short linienIndex)
    {
        PuckAnimation animation = new PuckAnimation((short)puckDM.PuckAnimationen.Count, typ, linienIndex);
        puckDM.PuckAnimationen.Add(animation);
        return animation;
    }

    private PuckAnimation linienAnimation(PuckAnimationType typ, LinienType linienTyp, short spielerID, SpielerWegpunkt vonWegpunkt)
    {
        // The line index is read before linieZeichnen adds the line, so it equals that line's
        // position in linien.
        PuckAnimation animation = neueAnimation(typ, (short)linien.Count);
        // The start waypoint records the player and their waypoint index, which findeAnimationVon
        // later searches for.
        animation.Wegpunkte.Add(new PuckWegpunkt(0, vonWegpunkt.Position, vonWegpunkt.Timing, spielerID, vonWegpunkt.Index));
        return animation;
    }

    //Notationslinie einer geladenen Animation erzeugen; 1 wenn die Animation nicht gezeichnet werden kann
    public int PuckLinieLaden(PuckAnimation animation, LinienType typ)
    {
        // Lines must be loaded in animation order. An animation whose line index does not equal
        // the current line count, or that has fewer than two waypoints, is refused with 1.
        if (animation.Wegpunkte.Count < 2 || animation.LinienIndex != linien.Count)
            return 1;
        linieZeichnen(animation, typ);
        return 0;
    }

    private void linieZeichnen(PuckAnimation animation, LinienType typ)
    {
        GameObject linie = Instantiate(NotationsLiniePrefab);
        linie.transform.parent = transform.Find("BewegungsPfade");
        linie.GetComponent<NotationsLinie>().Index = (short)linien.Count;
        // The line runs straight from the first waypoint to the last, so a dump-in's middle points
        // are not drawn.
        linie.GetComponent<NotationsLinie>().SetzeGerade(typ, animation.Wegpunkte[0].Position, animation.GetLetzenPuckWegpunkt().Position);
        linien.Add(linie.transform);
    }
    #endregion

    #region Animationen entfernen und pruefen
    //entfernt die Animation, die mit diesem Wegpunkt des Spielers beginnt, und alle danach
    public void AllePuckAnimationenEntfernenAbDerjenigenMit(short spielerID, short spielerWegpunktIndex)
    {
        int ab = findeAnimationVon(spielerID, spielerWegpunktIndex);
        if (ab < 0)
            return;
        // Going backwards removes the highest line indices first, which keeps linien aligned as
        // long as line indices rise in animation order.
        for (int i = puckDM.PuckAnimationen.Count - 1; i >= ab; i--)
        {
            short linie = puckDM.PuckAnimationen[i].LinienIndex;
            if (linie != -1)
            {
                Destroy(linien[linie].gameObject);
                linien.RemoveAt(linie);
            }
            puckDM.PuckAnimationen.RemoveAt(i);
        }
    }

    //hat nach der Abgabe an diesem Wegpunkt ein anderer Spieler den Puck weitergespielt?
    public bool HatPuckWeitereZweigeNachAbgabeAnimation(short spielerID, SpielerWegpunkt wegpunkt)
    {
        int ab = findeAnimationVon(spielerID, wegpunkt.Index);
        // The ab >= 0 test ends the loop at once when no animation starts at that waypoint, so the
        // result is false.
        for (int i = ab + 1; ab >= 0 && i < puckDM.PuckAnimationen.Count; i++)
            if (puckDM.PuckAnimationen[i].Wegpunkte[0].BeteiligterSpielerID != -1)
                return true;
        return false;
    }

    private int findeAnimationVon(short spielerID, int spielerWegpunktIndex)
    {
        for (int i = 0; i < puckDM.PuckAnimationen.Count; i++)
        {
            // Only start waypoints are compared, so a player who appears only as a receiver is not
            // found, and the first match wins.
            PuckWegpunkt start = puckDM.PuckAnimationen[i].Wegpunkte[0];
            if (start.BeteiligterSpielerID == spielerID && start.SpielerWegpunktIndex == spielerWegpunktIndex)
                return i;
        }
        return -1;
    }
    #endregion

    #region Abspielen
    public PuckWegpunkt GetLetztenPuckWegpunkt()
    {
        return puckDM.GetLetztePuckAnimation().GetLetzenPuckWegpunkt();
    }

    public float GetEndTime()
    {
        return GetLetztenPuckWegpunkt().Timing;
    }

    public float GetStartTimingDerLetztenPuckAnimation()
    {
        return puckDM.GetLetztePuckAnimation().Wegpunkte[0].Timing;
    }

    //bewegt den freien (nicht am Stock klebenden) Puck an seine Stelle zur Zeit
    public void SetZeit(float zeit)
    {
        if (frei)
            transform.localPosition = GetPositionZurZeit(zeit);
    }

    public Vector3 GetPositionZurZeit(float zeit)
    {
        // This needs at least one animation with a waypoint; the very first waypoint is the
        // starting point.
        PuckWegpunkt vorher = puckDM.PuckAnimationen[0].Wegpunkte[0];
        foreach (PuckAnimation animation in puckDM.PuckAnimationen)
            foreach (PuckWegpunkt wp in animation.Wegpunkte)
            {
                // The first waypoint at or after the time closes the segment. A span of zero or
                // less returns that waypoint, which avoids dividing by zero. For example, from
                // (0,0,0) at 1 to (10,0,0) at 3, time 2 gives (5,0,0).
                if (wp.Timing >= zeit)
                    return wp.Timing <= vorher.Timing ? wp.Position : Vector3.Lerp(vorher.Position, wp.Position, (zeit - vorher.Timing) / (wp.Timing - vorher.Timing));
                vorher = wp;
            }
        // After the last waypoint the puck stays at its final position.
        return vorher.Position;
    }

    public void SetPuckAnLetztePosition()
    {
        aufsEis(GetLetztenPuckWegpunkt().Position);
    }

    public void ResetToStart()
    {
        // Resetting also sets frei again, so SetZeit moves the puck once more.
        frei = true;
        aufsEis(new Vector3(puckDM.StartX, 0, puckDM.StartZ));
    }

    //auch vom Stock eines Spielers weg zurueck aufs Eis
    private void aufsEis(Vector3 pos)
    {
        // worldPositionStays is true, but localPosition is set right afterwards, so only the
        // change of parent has a lasting effect.
        transform.SetParent(Singleton<SpielfeldLogik>.Instance.transform, true);
        transform.localPosition = pos;
    }

    //Linien von Animationen, die erst nach der Zeit beginnen, ausblenden
    public void AlleLinienAusblendenAbStartZeit(float zeit)
    {
        foreach (PuckAnimation animation in puckDM.PuckAnimationen)
            if (animation.LinienIndex != -1)
                foreach (Renderer r in linien[animation.LinienIndex].GetComponentsInChildren<Renderer>())
                    r.enabled = animation.Wegpunkte[0].Timing < zeit;
    }
    #endregion
}
