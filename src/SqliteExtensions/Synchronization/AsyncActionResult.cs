/*
 * Outcome an async action reports to its onFinish callback.
 */
namespace SqliteExtensions.Synchronization
{
    public enum AsyncActionResult
    {
        Succesfull,
        Error
    }
}
