/*
 * Migration script with order 2 that creates the AsyncAction table, with an auto-incrementing Id
 * and the ActionType and Data text columns.
 */
using Mono.Data.Sqlite;


namespace SqliteExtensions.Synchronization
{
	[DataMigration.ScriptId("f9afa832-479d-439c-934d-5fa3d69b5971")]
	[DataMigration.ScriptOrder(2)]
	public class AsyncActionTableCreation : DataMigration.IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"CREATE TABLE AsyncAction 
                (Id INTEGER PRIMARY KEY AUTOINCREMENT, ActionType TEXT, Data TEXT);";

			cmd.ExecuteNonQuery();
		}
	}
}
