/*
 * Creates the Scenes table with id, BIGINT uid, name, owner, tags and levels stored as text, and
 * description and keypoints. It also has integer fitness, technics, tactics, fun, defense, offense
 * and goalie columns, plus type and syncState.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("ad42f92c-b5eb-4ddc-a701-1028aedbe8a5")]
    [ScriptOrder(3)]
    public class ScenesInitialTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE Scenes ( id INTEGER PRIMARY KEY AUTOINCREMENT, uid BIGINT, name varchar(50), owner varchar(50), tags varchar(200), levels varchar(200), description varchar(500), keypoints varchar(500), fitness INTEGER, technics INTEGER, tactics INTEGER, fun INTEGER, defense INTEGER, offense INTEGER, goalie INTEGER, type varchar(20), syncState varchar(50))          
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
