/*
 * Why UploadLogs failed; passed to onFail together with a message.
 */
namespace SqliteExtensions.Synchronization
{
    public enum UploadLogsError
    {
        UnknownError,
        LogIdNotFound,
        LogIdNotMatchingTheLastLogId
    }
}
