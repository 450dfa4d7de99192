/*
 * Reconciles two change logs held in SQLite tables. Each log is first compacted in place. Then
 * each side's remaining entries are compared with the other side's latest entry for the same
 * record and written, possibly with a changed type, into a separate merged table. Merge runs the
 * outgoing side first and the incoming side second, and each pass commits its own AddLogCommand
 * transaction at the end. When creation dates are equal, only an Insert entry is treated as the
 * later one, and only in the incoming pass.
 */
using Mono.Data.Sqlite;

using SqliteExtensions.Logging;

using System;
using System.Linq;

namespace SqliteExtensions.Synchronization
{
	public class LogMerge : ILogMerge
	{
		public void Merge(
			SqliteCommand command,
			LogRepository outgoingLogrepository,
			LogRepository incomingLogrepository,
			LogRepository mergedOutgoingLogrepository,
			LogRepository mergedIncomingLogrepository)
		{
			// Compression rewrites the source tables themselves, and it runs first so both merge
			// passes read the reduced tables.
			CompressLog(command, outgoingLogrepository.LogTableName);
			CompressLog(command, incomingLogrepository.LogTableName);

			// The outgoing pass uses a strict later-than test. The incoming pass passes true, so
			// an incoming Insert with the same CreationDate as the outgoing entry still counts as
			// later.
			mergeLogs(command, outgoingLogrepository, incomingLogrepository, mergedOutgoingLogrepository, false);
			mergeLogs(command, incomingLogrepository, outgoingLogrepository, mergedIncomingLogrepository, true);
		}

