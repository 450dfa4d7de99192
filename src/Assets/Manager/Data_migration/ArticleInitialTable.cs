/*
 * Creates the Articles table with an autoincrement key and a BIGINT uid. It also holds text fields
 * for name, description, URLs and levels, integer media counts, BIGINT created and last_updated
 * values, an integer bought flag, price stored as text and an integer package_uid.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("95ed8f3e-0485-4247-be1e-ce713b319d23")]
    [ScriptOrder(13)]
    public class ArticleInitialTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The SQL is built by concatenation, so each fragment ends with a space or comma to
            // keep the column list valid.
            cmd.CommandText = "CREATE TABLE Articles ( id INTEGER PRIMARY KEY AUTOINCREMENT, uid BIGINT, name varchar(50), "
                                 + "description varchar(1024), thumbnail_url varchar(256), preview_url varchar(2048), "
                                 + "levels varchar(2048), animation_count INTEGER, picture_count INTEGER, video_count INTEGER, "
                                 + "created BIGINT, last_updated BIGINT, bought INTEGER, price varchar(40),package_uid INTEGER)";

            cmd.ExecuteNonQuery();
        }
    }
}
