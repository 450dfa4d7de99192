/*
 * Bit flags, so values combine; MyFiles | Imported gives 5.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    [System.Flags]
    public enum SceneFlags
    {
        None = 0,
        MyFiles = 1,
        Purchased = 2,
        Imported = 4
    }
}
