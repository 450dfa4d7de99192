using System;
using System.Collections.Generic;

//Spielfeld_DataModel dient als Datencontainer, in dem alle Information für ein aktuelles Spielfeld gespeichert sind.
//Diese Klasse soll auch Schnittstelle für den Transfer von dem Speicherformat in das Serialize Format dienen.
[System.Serializable]
public class Spielfeld_DataModel
{
    #region private variables

    //Container, fassen jede der einzelnen Spielfeldelemente zusammen

    private List<Spieler_DataModel> spielerListe;
    /// <summary>
    /// Each list holds one kind of field element; the AddNew* and Remove* methods below keep them
    /// in step with the matching naechste*ID counter.
    /// </summary>
    private List<Puck_DataModel> puckListe;
    private List<Cone_DataModel> coneListe;
    private List<Tire_DataModel> tireListe;
    private List<TireCart_DataModel> tireCartListe;
    private List<RinkDiv_DataModel> rinkDivListe;
    private List<Goal_DataModel> goalListe;
    private List<GoalTiny_DataModel> goalTinyListe;
    private List<Stick_DataModel> stickListe;
    private List<StraightLine_DataModel> linieListe;
    private List<Square_DataModel> squareListe;
    private List<Circle_DataModel> circleListe;
    private List<DrawText_DataModel> textListe;

    //naechste ids werden bei jedem Hinzufuegen um eins erhoeht
    private short naechsteSpielerID;
    /// <summary>
    /// These are short counters, so incrementing past 32767 wraps to -32768 in an unchecked
    /// context.
    /// </summary>
    private short naechstePuckID;
    private short naechsteConeID;
    private short naechsteTireID;
    private short naechsteTireCartID;
    private short naechsteRinkDivID;
    private short naechsteGoalID;
    private short naechsteGoalTinyID;
    private short naechsteStickID;
    private short naechsteLinieID;
    private short naechsteSquareID;
    private short naechsteCircleID;
    private short naechsteTextID;

    //Wird gebraucht falls in der Zukunft Änderung am Format vorgenommen werden,
    //ohne, dass es zu Kompatibilitätsproblemen kommt
    private short version;

    //speichere Kamerasetting pro Board
    private CameraSetting camSetting;

    #endregion

    //Default Konstruktor
    public Spielfeld_DataModel()
    {
        // All lists start empty and non-null, so the Add, Remove and lookup methods can run at
        // once. The public setters can replace them later, so this holds only until one of those
        // is used.
        spielerListe = new List<Spieler_DataModel>();
        puckListe = new List<Puck_DataModel>();
        coneListe = new List<Cone_DataModel>();
        tireListe = new List<Tire_DataModel>();
        tireCartListe = new List<TireCart_DataModel>();
        rinkDivListe = new List<RinkDiv_DataModel>();
        goalListe = new List<Goal_DataModel>();
        goalTinyListe = new List<GoalTiny_DataModel>();
        stickListe = new List<Stick_DataModel>();
        linieListe = new List<StraightLine_DataModel>();
        squareListe = new List<Square_DataModel>();
        circleListe = new List<Circle_DataModel>();
        textListe = new List<DrawText_DataModel>();
    }

