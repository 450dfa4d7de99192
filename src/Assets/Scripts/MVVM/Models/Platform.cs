/*
 * Mac is first and zero, so an unset Platform reads as Mac.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum Platform
    {
        Mac,
        Windows,
        iOs,
        Android
    }
}
