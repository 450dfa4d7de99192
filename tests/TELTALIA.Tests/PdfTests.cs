using System;
using System.IO;
using System.Linq;
using GALLANIX.Logging;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using UglyToad.PdfPig;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    /// <summary>
    /// PDF export (package in both layouts, drill, lineup) from the art and fonts that ApplicationFilesSetup copies
    /// out of the build's StreamingAssets, and the log file written and uploaded to the blob server.
    /// </summary>
    public class PdfTests : TestEnvironment
    {
        private readonly DiContainer _app;

        public PdfTests()
        {
            _app = Compose();
            // The repositories work on the database of user 7, so it is set up before any package
            // is added.
            _app.Resolve<IDataAccessSetup>().SetupDatabaseForUser(7);
            UnityPlayer.CreatorBoard.Build(false); // PdfService reads the sport from the board
        }

        [Fact]
        public void Package_WrittenInNormalAndCompactLayout()
        {
            var package = packageWithTeam("Tuesday practice", "Breakout", "Two on one");
            var normal = Path.Combine(Folder, "normal.pdf");
            var compact = Path.Combine(Folder, "compact.pdf");

            // Only the normal layout is given a date; the compact one gets null for it.
            _app.Resolve<IPdfService>().PackageToPdf(normal, package, new DateTime(2024, 3, 5), null);
            _app.Resolve<IPdfService>().PackageToPdfCompact(compact, package, null, null);

            // Package and drill names are printed in capitals, each drill's minutes as "10 min."
            // and "11 min.", and players as "number - first last name".
            Assert.All(new[] { "TUESDAY PRACTICE", "BREAKOUT", "TWO ON ONE", "10 min.", "11 min.", "91 - Ann Smith" }, x => Assert.Contains(x, text(normal)));
            // The compact layout is checked for the names only.
            Assert.All(new[] { "TUESDAY PRACTICE", "BREAKOUT", "TWO ON ONE" }, x => Assert.Contains(x, text(compact)));
        }

        [Fact]
        public void Drill_WrittenInNormalAndLargeText()
        {
            var drill = packageWithTeam("Tuesday practice", "Breakout").ScenesInPackage[0];
            drill.Description = "Defence passes to the wing.";
            var normal = Path.Combine(Folder, "drill.pdf");
            var large = Path.Combine(Folder, "large.pdf");

            _app.Resolve<IPdfService>().SingleDrillToPdf(normal, drill, null);
            _app.Resolve<IPdfService>().SingleDrillToPdfLargeText(large, drill, null);

            Assert.All(new[] { normal, large }, x => Assert.Contains("Breakout", text(x)));
            Assert.All(new[] { normal, large }, x => Assert.Contains("Defence passes to the wing.", text(x)));
        }

        [Fact]
        public void Lineup_WrittenWithTheTeamsPlayers()
        {
            var team = packageWithTeam("Tuesday practice").Team;
            var path = Path.Combine(Folder, "lineup.pdf");

            _app.Resolve<IPdfService>().LineupToPdf(path, team);

            // The lineup is headed by the team's name.
            Assert.Contains("U17", text(path));
            Assert.Contains("91 - Ann Smith", text(path));
            Assert.Contains("7 - Bo Berg", text(path));
        }

        [Fact]
        public void Log_WrittenToItsFileAndUploadedToBlobStorage()
        {
            var logger = (UnityLogger)_app.Resolve<GALLANIX.Logging.ILogger>();
            // The logger's own level and the static global level are both raised, and the global
            // one is set back to None right after the one message.
            logger.LogLevel = LogLevel.All;
            UnityLogger.GlobalLogLevel = LogLevel.All;
            // A new Guid makes the message unique, so Single finds the one log file holding it
            // among files of earlier runs.
            var message = "Exported " + Guid.NewGuid();
            logger.Log("{0} to PDF", message);
            UnityLogger.GlobalLogLevel = LogLevel.None;

            var current = Directory.GetFiles(UnityLogger.GetLogDirectoryPath()).Single(x => read(x).Contains(message));
            var earlier = Path.Combine(UnityLogger.GetLogDirectoryPath(), "earlier-run.log"); // the log of an earlier run is uploaded
            // The current log is copied under another name, as the file of an earlier run.
            File.WriteAllText(earlier, read(current));
            logger.UploadLogFiles();

            // An uploaded log file is deleted from the log directory.
            Assert.False(File.Exists(earlier));
            var arrived = Path.Combine(Folder, "arrived.log");
            // The file is read back from the "hcvapplogs" container under its file name; the error
            // callback throws, so a failed download fails the test.
            _app.Resolve<AzureBlobStorageService>().GetFile(null, (code, error) => throw new Exception(code + " " + error), arrived, "hcvapplogs", "earlier-run.log");
            Assert.Contains(message + " to PDF", File.ReadAllText(arrived));
            // The uploaded log holds the application version line.
            Assert.Contains("Application version: 1.0.0(1)", File.ReadAllText(arrived));
        }

        /// <summary>A package of picture drills and team U17 of two players, filled in as PackageDetailsViewModel does before its export.</summary>
        private Package packageWithTeam(string name, params string[] drills)
        {
            var team = AddTeam(_app, "U17", new Models.Player { FirstName = "Ann", LastName = "Smith", Number = 91 }, new Models.Player { FirstName = "Bo", LastName = "Berg", Number = 7 });
            var package = AddPackage(_app, name, team, drills.Select(x => AddDrill(_app, x)).ToArray());
            // The team is set before its lineup and players, which are read by that team.
            var packages = _app.Resolve<IPackageRepository>();
            package.ScenesInPackage = packages.GetAllScenesInPackage(package).ToList();
            package.Team = packages.GetTeamInPackage(package);
            package.Team.Lineup = _app.Resolve<ITeamRepository>().GetAllLinesInTeam(package.Team).ToList();
            package.Team.Players = _app.Resolve<ITeamRepository>().GetAllPlayersInTeam(package.Team).ToList();
            return package;
        }

        private static string text(string pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                // The text of all pages is joined, so a search covers the whole document.
                return string.Join("\n", document.GetPages().Select(x => x.Text));
            }
        }

        private static string read(string file)
        {
            // FileShare.ReadWrite lets the file be read while the logger still holds it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
