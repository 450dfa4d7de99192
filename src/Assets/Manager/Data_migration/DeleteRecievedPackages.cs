/*
 * Removes every subdirectory of ImportedPackages under the persistent data path, together with all
 * their contents. Files lying directly in ImportedPackages, and the folder itself, are kept.
 */
using System;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using System.IO;

namespace Assets.Manager.Data_migration
{
    [ScriptId("a17cebb0-48dc-4e2b-bcdd-0ce1079a8e52")]
    [ScriptOrder(16)]
    public class DeleteRecievedPackages : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // A device without the folder has nothing to delete, so the script ends here.
            if (!Directory.Exists(UnityEngine.Application.persistentDataPath + "/ImportedPackages"))
                return;
            foreach (var dir in Directory.GetDirectories(UnityEngine.Application.persistentDataPath + "/ImportedPackages"))
                try
                {
                    // A directory that cannot be deleted is skipped, and the loop goes on with the
                    // rest.
                    Directory.Delete(dir, true);
                }
                catch (Exception)
                {
                    // ignored
                }
        }
    }
}
