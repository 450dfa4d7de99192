/*
 * Explicit values with None = 0 as default; ContentManagement is 1.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum UserPermission
    {
        None = 0,
        ContentManagement = 1
    }
}
