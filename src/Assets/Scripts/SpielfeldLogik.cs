/*
 * Keeps the playing field for a Unity scene: one data model (spielfeldDM) plus, for each object
 * kind, a list of the view components that were spawned for it. Every Laden method instantiates a
 * prefab, parents it under this transform, adds its component to the matching list and hands it
 * its data model through Initialisieren. Delete methods undo that in reverse: they take the
 * component out of its list, remove its data model from spielfeldDM unless told to keep models,
 * and destroy the GameObject. The remaining methods fan one call out over these lists to drive
 * playback to a time, show or hide paths and drawings, recolour objects, look objects up by ID,
 * and compute the sequence length (maxZeit). Awake must have run before any of them, since it
 * creates the lists, the model and the recorder.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Like CreatorControl and CreatorGUI, which this class reaches through
/// Singleton&lt;T&gt;.Instance, this class derives from the Singleton base and so exposes one
/// shared instance.
/// </summary>
public class SpielfeldLogik : Singleton<SpielfeldLogik> {

    /// <summary>
    /// Prefabs are public fields, so Unity serializes them and they are set in the inspector.
    /// Several load methods look up named children ("Container/Body", "Container", "Rotator") with
    /// Transform.Find, which returns null when the child is absent. A prefab without those children
    /// therefore fails with a NullReferenceException during loading.
    /// </summary>
    public GameObject FeldspielerPrefab;
    public GameObject PuckPrefab;
    public GameObject ConePrefab;
    public GameObject GoalPrefab;
    public GameObject GoalTinyPrefab;
    public GameObject StickPrefab;
    public GameObject TirePrefab;
    public GameObject TireCartPrefab;
    public GameObject RinkDivPrefab;
    public GameObject LiniePrefab;
    public GameObject SquarePrefab;
    public GameObject CirclePrefab;
    public GameObject DrawTextPrefab;
    public GameObject FreeDrawPrefab;

    // Datengerüst
    private Spielfeld_DataModel spielfeldDM;
    // refs auf views
    private List<Spieler> spielerReferenzenListe;
    /// <summary>
    /// Each list holds the components of the live objects of one kind, in spawn order. Every
    /// lookup, delete and fan-out method here scans its list linearly. ID matches use the ID stored
    /// in the component's data model, so a spawned object is only reachable here through its list
    /// entry.
    /// </summary>
    private List<Puck> puckReferenzenListe;
    private List<Cone> coneReferenzenListe;
    private List<Goal> goalReferenzenListe;
    private List<GoalTiny> goalTinyReferenzenListe;
    private List<Stick> stickReferenzenListe;
    private List<Tire> tireReferenzenListe;
    private List<TireCart> tireCartReferenzenListe;
    private List<RinkDiv> rinkDivReferenzenListe;
    private List<StraightLine> linieReferenzenListe;
    private List<Square> squareReferenzenListe;
    private List<Circle> circleReferenzenListe;
    private List<DrawText> textReferenzenListe;
    /// <summary>
    /// Free drawings take part in blending, visibility reset, handle activation, orientation and
    /// the max-time calculation. They are only destroyed wholesale in DeleteAlleDrawings, with no
    /// data-model call, and HasShapes, ShowOnExit handling and the per-ID deletes do not cover this
    /// list.
    /// </summary>
    private List<FreeDraw> freeDrawReferenzenListe;

    /// <summary>
    /// Length of the sequence in seconds; starts at 1.0. It is overwritten by
    /// ReCalculateMaxZeitAllerSpielerPucksUndDrawings and by SetMaxZeit. The recalculation also
    /// stamps this value onto the last waypoint of free, still pucks.
    /// </summary>
    float maxZeit = 1.0f;

    /// <summary>
    /// Recorder created in Awake with a reference to this object; here only its RecordAblaufLeeren
    /// is forwarded, and GetAufnahmen hands out the instance.
    /// </summary>
    private RecordAblauf aufnahmen;

    /// <summary>
    /// Scratch slot reused inside player loops. It is read before RunToTime and DoEvent run, so
    /// SetCurrentAnimation afterwards goes to the animation that was active before those calls,
    /// whichever one is active once they return.
    /// </summary>
    private ModellAnimation tempAnimationScript;

    /// <summary>
    /// Unity calls Awake once when the component is loaded. The lists must exist before any Laden,
    /// Delete or fan-out method runs, otherwise they hit null lists. The colour setup at the end
    /// needs the parent hierarchy under "StadionAlles/Sports" and a CreatorGUI singleton with a
    /// Logo to be reachable already.
    /// </summary>
    void Awake() {
        // The data model comes first, so spielfeldDM is never null once Awake has finished.
        NewDatamodel(); // lege Datamodel an

        //holen Referenzen auf listen
        spielerReferenzenListe = new List<Spieler>();
        puckReferenzenListe = new List<Puck>();
        coneReferenzenListe = new List<Cone>();
        goalReferenzenListe = new List<Goal>();
        goalTinyReferenzenListe = new List<GoalTiny>();
        stickReferenzenListe = new List<Stick>();
        tireReferenzenListe = new List<Tire>();
        tireCartReferenzenListe = new List<TireCart>();
        rinkDivReferenzenListe = new List<RinkDiv>();
        linieReferenzenListe = new List<StraightLine>();
        squareReferenzenListe = new List<Square>();
        circleReferenzenListe = new List<Circle>();
        textReferenzenListe = new List<DrawText>();
        freeDrawReferenzenListe = new List<FreeDraw>();


        // The recorder gets a reference to this object and is built after the lists and the model
        // exist.
        aufnahmen = new RecordAblauf(this); 

        // This runs last in Awake, so the starting sprite and logo colours are stored in their
        // ColorSetters before SetzeTaktikLinienAufSchwarz can recolour them.
        initialisiereTaktikLinienFarben();
    }

    /// <summary>
    /// Only replaces the model reference. The reference lists and the spawned GameObjects stay as
    /// they are, and their components keep whatever data models they were initialized with.
    /// </summary>
    public void NewDatamodel() {
        spielfeldDM = new Spielfeld_DataModel();
    }

    ////////////////////////////////////////////////FELDSPIELER//////////////////////////////////////

    #region FELDSPIELER
    public Transform FeldspielerLaden(Spieler_DataModel parSpielerDM,Vector3 startPos, float startRotation) {
        //instanziiere FeldspielerPrefab
        GameObject spieler = Instantiate(FeldspielerPrefab, startPos, Quaternion.identity);
        // The body is turned by the start rotation and the "Rotator" child by the same angle minus
        // 180. For example, startRotation 90 gives the body 90 and Rotator -90, which is the same
        // heading as 270.
        spieler.transform.Find("Container/Body").localEulerAngles = new Vector3(0,startRotation,0);
        spieler.transform.Find("Rotator").localEulerAngles = new Vector3(0, startRotation-180, 0);
        // Assigning transform.parent keeps the world position. startPos is therefore a world
        // position, even when this transform is not at the origin.
        spieler.transform.parent = this.transform;

        Spieler spielerScript = spieler.GetComponent<Spieler>();
        // The component is listed before Initialisieren runs, so a lookup through this class can
        // already find it while it initializes.
        spielerReferenzenListe.Add(spielerScript);
        spielerScript.Initialisieren(parSpielerDM);

        return spieler.transform;
    }

    #endregion

    ////////////////////////////////////////////////PUCK LADEN//////////////////////////////////////

    #region PUCK_LADEN
    public Transform PuckLaden(Puck_DataModel parPuckDM) {
        // The puck is spawned on the ground plane (y = 0) at the model's StartX/StartZ, with no
        // rotation.
        GameObject puck = Instantiate(PuckPrefab, new Vector3(parPuckDM.StartX, 0, parPuckDM.StartZ), Quaternion.identity);
        puck.transform.parent = this.transform;

        Puck puckScript = puck.GetComponent<Puck>();
        puckReferenzenListe.Add(puckScript);
        puckScript.Initialisieren(parPuckDM);

        return puck.transform;
    }
    #endregion - PUCK_LADEN

    #region CONE_LADEN
    /// <summary>
    /// Cones, tires and tire carts follow the puck pattern: they are placed at the model's
    /// StartX/StartZ on y = 0, and no rotation is applied here.
    /// </summary>
    public Transform ConeLaden(Cone_DataModel parConeDM) {
        GameObject cone = Instantiate(ConePrefab, new Vector3(parConeDM.StartX, 0, parConeDM.StartZ), Quaternion.identity);
        cone.transform.parent = this.transform;

        Cone coneScript = cone.GetComponent<Cone>();
        coneReferenzenListe.Add(coneScript);
        coneScript.Initialisieren(parConeDM);

        return cone.transform;
    }
    #endregion

    #region TIRE_LADEN
    public Transform TireLaden(Tire_DataModel parTireDM) {
        GameObject tire = Instantiate(TirePrefab, new Vector3(parTireDM.StartX, 0, parTireDM.StartZ), Quaternion.identity);
        tire.transform.parent = this.transform;

        Tire tireScript = tire.GetComponent<Tire>();
        tireReferenzenListe.Add(tireScript);
        tireScript.Initialisieren(parTireDM);

        return tire.transform;
    }
    #endregion

    #region TIRECART_LADEN
    public Transform TireCartLaden(TireCart_DataModel parTireCartDM) {
        GameObject tireCart = Instantiate(TireCartPrefab, new Vector3(parTireCartDM.StartX, 0, parTireCartDM.StartZ), Quaternion.identity);
        tireCart.transform.parent = this.transform;

        TireCart tireCartScript = tireCart.GetComponent<TireCart>();
        tireCartReferenzenListe.Add(tireCartScript);
        tireCartScript.Initialisieren(parTireCartDM);

        return tireCart.transform;
    }
    #endregion

    #region RINKDIV_LADEN
    /// <summary>
    /// Both the "Container" and the "Rotator" children get the model's Rotation unchanged. Goals
    /// add 180 to the Rotator instead.
    /// </summary>
    public Transform RinkDivLaden(RinkDiv_DataModel parRinkDivDM) {
        GameObject rinkDiv = Instantiate(RinkDivPrefab, new Vector3(parRinkDivDM.StartX, 0, parRinkDivDM.StartZ), Quaternion.identity);
        rinkDiv.transform.Find("Container").localEulerAngles = new Vector3(0, parRinkDivDM.Rotation, 0);
        rinkDiv.transform.Find("Rotator").localEulerAngles = new Vector3(0, parRinkDivDM.Rotation, 0);
        rinkDiv.transform.parent = this.transform;

        RinkDiv rinkDivScript = rinkDiv.GetComponent<RinkDiv>();
        rinkDivReferenzenListe.Add(rinkDivScript);
        rinkDivScript.Initialisieren(parRinkDivDM);

        return rinkDiv.transform;
    }
    #endregion

    #region GOAL_LADEN
    public Transform GoalLaden(Goal_DataModel parGoalDM) {
        GameObject goal = Instantiate(GoalPrefab, new Vector3(parGoalDM.StartX, 0, parGoalDM.StartZ), Quaternion.identity);
        goal.transform.Find("Container").localEulerAngles = new Vector3(0, parGoalDM.Rotation, 0);
        // The Rotator is offset by half a turn from the container. For example, Rotation 90 gives
        // Container 90 and Rotator 270.
        goal.transform.Find("Rotator").localEulerAngles = new Vector3(0, parGoalDM.Rotation+180, 0);
        goal.transform.parent = this.transform;

        Goal goalScript = goal.GetComponent<Goal>();
        goalReferenzenListe.Add(goalScript);
        goalScript.Initialisieren(parGoalDM);

        return goal.transform;
    }
    #endregion

    #region GOALTINY_LADEN
    public Transform GoalTinyLaden(GoalTiny_DataModel parGoalTinyDM) {
        GameObject goalTiny = Instantiate(GoalTinyPrefab, new Vector3(parGoalTinyDM.StartX, 0, parGoalTinyDM.StartZ), Quaternion.identity);
        goalTiny.transform.Find("Container").localEulerAngles = new Vector3(0, parGoalTinyDM.Rotation, 0);
        // Same half-turn offset as the full-size goal: the container follows Rotation, and the
        // Rotator gets Rotation + 180.
        goalTiny.transform.Find("Rotator").localEulerAngles = new Vector3(0, parGoalTinyDM.Rotation + 180, 0);
        goalTiny.transform.parent = this.transform;

        GoalTiny goalScript = goalTiny.GetComponent<GoalTiny>();
        goalTinyReferenzenListe.Add(goalScript);
        goalScript.Initialisieren(parGoalTinyDM);

        return goalTiny.transform;
    }
    #endregion

    #region STICK_LADEN
    public Transform StickLaden(Stick_DataModel parStickDM) {
        GameObject stick = Instantiate(StickPrefab, new Vector3(parStickDM.StartX, 0, parStickDM.StartZ), Quaternion.identity);
        // Like rink dividers, sticks give both children the same Rotation, with no offset.
        stick.transform.Find("Container").localEulerAngles = new Vector3(0, parStickDM.Rotation, 0);
        stick.transform.Find("Rotator").localEulerAngles = new Vector3(0, parStickDM.Rotation, 0);
        stick.transform.parent = this.transform;

        Stick stickScript = stick.GetComponent<Stick>();
        stickReferenzenListe.Add(stickScript);
        stickScript.Initialisieren(parStickDM);

        return stick.transform;
    }
    #endregion

    #region DRAWS_LADEN
    public Transform LinieLaden(StraightLine_DataModel parLinieDM) {
        // Drawings are spawned at the origin and take no position from their model here. Placing
        // and shaping them is left to the component's Initialisieren.
        GameObject entity = Instantiate(LiniePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        entity.transform.parent = this.transform;

        StraightLine linieScript = entity.GetComponent<StraightLine>();
        linieReferenzenListe.Add(linieScript);
        linieScript.Initialisieren(parLinieDM);

        return entity.transform;


    }

    public Transform SquareLaden(Square_DataModel parSquareDM) {
        GameObject entity = Instantiate(SquarePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        entity.transform.parent = this.transform;

        Square squareScript = entity.GetComponent<Square>();
        squareReferenzenListe.Add(squareScript);
        squareScript.Initialisieren(parSquareDM);

        return entity.transform;
    }

    public Transform CircleLaden(Circle_DataModel parCircleDM) {
        GameObject entity = Instantiate(CirclePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        entity.transform.parent = this.transform;

        Circle circleScript = entity.GetComponent<Circle>();
        circleReferenzenListe.Add(circleScript);
        circleScript.Initialisieren(parCircleDM);

        return entity.transform;
    }

    public Transform DrawTextLaden(DrawText_DataModel parTextDM) {
        GameObject entity = Instantiate(DrawTextPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        entity.transform.parent = this.transform;

        DrawText textScript = entity.GetComponent<DrawText>();
        textReferenzenListe.Add(textScript);
        textScript.Initialisieren(parTextDM);

        return entity.transform;

    }
    /// <summary>
    /// Free drawings load exactly like the other drawing kinds but go into their own list.
    /// </summary>
    public Transform FreeDrawLaden(FreeDraw_DataModel parFreeDrawDM) {
        GameObject entity = Instantiate(FreeDrawPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        entity.transform.parent = this.transform;

        FreeDraw freeScript = entity.GetComponent<FreeDraw>();
        freeDrawReferenzenListe.Add(freeScript);
        freeScript.Initialisieren(parFreeDrawDM);

        return entity.transform;


    }
    #endregion

    ////////////////////////////////////////////////LÖSCHEN BESTIMMTER SPIELER ODER PUCK//////////////////////////////////////

    #region LÖSCHE_BESTIMMTES_WAS
    public void DeleteSpielerUndSeinePucks(short parSpielerID) {
        // A puck ID lands here whenever a waypoint event of the player names a puck (not -1, which
        // marks "no puck"). If one puck appears on several waypoints, its ID is added each time.
        // The later DeletePuckDataAndGameObject calls for that ID then find nothing and return
        // without effect.
        List<short> pucksDielenObMitSpielerZusammenLaufen = new List<short>(); // pucks, welchen in deren PuckAnimation der Spieler als SpielerID vorkommt
        // hier werden alle pucks identifiziert, die mit diesem Spieler zusammenlaufen

        foreach (Spieler_DataModel spieler_DataModel in spielfeldDM.SpielerListe) {
            // Only the first model with this ID is read, then the loop stops. If no player
            // matches, no pucks are collected and the final player delete finds nothing.
            if (spieler_DataModel.SpielerID == parSpielerID) {
                foreach (SpielerWegpunkt spielerWegpunkt in spieler_DataModel.SpielerWegpunkte) {
                    if (spielerWegpunkt.SpielerEvent.BeteiligtePuckID != -1) {
                        pucksDielenObMitSpielerZusammenLaufen.Add(spielerWegpunkt.SpielerEvent.BeteiligtePuckID);
                    }
                }
                break;
            }
        }

        //löschen der zusammenlaufenden pucks
        foreach (short id in pucksDielenObMitSpielerZusammenLaufen) {
            // The linked pucks are removed before the player, while spielfeldDM still holds the
            // player's model.
            DeletePuckDataAndGameObject(id);
        }

        // löschen des Spielers
        DeleteSpielerDataAndGameObject(parSpielerID);
    }

    /// <summary>
    /// Removing from the list inside foreach only works because the loop breaks right after.
    /// Advancing a List enumerator after the list changed throws InvalidOperationException. Destroy
    /// is deferred by Unity to the end of the frame, so the GameObject still exists for the rest of
    /// this frame.
    /// </summary>
    public void DeleteSpielerDataAndGameObject(short parID) {
        foreach (Spieler spielerScript in spielerReferenzenListe) {
            if (spielerScript.GetSpielerDM().SpielerID == parID) {
                spielerReferenzenListe.Remove(spielerScript);
                spielfeldDM.RemovePlayer(spielerScript.GetSpielerDM());
                Destroy(spielerScript.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Pucks are matched through GetPuckID on the component, not through a field of the data model
    /// as the other kinds are.
    /// </summary>
    public void DeletePuckDataAndGameObject(short parID) {
        foreach (Puck puckScript in puckReferenzenListe) {
            if (puckScript.GetPuckID() == parID) {
                puckReferenzenListe.Remove(puckScript);
                spielfeldDM.RemovePuck(puckScript.GetPuckDM());
                Destroy(puckScript.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Same single-match pattern as the player delete: list entry, then model, then GameObject,
    /// then break. An unknown ID changes nothing.
    /// </summary>
    public void DeleteConeDataAndGameObject(short parID) {
        foreach (Cone coneScript in coneReferenzenListe) {
            if (coneScript.GetConeDM().ConeID == parID) {
                coneReferenzenListe.Remove(coneScript);
                spielfeldDM.RemoveCone(coneScript.GetConeDM());
                Destroy(coneScript.gameObject);
                break;
            }
        }
    }

    public void DeleteTireDataAndGameObject(short parID) {
        foreach (Tire tireScript in tireReferenzenListe) {
            if (tireScript.GetTireDM().TireID == parID) {
                tireReferenzenListe.Remove(tireScript);
                spielfeldDM.RemoveTire(tireScript.GetTireDM());
                Destroy(tireScript.gameObject);
                break;
            }
        }
    }
    public void DeleteTireCartDataAndGameObject(short parID) {
        foreach (TireCart tireCartScript in tireCartReferenzenListe) {
            if (tireCartScript.GetTireCartDM().TireCartID == parID) {
                tireCartReferenzenListe.Remove(tireCartScript);
                spielfeldDM.RemoveTireCart(tireCartScript.GetTireCartDM());
                Destroy(tireCartScript.gameObject);
                break;
            }
        }
    }

    public void DeleteRinkDivDataAndGameObject(short parID) {
        foreach (RinkDiv rinkDivScript in rinkDivReferenzenListe) {
            if (rinkDivScript.GetRinkDivDM().RinkDivID == parID) {
                rinkDivReferenzenListe.Remove(rinkDivScript);
                spielfeldDM.RemoveRinkDiv(rinkDivScript.GetRinkDivDM());
                Destroy(rinkDivScript.gameObject);
                break;
            }
        }
    }

    public void DeleteGoalDataAndGameObject(short parID) {
        foreach (Goal goalScript in goalReferenzenListe) {
            if (goalScript.GetGoalDM().GoalID == parID) {
                goalReferenzenListe.Remove(goalScript);
                spielfeldDM.RemoveGoal(goalScript.GetGoalDM());
                Destroy(goalScript.gameObject);
                break;
            }
        }
    }

    public void DeleteGoalTinyDataAndGameObject(short parID) {
        foreach (GoalTiny goalTinyScript in goalTinyReferenzenListe) {
            if (goalTinyScript.GetGoalTinyDM().GoalTinyID == parID) {
                goalTinyReferenzenListe.Remove(goalTinyScript);
                spielfeldDM.RemoveGoalTiny(goalTinyScript.GetGoalTinyDM());
                Destroy(goalTinyScript.gameObject);
                break;
            }
        }
    }

    public void DeleteStickDataAndGameObject(short parID) {
        foreach (Stick stickScript in stickReferenzenListe) {
            if (stickScript.GetStickDM().StickID == parID) {
                stickReferenzenListe.Remove(stickScript);
                spielfeldDM.RemoveStick(stickScript.GetStickDM());
                Destroy(stickScript.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Drawing kinds each match on their own model's DrawingID within their own list. The same
    /// DrawingID in a line and a square therefore never collides here.
    /// </summary>
    public void DeleteDrawLineDataAndGameObject(short parID) {
        foreach (StraightLine script in linieReferenzenListe) {
            if (script.GetLinieDM().DrawingID == parID) {
                linieReferenzenListe.Remove(script);
                spielfeldDM.RemoveLinie(script.GetLinieDM());
                Destroy(script.gameObject);
                break;
            }
        }
    }

    public void DeleteSquareDataAndGameObject(short parID) {
        foreach (Square script in squareReferenzenListe) {
            if (script.GetSquareDM().DrawingID == parID) {
                squareReferenzenListe.Remove(script);
                spielfeldDM.RemoveSquare(script.GetSquareDM());
                Destroy(script.gameObject);
                break;
            }
        }
    }

    public void DeleteCircleDataAndGameObject(short parID) {
        foreach (Circle script in circleReferenzenListe) {
            if (script.GetCircleDM().DrawingID == parID) {
                circleReferenzenListe.Remove(script);
                spielfeldDM.RemoveCircle(script.GetCircleDM());
                Destroy(script.gameObject);
                break;
            }
        }
    }

    public void DeleteDrawTextDataAndGameObject(short parID) {
        foreach (DrawText script in textReferenzenListe) {
            if (script.GetTextDM().DrawingID == parID) {
                textReferenzenListe.Remove(script);
                spielfeldDM.RemoveDrawText(script.GetTextDM());
                Destroy(script.gameObject);
                break;
            }
        }
    }

    #endregion - LÖSCHE_BESTIMMTES_WAS

    ////////////////////////////////////////////////LÖSCHEN ALLES//////////////////////////////////////
    #region LÖSCHE_ALLES_OPTIONAL_AUCH_DATAMODELS

    public void DeleteAlleSpieler(bool onlyGameObjects) {
        // The guard means that on an empty list nothing happens at all, including the ID counter
        // reset. NaechsteSpielerID keeps its value when no players are spawned.
        if (spielerReferenzenListe.Count > 0) {
            foreach (Spieler script in spielerReferenzenListe) {
                // With onlyGameObjects true, the data models stay in spielfeldDM and only the
                // views are destroyed and unlisted. With false, both go.
                if (!onlyGameObjects) { spielfeldDM.RemovePlayer(script.GetSpielerDM()); }
                Destroy(script.gameObject);
            }
            // The list is cleared after the loop, because entries cannot be removed while foreach
            // walks it.
            spielerReferenzenListe.Clear();
            // Resetting the counter makes the next player created through the model start again at
            // ID 0, which is only consistent because all player models were just removed.
            if (!onlyGameObjects) { spielfeldDM.NaechsteSpielerID = 0; }
        }
    }

    public void DeleteAllePucks(bool onlyGameObjects) {
        if (puckReferenzenListe.Count > 0) {
            foreach (Puck script in puckReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemovePuck(script.GetPuckDM()); }
                Destroy(script.gameObject);
            }
            puckReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechstePuckID = 0; }
        }
    }

    public void DeleteAlleCones(bool onlyGameObjects) {
        if (coneReferenzenListe.Count > 0) {
            foreach (Cone script in coneReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveCone(script.GetConeDM()); }
                Destroy(script.gameObject);
            }
            coneReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteConeID = 0; }
        }
    }

    public void DeleteAlleTires(bool onlyGameObjects) {
        if (tireReferenzenListe.Count > 0) {
            foreach (Tire tireScript in tireReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveTire(tireScript.GetTireDM()); }
                Destroy(tireScript.gameObject);
            }
            tireReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteTireID = 0; }
        }
    }

    public void DeleteAlleTireCarts(bool onlyGameObjects) {
        if (tireCartReferenzenListe.Count > 0) {
            foreach (TireCart tireCartScript in tireCartReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveTireCart(tireCartScript.GetTireCartDM()); }
                Destroy(tireCartScript.gameObject);
            }
            tireCartReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteTireCartID = 0; }
        }
    }

    public void DeleteAlleRinkDivs(bool onlyGameObjects) {
        if (rinkDivReferenzenListe.Count > 0) {
            foreach (RinkDiv rinkDivScript in rinkDivReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveRinkDiv(rinkDivScript.GetRinkDivDM()); }
                Destroy(rinkDivScript.gameObject);
            }
            rinkDivReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteConeID = 0; }
        }
    }

    public void DeleteAlleGoals(bool onlyGameObjects) {
        if (goalReferenzenListe.Count > 0) {
            foreach (Goal goalScript in goalReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveGoal(goalScript.GetGoalDM()); }
                Destroy(goalScript.gameObject);
            }
            goalReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteGoalID = 0; }
        }
    }

    public void DeleteAlleGoalTinys(bool onlyGameObjects) {
        if (goalTinyReferenzenListe.Count > 0) {
            foreach (GoalTiny goalTinyScript in goalTinyReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveGoalTiny(goalTinyScript.GetGoalTinyDM()); }
                Destroy(goalTinyScript.gameObject);
            }
            goalTinyReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteGoalTinyID = 0; }
        }
    }

    public void DeleteAlleSticks(bool onlyGameObjects) {
        if (stickReferenzenListe.Count > 0) {
            foreach (Stick stickScript in stickReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveStick(stickScript.GetStickDM()); }
                Destroy(stickScript.gameObject);
            }
            stickReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteStickID = 0; }
        }
    }

    /// <summary>
    /// Each drawing kind is handled on its own: it has its own empty-check, its own clear, and its
    /// own ID counter reset when models are removed.
    /// </summary>
    public void DeleteAlleDrawings(bool onlyGameObjects) {
        if (linieReferenzenListe.Count > 0) {
            foreach (StraightLine script in linieReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveLinie(script.GetLinieDM()); }
                Destroy(script.gameObject);
            }
            linieReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteLineID = 0; }
        }
        if (squareReferenzenListe.Count > 0) {
            foreach (Square script in squareReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveSquare(script.GetSquareDM()); }
                Destroy(script.gameObject);
            }
            squareReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteSquareID = 0; }
        }
        if (circleReferenzenListe.Count > 0) {
            foreach (Circle script in circleReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveCircle(script.GetCircleDM()); }
                Destroy(script.gameObject);
            }
            circleReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteCircleID = 0; }
        }
        if (textReferenzenListe.Count > 0) {
            foreach (DrawText script in textReferenzenListe) {
                if (!onlyGameObjects) { spielfeldDM.RemoveDrawText(script.GetTextDM()); }
                Destroy(script.gameObject);
            }
            textReferenzenListe.Clear();
            if (!onlyGameObjects) { spielfeldDM.NaechsteTextID = 0; }
        }
        // Free drawings are destroyed and unlisted whatever onlyGameObjects says. No data-model
        // removal or counter reset is done for them here.
        if (freeDrawReferenzenListe.Count > 0) {
            foreach (FreeDraw script in freeDrawReferenzenListe) {
                Destroy(script.gameObject);
            }
            freeDrawReferenzenListe.Clear();
        }


    }


    /// <summary>
    /// Clears the field kind by kind and then, if asked, lets CreatorControl rebuild the default
    /// start. The lists are already empty when that runs, but the destroyed GameObjects linger
    /// until the frame ends, because Unity defers Destroy.
    /// </summary>
    public void ClearField(bool onlyGameObjects, bool AndThenInitDefaultField) {

        DeleteAlleSpieler(onlyGameObjects);
        DeleteAllePucks(onlyGameObjects);
        DeleteAlleCones(onlyGameObjects);
        DeleteAlleTires(onlyGameObjects);
        DeleteAlleTireCarts(onlyGameObjects);
        DeleteAlleRinkDivs(onlyGameObjects);
        DeleteAlleSticks(onlyGameObjects);
        DeleteAlleGoals(onlyGameObjects);
        DeleteAlleGoalTinys(onlyGameObjects);
        DeleteAlleDrawings(onlyGameObjects); 

        if (AndThenInitDefaultField) {

            // Runs only after every list has been emptied, so objects created by the default start
            // are not caught by the deletes above.
            Singleton<CreatorControl>.Instance.InitDefaultCreatorStart();
        }



    }



    //LÖSCHE_ALLES_OPTIONAL_AUCH_DATAMODELS
    #endregion

    ////////////////////////////////////////////////ANALYSEMODUS//////////////////////////////////////
    #region ANALYSEMODUS

    public void AlleSpielerBlickeVerhaltenAufPlay(bool par) {
        // Every player prefab must contain "Container/Blick" with a BlickVerhalten, otherwise Find
        // or GetComponent yields null here.
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.transform.Find("Container/Blick").GetComponent<BlickVerhalten>().SetPlayDampingOn(par);
        }
    }
    /// <summary>
    /// Nothing is filtered here: every puck in the list gets the time. Any restriction to free
    /// pucks is up to Puck.SetZeit.
    /// </summary>
    public void BewegeAlleFreienPucks(float zeit) {
        foreach (Puck puck in puckReferenzenListe) {
            puck.SetZeit(zeit);
        }

    }

    public void BewegeAllePucksAnLetztePosition() {
        foreach (Puck puck in puckReferenzenListe) {
            puck.SetPuckAnLetztePosition();
        }

    }

    public void SetAllePucksAufPlay(bool par) {
        foreach (Puck puck in puckReferenzenListe) {
            puck.SetPlay(par);
        }
    }

    /// <summary>
    /// Moves only the first player with this ID. If none matches, nothing moves.
    /// </summary>
    public void BewegeSpielerVorwaertsZurZeit(float par, short id) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().SpielerID == id) {
                spieler.RunToTime(par);
                break;
            }
        }
    }

    /// <summary>
    /// Every player except the given one runs to the time. An ID that matches no one moves all
    /// players.
    /// </summary>
    public void BewegeAlleSpielerVorwaertsZurZeitAusser(float par, short idAusserSpieler) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().SpielerID != idAusserSpieler)
                spieler.RunToTime(par);
        }
    }

    public void BewegeAlleTimingSchattenVorwaertsZurZeitAusser(float par, short idAusserSpieler) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().SpielerID != idAusserSpieler)
                spieler.MoveTimingSchattenToTime(par);
        }
    }

    public void AlleTimingSchattenZuruecksetzen() {
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.TimingSchattenReset();
        }
    }

    /// <summary>
    /// The same time is passed to Blend on all five drawing kinds, including free drawings.
    /// </summary>
    public void AlleDrawingsBlendenNachTiming(float time) {
        foreach (StraightLine script in linieReferenzenListe) {
            script.Blend(time);
        }
        foreach (Square script in squareReferenzenListe) {
            script.Blend(time);
        }
        foreach (Circle script in circleReferenzenListe) {
            script.Blend(time);
        }
        foreach (DrawText script in textReferenzenListe) {
            script.Blend(time);
        }
        foreach (FreeDraw script in freeDrawReferenzenListe) {
            script.Blend(time);
        }

    }

    /// <summary>
    /// Both MakeVisible flags are true for every drawing kind, free drawings included. Unlike
    /// ZeigeAlleShapesWelcheOn, this ignores ShowOnExit.
    /// </summary>
    public void AlleDrawingsResettenAufVisible() {
        foreach (StraightLine script in linieReferenzenListe) {
            script.MakeVisible(true, true);
        }
        foreach (Square script in squareReferenzenListe) {
            script.MakeVisible(true, true);
        }
        foreach (Circle script in circleReferenzenListe) {
            script.MakeVisible(true, true);
        }
        foreach (DrawText script in textReferenzenListe) {
            script.MakeVisible(true, true);
        }
        foreach (FreeDraw script in freeDrawReferenzenListe) {
            script.MakeVisible(true, true);
        }
    }

    /// <summary>
    /// The excluded ID applies to players only. Goals, cones, tires, tire carts and rink dividers
    /// are all switched regardless of it. Pucks, sticks, small goals and drawings are not touched.
    /// </summary>
    public void SetzeAlleSpielerUndObjekteAufGrauAusserSpieler(bool par, short idAusserSpieler) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().SpielerID != idAusserSpieler) {
                spieler.SetFarbeGrau(par);
            }
        }
        foreach (Goal goal in goalReferenzenListe) {
            goal.SetGoalFarbeAufSchwarz(par);
        }
        foreach (Cone cone in coneReferenzenListe) {
            cone.SetConeFarbeAufSchwarz(par);
        }
        foreach (Tire tire in tireReferenzenListe) {
            tire.SetTireFarbeAufSchwarz(par);
        }
        foreach (TireCart tireCart in tireCartReferenzenListe) {
            tireCart.SetTireCartFarbeAufSchwarz(par);
        }
        foreach (RinkDiv rd in rinkDivReferenzenListe) {
            rd.SetRinkDivFarbeAufSchwarz(par);
        }
    }

    void initialisiereTaktikLinienFarben () {
        // GetComponentInChildren<Transform>() returns the "2D" node's own transform, and iterating
        // a Transform walks its direct children. So each loop covers the direct children of one
        // sport's "2D" node. Each of those children needs both a ColorSetter and a SpriteRenderer.
        foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Eishockey/2D").GetComponentInChildren<Transform>()) {
            t.GetComponent<ColorSetter>().Color1 = t.GetComponent<SpriteRenderer>().color;

        }
        foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Inline/2D").GetComponentInChildren<Transform>()) {
            t.GetComponent<ColorSetter>().Color1 = t.GetComponent<SpriteRenderer>().color;

        }
        foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Ringette/2D").GetComponentInChildren<Transform>()) {
            t.GetComponent<ColorSetter>().Color1 = t.GetComponent<SpriteRenderer>().color;

        }

        // Reading Renderer.material in Unity gives this renderer its own material instance. The
        // logo's current colour becomes Color1.
        Singleton<CreatorGUI>.Instance.Logo.GetComponent<ColorSetter>().Color1 = Singleton<CreatorGUI>.Instance.Logo.GetComponent<MeshRenderer>().material.color;        
        // Color3 is black with Color1's alpha. For example, a logo colour with alpha 0.5 gives (0,
        // 0, 0, 0.5).
        Singleton<CreatorGUI>.Instance.Logo.GetComponent<ColorSetter>().Color3 = new Color(0, 0, 0, Singleton<CreatorGUI>.Instance.Logo.GetComponent<ColorSetter>().Color1.a);
        
    }

    /// <summary>
    /// true switches the direct children of all three sport "2D" nodes and the logo to BLACK, false
    /// switches them back to ORIGINAL. It walks the same hierarchy as the startup colour capture.
    /// </summary>
    public void SetzeTaktikLinienAufSchwarz(bool par) {
        if (par) {
            foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Eishockey/2D").GetComponentInChildren<Transform>()) {

                t.GetComponent<ColorSetter>().SetUnitySpriteColor(ColorSetter.SpriteColors.BLACK);
            }
            foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Inline/2D").GetComponentInChildren<Transform>()) {

                t.GetComponent<ColorSetter>().SetUnitySpriteColor(ColorSetter.SpriteColors.BLACK);
            }
            foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Ringette/2D").GetComponentInChildren<Transform>()) {

                t.GetComponent<ColorSetter>().SetUnitySpriteColor(ColorSetter.SpriteColors.BLACK);
            }

            Singleton<CreatorGUI>.Instance.Logo.GetComponent<ColorSetter>().SetMeshRendererColor(ColorSetter.MeshColors.BLACK);


        }
        else {
            foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Eishockey/2D").GetComponentInChildren<Transform>()) {

                t.GetComponent<ColorSetter>().SetUnitySpriteColor(ColorSetter.SpriteColors.ORIGINAL);
            }
            foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Inline/2D").GetComponentInChildren<Transform>()) {

                t.GetComponent<ColorSetter>().SetUnitySpriteColor(ColorSetter.SpriteColors.ORIGINAL);
            }
            foreach (Transform t in transform.parent.Find("StadionAlles/Sports/Ringette/2D").GetComponentInChildren<Transform>()) {

                t.GetComponent<ColorSetter>().SetUnitySpriteColor(ColorSetter.SpriteColors.ORIGINAL);
            }
            Singleton<CreatorGUI>.Instance.Logo.GetComponent<ColorSetter>().SetMeshRendererColor(ColorSetter.MeshColors.ORIGINAL);


        }
    }

    /// <summary>
    /// For each player at time par: capture the active animation, run the path to par, fire any
    /// event due at par, then set that captured animation to the same time.
    /// </summary>
    public void BewegeAlleSpielerZurZeitUndFuehreEventAusFallsDa(float par) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            tempAnimationScript = spieler.GetActiveModellAnimation();
            spieler.RunToTime(par);
            spieler.DoEvent(par);
            tempAnimationScript.SetCurrentAnimation(par);
        }
    }

    /// <summary>
    /// Each player's currently active animation is initialized with the same flag.
    /// </summary>
    public void IniziereAlleSpielerAnimationen(bool parOn) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.GetActiveModellAnimation().InitAnimationDetails(parOn);
        }
    }

    public void SetzeAllePucksAufStart() {
        foreach (Puck puck in puckReferenzenListe) {
            puck.ResetToStart();
        }

    }

    /// <summary>
    /// Returns everything to time 0: pucks to their start, players run to 0 with their animation
    /// set to 0, and their look reset to the body rotation. Drawings are then blended as at second
    /// 0.
    /// </summary>
    public void SetzeAllesAufStart() {
        foreach (Puck puck in puckReferenzenListe) {
            puck.ResetToStart();
        }
        foreach (Spieler spieler in spielerReferenzenListe) {
            tempAnimationScript = spieler.GetActiveModellAnimation();
            spieler.RunToTime(0.0f);
            tempAnimationScript.SetCurrentAnimation(0.0f);
            spieler.transform.Find("Container/Blick").GetComponent<BlickVerhalten>().SetAufBodyRotation();
        }
        AlleDrawingsBlendenNachTiming(0);
    }

    /// <summary>
    /// Cuts each player's drawn path at second par. A player whose last waypoint is later than par
    /// gets the path trimmed at the first waypoint past par. Any other player keeps the whole path,
    /// with icons replaced by path segments where possible and an arrow added at the end.
    /// </summary>
    public void ZeigeAlleSpielerpfadeBisSekunde(float par) {

        // Counts the waypoints with a line index seen since the last icon waypoint. It is reset to
        // 0 by every icon waypoint.
        int beginnIndex = 0;
        SpielerWegpunkt wp, vorheriger;

        foreach (Spieler spieler in spielerReferenzenListe) {
            // Example: waypoint timings 0, 1, 2, 3 and par 1.5. The last timing 3 > 1.5, so the
            // path is cut at the waypoint with timing 2.
            if (spieler.GetSpielerDM().GetLetzterWegpunkt().Timing > par) {

                for (int i = 0; i < spieler.GetSpielerDM().SpielerWegpunkte.Count; i++) {
                    wp = spieler.GetSpielerDM().SpielerWegpunkte[i];

                    // A waypoint is expected to carry either a line index or an icon index. One
                    // with neither only prints a warning and leaves the counter unchanged.
                    if (wp.SpielerEvent.LinienIndex != -1) {// beginn einer linie gefunden

                        beginnIndex++;

                    }
                    else if (wp.SpielerEvent.IconIndex != -1) {// ein Event-Icon gefunden

                        beginnIndex = 0;
                        // Every icon waypoint reached before the cut point is offered for
                        // replacement by a path segment.
                        spieler.GetSpielerAnimation().EventIconDurchPfadErsetzenFallsMoeglich(wp.Index);

                    }
                    else {
                        print("achtung dies darf nicht vorkommen!!");
                    }

                    // The waypoint itself has already been counted above. If it carries a line
                    // index, beginnIndex is at least 1 when this branch runs.
                    if (wp.Timing > par) {// wir sind schon auf dem gesuchten wegpunkt...

                        if (beginnIndex != 0) {//vor einer linie

                            vorheriger = spieler.GetSpielerDM().SpielerWegpunkte[i - 1];
                            // The line is cut back by beginnIndex points, with an arrow placed
                            // between the previous and the current waypoint. The distance passed
                            // runs from beginnIndex waypoints back to the current one. Example: an
                            // icon at Index 3 and lines at Index 4 and 5, cut at 5, gives
                            // beginnIndex 2 and the distance between waypoints 3 and 5.
                            spieler.GetSpielerAnimation().GetLinie(wp.SpielerEvent.LinienIndex).GetComponent<NotationsLinie>().AllePunkteEntfernenAbUndPfeil(beginnIndex, spieler.GetSpielerAnimation().GetDistanzAufPfadZwischen2Wegpunten(wp.Index - beginnIndex, wp.Index), vorheriger.Position, wp.Position);
                            spieler.GetSpielerAnimation().AlleWeiterenLinienAusblendenAbWegpunktIndex(wp.Index); // alle weiteren Linien und Ein-Event-Icons ausblenden, da wir ja schon auf dem gesuchten Wegpunkt sind und somit bestimmen wie weit die Animation abgespielt wird
                            spieler.GetSpielerAnimation().AlleWeiterenIconsAusblendenAbWegpunktIndex(wp.Index);

                        }
                        else { // nach einer linie
                            spieler.GetSpielerAnimation().AlleWeiterenLinienAusblendenAbWegpunktIndex(wp.Index); // alle weiteren Linien und Ein-Event-Icons ausblenden, da wir ja schon auf dem gesuchten Wegpunkt sind und somit bestimmen wie weit die Animation abgespielt wird
                            spieler.GetSpielerAnimation().AlleWeiterenIconsAusblendenAbWegpunktIndex(wp.Index);

                            //möglicherweise liegen vorher ein oder mehrere event-Icons
                            // diese sollen gelöscht werden und es wird am ende des pfades ein pfeil hingemacht

                            spieler.GetSpielerAnimation().FallsLinieVorhandenEventIconsWegUndPfeilErstellenBis(wp.Index);
                        }

                        // Only the first waypoint past par is handled. The rest of this player's
                        // waypoints are left to the hide calls above.
                        break;
                    }
                }
            }
            else {// noch ganzen ablauf dieses spielers zeigen

                // The whole path stays visible. Each icon waypoint is offered for replacement,
                // then the end icons are hidden and an arrow is drawn if a line exists.
                for (int i = 0; i < spieler.GetSpielerDM().SpielerWegpunkte.Count; i++) {
                    wp = spieler.GetSpielerDM().SpielerWegpunkte[i];

                    if (wp.SpielerEvent.IconIndex != -1) {// ein Event-Icon gefunden
                        spieler.GetSpielerAnimation().EventIconDurchPfadErsetzenFallsMoeglich(wp.Index);
                    }
                }
                spieler.GetSpielerAnimation().FallsLinieVorhandenAlleEventIconsAmSchlussAusblendenUndPfeilErstellen();
            }
        }
    }

    public void ZeigeAllePuckPfadeBisStartZeit(float par) {
        foreach (Puck puck in puckReferenzenListe) {
            puck.AlleLinienAusblendenAbStartZeit(par);
        }

    }

    /// <summary>
    /// Only shapes whose ShowOnExit is set are made visible; the others are left as they are, not
    /// hidden. Free drawings are not considered.
    /// </summary>
    public void ZeigeAlleShapesWelcheOn() {

        if (HasShapes()) {
            foreach (StraightLine script in linieReferenzenListe) {
                if (script.GetLinieDM().ShowOnExit) {
                    script.MakeVisible(true, true);
                }
            }
            foreach (Square script in squareReferenzenListe) {
                if (script.GetSquareDM().ShowOnExit) {
                    script.MakeVisible(true, true);
                }
            }
            foreach (Circle script in circleReferenzenListe) {
                if (script.GetCircleDM().ShowOnExit) {
                    script.MakeVisible(true, true);
                }
            }
            foreach (DrawText script in textReferenzenListe) {
                if (script.GetTextDM().ShowOnExit) {
                    script.MakeVisible(true, true);
                }
            }

        }
    }

    /// <summary>
    /// Sets visibility and ShowOnExit together. After this call, ZeigeAlleShapesWelcheOn and
    /// IsAnyShapeOn reflect par.
    /// </summary>
    public void ZeigeAlleShapes(bool par) {

        foreach (StraightLine script in linieReferenzenListe) {
            script.MakeVisible(par, par);
            script.GetLinieDM().ShowOnExit = par;
        }
        foreach (Square script in squareReferenzenListe) {
            script.MakeVisible(par, par);
            script.GetSquareDM().ShowOnExit = par;
        }
        foreach (Circle script in circleReferenzenListe) {
            script.MakeVisible(par, par);
            script.GetCircleDM().ShowOnExit = par;
        }
        foreach (DrawText script in textReferenzenListe) {
            script.MakeVisible(par, par);
            script.GetTextDM().ShowOnExit = par;
        }


    }

    /// <summary>
    /// Returns at the first shape flagged ShowOnExit. With no lines, squares, circles or texts it
    /// returns false.
    /// </summary>
    public bool IsAnyShapeOn() {
        foreach (StraightLine script in linieReferenzenListe) {
            if (script.GetLinieDM().ShowOnExit)
                return true;
        }
        foreach (Square script in squareReferenzenListe) {
            if (script.GetSquareDM().ShowOnExit)
                return true;
        }
        foreach (Circle script in circleReferenzenListe) {
            if (script.GetCircleDM().ShowOnExit)
                return true;
        }
        foreach (DrawText script in textReferenzenListe) {
            if (script.GetTextDM().ShowOnExit)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Turns off the centre handle of lines, squares, circles and texts. Free-drawing handles are
    /// left alone, unlike in AktiviereAlleDrawings.
    /// </summary>
    public void RemoveAllHandsOnShapes() {

        if (HasShapes()) {
            foreach (StraightLine script in linieReferenzenListe) {
                script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(false);

            }
            foreach (Square script in squareReferenzenListe) {
                script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(false);

            }
            foreach (Circle script in circleReferenzenListe) {
                script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(false);

            }
            foreach (DrawText script in textReferenzenListe) {
                script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(false);

            }

        }
    }

    public void SetzeAlleSpielerBlickeAufBodyRotation() {
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.transform.Find("Container/Blick").GetComponent<BlickVerhalten>().SetAufBodyRotation();
        }
    }

    /// <summary>
    /// Each player first runs its own unselect/end-position routine, then its look is cleared of
    /// any target.
    /// </summary>
    public void AlleSpielerBackToEditorState() {
        foreach (Spieler script in spielerReferenzenListe) {
            script.UnselectPlayerDisableCamSetToEndPosAndRotAndHandlePuck();

            script.transform.Find("Container/Blick").GetComponent<BlickVerhalten>().SetKeinZiel();
        }
    }

    public void DisableAlleSpielerCams() {
        foreach (Spieler script in spielerReferenzenListe) {
            script.FirstPersonCamOn(false);

        }
    }

    public void DisableAlleSpielerAussenCams() {
        foreach (Spieler script in spielerReferenzenListe) {
            script.ThirdPersonCamOn(false);

        }


    }

    /// <summary>
    /// For pucks, every Renderer under the "BewegungsPfade" child is switched.
    /// GetComponentsInChildren skips inactive GameObjects by default, so renderers under inactive
    /// children keep their state.
    /// </summary>
    public void AlleIconsUndNotationenEinblenden(bool par) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.SetNotationEin(par);
        }
        foreach (Puck puck in puckReferenzenListe) {
            foreach (Renderer r in puck.transform.Find("BewegungsPfade").GetComponentsInChildren<Renderer>()) {
                r.enabled = par;
            }
        }
    }

    /// <summary>
    /// Flips the notation flag of the first player with this ID. An unknown ID does nothing.
    /// </summary>
    public void IconsUndNotationenEinOderAusblendenFuer(short spielerID) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().SpielerID == spielerID) {
                if (spieler.GetNotationEin()) {
                    spieler.SetNotationEin(false);
                }
                else {
                    spieler.SetNotationEin(true);
                }
                break;
            }
        }
    }

    public bool AnyNotationOn() {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetNotationEin()) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Returns the first player with an event waypoint near pos, or null. The waypoint found is
    /// dropped, so the caller has to ask that player again to get it.
    /// </summary>
    public Spieler IsAnyPlayersEventWegpunktNearTouch(Vector3 pos) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.IsAnyEventWegpunktNearTouch(pos) != null) {
                return spieler;
            }
        }
        return null;
    }

    public void AlleEventIconsAufBold(bool par) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.GetSpielerAnimation().AlleEventIconsBoldAnzeigen(par);
        }
    }

    public void SetzeAlleSpielerOrientierungenNachOben(bool par) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            spieler.SetOrientierungNachOben(par, true); // true- da nur in sp+zeit nachgedacht wird
        }
    }

    /// <summary>
    /// Unlike RemoveAllHandsOnShapes, this includes free drawings.
    /// </summary>
    public void SetzeAlleDrawingHandlesNachOben(bool par) {
        foreach (StraightLine script in linieReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().SetOrientierungNachOben(par);
        }
        foreach (Square script in squareReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().SetOrientierungNachOben(par);
        }
        foreach (Circle script in circleReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().SetOrientierungNachOben(par);
        }
        foreach (DrawText script in textReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().SetOrientierungNachOben(par);

        }
        foreach (FreeDraw script in freeDrawReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().SetOrientierungNachOben(par);

        }

    }

    public void AlleSpielerUnselect() {
        foreach (Spieler script in spielerReferenzenListe) {
            script.SetSelected(false);
        }

    }

    /// <summary>
    /// Takes the largest end time over players, pucks and drawings, stores it in maxZeit and
    /// returns it. Because it starts at 1.0, the result is never below 1.0. Example: a player
    /// ending at 4.2 and a line ending at 5.0 give 5.0. An empty field gives 1.0.
    /// </summary>
    public float ReCalculateMaxZeitAllerSpielerPucksUndDrawings() {
        float maxzeit = 1.0f;
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetMaxZeit() > maxzeit) {
                maxzeit = spieler.GetMaxZeit();
            }
        }

        foreach (Puck puck in puckReferenzenListe) {
            if (puck.GetPuckDM().GetLetztePuckAnimation().PuckAnimationType == PuckAnimationType.STILL) {  // es ist eine Line-animation
                // A puck whose only animation is its starting one does not count. Pucks whose last
                // animation is not STILL do not count either.
                if (puck.GetPuckDM().PuckAnimationen.Count >1) { //und sie interessiert uns auch, da sie weiter geht als der einfache start
                    if (puck.GetEndTime() > maxzeit)
                        maxzeit = puck.GetEndTime();
                }
            }
        }

        foreach (StraightLine script in linieReferenzenListe) {
            if (script.GetLinieDM().EndTiming > maxzeit) {
                maxzeit = script.GetLinieDM().EndTiming;
            }
        }
        foreach (Square script in squareReferenzenListe) {
            if (script.GetSquareDM().EndTiming > maxzeit) {
                maxzeit = script.GetSquareDM().EndTiming;
            }
        }
        foreach (Circle script in circleReferenzenListe) {
            if (script.GetCircleDM().EndTiming > maxzeit) {
                maxzeit = script.GetCircleDM().EndTiming;
            }
        }
        foreach (DrawText script in textReferenzenListe) {
            if (script.GetTextDM().EndTiming > maxzeit) {
                maxzeit = script.GetTextDM().EndTiming;
            }
        }
        // Free drawings count toward the length even though HasShapes ignores them.
        foreach (FreeDraw script in freeDrawReferenzenListe) {
            if (script.GetFreeDrawDM().EndTiming > maxzeit) {
                maxzeit = script.GetFreeDrawDM().EndTiming;
            }
        }

        // The field is updated before the loop below, so the stamping uses the new maximum.
        maxZeit = maxzeit;

         

        //Ein puck, welcher still rumliegt (da kein spielerid zum puck läuft) soll immer am ende des Ablaufes erscheinen, dies kann vom Benutzer evt. übergesehen werden
        foreach (Puck puck in puckReferenzenListe) {
            if (puck.GetPuckDM().GetLetztePuckAnimation().PuckAnimationType == PuckAnimationType.STILL) {
                // A still puck whose last waypoint names no player (-1) gets that waypoint's
                // timing set to the sequence end. For example, with maxZeit 6.0 the free puck's
                // last waypoint gets Timing 6.0.
                if (puck.GetPuckDM().GetLetztePuckAnimation().GetLetzenPuckWegpunkt().BeteiligterSpielerID == -1) {// es ist ein freier puck, der am schluss still rum liegt darf am schluss erscheinen, da sonst dieser vergessen bleibt
                    puck.GetLetztenPuckWegpunkt().Timing = maxZeit;
                }
            }
        }

        return maxzeit;
    }

    #endregion

    #region HELFER
    public Transform CheckObFreierPuckInDerNaehe(Vector3 vonPosition) {

        foreach (Puck puck in puckReferenzenListe) {
            // Distances are measured against the puck's localPosition, so vonPosition has to be
            // given in this transform's local space. Example: a free puck at (1, 0, 1) checked
            // from the origin is about 1.41 away, which is within 1.5, so it is returned. The
            // first match in list order wins.
            if (Vector3.Magnitude(vonPosition - puck.transform.localPosition) <= 1.5f && puck.GetFrei() == true) { return puck.transform; }
        }
        return null;
    }

    public SpielerAnimation GetSpielerAnimation(short parID) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().SpielerID == parID) {
                return spieler.GetSpielerAnimation();
            }
        }
        return null;
    }

    /// <summary>
    /// On a miss a warning is printed and null returned. Callers must handle null.
    /// </summary>
    public Puck GetPuckScript(short parPuckID) {
        foreach (Puck puckScript in puckReferenzenListe) {
            if (puckScript.GetPuckID() == parPuckID) {
                return puckScript;
            }
        }
        print("Achtung, dies darf nicht vorkommen!!!");
        return null;

    }

    public Transform GetPuck(short parPuckID) {
        foreach (Puck puckScript in puckReferenzenListe) {
            if (puckScript.GetPuckID() == parPuckID) {
                return puckScript.transform;
            }
        }
        print("Achtung, dies darf nicht vorkommen!!!");
        return null;

    }
    /// <summary>
    /// Players are matched here through GetSpielerID on the component, while most other player
    /// lookups read SpielerID from the data model.
    /// </summary>
    public Transform GetSpieler(short parSpielerID) {
        foreach (Spieler spielerScript in spielerReferenzenListe) {
            if (spielerScript.GetSpielerID() == parSpielerID) {
                return spielerScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    /// <summary>
    /// The remaining getters share one pattern: linear scan, transform of the first match, and on a
    /// miss a printed warning plus null.
    /// </summary>
    public Transform GetGoal(short parGoalID) {
        foreach (Goal goalScript in goalReferenzenListe) {
            if (goalScript.GetGoalDM().GoalID == parGoalID) {
                return goalScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    public Transform GetGoalTiny(short parGoalTinyID) {
        foreach (GoalTiny goalTinyScript in goalTinyReferenzenListe) {
            if (goalTinyScript.GetGoalTinyDM().GoalTinyID == parGoalTinyID) {
                return goalTinyScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    public Transform GetCone(short parConeID) {
        foreach (Cone coneScript in coneReferenzenListe) {
            if (coneScript.GetConeDM().ConeID == parConeID) {
                return coneScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    public Transform GetStick(short parStickID) {
        foreach (Stick stickScript in stickReferenzenListe) {
            if (stickScript.GetStickDM().StickID == parStickID) {
                return stickScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    public Transform GetRinkDiv(short parRinkDivID) {
        foreach (RinkDiv rinkDivScript in rinkDivReferenzenListe) {
            if (rinkDivScript.GetRinkDivDM().RinkDivID == parRinkDivID) {
                return rinkDivScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    public Transform GetTire(short parTireID) {
        foreach (Tire tireScript in tireReferenzenListe) {
            if (tireScript.GetTireDM().TireID == parTireID) {
                return tireScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    public Transform GetTireCart(short parTireCartID) {
        foreach (TireCart tireCartScript in tireCartReferenzenListe) {
            if (tireCartScript.GetTireCartDM().TireCartID == parTireCartID) {
                return tireCartScript.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }
    /// <summary>
    /// Drawing getters match DrawingID within one kind's list only. There is no getter for free
    /// drawings.
    /// </summary>
    public Transform GetDrawLine(short parID) {
        foreach (StraightLine script in linieReferenzenListe) {
            if (script.GetLinieDM().DrawingID == parID) {
                return script.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }

    public Transform GetSquare(short parID) {
        foreach (Square script in squareReferenzenListe) {
            if (script.GetSquareDM().DrawingID == parID) {
                return script.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }

    public Transform GetCircle(short parID) {
        foreach (Circle script in circleReferenzenListe) {
            if (script.GetCircleDM().DrawingID == parID) {
                return script.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }

    public Transform GetDrawText(short parID) {
        foreach (DrawText script in textReferenzenListe) {
            if (script.GetTextDM().DrawingID == parID) {
                return script.transform;
            }
        }
        print("Achtung, man darf nicht hierher vorkommen!!!");
        return null;

    }

    public void AllePucksVisible(bool par) {
        foreach (Puck puck in puckReferenzenListe) {
            // The sport chosen in CreatorControl decides which sprite is switched: RingSprite for
            // ringette, PuckSprite otherwise. The other sprite is not touched, while the shadow is
            // switched in both cases.
            if (Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE) {
                puck.transform.Find("Container/RingSprite").GetComponent<SpriteRenderer>().enabled = par;
            }
            else {
                puck.transform.Find("Container/PuckSprite").GetComponent<SpriteRenderer>().enabled = par;
            }
            puck.transform.Find("Container/PuckSchatten").GetComponent<SpriteRenderer>().enabled = par;


        }
    }

    /// <summary>
    /// Switches the centre handle of all five drawing kinds, free drawings included.
    /// </summary>
    public void AktiviereAlleDrawings(bool par) {
        foreach (StraightLine script in linieReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(par);
        }
        foreach (Square script in squareReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(par);
        }
        foreach (Circle script in circleReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(par);
        }
        foreach (DrawText script in textReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(par);
        }
        foreach (FreeDraw script in freeDrawReferenzenListe) {
            script.GetComponent<DrawObjectBehaviour>().CenterHandleActivate(par);
        }

    }

    

    #endregion

    #region Subsektion_RECORDMODUS
    public void RecordAblaufLeeren() {
        aufnahmen.RecordAblaufLeeren();
    }
    #endregion

    /// <summary>
    /// Counts only lines, squares, circles and texts. A field with only free drawings returns
    /// false, so the callers guarded by it skip their loops.
    /// </summary>
    public bool HasShapes() {
        bool returnValue = false;

        if (linieReferenzenListe.Count > 0 || squareReferenzenListe.Count > 0 || circleReferenzenListe.Count > 0 || textReferenzenListe.Count > 0)
            returnValue = true;

        return returnValue;

    }

    #region GET_SET

    public Spielfeld_DataModel GetSpielfeldDM() {
        return spielfeldDM;
    }

    public RecordAblauf GetAufnahmen() {
        return aufnahmen;
    }

    /// <summary>
    /// Returns the last stored length: 1.0 until a recalculation or SetMaxZeit changes it.
    /// </summary>
    public float GetMaxZeit() {
        return maxZeit;
    }

    /// <summary>
    /// Only overwrites the value. Unlike the recalculation, it does not restamp the waypoints of
    /// free still pucks.
    /// </summary>
    public void SetMaxZeit(float par) {
        maxZeit = par;

    }
    /// <summary>
    /// Swaps the model reference only. The spawned objects and reference lists are not rebuilt from
    /// the new model.
    /// </summary>
    public void SetSpielfeldDM(Spielfeld_DataModel par) {
        spielfeldDM = par;
    }
    #endregion






    

    /// <summary>
    /// Matches on the player's Nummer, not on SpielerID. It returns the first player with that
    /// number, or null.
    /// </summary>
    public Spieler_DataModel GetSpielerDataModel (short parNummer) {
        foreach (Spieler spieler in spielerReferenzenListe) {
            if (spieler.GetSpielerDM().Nummer == parNummer) { return spieler.GetSpielerDM(); }
        }
        return null;
    }

    /// <summary>
    /// Adds the last waypoint's Index + 1 for each player. Example: two players whose last
    /// waypoints have Index 4 and 2 give 5 + 3 = 8. No players gives 0.
    /// </summary>
    public int GetTotalWaypointsCount (){

        int count = 0;
        foreach (Spieler spieler in spielerReferenzenListe) {
            count += spieler.GetSpielerDM().GetLetzterWegpunkt().Index +1;
        }
        return count;

    }

}
