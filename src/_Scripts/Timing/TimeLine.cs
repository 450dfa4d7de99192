/*
 * A slider bar whose TimePassedButton and Graphic1 sprite are placed either from a 0..1 proportion
 * or from a time measured against SpielfeldLogik's max time. Awake caches the children and the
 * start/end differences taken from the inspector fields. InitializeTimeLineBounds must run before
 * input, so that pointer x can be turned into a proportion. When activeSlider is set, Update runs
 * a two-state press/drag machine that moves the bar and forwards the proportion to the animation
 * or video receiver. The SekundenStrich children are kept at one per whole second of max time.
 */
using System.Collections.Generic;
using UnityEngine;

public enum TimeLineState
{
    NOT_TOUCHED,
    TOUCHED
}

public class TimeLine : MonoBehaviour
{
    /// <summary>
    /// Chooses which receiver gets slider values: PlayAnimationLogic when true, PlayVideoLogic when
    /// false. It is only read when activeSlider is set.
    /// </summary>
    public bool ForDrillOverVideo = true;

    /// <summary>
    /// Local x of TimePassedButton at proportion 0 and 1. The scale pair below gives the Graphic1
    /// sprite width at 0 and 1, and the last pair gives its local x.
    /// </summary>
    public float TimeButtonStartPos;
    public float TimeButtonEndPos;
    public float TimeBarStartScale;
    public float TimeBarEndScale;
    public float TimeBarStartPos;
    public float TimeBarEndPos;

    private ScreenTouchObjectHit screenTouchScript;
    private InputHandler inputScript;
    private SpielfeldLogik spielfeldScript;
    private TimeLineState timeLineState;

    private Transform timePassedButton;
    private SpriteRenderer timePassedLine;
    /// <summary>
    /// Cached once in Awake, so later edits to the public Start/End fields do not change these
    /// spans.
    /// </summary>
    private float buttonBarDistance;
    private float barScaleDifference;
    /// <summary>
    /// Reused vectors whose y, z and sprite height are captured in Awake. Updates write only x.
    /// </summary>
    private Vector3 passedButtonDistance;
    private Vector2 passedBarScale;
    private Vector3 passedBarStartPos;

    /// <summary>
    /// World left edge and width of this collider, set by InitializeTimeLineBounds. xValue is the
    /// pointer's proportion along them.
    /// </summary>
    private float xTimeLineAnfang;
    private float xTimeLineBreite;
    private float xValue;

    public bool activeSlider;
    private PlayAnimationLogic receiverScript;
    private PlayVideoLogic    videoReceiverScript;


    public GameObject SekundenStrichPrefab;
    /// <summary>
    /// Entry i is initialised with index i, so list order matches the second it marks.
    /// </summary>
    private List<GameObject> sekundenStrichListe = new List<GameObject>();
    public bool SekundenStricheAnzeigen = false;



    private void Awake()
    {
        timePassedButton              = this.transform.Find("TimePassedButton");
        timePassedLine                = this.transform.Find("Graphic1").GetComponent<SpriteRenderer>();
        buttonBarDistance             = TimeButtonEndPos - TimeButtonStartPos;
        barScaleDifference            = TimeBarEndScale - TimeBarStartScale;
        passedButtonDistance          = new Vector3(0, timePassedButton.localPosition.y, timePassedButton.localPosition.z);
        passedBarStartPos             = new Vector3(0, timePassedLine.transform.localPosition.y, timePassedLine.transform.localPosition.z);
        passedBarScale                = new Vector2(0, timePassedLine.GetComponent<SpriteRenderer>().size.y);

        screenTouchScript       = new ScreenTouchObjectHit("CreatorGUICamCustom");
        inputScript             = InputHandler.Instance;
        spielfeldScript         = SpielfeldLogik.Instance;

        // Receivers are looked up only if activeSlider is true at Awake. Update returns early when
        // it is false.
        if (activeSlider)
        {
            if (ForDrillOverVideo)
            {
                receiverScript          = PlayAnimationLogic.Instance;
            }
            else
            {
                videoReceiverScript = PlayVideoLogic.Instance;
            }
        }

        if (SekundenStricheAnzeigen)
        {
            SekundenStricheSetzen();
        }
    }



    /// <summary>
    /// When this object is inactive, the grandparent is switched on just long enough to read the
    /// collider bounds and is then switched off again.
    /// </summary>
    public void InitializeTimeLineBounds()
    {
        if (!gameObject.activeInHierarchy)
        {
            transform.parent.parent.gameObject.SetActive(true);
            xTimeLineAnfang = transform.GetComponent<Collider>().bounds.min.x;
            xTimeLineBreite = transform.GetComponent<Collider>().bounds.size.x;
            transform.parent.parent.gameObject.SetActive(false);
        }
        else
        {
            xTimeLineAnfang = transform.GetComponent<Collider>().bounds.min.x;
            xTimeLineBreite = transform.GetComponent<Collider>().bounds.size.x;
        }
    }



