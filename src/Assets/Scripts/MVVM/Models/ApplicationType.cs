/*
 * Values are explicit, starting at None = 0, the default when unset.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum ApplicationType
    {
        None = 0,
        Coach = 1,
        Player = 2
    }
}
