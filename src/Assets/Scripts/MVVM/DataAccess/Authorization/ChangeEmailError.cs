/*
 * Values are explicit, so casting an int code selects the member with that number.
 */
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public enum ChangeEmailError
    {
        InvalidPassword = 400,
        UserDoesNotExists = 404,
        UserWithNewEmailExists = 409,
        UnknownError = 410
    }
}
