using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.SimpleOrm;
using TELTALIA.Models.Serialization;
using Xunit;

namespace TELTALIA.Tests
{
    /// <summary>DataMigrator on a database file of mine: the app's scripts, and scripts of the test's own for the rules.</summary>
    public class DataMigrationTests : TestEnvironment
    {
        private readonly SqliteConnection _connection;

        /// <summary>
        /// All of the test's steps share one open connection to user.db in the test folder.
        /// </summary>
        public DataMigrationTests()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "ImportedPackages")); // made by ApplicationFilesSetup before
            _connection = new SqliteConnection("URI=file:" + Path.Combine(Folder, "user.db") + ", version=3");
            _connection.Open();
        }

        public override void Dispose()
        {
            _connection.Dispose();
            base.Dispose();
        }

        [Fact]
        public void NewDatabaseGetsTablesViewsAndSeedRowsAndASecondRunChangesNothing()
        {
            var migrator = new DataMigrator(_connection);
            migrator.Migrate();

            // The snapshot holds one "type name: rowcount" entry for each table and view.
            var state = Snapshot();
            // MigrationScript gets one row for each script applied.
            Assert.Contains("table MigrationScript: " + migrator.MigrationScripts.Count, state);
            Assert.Contains("table Tag2: 6", state);
            Assert.Contains("table Level: 8", state);
            Assert.Contains("table Team: 1", state);
            Assert.Contains("table Line: 12", state);
            foreach (var name in new[] { "table Scene:", "table Package:", "table Log:", "table SynchronizationLog:", "table AsyncAction:", "view SceneBrowse:", "view PackageInCalendarBrowse:" })
            {
                Assert.Contains(state, x => x.StartsWith(name));
            }

            // A second run on the same file must leave every table, view and row count as it was.
            new DataMigrator(_connection).Migrate();
            Assert.Equal(state, Snapshot());
        }

        [Fact]
        public void OlderDatabaseWithMigrationSchemaIsUpgradedFromWhereItStood()
        {
            // the old scheme: scripts V1_1 to V1_10 applied and listed in MigrationSchema, a package saved
            var old = new DataMigrator(_connection);
            old.MigrationScripts.RemoveAll(x => x.Order < 1 || x.Order > 10 || x.MigrationScript.GetType().Namespace != "Assets.Manager.Data_migration");
            old.Migrate();
            // MigrationScript is swapped for the old MigrationSchema listing those ten scripts by
            // file name. A row is then added to the old Packages table.
            Execute("DROP TABLE MigrationScript; CREATE TABLE MigrationSchema (id INTEGER PRIMARY KEY AUTOINCREMENT, script varchar(100));"
                + string.Concat(Enumerable.Range(1, 10).Select(i => "INSERT INTO MigrationSchema (script) VALUES ('V1_" + i + "__script.sql');"))
                + "INSERT INTO Packages (uid, name, packageType) VALUES (0, 'Old package', 'SINGLE');");

            // The new migrator must take the ten listed scripts as applied, carry the package over
            // into Package, and drop MigrationSchema.
            new DataMigrator(_connection).Migrate();

            Assert.Equal(new[] { "Old package" }, Query("SELECT name AS value FROM Package"));
            Assert.Empty(Query("SELECT name AS value FROM sqlite_master WHERE name = 'MigrationSchema'"));
        }

        [Fact]
        public void ScriptsRunInOrderAndAFailingScriptIsRolledBackAndStopsTheRun()
        {
            var migrator = new DataMigrator(_connection);
            migrator.MigrationScripts.Clear();
            // The scripts are given in reverse order. They must still run by ScriptOrder, and the
            // tie at order 2 must put SecondA before SecondB.
            migrator.MigrationScripts.AddRange(new TraceScript[] { new Third(), new SecondB(), new SecondA(), new First() }.Select(x => new MigrationScriptItem(x)));
            migrator.Migrate();
            Assert.Equal(new[] { "First", "SecondA", "SecondB", "Third" }, Query("SELECT name AS value FROM Trace ORDER BY rowid"));

            // Failing has order 3, like Third, which is already applied. It writes to Trace and
            // then throws.
            migrator.MigrationScripts.Add(new MigrationScriptItem(new Failing()));
            migrator.MigrationScripts.Add(new MigrationScriptItem(new AfterFailing()));
            // The exception must reach the caller. Failing's Trace row must be gone, AfterFailing
            // must never run, and MigrationScript must keep its 4 rows.
            Assert.Throws<InvalidOperationException>(() => migrator.Migrate());
            Assert.Equal(new[] { "First", "SecondA", "SecondB", "Third" }, Query("SELECT name AS value FROM Trace ORDER BY rowid"));
            Assert.Equal(new[] { "4" }, Query("SELECT CAST(COUNT(*) AS TEXT) AS value FROM MigrationScript"));
        }

        /// <summary>
        /// Tables and views are sorted by name and SQLite's own tables are left out. Only row
        /// counts are compared, not contents.
        /// </summary>
        private List<string> Snapshot()
        {
            return Query("SELECT type || ' ' || name AS value FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite_%' ORDER BY name")
                .Select(x => x + ": " + Query("SELECT CAST(COUNT(*) AS TEXT) AS value FROM " + x.Split(' ')[1])[0])
                .ToList();
        }

        /// <summary>
        /// Every query must name its single column "value".
        /// </summary>
        private List<string> Query(string sql) => _connection.Query<PrimitiveQueryable<string>>(sql).Select(x => x.value).ToList();

        private void Execute(string sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each script records its class name in Trace. The table is created if missing, so any
        /// script can run first.
        /// </summary>
        private class TraceScript : IDataMigrationScript
        {
            public virtual void Migrate(SqliteCommand cmd)
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS Trace (name TEXT); INSERT INTO Trace VALUES ('" + GetType().Name + "');";
                cmd.ExecuteNonQuery();
            }
        }

        [ScriptId("0b9c1a52-4a0e-4d47-9a55-0d1b5d1e0001"), ScriptOrder(1)] private class First : TraceScript { }
        [ScriptId("0b9c1a52-4a0e-4d47-9a55-0d1b5d1e0002"), ScriptOrder(2)] private class SecondA : TraceScript { }
        [ScriptId("0b9c1a52-4a0e-4d47-9a55-0d1b5d1e0003"), ScriptOrder(2)] private class SecondB : TraceScript { }
        [ScriptId("0b9c1a52-4a0e-4d47-9a55-0d1b5d1e0004"), ScriptOrder(3)] private class Third : TraceScript { }
        [ScriptId("0b9c1a52-4a0e-4d47-9a55-0d1b5d1e0005"), ScriptOrder(4)] private class AfterFailing : TraceScript { }

        [ScriptId("0b9c1a52-4a0e-4d47-9a55-0d1b5d1e0006"), ScriptOrder(3)]
        private class Failing : TraceScript
        {
            /// <summary>
            /// The insert comes before the throw, so a row left in Trace would show that the
            /// script's work was not rolled back.
            /// </summary>
            public override void Migrate(SqliteCommand cmd)
            {
                base.Migrate(cmd);
                throw new InvalidOperationException("failing script");
            }
        }
    }
}