    /// <summary>
    /// Copies every counter, the version and the camera setting, and clones each list element
    /// through its own CloneMe. Cloned elements keep their IDs, and the clone continues numbering
    /// exactly where this instance stands.
    /// </summary>
    public Spielfeld_DataModel CloneMe()
    {
        Spielfeld_DataModel clonedSpielfeld = new Spielfeld_DataModel();

        clonedSpielfeld.NaechsteSpielerID = this.naechsteSpielerID;
        clonedSpielfeld.NaechstePuckID = this.naechstePuckID;
        clonedSpielfeld.NaechsteConeID = this.naechsteConeID;
        clonedSpielfeld.NaechsteTireID = this.naechsteTireID;
        clonedSpielfeld.NaechsteTireCartID = this.naechsteTireCartID;
        clonedSpielfeld.NaechsteRinkDivID = this.naechsteRinkDivID;
        clonedSpielfeld.NaechsteGoalID = this.naechsteGoalID;
        clonedSpielfeld.NaechsteGoalTinyID = this.naechsteGoalTinyID;
        clonedSpielfeld.NaechsteStickID = this.naechsteStickID;
        clonedSpielfeld.NaechsteLineID = this.naechsteLinieID;
        clonedSpielfeld.NaechsteSquareID = this.naechsteSquareID;
        clonedSpielfeld.NaechsteCircleID = this.naechsteCircleID;
        clonedSpielfeld.naechsteTextID = this.naechsteTextID;

        clonedSpielfeld.Version = this.version;

        // CamSetting is assigned, not cloned like the list items below.
        clonedSpielfeld.CamSetting = this.camSetting;

        // Items are added through the list getters, not AddNew*, because those would advance the
        // counters that were already copied above and skip IDs.
        foreach (Spieler_DataModel item in this.spielerListe)
        {
            clonedSpielfeld.SpielerListe.Add(item.CloneMe());
        }

        foreach (Puck_DataModel item in this.puckListe)
        {
            clonedSpielfeld.PuckListe.Add(item.CloneMe());
        }

        foreach (Cone_DataModel item in this.coneListe)
        {
            clonedSpielfeld.ConeListe.Add(item.CloneMe());
        }

        foreach (Tire_DataModel item in this.tireListe)
        {
            clonedSpielfeld.TireListe.Add(item.CloneMe());
        }

        foreach (TireCart_DataModel item in this.tireCartListe)
        {
            clonedSpielfeld.TireCartListe.Add(item.CloneMe());
        }

        foreach (RinkDiv_DataModel item in this.rinkDivListe)
        {
            clonedSpielfeld.RinkDivListe.Add(item.CloneMe());
        }

        foreach (Goal_DataModel item in this.goalListe)
        {
            clonedSpielfeld.GoalListe.Add(item.CloneMe());
        }

        foreach (GoalTiny_DataModel item in this.goalTinyListe)
        {
            clonedSpielfeld.GoalTinyListe.Add(item.CloneMe());
        }

        foreach (Stick_DataModel item in this.stickListe)
        {
            clonedSpielfeld.StickListe.Add(item.CloneMe());
        }

        foreach (StraightLine_DataModel item in this.linieListe)
        {
            clonedSpielfeld.LinieListe.Add(item.CloneMe());
        }

        foreach (Square_DataModel item in this.squareListe)
        {
            clonedSpielfeld.SquareListe.Add(item.CloneMe());
        }

        foreach (Circle_DataModel item in this.circleListe)
        {
            clonedSpielfeld.CircleListe.Add(item.CloneMe());
        }
        foreach (DrawText_DataModel item in this.textListe)
        {
            clonedSpielfeld.TextListe.Add(item.CloneMe());
        }

        return clonedSpielfeld;
    }

    /// <summary>
    /// Field with two goals whose numeric arguments differ only in sign, so they mirror each other.
    /// Each ID is read before AddNewGoal increments it. On a fresh model the first goal gets 0, the
    /// second gets 1, and NaechsteGoalID ends at 2.
    /// </summary>
    public static Spielfeld_DataModel GetDetaultDatamodel()
    {
        Spielfeld_DataModel tmpDM = new Spielfeld_DataModel();
        Goal_DataModel goalDM = new Goal_DataModel(tmpDM.NaechsteGoalID, -26.69f, 0, -90);
        tmpDM.AddNewGoal(goalDM);
        goalDM = new Goal_DataModel(tmpDM.NaechsteGoalID, 26.69f, 0, 90);
        tmpDM.AddNewGoal(goalDM);
        return tmpDM;
    }

    /// <summary>
    /// this method returns an empty data model used by the video creator
    /// </summary>
    public static Spielfeld_DataModel GetDefaultDataModel_ForVideo()
    {
        // No elements and all counters at 0, unlike GetDetaultDatamodel, which adds two goals.
        return new Spielfeld_DataModel();
    }

    //Fügt einen neuen Spieler der Liste hinzu uns setzt danach die ID auf die nächste einzutragende
    public void AddNewPlayer(Spieler_DataModel parSpielerDM)
    {
        // The caller must already have given the element the current NaechsteSpielerID, because
        // this method does not set it. There is no duplicate check: adding the same object twice
        // stores it twice and advances the counter twice.
        spielerListe.Add(parSpielerDM);
        naechsteSpielerID++;
    }

    //Entfernt einen Spieler aus der Liste
    public void RemovePlayer(Spieler_DataModel parSpielerDM)
    {
        // The counter is not decremented, so IDs of removed players are never handed out again. If
        // the element is not in the list, nothing happens.
        spielerListe.Remove(parSpielerDM);
    }

