/*
 * Why GetLogs failed; passed to onFail together with a message.
 */
namespace SqliteExtensions.Synchronization
{
    public enum GetLogsError
    {
        UnknownError,
        LogIdDoesNotEsist
    }
}
