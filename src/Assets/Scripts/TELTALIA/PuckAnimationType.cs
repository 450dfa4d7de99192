/// <summary>
/// Kind stored per PuckAnimation section: STILL, PASS, SHOT or DUMP.
/// </summary>
public enum PuckAnimationType
{
    STILL,
    PASS,
    SHOT,
    DUMP
}