    //Fügt einen neuen Puck der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewPuck(Puck_DataModel parPuckDM)
    {
        puckListe.Add(parPuckDM);
        naechstePuckID++;
    }

    //Entfernt einen Puck aus der Liste
    public void RemovePuck(Puck_DataModel parPuckDM)
    {
        puckListe.Remove(parPuckDM);
    }

    //Fügt einen neuen Conen der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewCone(Cone_DataModel parConeDM)
    {
        coneListe.Add(parConeDM);
        naechsteConeID++;
    }

    //Entfernt einen Conen aus der Liste
    public void RemoveCone(Cone_DataModel parConeDM)
    {
        coneListe.Remove(parConeDM);
    }

    //Fügt einen neuen Tire der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewTire(Tire_DataModel parTireDM)
    {
        // Same rule as AddNewPlayer: the ID must be taken from NaechsteTireID before this call.
        tireListe.Add(parTireDM);
        naechsteTireID++;
    }

    //Fügt einen neuen TireCart der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewTireCart(TireCart_DataModel parTireCartDM)
    {
        // Same rule as AddNewPlayer: the ID must be taken from NaechsteTireCartID before this
        // call.
        tireCartListe.Add(parTireCartDM);
        naechsteTireCartID++;
    }

    //Entfernt einen Tire aus der Liste
    public void RemoveTire(Tire_DataModel parTireDM)
    {
        tireListe.Remove(parTireDM);
    }

    //Entfernt einen TireCart aus der Liste
    public void RemoveTireCart(TireCart_DataModel parTireCartDM)
    {
        tireCartListe.Remove(parTireCartDM);
    }

    //Fügt einen neuen RinkDiv der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewRinkDiv(RinkDiv_DataModel parRinkDivDM)
    {
        rinkDivListe.Add(parRinkDivDM);
        naechsteRinkDivID++;
    }

    //Entfernt einen RinkDiv aus der Liste
    public void RemoveRinkDiv(RinkDiv_DataModel parRinkDivDM)
    {
        rinkDivListe.Remove(parRinkDivDM);
    }

    //Fügt einen neuen Tor der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewGoal(Goal_DataModel parGoalDM)
    {
        goalListe.Add(parGoalDM);
        naechsteGoalID++;
    }

    //Entfernt ein Tor aus der Liste
    public void RemoveGoal(Goal_DataModel parGoalDM)
    {
        goalListe.Remove(parGoalDM);
    }

    //Fügt einen neuen GoalTiny der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewGoalTiny(GoalTiny_DataModel parGoalTinyDM)
    {
        goalTinyListe.Add(parGoalTinyDM);
        naechsteGoalTinyID++;
    }

    //Entfernt einen GoalTiny aus der Liste
    public void RemoveGoalTiny(GoalTiny_DataModel parGoalTinyDM)
    {
        goalTinyListe.Remove(parGoalTinyDM);
    }

    //Fügt einen neuen Stock der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewStick(Stick_DataModel parStickDM)
    {
        stickListe.Add(parStickDM);
        naechsteStickID++;
    }

    //Entfernt einen Stock aus der Liste
    public void RemoveStick(Stick_DataModel parStickDM)
    {
        stickListe.Remove(parStickDM);
    }

    //Fügt einen neuen Linie der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewLinie(StraightLine_DataModel parLinieDM)
    {
        linieListe.Add(parLinieDM);
        naechsteLinieID++;
    }

    //Entfernt einen Linie aus der Liste
    public void RemoveLinie(StraightLine_DataModel parLinieDM)
    {
        linieListe.Remove(parLinieDM);
    }

    //Fügt einen neuen Square der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewSquare(Square_DataModel parSquareDM)
    {
        squareListe.Add(parSquareDM);
        naechsteSquareID++;
    }

    //Entfernt einen Square aus der Liste
    public void RemoveSquare(Square_DataModel parSquareDM)
    {
        squareListe.Remove(parSquareDM);
    }

    //Fügt einen neuen Circle der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewCircle(Circle_DataModel parCircleDM)
    {
        circleListe.Add(parCircleDM);
        naechsteCircleID++;
    }

    //Entfernt einen Circle aus der Liste
    public void RemoveCircle(Circle_DataModel parCircleDM)
    {
        circleListe.Remove(parCircleDM);
    }