		/// <summary>
		/// Walks fromLogRepository one entry at a time in OrderNumber order. When an entry is new
		/// or later than the other side's entry for the same record, a possibly retyped copy goes
		/// into destinationLogRepsoitory. Any other entry is skipped.
		/// </summary>
		static void mergeLogs(
			SqliteCommand command,
			LogRepository fromLogRepository,
			LogRepository intoLogRepository,
			LogRepository destinationLogRepsoitory,
			bool checkDateEquality)
		{
			Log fromLog = null;

			using (var addLogCommand = destinationLogRepsoitory.CreateAddLogCommand())
			{
				while (true)
				{
					// Each query fetches the single next row after the previous OrderNumber,
					// starting from 0, and the loop ends when no larger OrderNumber remains.
					fromLog = fromLogRepository.QueryLog(
						"SELECT * FROM {0} WHERE OrderNumber > @OrderNumber ORDER BY OrderNumber LIMIT 1", new
						{
							OrderNumber = fromLog == null ? 0 : fromLog.OrderNumber
						}).FirstOrDefault();

					if (fromLog == null)
						break;

					// Fetches every entry on the other side for the same record, matched by
					// EntityKey and TableName.
					var logInDestinationLog = intoLogRepository.QueryLog(
						"SELECT * FROM {0} WHERE EntityKey = @EntityKey AND TableName = @TableName", new
						{
							EntityKey = fromLog.EntityKey,
							TableName = fromLog.TableName
						});

					var mergedLog = Log.Copy(fromLog);

					// A record the other side never touched is carried over with its type
					// unchanged.
					if (logInDestinationLog.Count == 0)
						addLogCommand.Execute(mergedLog);

					if (logInDestinationLog.Count > 0)
					{
						// Only the final row the query returns is compared, and any earlier
						// entries for the record are ignored.
						var latestLogInDestinationLog = logInDestinationLog.Last();
						var successor = fromLog.CreationDate > latestLogInDestinationLog.CreationDate;

						// checkDateEquality only widens this Insert test; the Update and Delete
						// branches below always require a strictly later date.
						if (checkDateEquality)
							successor = fromLog.CreationDate >= latestLogInDestinationLog.CreationDate;

						// A later Insert is always written as an Update, whatever the other side's
						// latest type. For example, an outgoing Insert at 10:05 against an
						// incoming Delete at 10:00 is written as an Update.
						if (fromLog.Type == LogType.Insert && successor)
						{
							if (latestLogInDestinationLog.Type == LogType.Insert)
							{
								mergedLog.Type = LogType.Update;
								addLogCommand.Execute(mergedLog);
							}

							if (latestLogInDestinationLog.Type == LogType.Update)
							{
								mergedLog.Type = LogType.Update;
								addLogCommand.Execute(mergedLog);
							}

							if (latestLogInDestinationLog.Type == LogType.Delete)
							{
								mergedLog.Type = LogType.Update;
								addLogCommand.Execute(mergedLog);
							}
						}

						// A later Update stays an Update, except after a Delete on the other side,
						// where it is written as an Insert. For example, an outgoing Update at
						// 10:00 against an incoming Delete at 9:00 becomes an Insert.
						if (fromLog.Type == LogType.Update && fromLog.CreationDate > latestLogInDestinationLog.CreationDate)
						{
							if (latestLogInDestinationLog.Type == LogType.Insert)
							{
								mergedLog.Type = LogType.Update;
								addLogCommand.Execute(mergedLog);
							}

							if (latestLogInDestinationLog.Type == LogType.Update)
							{
								mergedLog.Type = LogType.Update;
								addLogCommand.Execute(mergedLog);
							}

							if (latestLogInDestinationLog.Type == LogType.Delete)
							{
								mergedLog.Type = LogType.Insert;
								addLogCommand.Execute(mergedLog);
							}
						}

						// A later Delete is written only when the other side's latest entry is an
						// Insert or an Update; against a Delete, or when it is not later, nothing
						// is written.
						if (fromLog.Type == LogType.Delete)
						{
							if (fromLog.CreationDate > latestLogInDestinationLog.CreationDate)
							{
								if (latestLogInDestinationLog.Type == LogType.Insert)
								{
									mergedLog.Type = LogType.Delete;
									addLogCommand.Execute(mergedLog);
								}

								if (latestLogInDestinationLog.Type == LogType.Update)
								{
									mergedLog.Type = LogType.Delete;
									addLogCommand.Execute(mergedLog);
								}
							}
						}
					}
				}

				// All inserts of this pass are committed together here.
				addLogCommand.Commit();
			}
		}
		/// <summary>
		/// Rewrites one log table in a single SQL batch, using the given command object and
		/// replacing its CommandText.
		/// </summary>
		public static void CompressLog(SqliteCommand command, string logTableName)
		{
			// The batch has two steps. First, for each EntityKey and TableName pair that has both
			// a Type 0 and a Type 2 row, every row from the earliest Type 0 through the latest
			// Type 2 OrderNumber is deleted; rows 5 (Type 0), 7 (Type 1) and 9 (Type 2) would all
			// go. Second, a Type 1 row survives only if no later row of any type exists for that
			// pair, while every Type 0 and Type 2 row survives; Type 1 rows 3 and 6 would leave
			// only 6. The table is then emptied and refilled from the temporary copy with all its
			// columns.
			command.CommandText = string.Format(
			@"
                CREATE TEMPORARY TABLE LogRange AS
                SELECT
                    l.EntityKey AS EntityKey,
                    l.TableName AS TableName,
                    (
						SELECT
							OrderNumber
						FROM {0} l2
						WHERE l2.EntityKey = l.EntityKey AND l2.TableName = l.TableName AND l2.Type = 0
						ORDER BY l2.OrderNumber ASC
						LIMIT 1
					) AS StartOrderNumber,
                    (
						SELECT
							OrderNumber
						FROM {0} l2
						WHERE l2.EntityKey = l.EntityKey AND l2.TableName = l.TableName AND l2.Type = 2 
						ORDER BY l2.OrderNumber DESC
						LIMIT 1
					) AS EndOrderNumber
                FROM (
					SELECT DISTINCT EntityKey, TableName FROM {0} 
				) AS l 
                WHERE StartOrderNumber IS NOT NULL AND EndOrderNumber IS NOT NULL;

                CREATE INDEX IX_LogRange_EntityKey_TableName ON LogRange (EntityKey, TableName);

                DELETE FROM {0} WHERE Id IN 
                (
                    SELECT l.Id
                    FROM {0} l
                    INNER JOIN LogRange lr ON lr.EntityKey = l.EntityKey AND lr.TableName = l.TableName AND l.OrderNumber >= lr.StartOrderNumber AND l.OrderNumber <= lr.EndOrderNumber
                );
                DROP TABLE LogRange;

                CREATE TEMPORARY TABLE CompressedLog AS
                SELECT
                    l.*
                FROM {0} l
                WHERE (l.Type = 1 AND NOT EXISTS(
					SELECT *
					FROM
						{0} l2
					WHERE l2.EntityKey = l.EntityKey AND l2.TableName = l.TableName AND l2.OrderNumber > l.OrderNumber
					LIMIT 1
				)) OR l.Type = 0 OR l.Type = 2;

                DELETE FROM {0};
                INSERT INTO {0} SELECT * FROM CompressedLog;

                DROP TABLE CompressedLog;
                ", logTableName);

			command.ExecuteNonQuery();
		}
	}
}
