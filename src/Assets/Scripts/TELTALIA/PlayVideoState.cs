/// <summary>
/// Nine playback states valued zero to eight, LOADING first, INTERACTION_FREEZE last.
/// </summary>
public enum PlayVideoState
{
    LOADING,
    START,
    PLAY,
    IN_PROGRESS,
    PAUSE,
    END,
    SLIDER_MOVE,
    ZOOM_VIEW,
    INTERACTION_FREEZE
}
