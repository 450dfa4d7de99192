/*
 * Merges outgoing local logs with incoming server logs and writes the results into the two merged
 * repositories, using the given command.
 */
using Mono.Data.Sqlite;

namespace SqliteExtensions.Synchronization
{
    public interface ILogMerge
    {
        void Merge(
            SqliteCommand command,
            LogRepository outgoingLogrepository,
            LogRepository incomingLogrepository,
            LogRepository mergedOutgoingLogrepository,
            LogRepository mergedIncomingLogrepository);
    }
}
