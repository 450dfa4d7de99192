/*
 * Replaces the SceneInArticle view so that it links scenes to articles through the text-keyed
 * Article, Package and SceneInPackage tables.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;

namespace Assets.Manager.Data_migration
{
	[ScriptId("15afca6a-b24b-47d8-8ac8-5ce520e1e3d0")]
	[ScriptOrder(48)]
	public class ChangeSceneInArticle : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// The old view is dropped first because CREATE VIEW fails when the name already
			// exists; an article gives one row per scene entry in its package.
			cmd.CommandText = @"
                drop view SceneInArticle;
                create view SceneInArticle as
                select 
                    sip.scene_id as scene_id, 
                    a.name as article_name, 
                    a.id as article_id 
                from Article a 
                inner join Package p on p.id = a.package_id 
                inner join SceneInPackage sip on sip.package_id = p.id;
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