    private void Update()
    {
        // No slider input is handled while PlayAnimationGUI reports the mic on.
        if (!activeSlider || PlayAnimationGUI.Instance.GetMicOn())
        {
            return;
        }

        switch (timeLineState)
        {
            case TimeLineState.NOT_TOUCHED:
                if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP)
                {
                    if (screenTouchScript.CheckIfRayHitSomething())
                    {
                        if (screenTouchScript.GetHitTransform() == transform)
                        {
                            // On a press, the hit point lies on the collider, so no clamp is
                            // applied. For example, with left edge 1, width 4 and hit x 2, xValue
                            // is 0.25.
                            xValue = (screenTouchScript.GetRayHit().point.x - xTimeLineAnfang) / xTimeLineBreite;
                            UpdateSliderValueOnProportion(xValue);

                            if (ForDrillOverVideo)
                            {
                                receiverScript.Touched_Slider(xValue);
                            }
                            else
                            {
                                videoReceiverScript.Touched_Slider(xValue);
                            }

                            // Only a press that hits this transform starts a drag. A press
                            // elsewhere leaves the state at NOT_TOUCHED.
                            timeLineState = TimeLineState.TOUCHED;
                        }
                    }
                }
                break;
            case TimeLineState.TOUCHED:
                if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_FINISHED || inputScript.GetCurrentTouchEvent() == TouchEvent.TAP_RELEASED)
                {
                    timeLineState = TimeLineState.NOT_TOUCHED;
                }
                else
                {
                    // While dragging, the raw mouse position goes through the camera instead of a
                    // raycast, so the pointer may leave the collider. The value is then clamped to
                    // 0..1. For example, x 7 gives (7 - 1) / 4 = 1.5, which is clamped to 1.
                    xValue = (screenTouchScript.GetCam().ScreenToWorldPoint(Input.mousePosition).x - xTimeLineAnfang) / xTimeLineBreite;
                    if (xValue > 1)
                    {
                        xValue = 1;
                    }
                    else if (xValue < 0)
                    {
                        xValue = 0;
                    }
                    UpdateSliderValueOnProportion(xValue);

                    if (ForDrillOverVideo)
                    {
                        receiverScript.Touched_Slider(xValue);
                    }
                    else
                    {
                        videoReceiverScript.Touched_Slider(xValue);
                    }
                }
                break;
            default:
                print("achtung, case noch nicht berücksichtigt!");
                break;
        }
    }



    public void SekundenStricheSetzen()
    {
        // Target count is floor(max time) + 1, one mark per whole second including 0. For example,
        // 4.7 s gives 5 marks with indices 0..4. New marks are added at the end with their index,
        // and surplus marks are removed from the end. All marks are then repositioned, because max
        // time may have changed.
        int anzahlSchlaege = Mathf.FloorToInt(spielfeldScript.GetMaxZeit());
        if (sekundenStrichListe.Count < anzahlSchlaege + 1)
        {
            while (sekundenStrichListe.Count < anzahlSchlaege + 1)
            {
                GameObject tempGO = Instantiate(SekundenStrichPrefab, transform.position, Quaternion.identity);
                tempGO.transform.parent = transform;
                sekundenStrichListe.Add(tempGO);
                tempGO.GetComponent<SekundenStrich>().Init(sekundenStrichListe.Count - 1);
            }
        }

        else if (sekundenStrichListe.Count > anzahlSchlaege + 1)
        {
            while (sekundenStrichListe.Count > anzahlSchlaege + 1)
            {
                GameObject tempGO = sekundenStrichListe[sekundenStrichListe.Count - 1];
                sekundenStrichListe.RemoveAt(sekundenStrichListe.Count - 1);
                Destroy(tempGO);
            }
        }

        alleSekundenStricheUpdaten();
    }



    private void alleSekundenStricheUpdaten()
    {
        foreach (GameObject sekundenStrich in sekundenStrichListe)
        {
            sekundenStrich.GetComponent<SekundenStrich>().UpdatePositionOnTimingLine();
        }
    }



    /// <summary>
    /// A zeit of 0 or less maps to the start. Otherwise zeit becomes a fraction of max time, and
    /// that fraction is not capped at 1. For example, max 10 and zeit 2.5 give part 0.25, so the
    /// button sits a quarter of the way along.
    /// </summary>
    public void UpdateSliderDistanceAufMaxZeit(float zeit)
    {
        float part;
        if (zeit <= 0)
        {
            part = 0;
        }
        else
        {
            part = zeit / spielfeldScript.GetMaxZeit();
        }

        passedButtonDistance.x = TimeButtonStartPos + part * buttonBarDistance;
        passedBarScale.x = TimeBarStartScale + part * barScaleDifference;
        timePassedButton.localPosition = passedButtonDistance;
        timePassedLine.size = passedBarScale;
    }



    /// <summary>
    /// startZeit sets the bar's left x, and the span endZeit - startZeit sets its width. When
    /// endZeit is not after startZeit, the width collapses to the start scale. For example, with
    /// max 20, start 5 and end 15, the position part is 0.25 and the scale part is 0.5. The second
    /// marks are refreshed afterwards.
    /// </summary>
    public void UpdatePlayBarRedZoneUsingActualMaxZeitAnd(float startZeit, float endZeit)
    {
        float part;
        if (startZeit <= 0)
        {
            part = 0;
        }
        else
        {
            part = startZeit / spielfeldScript.GetMaxZeit();
        }

        passedBarStartPos.x = TimeBarStartPos + part * (TimeBarEndPos - TimeBarStartPos);
        timePassedLine.transform.localPosition = passedBarStartPos;

        if (endZeit <= startZeit)
        {
            part = 0;
        }
        else
        {
            part = (endZeit - startZeit) / spielfeldScript.GetMaxZeit();
        }

        passedBarScale.x = TimeBarStartScale + part * barScaleDifference;
        timePassedLine.size = passedBarScale;

        SekundenStricheSetzen();
    }



    /// <summary>
    /// Takes a proportion that Update has already bounded and does no clamping of its own.
    /// </summary>
    public void UpdateSliderValueOnProportion(float part)
    {
        passedButtonDistance.x = TimeButtonStartPos + part * buttonBarDistance;
        passedBarScale.x = TimeBarStartScale + part * barScaleDifference;
        timePassedButton.localPosition = passedButtonDistance;
        timePassedLine.size = passedBarScale;
    }



    public TimeLineState GetTimeLineState()
    {
        return timeLineState;
    }

    public SpielfeldLogik GetSpielfeldScript()
    {
        return spielfeldScript;
    }

}