    //Fügt einen neuen Text der Liste hinzu uns setzt danach die ID auf den nächsten einzutragenden
    public void AddNewDrawText(DrawText_DataModel parTextDM)
    {
        textListe.Add(parTextDM);
        naechsteTextID++;
    }

    //Entfernt einen Text aus der Liste
    public void RemoveDrawText(DrawText_DataModel parTextDM)
    {
        textListe.Remove(parTextDM);
    }

    //Gibt den Spieler mit der angegebenen ID zurück
    public Spieler_DataModel GetSpielerDM(short parID)
    {
        // Linear search that returns the first player with that ID, or null when none matches.
        foreach (Spieler_DataModel item in spielerListe)
        {
            if (item.SpielerID == parID)
            {
                return item;
            }
        }

        return null;
    }

    //Gibt das letzte Element aus der SpielerListe zurück
    public Spieler_DataModel GetLetztesSpielerDMInListe()
    {
        // Throws ArgumentOutOfRangeException when the list is empty.
        return spielerListe[spielerListe.Count - 1];
    }

    //Gibt den Puck mit der angegebenen ID zurück
    public Puck_DataModel GetPuckDM(short parID)
    {
        foreach (Puck_DataModel item in puckListe)
        {
            if (item.PuckID == parID)
            {
                return item;
            }
        }

        return null;
    }

    //Gibt zurück ob der Spieler Events besitzt, die Pucks verwenden, die wiederum auf anderen Spieler in der Liste verwendet werden
    public bool HatSpielerEventsMitAnderenSpielern(short parSpielerID)
    {
        // parSpielerID must exist, because otherwise GetSpielerDM returns null and this loop
        // throws.
        foreach (SpielerWegpunkt item in GetSpielerDM(parSpielerID).SpielerWegpunkte)
        {
            // -1 marks an event without a puck.
            if (item.SpielerEvent.BeteiligtePuckID != -1)
            {
                // The puck ID stored in the event must still exist in puckListe, for the same null
                // reason.
                if (GetPuckDM(item.SpielerEvent.BeteiligtePuckID).WirdVonMehrerernSpielernVerwendet())
                {
                    return true;
                }
            }
        }

        return false;
    }

