/*
 * Two sides; Left is zero and so the default value.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum StickSide
    {
        Left,
        Right
    }
}
