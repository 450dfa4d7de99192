using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace SqliteExtensions.DataMigration
{
    public interface IDataMigrator
    {
        List<MigrationScriptItem> MigrationScripts { get; }

        /// <summary>Applies every script not applied yet, in order.</summary>
        void Migrate();

        /// <summary>Runs the given scripts in the given transaction, whether applied before or not.</summary>
        void RunMigrationScripts(IEnumerable<MigrationScriptItem> migrationScripts, SqliteTransaction transaction);
    }
}
