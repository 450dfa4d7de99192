using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GALLANIX.Logging;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.Server;
using UglyToad.PdfPig;
using UnityEngine;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    [CollectionDefinition("Pdf and log", DisableParallelization = true)]
    public class PdfAndLogCollection { }

    /// <summary>
    /// PDF export (package in both layouts, drill, lineup) from the art and fonts that ApplicationFilesSetup copies
    /// out of the build's StreamingAssets, and the log file written and uploaded to the blob server.
    /// </summary>
    [Collection("Pdf and log")]
    public class PdfTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "teltalia-pdf-" + Guid.NewGuid().ToString("N"));
        private readonly DiContainer _container = new DiContainer();
        private readonly TELTALIAApplication _app;

        public PdfTests()
        {
            Environment.SetEnvironmentVariable("TELTALIA_AZURE_ACCOUNT", "devstore");
            Environment.SetEnvironmentVariable("TELTALIA_AZURE_KEY", Convert.ToBase64String(new byte[64]));
            Application.persistentDataPath = _folder;
            _app = new TELTALIAApplication("1.0.0", 1, false);
            _container.Bind<IHCVApplication>().FromInstance(_app);
            _container.Bind<IUSerSettings>().FromInstance(new XMLUserSettings(_app));
            _container.Bind<GALLANIX.Logging.ILogger>().To<UnityLogger>().AsSingle();
            new DataAccessBindingInstaller { Container = _container }.InstallBindings();
            new ApplicationFilesSetup(null, _app).Setup();
            _container.Resolve<IDataAccessSetup>().SetupDatabaseForUser(7);
            if (Singleton<CreatorControl>.Instance == null)
            {
                UnityPlayer.CreatorBoard.Build(false); // PdfService reads the sport from the board
            }
        }

        public void Dispose()
        {
            _container.Resolve<IDataAccessSetup>().CloseDatabase();
            Mono.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Package_WrittenInNormalAndCompactLayout()
        {
            var package = packageWithTeam("Tuesday practice", "Breakout", "Two on one");
            var normal = Path.Combine(_folder, "normal.pdf");
            var compact = Path.Combine(_folder, "compact.pdf");

            _container.Resolve<IPdfService>().PackageToPdf(normal, package, new DateTime(2024, 3, 5), null);
            _container.Resolve<IPdfService>().PackageToPdfCompact(compact, package, null, null);

            Assert.All(new[] { "TUESDAY PRACTICE", "BREAKOUT", "TWO ON ONE", "10 min.", "11 min.", "91 - Ann Smith" }, x => Assert.Contains(x, text(normal)));
            Assert.All(new[] { "TUESDAY PRACTICE", "BREAKOUT", "TWO ON ONE" }, x => Assert.Contains(x, text(compact)));
        }

        [Fact]
        public void Drill_WrittenInNormalAndLargeText()
        {
            var drill = packageWithTeam("Tuesday practice", "Breakout").ScenesInPackage[0];
            drill.Description = "Defence passes to the wing.";
            var normal = Path.Combine(_folder, "drill.pdf");
            var large = Path.Combine(_folder, "large.pdf");

            _container.Resolve<IPdfService>().SingleDrillToPdf(normal, drill, null);
            _container.Resolve<IPdfService>().SingleDrillToPdfLargeText(large, drill, null);

            Assert.All(new[] { normal, large }, x => Assert.Contains("Breakout", text(x)));
            Assert.All(new[] { normal, large }, x => Assert.Contains("Defence passes to the wing.", text(x)));
        }

        [Fact]
        public void Lineup_WrittenWithTheTeamsPlayers()
        {
            var team = packageWithTeam("Tuesday practice").Team;
            var path = Path.Combine(_folder, "lineup.pdf");

            _container.Resolve<IPdfService>().LineupToPdf(path, team);

            Assert.Contains("U17", text(path));
            Assert.Contains("91 - Ann Smith", text(path));
            Assert.Contains("7 - Bo Berg", text(path));
        }

        [Fact]
        public void Log_WrittenToItsFileAndUploadedToBlobStorage()
        {
            var server = new AppServer();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server.Start(port);
            Environment.SetEnvironmentVariable("TELTALIA_BLOB_URL", "http://127.0.0.1:" + port + "/blob");
            try
            {
                var logger = (UnityLogger)_container.Resolve<GALLANIX.Logging.ILogger>();
                logger.LogLevel = LogLevel.All;
                UnityLogger.GlobalLogLevel = LogLevel.All;
                Directory.CreateDirectory(UnityLogger.GetLogDirectoryPath());
                var message = "Exported " + Guid.NewGuid();
                logger.Log("{0} to PDF", message);
                UnityLogger.GlobalLogLevel = LogLevel.None;

                var current = Directory.GetFiles(UnityLogger.GetLogDirectoryPath()).Single(x => read(x).Contains(message));
                var earlier = Path.Combine(UnityLogger.GetLogDirectoryPath(), "earlier-run.log"); // the log of an earlier run is uploaded
                File.WriteAllText(earlier, read(current));
                logger.UploadLogFiles();

                Assert.False(File.Exists(earlier));
                var arrived = Path.Combine(_folder, "arrived.log");
                _container.Resolve<AzureBlobStorageService>().GetFile(null, (code, error) => throw new Exception(code + " " + error), arrived, "hcvapplogs", "earlier-run.log");
                Assert.Contains(message + " to PDF", File.ReadAllText(arrived));
                Assert.Contains("Application version: 1.0.0(1)", File.ReadAllText(arrived));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>A package of drills (10, 11 ... minutes, each with a JPEG preview) and team U17 with two players in
        /// its first line, filled in as PackageDetailsViewModel does before its export.</summary>
        private Package packageWithTeam(string name, params string[] drills)
        {
            var scenes = _container.Resolve<ISceneRepository>();
            var teams = _container.Resolve<ITeamRepository>();
            var packages = _container.Resolve<IPackageRepository>();
            var team = new Team { Name = "U17" };
            teams.Add(team);
            var players = new List<Models.Player> { new Models.Player { FirstName = "Ann", LastName = "Smith", Number = 91 }, new Models.Player { FirstName = "Bo", LastName = "Berg", Number = 7 } };
            var lines = new List<Line> { new Line { Name = "First", Color = LineColor.Red, Center = players[0], Goaltender = players[1] }, new Line() };
            foreach (var player in players)
            {
                _container.Resolve<IPlayerRepository>().Add(player);
                teams.AddPlayerToTeamIfNeded(team, player);
            }
            _container.Resolve<ILineRepository>().Add(lines);
            teams.UpdateLinesInTeam(team, lines);

            var package = new Package { Name = name, Description = "Speed", Keypoints = "Passes", Type = PackageType.Single };
            packages.Add(package);
            packages.UpdateSceneInPackage(package, drills.Select((drill, i) =>
            {
                var scene = new SceneInPackage { Name = drill, Description = "", Keypoints = "", Type = SceneType.Picture, Flags = SceneFlags.MyFiles, Minutes = 10 + i, Order = i + 1 };
                scenes.Add(scene);
                scenes.AddPreview(scene, new Texture2D(40, 20).EncodeToJPG());
                scene.PackageId = package.Id;
                return scene;
            }).ToList());
            packages.AddTeamToPackage(package, team);

            package.ScenesInPackage = packages.GetAllScenesInPackage(package).ToList();
            package.Team = packages.GetTeamInPackage(package);
            package.Team.Lineup = teams.GetAllLinesInTeam(package.Team).ToList();
            package.Team.Players = teams.GetAllPlayersInTeam(package.Team).ToList();
            return package;
        }

        private static string text(string pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                return string.Join("\n", document.GetPages().Select(x => x.Text));
            }
        }

        private static string read(string file)
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
