/*
 * Adds a goaltender integer column and a color text column of up to 15 characters to Lines. Both
 * are null on existing rows.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("23cf15ff-17d2-44ad-af7e-5ea7a0dbb75f")]
    [ScriptOrder(7)]
    public class LineupAddColorAndGoaltender : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Lines ADD goaltender INTEGER;ALTER TABLE Lines ADD color varchar(15)
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
