/*
 * Global enum of three sport modes; EISHOCKEY is zero, the default.
 */
using UnityEngine;

public enum Sportmode
{
    EISHOCKEY,
    INLINE,
    RINGETTE
}
