using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BestHTTP;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using SqliteExtensions.Synchronization;
using TELTALIA.DataAccess;
using TELTALIA.DataAccess.AsyncActionProviders;
using TELTALIA.Models.Queryable;
using Xunit;

namespace TELTALIA.Tests
{
    /// <summary>Devices of one account, each a database made by the migrations, synchronizing through the server replacement.</summary>
    public class SynchronizationTests : TestEnvironment
    {
        private readonly List<SqliteConnection> _connections = new List<SqliteConnection>();

        public SynchronizationTests()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "tmp")); // made by ApplicationFilesSetup before, as ImportedPackages
            Directory.CreateDirectory(Path.Combine(Folder, "ImportedPackages"));
            StartServer();
        }

        /// <summary>
        /// The databases are closed before the base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            _connections.ForEach(x => x.Dispose());
            base.Dispose();
        }

        [Fact]
        public void ARowInsertedUpdatedAndDeletedOnOneDeviceFollowsOnTheOtherWithItsFileActions()
        {
            var a = Device("a");
            var b = Device("b");
            // Only b gets this provider, so only b removes its local copy when a row is deleted
            // remotely.
            b.RegisterAsyncAction(new DeletedFileFromServerProvider(new TELTALIAApplication("1.0", 1, false)));
            // A freshly migrated database already has unsynchronized changes. The first two runs
            // settle them before any events are counted.
            Assert.True(a.HasUnsynchronizedChanges());
            Synchronize(a);
            Synchronize(b);
            var changes = new List<ChangesSource>();
            // The handlers are attached after the initial runs, so only the changes that follow
            // are recorded.
            a.NewChanges += changes.Add;
            b.NewChanges += changes.Add;

            var file = new FileContent { id = Guid.NewGuid().ToString(), name = "drill.xml" };
            a.Insert(file);
            Assert.True(a.HasUnsynchronizedChanges());
            Synchronize(a);
            Assert.False(a.HasUnsynchronizedChanges());
            // b only learns of the server's changes by checking, and they then count as
            // unsynchronized.
            b.CheckForServerChanges();
            Assert.True(b.HasUnsynchronizedChanges());
            Synchronize(b);
            Assert.Equal("drill.xml", FileName(b, file.id));
            Assert.False(b.HasUnsynchronizedChanges());

            file.name = "renamed.xml";
            a.Update(file);
            Synchronize(a);
            Synchronize(b);
            Assert.Equal("renamed.xml", FileName(b, file.id));

            // This is the path of b's downloaded copy that the delete action must remove.
            var bCopy = Path.Combine(Folder, "files", file.id + ".xml");
            File.WriteAllText(bCopy, "downloaded before");
            a.Delete(file);
            Synchronize(a);
            Synchronize(b);
            Assert.Null(FileName(b, file.id));
            Assert.False(File.Exists(bCopy));
            // These are the sources of the NewChanges events from both devices, in the order they
            // were raised.
            Assert.Equal("Local Server Local Local", string.Join(" ", changes));
        }

        [Fact]
        public void ChangesOfOneRowOnBothDevicesEndWithTheLaterOne()
        {
            var a = Device("a");
            var b = Device("b");
            var team = new Team { id = Guid.NewGuid().ToString(), name = "Juniors" };
            a.Insert(team);
            Synchronize(a);
            Synchronize(b);

            a.Update(new Team { id = team.id, name = "A's name" });
            // The pause gives b's change a later timestamp than a's, so the later one is never a
            // tie.
            System.Threading.Thread.Sleep(20);
            b.Update(new Team { id = team.id, name = "B's name" });
            Synchronize(a);
            Synchronize(b);
            // A third run is needed for a to receive b's later change, which b uploaded only after
            // a's run.
            Synchronize(a);

            Assert.Equal("B's name", TeamName(a, team.id));
            Assert.Equal("B's name", TeamName(b, team.id));
        }

        [Fact]
        public void LogMergeKeepsTheLaterChangeOfEachRowAndCompressesEachSide()
        {
            var db = new SqliteConnection("Data Source=:memory:");
            _connections.Add(db);
            db.Open();
            var repositories = new[] { "Outgoing", "Incoming", "MergedOutgoing", "MergedIncoming" }.Select(name =>
            {
                using (var command = db.CreateCommand())
                {
                    command.CommandText = LogHelper.GetLogTableCreationCommand(name);
                    command.ExecuteNonQuery();
                }
                return new LogRepository(db, null, new JsonSerializer(), name);
            }).ToArray();
            // local: newer x, older y, z deleted after the server's change, w deleted before it, v inserted and deleted, u changed twice, s inserted on both at once
            repositories[0].AddRange(new[] { Log(LogType.Update, "x", 2), Log(LogType.Update, "y", 1), Log(LogType.Delete, "z", 2), Log(LogType.Delete, "w", 1),
                Log(LogType.Insert, "v", 1), Log(LogType.Update, "v", 2), Log(LogType.Delete, "v", 3), Log(LogType.Update, "u", 1, "u1"), Log(LogType.Update, "u", 2, "u2"),
                Log(LogType.Insert, "s", 1), Log(LogType.Insert, "r", 1) });
            repositories[1].AddRange(new[] { Log(LogType.Update, "x", 1, "server"), Log(LogType.Update, "y", 2, "server"), Log(LogType.Update, "z", 1, "server"),
                Log(LogType.Update, "w", 2, "server"), Log(LogType.Insert, "s", 1, "server"), Log(LogType.Insert, "q", 1, "server") });

            using (var command = db.CreateCommand())
            {
                new LogMerge().Merge(command, repositories[0], repositories[1], repositories[2], repositories[3]);
            }

            Assert.Equal(new[] { "Update x local", "Delete z local", "Update u u2", "Insert r local" }, Merged(repositories[2]));
            Assert.Equal(new[] { "Update y server", "Insert w server", "Update s server", "Insert q server" }, Merged(repositories[3]));
        }

        private SynchronizationService Device(string name)
        {
            var connection = new SqliteConnection("URI=file:" + Path.Combine(Folder, name + ".db") + ", version=3");
            _connections.Add(connection);
            connection.Open();
            var migrator = new DataMigrator(connection);
            migrator.Migrate();
            return new SynchronizationService(connection, Connector(), new JsonSerializer(), migrator);
        }

        private static SyncServerConnector Connector()
        {
            var application = new TELTALIAApplication("1.0", 1, false);
            // Both devices use the same fixed user id, 7, so they share one account's logs.
            return new SyncServerConnector(new SendingAuthorization(), new XMLUserSettings(application) { UserId = 7 }, application);
        }

        private static void Synchronize(SynchronizationService device)
        {
            var result = "not finished";
            device.Synchronize(x => result = x.ToString(), (step, data) => result = step + ": " + data);
            // The error callback overwrites result, so a failing step shows up in the assertion
            // message.
            Assert.Equal("Succesfull", result);
        }

        private static string TeamName(SynchronizationService device, string id)
        {
            return device.Query<Team>("SELECT * FROM Team WHERE id = @id", new { id }).SingleOrDefault()?.name;
        }

        private static string FileName(SynchronizationService device, string id)
        {
            return device.Query<FileContent>("SELECT * FROM FileContent WHERE id = @id", new { id }).SingleOrDefault()?.name;
        }

        private static Log Log(LogType type, string key, int second, string name = "local")
        {
            var team = new Team { id = key, name = name };
            // Only the second varies, which gives each log a creation order within one minute.
            return new Log { Type = type, CreationDate = new DateTime(2024, 1, 1, 0, 0, second), EntityType = typeof(Team), EntityKey = LogHelper.GetEntityKey(team), TableName = "Team", Data = team };
        }

        private static IEnumerable<string> Merged(LogRepository repository)
        {
            // Sorting by OrderNumber checks the merged logs in the order they were stored.
            return repository.QueryLog("SELECT * FROM {0} ORDER BY OrderNumber").Select(x => x.Type + " " + ((Team)x.Data).id + " " + ((Team)x.Data).name);
        }

        // Sends without signing in: the server keeps the logs of unauthorized requests under one default user.
        private class SendingAuthorization : IAuthorizationService
        {
            public void AuthorizeAndSendRequest(HTTPRequest originalRequest, Action<AuthorizationResult> onAuthorizationFailed)
            {
                // The request is sent as built, without credentials.
                originalRequest.Send();
            }
        }
    }
}
