/*
 * Places a sprite marker for one notation event on the ice, or an arrowhead for a puck line, and
 * holds it in place. Init stores the position, event type and index, then shows the button sprite
 * for that type. SetupIconStyle swaps between the button sprite and the plain sprite.
 * InitAsPfeilIcon turns the same component into an arrow with a fixed rotation. While on is set,
 * LateUpdate writes the stored position (and, for arrows, the rotation) back every frame.
 * AddNotationsLinieForGap spawns a NotationsLinie as a child and has it build a three-point path
 * ending at this marker's event.
 */
using UnityEngine;

public class NotationsIcon : MonoBehaviour {

    public Sprite StartIcon, TurnIcon, TimingIcon, SchussIcon, PuckAufnahmeIcon, DumpInIcon, PassIcon, EndeIcon, TurnLeftIcon, TurnRightIcon;
    public Sprite StartIcon_asButton, TurnIcon_asButton, TimingIcon_asButton, SchussIcon_asButton, PuckAufnahmeIcon_asButton,
        DumpInIcon_asButton, PassIcon_asButton, EndeIcon_asButton, TurnLeftIcon_asButton, TurnRightIcon_asButton;
    public Sprite PfeilIcon;
    public GameObject NotationsLiniePrefab;

    /// <summary>
    /// Returned through Index; it is not used for anything else here.
    /// </summary>
    private short index;
    /// <summary>
    /// Position that LateUpdate writes back every frame while on is true. Changed only by Init,
    /// InitAsPfeilIcon and ReSetStartPos.
    /// </summary>
    private Vector3 startPos;
    /// <summary>
    /// When false, LateUpdate leaves the transform alone, so other code can move the icon freely.
    /// </summary>
    private bool on = true;
    private bool istPfeil = false;
    /// <summary>
    /// Euler angles for the arrow form. LateUpdate applies them only when istPfeil is true.
    /// </summary>
    private Vector3 ea;
    private OnIceEventType type;

    /// <summary>
    /// Always ends by showing the button variant of the sprite, so a freshly initialised icon is in
    /// button style.
    /// </summary>
    public void Init(Vector3 parStartPos, OnIceEventType parType, short parIndex)
    {
        startPos = parStartPos;
        index = parIndex;
        type = parType;

        SetupIconStyle(true);
    }

    /// <summary>
    /// The line becomes a child of this icon, so it moves and is destroyed together with the icon.
    /// Moving backwards always selects the rear-view type without puck, whatever hatPuck says.
    /// laengeDerVorherigenLinie only goes to MacheGapLinie, which uses its fractional part to
    /// decide whether the texture is mirrored.
    /// </summary>
    public void AddNotationsLinieForGap(Vector3 pos1, Vector3 pos2, Vector3 pos3, bool vorwaerts, bool hatPuck, float laengeDerVorherigenLinie)
    {
        GameObject linie = Instantiate(NotationsLiniePrefab);
        linie.transform.parent = transform;

        if (vorwaerts)
        {
            if (hatPuck)
            {
                linie.GetComponent<NotationsLinie>().MacheGapLinie(pos1, pos2, pos3, LinienType.PLAYER_LAUFEN_MIT_PUCK_VW, laengeDerVorherigenLinie);
            }
            else
            {
                linie.GetComponent<NotationsLinie>().MacheGapLinie(pos1, pos2, pos3, LinienType.PLAYER_LAUFEN_OHNE_PUCK_VW, laengeDerVorherigenLinie);
            }
        }
        else
        {
            linie.GetComponent<NotationsLinie>().MacheGapLinie(pos1, pos2, pos3, LinienType.PLAYER_LAUFEN_OHNE_PUCK_RW, laengeDerVorherigenLinie);
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame. Any movement made elsewhere during Update,
    /// including by a parent, is overwritten here while on is set.
    /// </summary>
    void LateUpdate()
    {
        if (on)
        {
            transform.position = startPos;

            if (istPfeil)
            {
                transform.eulerAngles = ea;
            }
        }
    }

    /// <summary>
    /// asButton picks between the two sprite sets. The four shot types all share SchussIcon or
    /// SchussIcon_asButton. SKATE has no icon: its case prints a warning and leaves the current
    /// sprite unchanged. Any other type only logs a message.
    /// </summary>
    public void SetupIconStyle(bool asButton)
    {
        switch (type)
        {
            case OnIceEventType.START:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = StartIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = StartIcon;
                }
                break;

            case OnIceEventType.SKATE:
                print("Achtung dieser Event hat kein Icon!!!");
                break;

            case OnIceEventType.DREHEN:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = TurnIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = TurnIcon;
                }
                break;

            case OnIceEventType.DREHEN_LINKS:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = TurnLeftIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = TurnLeftIcon;
                }
                break;

            case OnIceEventType.DREHEN_RECHTS:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = TurnRightIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = TurnRightIcon;
                }
                break;

            case OnIceEventType.TIMING_PUNKT:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = TimingIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = TimingIcon;
                }
                break;

            case OnIceEventType.SCHUSS_GEZOGEN:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon;
                }
                break;

            case OnIceEventType.SCHUSS_SNAP:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon;
                }
                break;

            case OnIceEventType.SCHUSS_SLAP:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon;
                }
                break;

            case OnIceEventType.SCHUSS_BACKHAND:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = SchussIcon;
                }
                break;

            case OnIceEventType.PUCK_AUFNAHME:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = PuckAufnahmeIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = PuckAufnahmeIcon;
                }
                break;

            case OnIceEventType.PUCK_DUMP_IN:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = DumpInIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = DumpInIcon;
                }
                break;

            case OnIceEventType.PASS:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = PassIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = PassIcon;
                }
                break;

            case OnIceEventType.ENDE:
                if (asButton)
                {
                    GetComponent<SpriteRenderer>().sprite = EndeIcon_asButton;
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = EndeIcon;
                }
                break;

            default:
                Debug.Log("Dies darf nicht vorkommen, denn ansonsten wurde der Falsche konstruktor verwendet!!");
                break;
        }
    }

    /// <summary>
    /// Runs Init again with the stored position and index, so only the type changes. The style
    /// falls back to the button sprite even if the plain style was showing.
    /// </summary>
    public void ResetType(OnIceEventType par)
    {
        Init(startPos, par, index);
    }

    public void SetOn(bool par)
    {
        on = par;
    }

    /// <summary>
    /// Makes this icon an arrowhead without changing its stored event type. The x angle is always
    /// forced to 270; only y and z come from the caller. For example, a rotation of (0, 45, 0) is
    /// stored as (270, 45, 0).
    /// </summary>
    public void InitAsPfeilIcon(Vector3 parRotation, Vector3 parPos)
    {
        ea = parRotation;
        ea.x = 270;
        startPos = parPos;
        istPfeil = true;

        GetComponent<SpriteRenderer>().sprite = PfeilIcon;
    }

    /// <summary>
    /// Takes effect at the next LateUpdate, and only while on is true.
    /// </summary>
    public void ReSetStartPos(Vector3 par)
    {
        startPos = par;
    }

    public short Index { get { return index; } }

} //end of class NotationsIcon
