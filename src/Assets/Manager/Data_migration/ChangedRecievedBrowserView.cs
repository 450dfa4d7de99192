/*
 * Drops and recreates RecievedFileBrowse with a different is_downloaded test. Any file_type other
 * than 'package' counts as downloaded when scene_id is set, and a 'package' file counts as
 * downloaded when a DownloadedRecievedPackage row with the same id exists.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("9df43806-dc2b-4921-abed-a3ad2ecb11da")]
    [ScriptOrder(61)]
    public class ChangedRecievedBrowserView : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // When file_type is NULL, the test != 'package' is not true, so such rows take the
            // ELSE branch and are checked against DownloadedRecievedPackage.
            cmd.CommandText = @"
                DROP VIEW RecievedFileBrowse;

                CREATE VIEW RecievedFileBrowse AS
                SELECT
                    rf.*,
                    CASE WHEN file_type != 'package' THEN scene_id IS NOT NULL ELSE drp.id IS NOT NULL END AS is_downloaded,
                    drp.directory_path as directory_path 
                FROM RecievedFile rf
                LEFT JOIN DownloadedRecievedPackage drp ON drp.id = rf.id;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
