/*
 * IceHockey is zero, so an unset SportMode reads as IceHockey.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum SportMode
    {
        IceHockey,
        Inline,
        Ringette
    }
}
