/*
 * Logging levels where None is zero, so an unset LogLevel is None.
 */
namespace GALLANIX.Logging
{
    public enum LogLevel
    {
        None,
        All,
        Warnings,
        Errors,
    }
}
