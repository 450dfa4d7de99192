/*
 * None comes first, so an uninitialized LineColor defaults to None.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum LineColor
    {
        None,
        Blue,
        Green,
        Yellow,
        Grey,
        Red,
        White
    }
}
