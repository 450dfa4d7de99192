/*
 * Explicit numbers; zero, the default, matches none of these members.
 */
namespace TELTALIA.DataAccess
{
    public enum UnregisterDeviceError
    {
        NoSuchDevice = 404,
        NoInternetConnection = 405,
        UnknownError = 406
    }
}