    //Gibt zurück ob der Puck Events besitzt, die Spieler verwenden
    public bool HatPuckEventsMitSpielern(short parPuckID)
    {
        // parPuckID must exist. Each animation must hold at least two waypoints, and only the
        // first two are checked; -1 means no player.
        foreach (PuckAnimation item in GetPuckDM(parPuckID).PuckAnimationen)
        {
            if (item.Wegpunkte[0].BeteiligterSpielerID != -1 || item.Wegpunkte[1].BeteiligterSpielerID != -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Type names must match exactly, including case and spaces. The check is &gt;=, so a list
    /// already at its limit reports true. For example, with 60 players the next player is refused,
    /// so at most 60 can be added this way.
    /// </summary>
    public bool AreThereTooManyObjectsOf(string parType)
    {
        switch (parType)
        {
            case "player":
                {
                    if (spielerListe.Count >= 60)
                        return true;

                    else return false;
                }

            case "puck":
                {
                    if (puckListe.Count >= 100)
                        return true;

                    else return false;
                }

            case "goal":
                {
                    if (goalListe.Count >= 30)
                        return true;

                    else return false;
                }

            case "tiny goal":
                {
                    if (goalTinyListe.Count >= 30)
                        return true;

                    else return false;
                }

            case "cone":
                {
                    if (coneListe.Count >= 100)
                        return true;

                    else return false;
                }

            case "stick":
                {
                    if (stickListe.Count >= 60)
                        return true;

                    else return false;
                }

            case "rink divider":
                {
                    if (rinkDivListe.Count >= 60)
                        return true;

                    else return false;
                }

            case "tire":
                {
                    if (tireListe.Count >= 100)
                        return true;

                    else return false;
                }

            case "cart tire":
                {
                    if (tireCartListe.Count >= 100)
                        return true;

                    else return false;
                }

            case "line":
                {
                    if (linieListe.Count >= 40)
                        return true;

                    else return false;
                }

            case "square":
                {
                    if (squareListe.Count >= 40)
                        return true;

                    else return false;
                }

            case "circle":
                {
                    if (circleListe.Count >= 40)
                        return true;

                    else return false;
                }

            case "text":
                {
                    if (textListe.Count >= 50)
                        return true;
                    else return false;
                }
        }
        // Unknown type names end here and never count as over the limit.
        Console.WriteLine("Achtung dieser Parameter wurde noch nicht definiert!");
        return false;
    }

    #region Setter und Getter

    /// <summary>
    /// The getters hand out the live list and the setters replace it, so changes made by callers go
    /// straight into this model and into whatever gets serialized.
    /// </summary>
    public List<Spieler_DataModel> SpielerListe
    {
        get { return spielerListe; }
        set { spielerListe = value; }
    }

    public List<Puck_DataModel> PuckListe
    {
        get { return puckListe; }
        set { puckListe = value; }
    }

    public List<Cone_DataModel> ConeListe
    {
        get { return coneListe; }
        set { coneListe = value; }
    }

    public List<Tire_DataModel> TireListe
    {
        get { return tireListe; }
        set { tireListe = value; }
    }

    public List<TireCart_DataModel> TireCartListe
    {
        get { return tireCartListe; }
        set { tireCartListe = value; }
    }

    public List<RinkDiv_DataModel> RinkDivListe
    {
        get { return rinkDivListe; }
        set { rinkDivListe = value; }
    }

    public List<Goal_DataModel> GoalListe
    {
        get { return goalListe; }
        set { goalListe = value; }
    }

    public List<GoalTiny_DataModel> GoalTinyListe
    {
        get { return goalTinyListe; }
        set { goalTinyListe = value; }
    }

    public List<Stick_DataModel> StickListe
    {
        get { return stickListe; }
        set { stickListe = value; }
    }

    public List<StraightLine_DataModel> LinieListe
    {
        get { return linieListe; }
        set { linieListe = value; }
    }

    public List<Square_DataModel> SquareListe
    {
        get { return squareListe; }
        set { squareListe = value; }
    }

    public List<Circle_DataModel> CircleListe
    {
        get { return circleListe; }
        set { circleListe = value; }
    }

    public List<DrawText_DataModel> TextListe
    {
        get { return textListe; }
        set { textListe = value; }
    }

    public short NaechsteSpielerID
    {
        get { return naechsteSpielerID; }
        set { naechsteSpielerID = value; }
    }

    public short NaechstePuckID
    {
        get { return naechstePuckID; }
        set { naechstePuckID = value; }
    }

    public short NaechsteConeID
    {
        get { return naechsteConeID; }
        set { naechsteConeID = value; }
    }

    public short NaechsteTireID
    {
        get { return naechsteTireID; }
        set { naechsteTireID = value; }
    }

    public short NaechsteTireCartID
    {
        get { return naechsteTireCartID; }
        set { naechsteTireCartID = value; }
    }

    public short NaechsteRinkDivID
    {
        get { return naechsteRinkDivID; }
        set { naechsteRinkDivID = value; }
    }

    public short NaechsteGoalID
    {
        get { return naechsteGoalID; }
        set { naechsteGoalID = value; }
    }

    public short NaechsteGoalTinyID
    {
        get { return naechsteGoalTinyID; }
        set { naechsteGoalTinyID = value; }
    }

    public short NaechsteStickID
    {
        get { return naechsteStickID; }
        set { naechsteStickID = value; }
    }

    /// <summary>
    /// Backs naechsteLinieID, the counter advanced by AddNewLinie.
    /// </summary>
    public short NaechsteLineID
    {
        get { return naechsteLinieID; }
        set { naechsteLinieID = value; }
    }

    public short NaechsteSquareID
    {
        get { return naechsteSquareID; }
        set { naechsteSquareID = value; }
    }

    public short NaechsteCircleID
    {
        get { return naechsteCircleID; }
        set { naechsteCircleID = value; }
    }

    public short NaechsteTextID
    {
        get { return naechsteTextID; }
        set { naechsteTextID = value; }
    }

    /// <summary>
    /// Stays 0 unless assigned. CloneMe carries it over unchanged.
    /// </summary>
    public short Version
    {
        get { return version; }
        set { version = value; }
    }

    /// <summary>
    /// Null until assigned. CloneMe copies it by assignment.
    /// </summary>
    public CameraSetting CamSetting
    {
        get { return camSetting; }
        set { camSetting = value; }
    }
    #endregion
}
