using System;
using UnityEngine;

/// <summary>
/// Rebuilds scene objects from a Spielfeld_DataModel through SpielfeldLogik.
/// </summary>
public class DataManager
{

    private SpielfeldLogik spielfeldScript;
    private string localdataPath;

    public DataManager(SpielfeldLogik parSpielfedScript)
    {
        // The save path lies under Application.dataPath, not persistentDataPath.
        localdataPath = Application.dataPath + "/Creator/SaveFiles";
        this.spielfeldScript = parSpielfedScript;
    }

    public String GetLocalDataPath()
    {
        return this.localdataPath;
    }

    /// <summary>
    /// Only lines, squares, circles and texts are instantiated; goals, pucks, players and other
    /// equipment are skipped. Version is not rewritten here.
    /// </summary>
    public void LoadVideoSceneFromDataModel(Spielfeld_DataModel par)
    {
        // Set first; every later Laden call works against this model.
        this.spielfeldScript.SetSpielfeldDM(par); //hole dir den schon erstellten Spielfeldrahmen

        foreach (StraightLine_DataModel oneLinie in par.LinieListe)
        {
            this.spielfeldScript.LinieLaden(oneLinie).GetComponent<StraightLine>().ActivateHandle_InitialSetup();
        }
        foreach (Square_DataModel oneSquare in par.SquareListe)
        {
            this.spielfeldScript.SquareLaden(oneSquare).GetComponent<Square>().ActivateHandle_InitialSetup();
        }
        foreach (Circle_DataModel oneCircle in par.CircleListe)
        {
            this.spielfeldScript.CircleLaden(oneCircle).GetComponent<Circle>().ActivateHandle_InitialSetup();
        }
        foreach (DrawText_DataModel oneText in par.TextListe)
        {
            this.spielfeldScript.DrawTextLaden(oneText).GetComponent<DrawText>();
        }
    }

