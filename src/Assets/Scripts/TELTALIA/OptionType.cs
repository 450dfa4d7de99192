/// <summary>
/// Nine option kinds, valued zero to eight in declared order.
/// </summary>
public enum OptionType
{
    LEFT_TURN,
    RIGHT_TURN,
    WRIST,
    SLAP,
    SNAP,
    BACKHAND,
    REMOVE,
    FADE_ON,
    FADE_OFF
}
