/*
 * Recreates RecievedFileBrowse so that a non-package file counts as downloaded only when its
 * scene_id matches an existing Scene row, not merely when scene_id is filled in.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("85163c0c-7e7f-4e44-8842-98679a73e355")]
    [ScriptOrder(62)]
    public class ChangedRecievedBrowserViewAgain : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The LEFT JOIN on Scene keeps files without a matching scene. For those rows s.id is
            // NULL, so is_downloaded is 0, for example for a file whose scene row has been
            // deleted.
            cmd.CommandText = @"
                DROP VIEW RecievedFileBrowse;

                CREATE VIEW RecievedFileBrowse AS
                SELECT
                    rf.*,
                    CASE 
                        WHEN file_type != 'package' THEN s.id IS NOT NULL 
                        ELSE drp.id IS NOT NULL END AS is_downloaded,
                    drp.directory_path as directory_path 
                FROM RecievedFile rf
                LEFT JOIN DownloadedRecievedPackage drp ON drp.id = rf.id
                LEFT JOIN Scene s ON s.id = rf.scene_id;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
