/*
 * Yellow is first and zero, so an unset NoteColor is Yellow.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum NoteColor
    { 
        Yellow,
        Orange,
        Red,
        DarkRed,
        Green,
        Blue
    }
}
