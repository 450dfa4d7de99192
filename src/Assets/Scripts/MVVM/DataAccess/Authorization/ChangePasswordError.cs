/*
 * Explicit numeric values; an int cast lands on the matching member, or on an unnamed value.
 */
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public enum ChangePasswordError
    {
        InvalidPassword = 400,
        UserDoesNotExists = 404,
        UnknownError = 405
    }
}
