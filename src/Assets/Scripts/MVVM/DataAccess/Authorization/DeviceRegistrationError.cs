/*
 * Values are fixed explicitly, so integer codes convert directly by casting.
 */
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public enum DeviceRegistrationError
    {
        NoSuchUser = 404,
        DeviceRegisteredWithDifferentUser = 409,
        UnknownError = 410
    }
}
