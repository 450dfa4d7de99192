/*
 * Explicit codes, so an int cast maps straight to its member.
 */
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public enum UserRegistrationError
    {
        InvalidEmail = 400,
        UserAlreadyExists = 409,
        UnknownError = 410
    }
}
