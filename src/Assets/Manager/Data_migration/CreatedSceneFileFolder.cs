/*
 * Makes sure the sceneFiles folder exists under Unity's persistent data path. It does not use the
 * database command at all.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using System.IO;

namespace Assets.Manager.Data_migration
{
    [ScriptId("c2a4533e-4603-4ae1-961c-a667f3397bc6")]
    [ScriptOrder(11)]
    public class CreatedSceneFileFolder : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            string path = UnityEngine.Application.persistentDataPath + "/sceneFiles/";
            // The existence check means running this again on a device that already has the folder
            // changes nothing.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
