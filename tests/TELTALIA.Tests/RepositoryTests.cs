using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALLANIX;
using GALLANIX.Localization;
using SqliteExtensions.Synchronization;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.Models.Serialization;
using TELTALIA.ViewModels.Shared;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>The repositories of the app on a logged-in user's database.</summary>
    public class RepositoryTests : TestEnvironment
    {
        private readonly DiContainer _app;
        private readonly int _userId;
        private readonly SynchronizationService _sync;
        private readonly ISceneRepository _scenes;
        private readonly LevelRepository _levels;
        private readonly ITeamRepository _teams;
        private readonly IPackageRepository _packages;
        private readonly IPackageInCalendarRepository _calendar;
        private readonly IRecievedFileRepository _recievedFiles;

        public RepositoryTests()
        {
            _app = Compose();
            LogIn(_app);
            // The logged-in user's id, which GetFiltered takes.
            _userId = _app.Resolve<IUSerSettings>().UserId;
            _sync = _app.Resolve<SynchronizationService>();
            _scenes = _app.Resolve<ISceneRepository>();
            _levels = _app.Resolve<LevelRepository>();
            _teams = _app.Resolve<ITeamRepository>();
            _packages = _app.Resolve<IPackageRepository>();
            _calendar = _app.Resolve<IPackageInCalendarRepository>();
            _recievedFiles = _app.Resolve<IRecievedFileRepository>();
        }

        [Fact]
        public void DrillWithTagsLevelsAndFilesIsReadBackAndFound()
        {
            var level = _levels.GetAll().First();
            var drill = AddDrill(_app, "Pass and shoot", level: level, tag: "PASSING");

            var read = _scenes.GetById(drill.Id);
            Assert.Equal(new[] { "Pass and shoot", "PASSING", level.Name }, new[] { read.Name, read.Tags.Single(), read.Levels.Single().Name });
            Assert.Equal(Jpeg, File.ReadAllBytes(_scenes.GetPicture(read)));
            Assert.Equal(Jpeg, _scenes.GetPreview(read));

            var filter = new SceneFilter();
            // Each set is one tag group; matching ignores case, so "passing" finds "PASSING".
            filter.TagGroups.Add(new HashSet<string> { "passing" });
            filter.Levels.Add(level);
            Assert.Equal(drill.Id, _scenes.GetFiltered(filter, _userId).Single().Id);
            // Adding a type the drill is not leaves no result: all filters must hold.
            filter.Types.Add(SceneType.Video);
            Assert.Empty(_scenes.GetFiltered(filter, _userId));
        }

        [Fact]
        public void TeamWithPlayersAndLinesIsReadBack()
        {
            var team = u17();

            var read = _teams.GetAll().Single(x => x.Id == team.Id);
            Assert.Equal(91, _teams.GetAllPlayersInTeam(read).Single().Number);
            var lines = _teams.GetAllLinesInTeam(read).ToList();
            Assert.Equal(2, lines.Count);
            Assert.Equal(91, lines[0].Center.Number);
            Assert.Equal(LineColor.Red, lines[0].Color);
            // The team's second line has no players.
            Assert.True(lines[1].IsEmpty);
        }

        [Fact]
        public void PackageHoldsTwoDrillsInOrderWithMinutesAndTheTeam()
        {
            var package = AddPackage(_app, "Pkg", u17(), AddDrill(_app, "First"), AddDrill(_app, "Second"));

            var read = _packages.GetAll().Single(x => x.Id == package.Id);
            // Read as name/minutes/order: minutes 10 and 11, order 1 and 2 in the order added.
            Assert.Equal(new[] { "First/10/1", "Second/11/2" }, _packages.GetAllScenesInPackage(read).Select(x => x.Name + "/" + x.Minutes + "/" + x.Order));
            Assert.Equal("U17", _packages.GetTeamInPackage(read).Name);
        }

        [Fact]
        public void PackageAndNoteOnCalendarDaysAreReadBack()
        {
            var team = u17();
            var package = AddPackage(_app, "Pkg", team, AddDrill(_app, "First"));
            var day = new DateTime(2024, 3, 5);

            _calendar.AddFromExistingPackage(package, day.AddHours(17), team);
            _app.Resolve<INoteRepository>().Add(new Note { Date = day.AddDays(1).AddHours(9), Title = "Video session", TeamId = team.Id, Color = NoteColor.Red });

            // The range from the day to the next takes in the entry at 17:00 on the day.
            var onCalendar = _calendar.GetBetwen(day, day.AddDays(1), team).Single();
            Assert.Equal(new object[] { "Pkg", day.AddHours(17), team.Id }, new object[] { onCalendar.Name, onCalendar.Date, onCalendar.OriginalteamId });
            Assert.Equal(new[] { "First/10" }, _packages.GetAllScenesInPackage(onCalendar).Select(x => x.Name + "/" + x.Minutes));
            var note = _app.Resolve<INoteRepository>().GetBetwen(day, day.AddDays(2), team).Single();
            Assert.Equal(new object[] { "Video session", NoteColor.Red, day.AddDays(1).AddHours(9) }, new object[] { note.Title, note.Color, note.Date });
            Assert.Equal(2, _packages.GetAll().Count() + _calendar.GetBetwen(day, day.AddDays(1), team).Count); // the copy is no roster package
        }

        [Fact]
        public void RemovingThePackageRemovesItsCalendarEntryAndSceneLinks()
        {
            var team = u17();
            var day = new DateTime(2024, 3, 5);
            var onCalendar = _calendar.AddFromExistingPackage(AddPackage(_app, "Pkg", team, AddDrill(_app, "First")), day, team);

            _packages.Remove(onCalendar);

            Assert.Null(_calendar.GetById(onCalendar.Id));
            // The whole table is empty, as it only ever held this entry.
            Assert.Empty(_sync.Query<Queryable.PackageInCalendar>("SELECT * FROM PackageInCalendar"));
            Assert.Empty(_sync.Query<Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE package_id = @id", new { id = onCalendar.Id.ToString() }));
        }

        [Fact]
        public void DayStatisticsAverageTheDrillsOfTheTeamsPackagesThatDay()
        {
            var team = u17();
            var day = new DateTime(2024, 3, 5);
            _calendar.AddFromExistingPackage(AddPackage(_app, "Pkg", team, AddDrill(_app, "First", technics: 4), AddDrill(_app, "Second", technics: 2)), day.AddHours(17), team);

            var statistics = _app.Resolve<IAttributesStatisticsRepository>().GetStatisticsForDay(day, team);

            // Technics average (4 + 2) / 2 = 3.0; a day without packages has no statistics and
            // gives null.
            Assert.Equal(new object[] { day, 3.0, 2.0 }, new object[] { statistics.Date, statistics.AvarageTechnics, statistics.AvarageFun });
            Assert.Null(_app.Resolve<IAttributesStatisticsRepository>().GetStatisticsForDay(day.AddDays(1), team));
            _calendar.AddFromExistingPackage(AddPackage(_app, "Pkg 2", team, AddDrill(_app, "Third", technics: 6)), day.AddHours(19), team);
            // (4 + 2 + 6) / 3 = 4.0 over the drills of both packages that day.
            Assert.Equal(4.0, _app.Resolve<IAttributesStatisticsRepository>().GetStatisticsForDay(day, team).AvarageTechnics); //both packages' drills
        }

        [Fact]
        public void ReceivedPackagePastItsExpiryIsNoLongerListedAmongTheDownloadedPackages()
        {
            // Unix seconds: one package expired 100 s ago, the other is valid for 1000 s more.
            var now = DateTime.UtcNow.ToUnixTimeStampFromUtc();
            var expired = recievedPackage(11, now - 100);
            var valid = recievedPackage(12, now + 1000);
            _recievedFiles.AddRange(new[] { expired, valid });
            foreach (var file in new[] { expired, valid })
            {
                var archive = new HockeyArchive { Package = new Package { Name = file.FileName } };
                archive.Compress(Path.Combine(Folder, file.FileName + ".zip"));
                // A successful import returns null.
                Assert.Null(_recievedFiles.AddDownoadedPackage(file, Path.Combine(Folder, file.FileName + ".zip")));
            }
            Assert.Equal(2, _recievedFiles.GetAllDownloadedPackageBySentTime().Count());

            // Updating the message list marks the expired package, drops it from the downloaded
            // list and deletes its folder, named by its server file id.
            new MessagesViewModel(_recievedFiles, null, null, null, _app.Resolve<Localizator>()).UpdateMessageList();

            Assert.Equal(new[] { 12L }, _recievedFiles.GetAllDownloadedPackageBySentTime().Select(x => x.ServerFileId));
            Assert.True(_recievedFiles.GetById(expired.Id).HasExpired);
            Assert.False(Directory.Exists(Path.Combine(_app.Resolve<IHCVApplication>().ImportedPackagesFolder, "11")));
        }

        // rules the jobs rest on

        [Fact]
        public void EveryChangeIsLoggedUnderTheQueryableTypeForSynchronization()
        {
            var drill = new Scene { Name = "First" };
            _scenes.Add(drill);
            _scenes.Remove(drill);

            var logs = _sync.Query<PrimitiveQueryable<string>>("SELECT EntityType || '/' || Type as value FROM Log WHERE TableName = 'Scene'");
            // Type 0 is logged for the add and 2 for the remove, under the full name of the
            // queryable type.
            Assert.Equal(new[] { "TELTALIA.Models.Queryable.Scene/0", "TELTALIA.Models.Queryable.Scene/2" }, logs.Select(x => x.value));
        }

        [Fact]
        public void BoughtPackageAndDrillKeepTheirServerUidInTheirId()
        {
            var package = new Package { Name = "Bought", Uid = 1234, Type = PackageType.DownlodablePackage };
            _packages.Add(package);
            var drill = new Scene { Name = "Bought drill", Uid = 1234 };
            _scenes.Add(drill);

            // The Uid 1234 is 0x4d2 in the last bytes of the id, so a package and a drill of the
            // same Uid get the same id.
            Assert.Equal(new Guid("00000000-0000-0000-0000-0000000004d2"), package.Id);
            Assert.Equal(package.Id, drill.Id);
            Assert.Equal(PackageType.DownlodablePackage, _packages.GetByUid(1234).Type);
            Assert.Equal(1234, _scenes.GetByUid(1234).Uid);
            // A drill made in the app has Uid 0.
            Assert.Equal(0, _scenes.GetById(AddDrill(_app, "Own").Id).Uid);
        }

        [Fact]
        public void ReplacedDrillIdIsReplacedInItsTagsLevelsAndPackages()
        {
            var level = _levels.GetAll().First();
            var drill = AddDrill(_app, "Published", level: level, tag: "PASSING");
            var package = AddPackage(_app, "Pkg", null, drill);
            var replaced = new List<Guid>();
            _scenes.IdReplaced += (oldId, newId) => replaced.Add(oldId);
            var oldId = drill.Id;

            _scenes.ReplaceId(drill, 77);

            // IdReplaced is raised once, with the old id.
            Assert.Equal(new[] { oldId }, replaced);
            Assert.Null(_scenes.GetById(oldId));
            var read = _scenes.GetByUid(77);
            Assert.Equal(new[] { "PASSING", level.Name }, new[] { read.Tags.Single(), read.Levels.Single().Name });
            Assert.Equal(read.Id, _packages.GetAllScenesInPackage(package).Single().Id);
        }

        [Fact]
        public void RemovedDrillLeavesNoFilesTagsOrPackageLinks()
        {
            var drill = AddDrill(_app, "First", level: _levels.GetAll().First(), tag: "PASSING");
            var picture = _scenes.GetPicture(drill);
            var package = AddPackage(_app, "Pkg", null, drill);

            _scenes.Remove(drill);

            Assert.False(File.Exists(picture));
            Assert.Empty(_packages.GetAllScenesInPackage(package));
            // The three counts added must be zero: no file content, tag links or level links
            // remain.
            Assert.Equal(0, _sync.Query<PrimitiveQueryable<int>>("SELECT (SELECT COUNT(*) FROM FileContent) + (SELECT COUNT(*) FROM SceneTag2) + (SELECT COUNT(*) FROM SceneLevel) as value").Single().value);
        }

        [Fact]
        public void MergedTagsAreSynonymsOfTheirMainTagAndHiddenTagsAreLeftOut()
        {
            var repository = _app.Resolve<TagRepository>();
            repository.Save(new[] { new Tag2("PASSES") { Visible = true }, new Tag2("IMPORTED") { Visible = false }, new Tag2("passing") { Visible = true } });
            var passes = repository.GetAll().Single(x => x.Name == "PASSES");
            passes.SynonymOf = "PASSING";
            // The changed tag is passed as the second argument, the one for updates.
            repository.Save(null, new[] { passes }, null);

            var tags = repository.GetAllTagsWithSynonyms().ToList();
            var passing = tags.Single(x => x.Tag.Name == "PASSING");
            // The tag saved as "passing" is read back as "PASSING", with the merged "PASSES"
            // listed after it.
            Assert.Equal(new[] { "PASSING", "PASSES" }, passing.GetSynonymsWithMainTag());
            Assert.True(passing.ContainsAny(new[] { "passes" }));
            // A merged tag or a hidden one is not listed on its own.
            Assert.DoesNotContain(tags, x => x.Tag.Name == "PASSES" || x.Tag.Name == "IMPORTED");
        }

        [Fact]
        public void CalendarCopyKeepsTheLineupOfItsDayAndStaysOutOfTheRoster()
        {
            var team = u17();
            var onCalendar = _calendar.AddFromExistingPackage(AddPackage(_app, "Pkg", team, AddDrill(_app, "First")), new DateTime(2024, 3, 5), team);
            var line = _teams.GetAllLinesInTeam(team).First();
            // The roster line is changed after the copy was made.
            line.Center = null;
            _app.Resolve<ILineRepository>().Update(line);

            // The calendar copy keeps its own team, with the lineup as it was that day.
            Assert.Equal(91, _teams.GetAllLinesInTeam(_packages.GetTeamInPackage(onCalendar)).First().Center.Number);
            Assert.Equal(new[] { "My Team", "U17" }, _teams.GetAll().Select(x => x.Name).OrderBy(x => x));

            _calendar.Remove(onCalendar);
            // Removing the calendar entry also removes its team copy, leaving the two roster
            // teams.
            Assert.Equal(2, _sync.Query<Queryable.Team>("SELECT * FROM Team").Count);
        }

        private Team u17() => AddTeam(_app, "U17", new Player { FirstName = "Ann", Number = 91 });

        private RecievedFile recievedPackage(long serverFileId, long expirationDate)
        {
            // SentDate is the server file id, so sorting by sent time follows the id.
            return new RecievedFile { ServerFileId = serverFileId, FileName = "Package " + serverFileId, FileType = RecievedFileType.Package, SentDate = serverFileId, ExpirationDate = expirationDate };
        }
    }
}
