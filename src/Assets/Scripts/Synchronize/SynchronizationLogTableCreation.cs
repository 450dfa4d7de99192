/*
 * Migration script with order 2 that creates the SynchronizationLog table. It has an
 * auto-increment Id, the local and server log id columns, a start time and a ForceReset flag.
 */
using Mono.Data.Sqlite;


namespace SqliteExtensions.Synchronization
{
	[DataMigration.ScriptId("cf1da6c9-8a5c-40f1-a677-83f2629674ea")]
	[DataMigration.ScriptOrder(2)]
	public class SynchronizationLogTableCreation : DataMigration.IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"CREATE TABLE SynchronizationLog 
                (Id INTEGER PRIMARY KEY AUTOINCREMENT, LocalLogId INTEGER, 
                ServerLogId INTEGER, StartedAt  DATETIME, ForceReset INTEGER,
                FOREIGN KEY (LocalLogId) REFERENCES Log(Id));";

			cmd.ExecuteNonQuery();
		}
	}
}
