/*
 * Loads the Article rows whose id has no Package with the same id, deletes them through
 * DeleteMany, and then writes delete entries to the log for the same objects.
 */
using TELTALIA;
using TELTALIA.Models.Queryable;

using Mono.Data.Sqlite;

using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using SqliteExtensions.SimpleOrm;

namespace Assets.Manager.Data_migration
{
    [ScriptId("77871ff9-0574-43f3-98fa-1d4a063c29ce")]
    [ScriptOrder(66)]
    public class DeleteArticleWithoutPackage : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            var jsonSerializer = new JsonSerializer();

            // The LEFT JOIN combined with p.ID IS NULL keeps only articles that have no package.
            // When every article has one, the query returns no rows.
            var articles = cmd.Query<Article>(@"
                SELECT a.*
                FROM
                    Article a
                    LEFT JOIN Package p on p.ID = a.ID
                WHERE p.ID IS NULL");

            cmd.DeleteMany(articles);
            cmd.LogDeleteMany(articles, jsonSerializer);
        }
    }
}
