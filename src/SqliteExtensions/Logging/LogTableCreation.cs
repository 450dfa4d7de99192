/*
 * Migration script with order 1 that creates the table named Log, with its unique Id index,
 * through LogHelper.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace SqliteExtensions.Logging
{
	[ScriptId("6bbda3df-9125-4db3-b582-7f7820b1782c")]
	[ScriptOrder(1)]
	public class LogTableCreation : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = LogHelper.GetLogTableCreationCommand("Log");
			cmd.ExecuteNonQuery();
		}
	}
}
