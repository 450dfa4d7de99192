/// <summary>
/// Mouse input stages: click started, drag, click finished, plus zoom.
/// </summary>
public enum MouseEvent
{
    NOTHING,
    CLICK_STARTED,
    DRAG,
    CLICK_FINISHED,
    ZOOM
}
