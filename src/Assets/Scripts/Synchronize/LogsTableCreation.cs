/*
 * Migration script with order 1 that creates the four log tables IncomingLog, OutgoingLog,
 * MergedIncomingLog and MergedOutgoingLog. Each is built from the same LogHelper statement, run
 * one at a time on the same command.
 */
using Mono.Data.Sqlite;

using SqliteExtensions.Logging;


namespace SqliteExtensions.Synchronization
{
	[DataMigration.ScriptId("31cfadf2-3e71-4cd7-a91e-590206dda52b")]
	[DataMigration.ScriptOrder(1)]
	public class LogsTableCreation : DataMigration.IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = LogHelper.GetLogTableCreationCommand("IncomingLog");
			cmd.ExecuteNonQuery();

			cmd.CommandText = LogHelper.GetLogTableCreationCommand("OutgoingLog");
			cmd.ExecuteNonQuery();

			cmd.CommandText = LogHelper.GetLogTableCreationCommand("MergedIncomingLog");
			cmd.ExecuteNonQuery();

			cmd.CommandText = LogHelper.GetLogTableCreationCommand("MergedOutgoingLog");
			cmd.ExecuteNonQuery();
		}
	}
}
