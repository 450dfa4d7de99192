/*
 * Global touch-event kinds; NOTHING is zero, the default when unset.
 */
using UnityEngine;

public enum TouchEvent
{
    NOTHING,
    TAP,
    TAP_RELEASED,
    DOUBLE_TAP,
    TRIPPLE_TAP,
    HOLD,
    DRAG,
    ZOOM,
    PASS_GESTE,
    DREH_GESTE
}
