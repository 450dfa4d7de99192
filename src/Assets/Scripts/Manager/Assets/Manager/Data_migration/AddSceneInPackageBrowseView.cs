/*
 * Creates the SceneinPackageBrowse view, giving one row per SceneInPackage entry with its scene
 * and package ids, every Scene column, and the entry's inner_order and minutes.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;

namespace Assets.Manager.Data_migration
{
	[ScriptId("c93c518b-1ebc-49b0-8b15-456c6800a274")]
	[ScriptOrder(49)]
	public class AddSceneInPackageBrowseView : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// The INNER JOIN drops any entry whose scene_id matches no Scene row; scene_id and
			// s.id carry the same value.
			cmd.CommandText = @"
                CREATE VIEW SceneinPackageBrowse AS
                SELECT
					sip.scene_id,
                    sip.package_id,
                    s.*,
                    sip.inner_order,
                    sip.minutes
                FROM SceneInPackage sip
                INNER JOIN Scene s ON s.id = sip.scene_id
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
