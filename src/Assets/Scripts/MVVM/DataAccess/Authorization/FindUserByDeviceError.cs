/*
 * Explicit values; an unlisted int cast yields a value with no name.
 */
using TELTALIA.Models;
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public enum FindUserByDeviceError
    {
        DeviceIsNotIos = 400,
        DeviceNotFound = 404,
        UnknownError = 405
    }
}
