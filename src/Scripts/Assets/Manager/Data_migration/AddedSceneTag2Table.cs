/*
 * Creates SceneTag2, which stores tag names directly per scene, and rebuilds the SceneBrowse view
 * to read tags from it.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    [ScriptId("bf39c134-a484-4677-8e14-80cd8903c568")]
    [ScriptOrder(74)]
    public class AddedSceneTag2Table : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // Dropping any existing table first means a rerun starts with an empty SceneTag2.
            cmd.CommandText = "DROP TABLE IF EXISTS SceneTag2;";
            cmd.ExecuteNonQuery();

            // Both columns compare without case, so the UNIQUE pair rejects "Pass" and "PASS" on
            // the same scene.
            cmd.CommandText = @"
                CREATE TABLE SceneTag2 (scene_id TEXT NOT NULL COLLATE NOCASE, tag_name TEXT NOT NULL COLLATE NOCASE,
                    UNIQUE(scene_id, tag_name))
            ";
            cmd.ExecuteNonQuery();

            // The view adds comma-joined tag names and level ids per scene. The LEFT JOINs keep
            // scenes that have neither, leaving NULL there. The plain DROP VIEW fails if
            // SceneBrowse does not exist.
            cmd.CommandText = @"
                DROP VIEW  SceneBrowse;
				CREATE VIEW SceneBrowse AS
                SELECT
                    s.*,
                    tags,
                    levels
                FROM Scene s
                LEFT JOIN (
                    SELECT
                        scene_id,
                        group_concat(tag_name) AS tags
                    FROM SceneTag2
                    GROUP BY scene_id
                ) tags ON tags.scene_id = s.id
                LEFT JOIN (
                    SELECT
                        scene_id,
                        group_concat(level_id) AS levels
                    FROM SceneLevel
                    GROUP BY scene_id
                ) levels ON levels.scene_id = s.id
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
