/*
 * Global window mode states; DEFAULT is zero and so the default.
 */
using UnityEngine;

public enum WindowModeState
{
    DEFAULT,
    RESIZING,
    OFF
}
