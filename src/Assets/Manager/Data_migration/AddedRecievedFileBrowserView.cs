/*
 * Creates RecievedFileBrowse, which lists every received file with its download folder and an
 * is_downloaded flag.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("4a6e34a1-96ad-4e32-aa47-b26c40035a00")]
    [ScriptOrder(53)]
    public class AddedRecievedFileBrowserView : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // For file_type 'animation', the flag is set when scene_id is not NULL. For any other
            // type, it is set when a DownloadedRecievedPackage row with the same id exists. The
            // LEFT JOIN keeps files that have no such row, and their directory_path is NULL.
            cmd.CommandText = @"
                CREATE VIEW RecievedFileBrowse AS
                SELECT
                    rf.*,
                    CASE WHEN file_type = 'animation' THEN scene_id IS NOT NULL ELSE drp.id IS NOT NULL END AS is_downloaded,
                    drp.directory_path as directory_path 
                FROM RecievedFile rf
                LEFT JOIN DownloadedRecievedPackage drp ON drp.id = rf.id
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
