/// <summary>
/// Play button modes: play, pause, rewind, record ready and recording.
/// </summary>
public enum PlayButtonMode
{
    PLAY,
    PAUSE,
    REWIND,
    RECORD_READY,
    RECORDING
}
