/*
 * Creates the RecievedFiles table. It stores the sender's email and id, a message, the directory
 * path and file name, the server file id, BIGINT sent, received and expiration dates, integer
 * has_expired and is_downloaded flags, and a file type.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("46828e4b-e857-469f-ba7b-45de56f7fdce")]
    [ScriptOrder(14)]
    public class RecievedFileInitialTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = "CREATE TABLE RecievedFiles ( id INTEGER PRIMARY KEY AUTOINCREMENT, sent_from_email varchar(50), "
                              + "sent_from_id INTEGER, message varchar(256), directory_path varchar(1024), file_name varchar(256), "
                              + "server_file_id BIGINT, sent_date BIGINT, recieved_date BIGINT, expiration_date BIGINT, has_expired INTEGER, "
                              + "is_downloaded INTEGER, file_type varchar(64) )";

            cmd.ExecuteNonQuery();
        }
    }
}
