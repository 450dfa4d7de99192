/*
 * Creates the SceneBrowse view, which returns every Scene column plus two comma-separated id lists
 * per scene: its tag ids from SceneTag and its level ids from SceneLevel.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;

namespace Assets.Manager.Data_migration
{
	[ScriptId("b337dd9c-5176-48fd-807e-d20dbf2e3fc0")]
	[ScriptOrder(51)]
	public class AddSceneBrowseView : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// Both joins are LEFT JOINs on per-scene group_concat subqueries, so a scene with no
			// tags or levels still appears, with NULL in that column; ids within a list follow no
			// guaranteed order.
			cmd.CommandText = @"
                CREATE VIEW SceneBrowse AS
                SELECT
                    s.*,
                    tags,
                    levels
                FROM Scene s
                LEFT JOIN (
                    SELECT
                        scene_id,
                        group_concat(tag_id) AS tags
                    FROM SceneTag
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
