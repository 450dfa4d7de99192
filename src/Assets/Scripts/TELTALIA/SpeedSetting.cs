/*
 * Global enum of three speeds; SLOW is zero and the default.
 */
using UnityEngine;

public enum SpeedSetting
{
    SLOW,
    MEDIUM,
    FAST
}
