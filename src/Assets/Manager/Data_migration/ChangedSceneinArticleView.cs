/*
 * Recreates SceneInArticle so that each article is paired with every scene in the package sharing
 * the article's id, together with the article's name and id.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("3a6d1f64-4e5e-4850-8de8-e1b6d189f62c")]
    [ScriptOrder(59)]
    public class ChangedSceneinArticleView : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // Both joins are inner joins. An article with no matching package, or with a package
            // that holds no scenes, produces no rows. A scene that appears in several such
            // packages produces one row per article.
            cmd.CommandText = @"
                DROP VIEW SceneInArticle;

                CREATE VIEW SceneInArticle AS 
                SELECT 
                    sip.scene_id AS scene_id, 
                    a.name AS article_name, 
                    a.id AS article_id
                FROM Article a
                INNER JOIN Package p ON p.id = a.id
                INNER JOIN SceneInPackage sip ON sip.package_id = p.id;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