    /// <summary>
    /// Returns false when at least one puck animation failed or had an unknown type. Every object
    /// is still loaded in that case.
    /// </summary>
    public bool LoadSceneFromDataModel(Spielfeld_DataModel par, bool scalePlayerOn) //called when loading a file in the menue or by pressing start creator or edit 
    {

        //Setzt alle nötigen Variabeln vom spielfeldDM ein
        this.spielfeldScript.SetSpielfeldDM(par); //hole dir den schon erstellten Spielfeldrahmen

        //LinieListe
        foreach (StraightLine_DataModel oneLinie in par.LinieListe)
        {
            this.spielfeldScript.LinieLaden(oneLinie).GetComponent<StraightLine>().ActivateHandle_InitialSetup();

        }
        foreach (Square_DataModel oneSquare in par.SquareListe)
        {
            this.spielfeldScript.SquareLaden(oneSquare).GetComponent<Square>().ActivateHandle_InitialSetup();

        }
        foreach (Circle_DataModel oneCircle in par.CircleListe)
        {
            this.spielfeldScript.CircleLaden(oneCircle).GetComponent<Circle>().ActivateHandle_InitialSetup();

        }
        foreach (DrawText_DataModel oneText in par.TextListe)
        {
            this.spielfeldScript.DrawTextLaden(oneText).GetComponent<DrawText>();
        }

        //GoalListe
        foreach (Goal_DataModel oneGoal in par.GoalListe)
        {
            this.spielfeldScript.GoalLaden(oneGoal);
        }

        //GoalTinyListe
        foreach (GoalTiny_DataModel oneGoal in par.GoalTinyListe)
        {
            this.spielfeldScript.GoalTinyLaden(oneGoal);
        }

        //ConeListe
        foreach (Cone_DataModel oneCone in par.ConeListe)
        {
            this.spielfeldScript.ConeLaden(oneCone);
        }

        //ReifenListe
        foreach (Tire_DataModel oneReifen in par.TireListe)
        {
            this.spielfeldScript.TireLaden(oneReifen);
        }

        //TireCartListe
        foreach (TireCart_DataModel oneReifenWagen in par.TireCartListe)
        {
            this.spielfeldScript.TireCartLaden(oneReifenWagen);
        }

        //StickListe
        foreach (Stick_DataModel oneStick in par.StickListe)
        {
            this.spielfeldScript.StickLaden(oneStick);
        }

        //RinkDividerListe
        foreach (RinkDiv_DataModel oneRinkDiv in par.RinkDivListe)
        {
            this.spielfeldScript.RinkDivLaden(oneRinkDiv);
        }

        //PuckListe
        int pucksWithTooManyAnimations = 0;
        // Sums the values returned by PuckLinieLaden plus 1 for each unknown animation type; STILL
        // adds nothing. Any total above 0 makes the result false.
        foreach (Puck_DataModel onePuck in par.PuckListe)
        {
            Transform puckObjekt = this.spielfeldScript.PuckLaden(onePuck);
            foreach (PuckAnimation aPuckAnimation in onePuck.PuckAnimationen)
            {
                switch (aPuckAnimation.PuckAnimationType)
                {
                    case PuckAnimationType.PASS:
                        pucksWithTooManyAnimations += puckObjekt.GetComponent<Puck>().PuckLinieLaden(aPuckAnimation, LinienType.PUCK_PASS);
                        break;
                    case PuckAnimationType.SHOT:
                        pucksWithTooManyAnimations += puckObjekt.GetComponent<Puck>().PuckLinieLaden(aPuckAnimation, LinienType.PUCK_SHOT);
                        break;
                    case PuckAnimationType.DUMP:
                        pucksWithTooManyAnimations += puckObjekt.GetComponent<Puck>().PuckLinieLaden(aPuckAnimation, LinienType.PUCK_DUMP_IN);
                        break;
                    case PuckAnimationType.STILL:
                        break;
                    default:
                        pucksWithTooManyAnimations += 1;
                        Debug.LogError("error: falsche PuckAnimation!");
                        break;
                }
            }

        }
        //SpielerListe
        foreach (Spieler_DataModel oneSpieler in par.SpielerListe)
        {
            // Models older than version 3 are fixed before their players are placed. Because
            // Version is overwritten at the end, loading the same object a second time skips this
            // step.
            if (par.Version < 3) {
                if (oneSpieler.DATAMODEL_FIXEN() == true)
                {
                    Debug.Log("Fix datamodel");
                }
            }
            // Every player needs at least one waypoint: the first waypoint gives the start
            // position and rotation.
            Spieler testSpieler = this.spielfeldScript.FeldspielerLaden(oneSpieler, oneSpieler.SpielerWegpunkte[0].Position, oneSpieler.SpielerWegpunkte[0].KoerperRotation).GetComponent<Spieler>(); //<- der Eishockeyspieler als Konponente holen

            if (scalePlayerOn == true) {
                testSpieler.transform.Find("Container").GetComponent<IconScaler>().ScaleUpAtBeginning();
            }

            

            foreach (SpielerWegpunkt oneWaypoint in oneSpieler.SpielerWegpunkte)
            {
                //TransportListe
                testSpieler.GetSpielerAnimation().SpielerWegpunktLaden(oneWaypoint.Index, oneWaypoint.Position, oneWaypoint.Vorwaerts, oneWaypoint.SpielerEvent.OnIceEventType, oneWaypoint.SpielerEvent.IconIndex, oneWaypoint.SpielerEvent.LinienIndex, oneWaypoint.SpielerEvent.BeteiligtePuckID);
            }
        }


        // These steps run only once all players, waypoints and pucks exist.
        this.spielfeldScript.BewegeAllePucksAnLetztePosition();
        this.spielfeldScript.SetzeAlleSpielerBlickeAufBodyRotation();
        this.spielfeldScript.AlleSpielerBlickeVerhaltenAufPlay(false);
        this.spielfeldScript.AlleSpielerBackToEditorState();
        Debug.Log("Loaded as version " + par.Version + " completed. Saved as version " + Singleton<AppLogic>.Instance.GetDataModelVersionNumber());
        // The caller's model is marked as the current version even when false is returned.
        par.Version = Singleton<AppLogic>.Instance.GetDataModelVersionNumber();

        if (pucksWithTooManyAnimations > 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

}
