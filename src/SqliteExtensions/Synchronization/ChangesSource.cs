/*
 * Whether the changes came from the local database or from the server.
 */
namespace SqliteExtensions.Synchronization
{
    public enum ChangesSource
    {
        Local,
        Server
    }
}
