/*
 * Copies tag names from the Tag table into Tag2 and then logs the inserted rows through the
 * JSON-serialising insert log. Each name is uppercased, null names are dropped, and names Tag2
 * already holds are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTALIA;
using TELTALIA.Helpers;
using TELTALIA.Models.Queryable;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using SqliteExtensions.SimpleOrm;
using SqliteExtensions.Synchronization;

namespace Assets.Manager.DataMigration
{
    [ScriptId("a14520ee-7ec8-49b9-b870-e22315505ec1")]
    [ScriptOrder(82)]
    [RunMigrationScriptOnSynchronization]
    public class MigrateDataFromTagToTag2 : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // Tag2 names are compared as they are stored, but each new name is uppercased first.
            // So "abc" in Tag is skipped when Tag2 holds "ABC" but is still added when Tag2 holds
            // "abc".
            var existingTagNamesInTag2Table = new HashSet<string>(cmd.Query<Tag2>("SELECT * FROM Tag2").Select(x => x.name));
            var tagsToAdd =
                cmd.Query<Tag>("SELECT * FROM Tag")
                    .Where(t => t.name != null)
                    .Select(t => new Tag2 {name = t.name.ToUpper(), can_be_removed = t.can_be_removed, can_be_renamed = t.can_be_renamed, visible = 1})
                    .GroupBy(t => t.name)
                    .Select(g => g.First())
                    .Where(x => !existingTagNamesInTag2Table.Contains(x.name));
            // The LINQ chain is deferred and runs again for the log call. The name set was filled
            // before the insert, so the second pass yields the same rows.
            cmd.InsertMany(tagsToAdd);
            cmd.LogInsertMany(tagsToAdd, new JsonSerializer());
        }
    }
}
