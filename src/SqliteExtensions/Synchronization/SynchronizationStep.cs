/*
 * Progress values of a synchronization: getting logs from the server, merging, inserting,
 * uploading and executing async actions. Each stage has a success value and an error value, and
 * SynchronizationCompleted comes last.
 */
namespace SqliteExtensions.Synchronization
{
    public enum SynchronizationStep
    {
        GettingLogsFromServer,
        GetLogsSuccesfull,
        GetLogsWithErrors,
        MergedLogs,
        MergedLogsError,
        InsertingLogs,
        InsertingLogsSuccesfull,
        InsertingLogsWithError,
        UploadingLogsToServer,
        LogsUploadedSuccesfully,
        LogsUploadedWithError,
        ExecutingAsyncActions,
        AsyncActionExecutedSuccesfully,
        AsyncActionExecutedWithError,
        SynchronizationCompleted
    }
}
