using Mono.Data.Sqlite;

namespace SqliteExtensions.DataMigration
{
    /// <summary>
    /// One step of the database schema. Marked with [ScriptId] (recorded once applied) and [ScriptOrder].
    /// </summary>
    public interface IDataMigrationScript
    {
        void Migrate(SqliteCommand cmd);
    }
}
