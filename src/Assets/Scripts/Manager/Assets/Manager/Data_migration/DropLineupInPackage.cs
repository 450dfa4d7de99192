/*
 * Copies every Lineup_In_Package row into a plain _Lineup_In_Package table, which has no keys or
 * constraints, and then drops the original; the package migration reads this copy to find each
 * package's team.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;

namespace Assets.Manager.Data_migration
{
	[ScriptId("df2a6ff1-b1b2-4ffa-9ea8-a1560134b602")]
	[ScriptOrder(44)]
	public class DropLineupInPackage : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                CREATE TABLE _Lineup_In_Package ( id INTEGER, lineup_id INTEGER, package_id INTEGER);

                INSERT INTO _Lineup_In_Package SELECT id, lineup_id, package_id FROM Lineup_In_Package;

                DROP TABLE Lineup_In_Package;
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
