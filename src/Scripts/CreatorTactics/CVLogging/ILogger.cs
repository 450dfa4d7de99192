/*
 * Declares info, warning, error and exception logging, with a settable LogLevel property.
 */
namespace GALLANIX.Logging
{
    public interface ILogger
    {
        LogLevel LogLevel { get; set; }
        void Log(string message);
        void Log(string message, params object[] args);
        void LogWarning(string message);
        void LogError(string message);
        void LogException(System.Exception e);
    }
}
