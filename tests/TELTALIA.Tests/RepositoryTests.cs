using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALLANIX;
using GALLANIX.Localization;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Synchronization;
using TELTALIA.DataAccess;
using TELTALIA.DataAccess.Repositories;
using TELTALIA.Models;
using TELTALIA.Models.Serialization;
using TELTALIA.ViewModels.Shared;
using Xunit;

namespace TELTALIA.Tests
{
    using Queryable = TELTALIA.Models.Queryable;

    [Collection("Application.persistentDataPath")]
    public class RepositoryTests : IDisposable
    {
        private const int userId = 7;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "teltalia-repositories-" + Guid.NewGuid().ToString("N"));
        private readonly DataAccessSetup _setup;
        private readonly SynchronizationService _sync;
        private readonly SceneRepository _scenes;
        private readonly LevelRepository _levels;
        private readonly TagRepository _tags;
        private readonly TeamRepository _teams;
        private readonly PlayerRepository _players;
        private readonly LineRepository _lines;
        private readonly PackageRepository _packages;
        private readonly PackageInCalendarRepository _calendar;
        private readonly NoteRepository _notes;
        private readonly RecievedFileRepository _recievedFiles;
        private readonly TELTALIAApplication _application;

        public RepositoryTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "ImportedPackages")); // made by ApplicationFilesSetup before the login
            UnityEngine.Application.persistentDataPath = _folder;
            _application = new TELTALIAApplication("1.0", 1, false);
            var connection = new SqliteConnection();
            var migrator = new DataMigrator(connection);
            _sync = new SynchronizationService(connection, null, new JsonSerializer(), migrator);
            _setup = new DataAccessSetup(connection, migrator, _sync, _application, null, null, new AzureBlobStorageService("account", Convert.ToBase64String(new byte[32])));
            _setup.SetupDatabaseForUser(userId);

            _scenes = new SceneRepository(_sync, new FileContentRepository(_sync, _application), new SpielfeldModelSerializer(), _application);
            _levels = new LevelRepository(_sync);
            _tags = new TagRepository(_sync);
            _teams = new TeamRepository(_sync);
            _players = new PlayerRepository(_sync);
            _lines = new LineRepository(_sync);
            _packages = new PackageRepository(_sync, _teams);
            _calendar = new PackageInCalendarRepository(_sync, _packages, _teams);
            _notes = new NoteRepository(_sync);
            _recievedFiles = new RecievedFileRepository(_sync, connection, _application);
        }

        public void Dispose()
        {
            _setup.CloseDatabase();
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void DrillWithTagsLevelsAndFilesIsReadBackAndFound()
        {
            var level = _levels.GetAll().First();
            var drill = addDrill("Pass and shoot", 4, level, "PASSING");
            _scenes.AddPicture(drill, tempFile(1, 2, 3));
            _scenes.AddPreview(drill, new byte[] { 9 });

            var read = _scenes.GetById(drill.Id);
            Assert.Equal(new[] { "Pass and shoot", "PASSING", level.Name }, new[] { read.Name, read.Tags.Single(), read.Levels.Single().Name });
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(_scenes.GetPicture(read)));
            Assert.Equal(new byte[] { 9 }, _scenes.GetPreview(read));

            var filter = new SceneFilter();
            filter.TagGroups.Add(new HashSet<string> { "passing" });
            filter.Levels.Add(level);
            Assert.Equal(drill.Id, _scenes.GetFiltered(filter, userId).Single().Id);
            filter.Types.Add(SceneType.Video);
            Assert.Empty(_scenes.GetFiltered(filter, userId));
        }

        [Fact]
        public void TeamWithPlayersAndLinesIsReadBack()
        {
            var team = addTeamWithLine("U17", 91);

            var read = _teams.GetAll().Single(x => x.Id == team.Id);
            Assert.Equal(91, _teams.GetAllPlayersInTeam(read).Single().Number);
            var lines = _teams.GetAllLinesInTeam(read).ToList();
            Assert.Equal(2, lines.Count);
            Assert.Equal(91, lines[0].Center.Number);
            Assert.Equal(LineColor.Red, lines[0].Color);
            Assert.True(lines[1].IsEmpty);
        }

        [Fact]
        public void PackageHoldsTwoDrillsInOrderWithMinutesAndTheTeam()
        {
            var package = addPackage(addTeamWithLine("U17", 91), addDrill("First", 4), addDrill("Second", 2));

            var read = _packages.GetAll().Single(x => x.Id == package.Id);
            Assert.Equal(new[] { "First/10/1", "Second/11/2" }, _packages.GetAllScenesInPackage(read).Select(x => x.Name + "/" + x.Minutes + "/" + x.Order));
            Assert.Equal("U17", _packages.GetTeamInPackage(read).Name);
        }

        [Fact]
        public void PackageAndNoteOnCalendarDaysAreReadBack()
        {
            var team = addTeamWithLine("U17", 91);
            var package = addPackage(team, addDrill("First", 4));
            var day = new DateTime(2024, 3, 5);

            _calendar.AddFromExistingPackage(package, day.AddHours(17), team);
            _notes.Add(new Note { Date = day.AddDays(1).AddHours(9), Title = "Video session", TeamId = team.Id, Color = NoteColor.Red });

            var onCalendar = _calendar.GetBetwen(day, day.AddDays(1), team).Single();
            Assert.Equal(new object[] { "Pkg", day.AddHours(17), team.Id }, new object[] { onCalendar.Name, onCalendar.Date, onCalendar.OriginalteamId });
            Assert.Equal(new[] { "First/10" }, _packages.GetAllScenesInPackage(onCalendar).Select(x => x.Name + "/" + x.Minutes));
            var note = _notes.GetBetwen(day, day.AddDays(2), team).Single();
            Assert.Equal(new object[] { "Video session", NoteColor.Red, day.AddDays(1).AddHours(9) }, new object[] { note.Title, note.Color, note.Date });
            Assert.Equal(2, _packages.GetAll().Count() + _calendar.GetBetwen(day, day.AddDays(1), team).Count); // the copy is no roster package
        }

        [Fact]
        public void RemovingThePackageRemovesItsCalendarEntryAndSceneLinks()
        {
            var team = addTeamWithLine("U17", 91);
            var day = new DateTime(2024, 3, 5);
            var onCalendar = _calendar.AddFromExistingPackage(addPackage(team, addDrill("First", 4)), day, team);

            _packages.Remove(onCalendar);

            Assert.Null(_calendar.GetById(onCalendar.Id));
            Assert.Empty(_sync.Query<Queryable.PackageInCalendar>("SELECT * FROM PackageInCalendar"));
            Assert.Empty(_sync.Query<Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE package_id = @id", new { id = onCalendar.Id.ToString() }));
        }

        [Fact]
        public void DayStatisticsAverageTheDrillsOfTheTeamsPackagesThatDay()
        {
            var team = addTeamWithLine("U17", 91);
            var day = new DateTime(2024, 3, 5);
            _calendar.AddFromExistingPackage(addPackage(team, addDrill("First", 4), addDrill("Second", 2)), day.AddHours(17), team);

            var statistics = new AttributesStatisticsRepository(_sync).GetStatisticsForDay(day, team);

            Assert.Equal(new object[] { day, 3.0, 2.0 }, new object[] { statistics.Date, statistics.AvarageTechnics, statistics.AvarageFun });
            Assert.Null(new AttributesStatisticsRepository(_sync).GetStatisticsForDay(day.AddDays(1), team));
        }

        [Fact]
        public void ReceivedPackagePastItsExpiryIsNoLongerListedAmongTheDownloadedPackages()
        {
            var now = DateTime.UtcNow.ToUnixTimeStampFromUtc();
            var expired = recievedPackage(11, now - 100);
            var valid = recievedPackage(12, now + 1000);
            _recievedFiles.AddRange(new[] { expired, valid });
            foreach (var file in new[] { expired, valid })
            {
                var archive = new HockeyArchive { Package = new Package { Name = file.FileName } };
                archive.Compress(Path.Combine(_folder, file.FileName + ".zip"));
                Assert.Null(_recievedFiles.AddDownoadedPackage(file, Path.Combine(_folder, file.FileName + ".zip")));
            }
            Assert.Equal(2, _recievedFiles.GetAllDownloadedPackageBySentTime().Count());
            File.WriteAllText(Path.Combine(_folder, "texts.txt"), "Key\ten-US\n");

            new MessagesViewModel(_recievedFiles, null, null, null, new Localizator(Path.Combine(_folder, "texts"), Path.Combine(_folder, "texts"), "")).UpdateMessageList();

            Assert.Equal(new[] { 12L }, _recievedFiles.GetAllDownloadedPackageBySentTime().Select(x => x.ServerFileId));
            Assert.True(_recievedFiles.GetById(expired.Id).HasExpired);
            Assert.False(Directory.Exists(Path.Combine(_application.ImportedPackagesFolder, "11")));
        }

        // rules the jobs rest on

        [Fact]
        public void EveryChangeIsLoggedUnderTheQueryableTypeForSynchronization()
        {
            var drill = addDrill("First", 4);
            _scenes.Remove(drill);

            var logs = _sync.Query<PrimitiveQueryable<string>>("SELECT EntityType || '/' || Type as value FROM Log WHERE TableName = 'Scene'");
            Assert.Equal(new[] { "TELTALIA.Models.Queryable.Scene/0", "TELTALIA.Models.Queryable.Scene/2" }, logs.Select(x => x.value));
        }

        [Fact]
        public void BoughtPackageAndDrillKeepTheirServerUidInTheirId()
        {
            var package = new Package { Name = "Bought", Uid = 1234, Type = PackageType.DownlodablePackage };
            _packages.Add(package);
            var drill = new Scene { Name = "Bought drill", Uid = 1234 };
            _scenes.Add(drill);

            Assert.Equal(new Guid("00000000-0000-0000-0000-0000000004d2"), package.Id);
            Assert.Equal(package.Id, drill.Id);
            Assert.Equal(PackageType.DownlodablePackage, _packages.GetByUid(1234).Type);
            Assert.Equal(1234, _scenes.GetByUid(1234).Uid);
            Assert.Equal(0, _scenes.GetById(addDrill("Own", 1).Id).Uid);
        }

        [Fact]
        public void ReplacedDrillIdIsReplacedInItsTagsLevelsAndPackages()
        {
            var level = _levels.GetAll().First();
            var drill = addDrill("Published", 4, level, "PASSING");
            var package = addPackage(null, drill);
            var replaced = new List<Guid>();
            _scenes.IdReplaced += (oldId, newId) => replaced.Add(oldId);
            var oldId = drill.Id;

            _scenes.ReplaceId(drill, 77);

            Assert.Equal(new[] { oldId }, replaced);
            Assert.Null(_scenes.GetById(oldId));
            var read = _scenes.GetByUid(77);
            Assert.Equal(new[] { "PASSING", level.Name }, new[] { read.Tags.Single(), read.Levels.Single().Name });
            Assert.Equal(read.Id, _packages.GetAllScenesInPackage(package).Single().Id);
        }

        [Fact]
        public void RemovedDrillLeavesNoFilesTagsOrPackageLinks()
        {
            var drill = addDrill("First", 4, _levels.GetAll().First(), "PASSING");
            _scenes.AddPicture(drill, tempFile(1));
            var picture = _scenes.GetPicture(drill);
            var package = addPackage(null, drill);

            _scenes.Remove(drill);

            Assert.False(File.Exists(picture));
            Assert.Empty(_packages.GetAllScenesInPackage(package));
            Assert.Equal(0, _sync.Query<PrimitiveQueryable<int>>("SELECT (SELECT COUNT(*) FROM FileContent) + (SELECT COUNT(*) FROM SceneTag2) + (SELECT COUNT(*) FROM SceneLevel) as value").Single().value);
        }

        [Fact]
        public void MergedTagsAreSynonymsOfTheirMainTagAndHiddenTagsAreLeftOut()
        {
            _tags.Save(new[] { new Tag2("PASSES") { Visible = true }, new Tag2("IMPORTED") { Visible = false }, new Tag2("passing") { Visible = true } });
            var passes = _tags.GetAll().Single(x => x.Name == "PASSES");
            passes.SynonymOf = "PASSING";
            _tags.Save(null, new[] { passes }, null);

            var tags = _tags.GetAllTagsWithSynonyms().ToList();
            var passing = tags.Single(x => x.Tag.Name == "PASSING");
            Assert.Equal(new[] { "PASSING", "PASSES" }, passing.GetSynonymsWithMainTag());
            Assert.True(passing.ContainsAny(new[] { "passes" }));
            Assert.DoesNotContain(tags, x => x.Tag.Name == "PASSES" || x.Tag.Name == "IMPORTED");
        }

        [Fact]
        public void CalendarCopyKeepsTheLineupOfItsDayAndStaysOutOfTheRoster()
        {
            var team = addTeamWithLine("U17", 91);
            var onCalendar = _calendar.AddFromExistingPackage(addPackage(team, addDrill("First", 4)), new DateTime(2024, 3, 5), team);
            var line = _teams.GetAllLinesInTeam(team).First();
            line.Center = null;
            _lines.Update(line);

            Assert.Equal(91, _teams.GetAllLinesInTeam(_packages.GetTeamInPackage(onCalendar)).First().Center.Number);
            Assert.Equal(new[] { "My Team", "U17" }, _teams.GetAll().Select(x => x.Name).OrderBy(x => x));

            _calendar.Remove(onCalendar);
            Assert.Equal(2, _sync.Query<Queryable.Team>("SELECT * FROM Team").Count);
        }

        private Scene addDrill(string name, int technics, Level level = null, string tag = null)
        {
            var drill = new Scene { Name = name, Technics = technics, Fun = technics / 2, Type = SceneType.Picture, Flags = SceneFlags.MyFiles, OwnerId = userId };
            if (level != null)
            {
                drill.Levels.Add(level);
            }
            if (tag != null)
            {
                drill.Tags.Add(tag);
            }
            _scenes.Add(drill);
            return drill;
        }

        private Team addTeamWithLine(string name, int number)
        {
            var team = new Team { Name = name };
            _teams.Add(team);
            var player = new Player { FirstName = "Ann", Number = number, Position = PlayerPosition.Center };
            _players.Add(player);
            _teams.AddPlayerToTeamIfNeded(team, player);
            var lines = new List<Line> { new Line(), new Line() };
            _lines.Add(lines);
            _teams.UpdateLinesInTeam(team, lines);
            lines[0].Center = player;
            lines[0].Color = LineColor.Red;
            _lines.Update(lines[0]);
            return team;
        }

        private Package addPackage(Team team, params Scene[] drills)
        {
            var package = new Package { Name = "Pkg", Type = PackageType.Single };
            _packages.Add(package);
            _packages.UpdateSceneInPackage(package, drills.Select((drill, i) =>
            {
                var sceneInPackage = new SceneInPackage { Minutes = 10 + i };
                sceneInPackage.SetScene(drill);
                sceneInPackage.PackageId = package.Id;
                return sceneInPackage;
            }).ToList());
            if (team != null)
            {
                _packages.AddTeamToPackage(package, team);
            }
            return package;
        }

        private RecievedFile recievedPackage(long serverFileId, long expirationDate)
        {
            return new RecievedFile { ServerFileId = serverFileId, FileName = "Package " + serverFileId, FileType = RecievedFileType.Package, SentDate = serverFileId, ExpirationDate = expirationDate };
        }

        private string tempFile(params byte[] content)
        {
            var path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}
