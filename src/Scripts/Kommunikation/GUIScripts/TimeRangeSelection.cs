/*
 * Drives a time slider with one select handler per step, 1 to 15 plus a maximum. Each handler
 * first runs the same reset sequence on the singletons, then sets selectNr. From selectNr it
 * derives the width of the range sprite and the x position of the selector marker. It then asks
 * SpielfeldLogik to show player and puck paths up to that value. TimeMax_Select uses step 16 for
 * the drawing but passes GetMaxZeit() to the path calls. Only the x components of the two layout
 * fields change. Their other components keep their initial values.
 */
using UnityEngine;

public class TimeRangeSelection : MonoBehaviour
{

    /// <summary>
    /// Held as a field so each handler only overwrites x; the height 0.128 is kept. As a struct it
    /// is copied into the sprite size on assignment, so the sprite does not change when this field
    /// changes later. Until a handler runs, the sprite keeps its own size.
    /// </summary>
    Vector2 rangeDimens = new Vector2(0.4f, 0.128f);
    /// <summary>
    /// Only x is rewritten per step; y 0.06 and z -0.03 stay fixed. The initial x 2.55 is replaced
    /// by the first select.
    /// </summary>
    Vector3 selectorPos = new Vector3(2.55f, 0.06f, -0.03f);

    /// <summary>
    /// Selector x is selectorStart plus selectNr times selectorDistance, so step 1 puts it at 0.94
    /// + 0.52 = 1.46.
    /// </summary>
    readonly float selectorStart = 0.94f;
    readonly float selectorDistance = 0.52f;
    /// <summary>
    /// Never assigned here, so it keeps the float default of 0 and the range width is just selectNr
    /// times 0.52.
    /// </summary>
    readonly float rangeStart;

    /// <summary>
    /// Set at the start of each handler and only read later in that same handler.
    /// </summary>
    int selectNr;

    /// <summary>
    /// Runs before every time selection, so each new step starts from a reset field instead of
    /// adding paths on top of the previous step's.
    /// </summary>
    void feldLoeschenUndDatenmodellNeuLaden()
    {
        // ObjectCreator_Select is called here and again after the clear and undo. Removing either
        // call changes the order of state changes in CreatorGUI.
        Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
        Singleton<ObjectCreatorGUI>.Instance.ClearField_Select();
        Singleton<SpielfeldLogik>.Instance.GetAufnahmen().Undo();
        Singleton<CreatorGUI>.Instance.ObjectCreator_Select();
        // After the undo, all objects are put back to their start state before only the shapes
        // that are on are shown again.
        Singleton<SpielfeldLogik>.Instance.SetzeAllesAufStart();
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleShapesWelcheOn();
        // The creator state is frozen and the object creator is set to EXIT_CREATOR_SHOWSHAPES, so
        // the path display below runs in that mode.
        Singleton<CreatorGUI>.Instance.FreezeCreatorState(true);
        Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.EXIT_CREATOR_SHOWSHAPES, false, false);
    }

    /// <summary>
    /// Step 1: range width 0.52 and selector x 1.46.
    /// </summary>
    public void Time1_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 1;

        // Width grows linearly with the step, 0.52 per step, and starts at rangeStart.
        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        // The same selectNr drives both the layout and the path display, so the drawn range and
        // the shown paths stay in step.
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 2: range width 1.04 and selector x 1.98.
    /// </summary>
    public void Time2_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 2;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }
    /// <summary>
    /// Step 3: range width 1.56 and selector x 2.50.
    /// </summary>
    public void Time3_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 3;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 4: range width 2.08 and selector x 3.02.
    /// </summary>
    public void Time4_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 4;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 5: range width 2.60 and selector x 3.54.
    /// </summary>
    public void Time5_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 5;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 6: range width 3.12 and selector x 4.06.
    /// </summary>
    public void Time6_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 6;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 7: range width 3.64 and selector x 4.58.
    /// </summary>
    public void Time7_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 7;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 8: range width 4.16 and selector x 5.10.
    /// </summary>
    public void Time8_Select()
    {

        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 8;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 9: range width 4.68 and selector x 5.62.
    /// </summary>
    public void Time9_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 9;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 10: range width 5.20 and selector x 6.14.
    /// </summary>
    public void Time10_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 10;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 11: range width 5.72 and selector x 6.66.
    /// </summary>
    public void Time11_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 11;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 12: range width 6.24 and selector x 7.18.
    /// </summary>
    public void Time12_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 12;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 13: range width 6.76 and selector x 7.70.
    /// </summary>
    public void Time13_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 13;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 14: range width 7.28 and selector x 8.22.
    /// </summary>
    public void Time14_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 14;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// Step 15: range width 7.80 and selector x 8.74.
    /// </summary>
    public void Time15_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        selectNr = 15;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(selectNr);
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(selectNr);
    }

    /// <summary>
    /// The maximum step is drawn one slot past step 15, at range width 8.32 and selector x 9.26.
    /// </summary>
    public void TimeMax_Select()
    {
        feldLoeschenUndDatenmodellNeuLaden();

        // Here 16 only sets the slider layout; the paths below use the field's maximum time
        // instead.
        selectNr = 16;

        rangeDimens.x = rangeStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeRange").GetComponent<SpriteRenderer>().size = rangeDimens;

        selectorPos.x = selectorStart + selectNr * selectorDistance;
        transform.Find("TimeRangeSlider/TimeSelected").localPosition = selectorPos;
        // GetMaxZeit() is read separately for each call. Both path calls get the same limit unless
        // that value changes between them.
        Singleton<SpielfeldLogik>.Instance.ZeigeAlleSpielerpfadeBisSekunde(Singleton<SpielfeldLogik>.Instance.GetMaxZeit());
        Singleton<SpielfeldLogik>.Instance.ZeigeAllePuckPfadeBisStartZeit(Singleton<SpielfeldLogik>.Instance.GetMaxZeit());
    }
}
