/// <summary>
/// Camera orientation for TaktikKamera: LEFT uses yaw 0, UP yaw 270.
/// </summary>
public enum TaktikView
{
    LEFT,
    UP
}
