/*
 * Creates the Lines table with five position columns and a name, and the Lineup table with a name.
 * Line_In_Lineup links lines to lineups, and Lineup_In_Package links lineups to packages. The link
 * tables hold plain integer ids, and no foreign-key constraints are declared.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("00c2804e-9495-4832-bf1d-e995eab3ad94")]
    [ScriptOrder(6)]
    public class LineupInitialSchema : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE Lines ( id INTEGER PRIMARY KEY AUTOINCREMENT, left_defender INTEGER, right_defender INTEGER, left_wing INTEGER, right_wing INTEGER, center INTEGER, name varchar(80));CREATE TABLE Lineup ( id INTEGER PRIMARY KEY AUTOINCREMENT, name varchar(80));CREATE TABLE Line_In_Lineup ( id INTEGER PRIMARY KEY AUTOINCREMENT, line_id INTEGER, lineup_id INTEGER);CREATE TABLE Lineup_In_Package ( id INTEGER PRIMARY KEY AUTOINCREMENT, lineup_id INTEGER, package_id INTEGER)
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
