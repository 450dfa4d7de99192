/// <summary>
/// Keyboard action kinds, NOTHING first with value zero, then eleven named actions.
/// </summary>
public enum KeyboardEvent
{
    NOTHING,
    FORWARD,
    BACKWARDS,
    LEFT,
    RIGHT,
    UP,
    DOWN,
    PLAY,
    ZOOM,
    DRAG,
    HIDE_GUI,
    FREE_FLY_MODE
}
