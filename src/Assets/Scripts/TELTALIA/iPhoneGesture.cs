/*
 * Global gesture kinds; NONE is zero and the default value.
 */
using UnityEngine;

public enum iPhoneGesture
{
    NONE,
    DRAG,
    ZOOM
}
