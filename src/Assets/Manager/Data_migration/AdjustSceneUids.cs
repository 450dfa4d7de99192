/*
 * Gives new file names to scenes in the persisted sceneFiles folder whose uid is negative and
 * differs from their negated id. For each such row it moves the preview file and then the scene
 * file to timestamped names and writes each new name back to the Scenes row. All rows are read
 * into DbResult objects and the reader is closed before any update reuses the same command.
 */
using System;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using System.IO;
using System.Collections.Generic;

namespace Assets.Manager.Data_migration
{
    [ScriptId("63b08805-eb53-4ee3-8c1e-4bd682898f1d")]
    [ScriptOrder(20)]
    public class AdjustSceneUids : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            var sceneFolder = UnityEngine.Application.persistentDataPath + "/sceneFiles";
            var list = new List<DbResult>();
            // Only rows with a negative uid are read, so rows with uid 0 never reach the loop.
            cmd.CommandText = "SELECT id,uid,previewName,fileName FROM Scenes WHERE uid<0";
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // A row whose values cannot be read as these types is dropped, and reading
                    // continues with the next row.
                    try
                    {
                        list.Add(new DbResult
                        {
                            id = reader.GetInt32(0),
                            uid = reader.GetInt32(1),
                            previewName = reader.GetString(2),
                            fileName = reader.GetString(3)
                        });
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

            }
            // A single timestamp in Windows file-time ticks is shared by every row, and the loop
            // index i keeps the new names apart. For example, row 0 with "a.scn" becomes
            // "-<ticks>-0.scn".
            var now = DateTime.UtcNow.ToFileTimeUtc().ToString();
            for (var i = 0; i < list.Count; i++)
            {
                var dbResult = list[i];
                // With id 5, a uid of -5 leaves the row untouched, while a uid of -3 gets new file
                // names.
                if (dbResult.uid <= 0 && -dbResult.id != dbResult.uid)
                {
                    var newScene = dbResult.fileName;
                    var newScenefn = "-" + now + "-" + i + Path.GetExtension(dbResult.fileName);
                    var newPreview = dbResult.previewName;
                    // GetExtension keeps the old extension, including its dot; a name with no
                    // extension gets none.
                    var newPreviewfn = "preview--" + now + "-" + i + Path.GetExtension(dbResult.previewName);
                    try
                    {
                        // When the file is missing, the move is skipped but the row is still
                        // updated to the new name.
                        if (File.Exists(sceneFolder + "/" + newPreview))
                        {
                            File.Move(sceneFolder + "/" + newPreview, sceneFolder + "/" + newPreviewfn);
                        }

                        cmd.CommandText = "UPDATE Scenes SET previewName=@previewName WHERE id=@id";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(new SqliteParameter("@previewName", newPreviewfn));
                        cmd.Parameters.Add(new SqliteParameter("@id", dbResult.id));
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    // Cleared again because an exception after the parameters were added would
                    // otherwise leave them on the command for the next step.
                    cmd.Parameters.Clear();
                    // A failed preview move or update does not stop this scene-file step from
                    // running.
                    try
                    {
                        if (File.Exists(sceneFolder + "/" + newScene))
                        {
                            File.Move(sceneFolder + "/" + newScene, sceneFolder + "/" + newScenefn);
                        }

                        cmd.CommandText = "UPDATE Scenes SET fileName=@fileName WHERE id=@id";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(new SqliteParameter("@fileName", newScenefn));
                        cmd.Parameters.Add(new SqliteParameter("@id", dbResult.id));
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    cmd.Parameters.Clear();
                }

            }
        }

        /// <summary>
        /// Holds one selected row, so the update loop can work after the reader is disposed.
        /// </summary>
        private class DbResult
        {
            public int id { get; set; }
            public int uid { get; set; }
            public string previewName { get; set; }
            public string fileName { get; set; }
        }
    }
}
