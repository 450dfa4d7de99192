using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqliteExtensions.DataMigration
{
    /// <summary>
    /// Finds the migration scripts of this assembly and applies them to the database of the connection. An applied script is
    /// recorded by its ScriptId in the MigrationScript table and is not applied again.
    /// </summary>
    public class DataMigrator : IDataMigrator
    {
        private SqliteConnection _connection;

        public List<MigrationScriptItem> MigrationScripts { get; private set; }

        public DataMigrator(SqliteConnection connection)
        {
            _connection = connection;
            MigrationScripts = typeof(DataMigrator).Assembly.GetTypes()
                .Where(x => !x.IsAbstract && typeof(IDataMigrationScript).IsAssignableFrom(x) && x.IsDefined(typeof(ScriptIdAttribute), false))
                .Select(x => new MigrationScriptItem((IDataMigrationScript)Activator.CreateInstance(x)))
                .ToList();
        }

        /// <summary>
        /// Applies the scripts in ScriptOrder (equal orders by type name), each in its own transaction. Whether a script is applied
        /// is read just before it runs, as an earlier script (MigrationOfMigrationScripts) may record later ones. A failing script
        /// is rolled back and the exception stops the migration.
        /// </summary>
        public void Migrate()
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = "CREATE TABLE IF NOT EXISTS MigrationScript (Id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, ScriptName TEXT)";
                command.ExecuteNonQuery();
            }

            var orderedScripts = MigrationScripts
                .OrderBy(x => x.Order)
                .ThenBy(x => x.MigrationScript.GetType().FullName, StringComparer.Ordinal)
                .ToList();

            foreach (var item in orderedScripts)
            {
                using (var transaction = _connection.BeginTransaction())
                using (var command = _connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = "SELECT COUNT(*) FROM MigrationScript WHERE Id = @Id";
                    command.Parameters.Add(new SqliteParameter("@Id", item.ScriptId.ToString()));
                    var applied = (long)command.ExecuteScalar() > 0;
                    command.Parameters.Clear();
                    if (applied)
                    {
                        continue;
                    }

                    RunMigrationScripts(new[] { item }, transaction);

                    command.CommandText = "INSERT INTO MigrationScript (Id, ScriptName) VALUES (@Id, @ScriptName)";
                    command.Parameters.Add(new SqliteParameter("@Id", item.ScriptId.ToString()));
                    command.Parameters.Add(new SqliteParameter("@ScriptName", item.MigrationScript.GetType().Name));
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
        }

        public void RunMigrationScripts(IEnumerable<MigrationScriptItem> migrationScripts, SqliteTransaction transaction)
        {
            foreach (var item in migrationScripts)
            {
                using (var command = transaction.Connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    item.MigrationScript.Migrate(command);
                }
            }
        }
    }
}
