/*
 * Device states numbered 1 to 4, so a default zero matches no member.
 */
namespace TELTALIA.DataAccess
{
    public enum DeviceStatus
    {
        DeviceNotRegistered = 1,
        DeviceRegisteredWIthoutUser = 2,
        UserRegisteredButNotConfirmed = 3,
        UserRegisteredAndConfirmed = 4
    }
}
