/*
 * Copies scene tag assignments from SceneTag and its Tag names into SceneTag2, storing names in
 * upper case and skipping pairs already present.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;
    using SqliteExtensions.Logging;
    using SqliteExtensions.SimpleOrm;
    using System.Collections.Generic;
    using System.Linq;
    using TELTALIA.Models.Queryable;

    [ScriptId("f1d57c23-0ff5-47d2-8f7a-31b0ab683c41")]
    [ScriptOrder(81)]
    [SqliteExtensions.Synchronization.RunMigrationScriptOnSynchronization]
    public class MigrateDataFromSceneTagToSceneTag2 : IDataMigrationScript

    {
        public void Migrate(SqliteCommand cmd)
        {
            // Seeding the set with existing rows makes a rerun add nothing twice; the tuple order
            // (tag name, scene id) must match the key built below.
            var uniqueKeys = new HashSet<(string, string)>(cmd.Query<SceneTag2>("SELECT * FROM SceneTag2").Select(x => (x.tag_name, x.scene_id)));

            cmd.CommandText = @"
                SELECT
	                st.scene_id,
	                t.Name
                FROM
	                SceneTag st
	                INNER JOIN Tag t ON t.id = st.tag_id
            ";
            var tagsToInsert = new List<SceneTag2>();
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string sceneId = reader.GetString(0);
                    // C# tuple comparison is case sensitive, so upper-casing makes "pass" and
                    // "Pass" on one scene a single key.
                    string tagName = reader.GetString(1).ToUpper();
                    var key = (tagName, sceneId);
                    if (!uniqueKeys.Contains(key))
                    {
                        tagsToInsert.Add(new SceneTag2 { scene_id = sceneId, tag_name = tagName });
                        uniqueKeys.Add(key);
                    }
                }
            }
            // The inserts happen only after the reader is disposed, because the same command is
            // reused for them.
            cmd.InsertMany(tagsToInsert);
            cmd.LogInsertMany(tagsToInsert, new TELTALIA.JsonSerializer());
        }
    }
}
