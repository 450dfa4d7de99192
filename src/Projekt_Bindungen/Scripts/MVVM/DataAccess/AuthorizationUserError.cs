/*
 * Authorization failure codes with explicit values, so an int cast maps to the matching member;
 * other values stay unnamed.
 */
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public enum AuthorizationUserError
    {
        InvalidPassword = 400,
        InvalidEmail = 404,
        ApplicationAlreadyInUse = 406,
        DeviceAlreadyRegistered = 409,
        AccountExpired = 417,
        UnknownError = 418
    }
}
