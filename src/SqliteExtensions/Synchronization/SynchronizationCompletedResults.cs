/*
 * Overall outcome of a synchronization: successful, or finished with errors.
 */
namespace SqliteExtensions.Synchronization
{
    public enum SynchronizationCompletedResults
    {
        Succesfull,
        WithErrors
    }
}
