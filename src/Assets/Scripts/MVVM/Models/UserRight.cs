/*
 * Explicit values pin Coach to 0, making it the default.
 */
namespace TELTALIA.Models
{
    public enum UserRight
    {
        Coach = 0,
        ExpiredCoach = 1,
        Player = 2
    }
}
