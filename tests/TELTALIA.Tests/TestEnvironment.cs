using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GALLANIX;
using GALLANIX.Logging;
using Mono.Data.Sqlite;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using TELTALIA.Server;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    /// <summary>The one collection of all test classes, run one test at a time: they share the process's data path,
    /// environment settings, logger, player loop (Runner, Time, Input, scheduled tasks) and ServiceLocator.</summary>
    [CollectionDefinition(Name)]
    public class ProcessState : ICollectionFixture<ProcessState.RunFolder>
    {
        public const string Name = "Process state";

        /// <summary>The run's folder: the tests' data folders lie in it, and the logger fixes its log folder there on first use.</summary>
        public class RunFolder : IDisposable
        {
            /// <summary>
            /// Static and fixed when the type is first initialized, so the fixture and every test
            /// see the same folder. The GUID keeps concurrent or earlier runs apart.
            /// </summary>
            public static readonly string Root = Path.Combine(Path.GetTempPath(), "teltalia-tests-" + Guid.NewGuid().ToString("N"));

            public RunFolder()
            {
                // This must come before the logger's first use on the next line. A test's folder
                // set later would be deleted in Dispose, while the log folder has to last the
                // whole run.
                Application.persistentDataPath = Root;
                UnityLogger.GetLogDirectoryPath(); // its first use
            }

            /// <summary>
            /// Runs once, after the last test of the collection, and removes the logs together with
            /// the test folders.
            /// </summary>
            public void Dispose() => Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// A test's surroundings, fresh for each test: its own data folder as Application.persistentDataPath, an empty player
    /// loop (no object or scheduled task of an earlier test) and the logger off; on request the app server replacement
    /// on a free loopback port with the settings that point the app at it, and the app composed by its installers.
    /// An exception that Unity logs and goes on from (in Update, in a scheduled task) fails the test.
    /// </summary>
    [Collection(ProcessState.Name)]
    public abstract class TestEnvironment : IDisposable
    {
        protected const string Email = "coach@club.example";
        /// <summary>
        /// Paired by index with the values built in StartServer, so keep both in the same order.
        /// Dispose clears the same names.
        /// </summary>
        private static readonly string[] settings = { "TELTALIA_SERVER_URL", "TELTALIA_BLOB_URL", "TELTALIA_AZURE_ACCOUNT", "TELTALIA_AZURE_KEY" };
        private readonly List<DiContainer> _apps = new List<DiContainer>();
        private readonly List<string> _exceptions = new List<string>();
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh folder under the
        /// run's folder.
        /// </summary>
        protected readonly string Folder = Path.Combine(ProcessState.RunFolder.Root, Guid.NewGuid().ToString("N"));

        protected TestEnvironment()
        {
            Directory.CreateDirectory(Folder);
            Application.persistentDataPath = Folder;
            UnityLogger.GlobalLogLevel = LogLevel.None;
            // Dispose closes the database of whatever container is here, so one left by an earlier
            // test must not remain.
            ServiceLocator.Instance.Container = null;
            Runner.Clear();
            // The list is private and static, hence the reflection. A task queued by an earlier
            // test would otherwise run in this test's first frame.
            var tasks = (IList)typeof(MainThreadTaskScheduler).GetField("_tasks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (tasks)
            {
                tasks.Clear();
            }
            // The event is static. Dispose unsubscribes, or later tests would report into this
            // instance.
            Application.logMessageReceived += logged;
        }

        private void logged(string message, string stackTrace, UnityEngine.LogType type)
        {
            // Only exceptions count; errors and warnings that are logged do not fail the test.
            if (type == UnityEngine.LogType.Exception)
            {
                _exceptions.Add(message + "\n" + stackTrace);
            }
        }

        protected AppServer Server { get; private set; }

        /// <summary>Starts the app server replacement on a free loopback port; the settings point the app at it.</summary>
        protected void StartServer()
        {
            // The listener finds a free port but releases it before AppServer binds it, so another
            // process may take it in between and the loop tries a new one. With a server already
            // running the loop is skipped, so a second call does nothing.
            while (Server == null)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                try
                {
                    var server = new AppServer();
                    server.Start(port);
                    Server = server;
                }
                catch (HttpListenerException)
                {
                    continue; // taken meanwhile
                }
                var url = "http://127.0.0.1:" + port;
                var values = new[] { url, url + "/blob", "devstore", Convert.ToBase64String(new byte[64]) };
                for (var i = 0; i < settings.Length; i++)
                {
                    Environment.SetEnvironmentVariable(settings[i], values[i]);
                }
            }
        }

        /// <summary>The app as its installers compose it (ApplicationBindingInstaller, which hands the container to
        /// ServiceLocator, then DataAccessBindingInstaller) on the data folder, its files set up, pointed at the server.</summary>
        protected DiContainer Compose(bool mobileVersion = false)
        {
            // Started first, so the settings are in place before the installers run.
            StartServer();
            var app = new DiContainer();
            foreach (var installer in new MonoInstaller[] { new ApplicationBindingInstaller { IsMobileVersion = mobileVersion }, new DataAccessBindingInstaller() })
            {
                installer.Container = app;
                installer.InstallBindings();
            }
            // Instantiated through the container, so its dependencies come from the bindings just
            // installed.
            app.Instantiate<ApplicationFilesSetup>().Setup();
            // Recorded so Dispose closes its database.
            _apps.Add(app);
            return app;
        }

        /// <summary>The GUI object of the main scene on the app: the NoesisView showing the root XAML, and UIBindingInstaller's presenters.</summary>
        protected static NoesisView AddGui(DiContainer app)
        {
            var gui = new GameObject("GUI");
            var view = gui.AddComponent<NoesisView>();
            view.XamlPath = UnityPlayer.MainScene.RootXaml;
            var installer = gui.AddComponent<UIBindingInstaller>();
            installer.Container = app;
            installer.InstallBindings();
            return view;
        }

        protected static T Find<T>(Noesis.FrameworkElement view, string name) => (T)view.FindName(name);

        /// <summary>Coach account Email, or another (password "secret"), on the server, logged in on the app as the login leaves it,
        /// with the licence of the test's own choice (the server only answers expired ones): the user's database set up, the configuration loaded.</summary>
        protected void LogIn(DiContainer app, bool expiredLicence = false, string email = Email)
        {
            // The same encrypted string goes to the settings and to the server's account, so the
            // two match.
            var password = SecurityHelper.EncryptPasswordAsString("secret");
            var settings = app.Resolve<IUSerSettings>();
            settings.Email = email;
            settings.Password = password;
            settings.ApplicationType = ApplicationType.Coach;
            settings.ExpirationDate = expiredLicence ? DateTime.Now.AddDays(-1) : (DateTime?)null;
            // The account's Id becomes the user id, which must be set before the database is set
            // up for it.
            settings.ChangeUser(Server.Shared<Accounts>().Add(email, password, true).Id);
            app.Resolve<IDataAccessSetup>().SetupDatabaseForUser(settings.UserId);
            app.Resolve<ConfigurationService>().LoadApplicationConfiguration();
        }

        /// <summary>Runs frames (scheduled tasks, coroutines, updates) until the check passes; after 5 s its failure stands.</summary>
        protected static void Eventually(Action check)
        {
            // Each attempt follows one frame of 0.02 s game time, and the 10 ms sleep gives other
            // threads time. The check always runs at least once. Until 5 s have passed the filter
            // swallows a failure; after that the failure propagates with its own message.
            for (var start = DateTime.UtcNow; ; Thread.Sleep(10))
            {
                Runner.Frame(0.02f);
                try
                {
                    check();
                    return;
                }
                catch (Exception) when (DateTime.UtcNow - start < TimeSpan.FromSeconds(5))
                {
                }
            }
        }

        /// <summary>A small JPEG image.</summary>
        protected static byte[] Jpeg => new Texture2D(40, 20).EncodeToJPG();

        /// <summary>A drill of mine (a picture, or an animation) with its file, a JPEG preview and the level and tag, if given.</summary>
        protected static Scene AddDrill(DiContainer app, string name, SceneType type = SceneType.Picture, int technics = 0, Level level = null, string tag = null)
        {
            // Integer division: technics 5 gives Fun 2.
            var drill = new Scene { Name = name, Type = type, Flags = SceneFlags.MyFiles, Technics = technics, Fun = technics / 2 };
            drill.OwnerId = app.Resolve<IUSerSettings>().UserId;
            // A null level or tag adds nothing.
            drill.Levels.AddRange(new[] { level }.Where(x => x != null));
            drill.Tags.AddRange(new[] { tag }.Where(x => x != null));
            var scenes = app.Resolve<ISceneRepository>();
            // Added before its files are attached.
            scenes.Add(drill);
            var file = Path.Combine(Application.persistentDataPath, Guid.NewGuid().ToString("N") + (type == SceneType.Picture ? ".jpg" : ".xml"));
            if (type == SceneType.Picture)
            {
                File.WriteAllBytes(file, Jpeg);
                scenes.AddPicture(drill, file);
            }
            else
            {
                // The smallest animation file: an empty root element.
                File.WriteAllText(file, "<Spielfeld_DataModel />");
                scenes.AddAnimation(drill, file);
            }
            scenes.AddPreview(drill, Jpeg);
            return drill;
        }

        /// <summary>Team name with the players, its first line holding the first as centre (red) and the second as goaltender, its second line empty.</summary>
        protected static Team AddTeam(DiContainer app, string name, params Models.Player[] players)
        {
            var team = new Team { Name = name };
            var teams = app.Resolve<ITeamRepository>();
            teams.Add(team);
            foreach (var player in players)
            {
                app.Resolve<IPlayerRepository>().Add(player);
                teams.AddPlayerToTeamIfNeded(team, player);
            }
            // Lines are stored, then linked to the team, then the first is filled and updated.
            // With no players Center stays null; with one player Goaltender does.
            var lines = new List<Line> { new Line(), new Line() };
            app.Resolve<ILineRepository>().Add(lines);
            teams.UpdateLinesInTeam(team, lines);
            lines[0].Name = "First";
            lines[0].Color = LineColor.Red;
            lines[0].Center = players.FirstOrDefault();
            lines[0].Goaltender = players.Skip(1).FirstOrDefault();
            app.Resolve<ILineRepository>().Update(lines[0]);
            return team;
        }

        /// <summary>A package of the drills in order (10, 11 ... minutes) for the team, if one is given.</summary>
        protected static Package AddPackage(DiContainer app, string name, Team team, params Scene[] drills)
        {
            var package = new Package { Name = name, Type = PackageType.Single };
            var packages = app.Resolve<IPackageRepository>();
            packages.Add(package);
            var scenes = drills.Aggregate(Enumerable.Empty<SceneInPackage>(), (list, drill) => PackageHelper.AddSceneToPackage(drill, package, list)).ToList();
            // Order counts from 1, so each drill gets one minute more per place. Three drills that
            // start at 10 end with 10, 11 and 12.
            scenes.ForEach(x => x.Minutes += x.Order - 1);
            packages.UpdateSceneInPackage(package, scenes);
            if (team != null)
            {
                packages.AddTeamToPackage(package, team);
            }
            return package;
        }

        /// <summary>The header of an MP4 file with one video track: its size, length in frames and frame rate.</summary>
        protected static byte[] Mp4(int width, int height, int frames, int frameRate)
        {
            // Big-endian, as MP4 box fields are: 300 gives 00 00 01 2C.
            Func<int, byte[]> u32 = value => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
            // The size counts the 8-byte header of size and type, so an stts with 16 bytes of
            // content has size 24.
            Func<string, byte[][], byte[]> box = (type, parts) =>
                u32(parts.Sum(x => x.Length) + 8).Concat(System.Text.Encoding.ASCII.GetBytes(type)).Concat(parts.SelectMany(x => x)).ToArray();
            // A 100-byte version-0 header: 12 bytes of flags and times, then timescale, duration
            // and 80 more bytes. Timescale frameRate and duration frames give frames / frameRate
            // seconds: 90 frames at 30 is 3 s.
            var mvhd = box("mvhd", new[] { new byte[12], u32(frameRate), u32(frames), new byte[80] });
            // Width and height are 16.16 fixed point after 76 bytes: 640 is written as 0x02800000.
            var tkhd = box("tkhd", new[] { new byte[76], u32(width << 16), u32(height << 16) });
            // Flags and pre_defined, the handler "vide", 12 reserved bytes, and the terminating
            // zero of an empty name.
            var hdlr = box("hdlr", new[] { new byte[8], System.Text.Encoding.ASCII.GetBytes("vide"), new byte[13] });
            // One entry, so every frame lasts one timescale unit.
            var stts = box("stts", new[] { new byte[4], u32(1), u32(frames), u32(1) });
            var mdia = box("mdia", new[] { hdlr, box("minf", new[] { box("stbl", new[] { stts }) }) });
            return box("moov", new[] { mvhd, box("trak", new[] { tkhd, mdia }) });
        }

        public virtual void Dispose()
        {
            // ServiceLocator's container is the one Open and the views work through. Distinct
            // closes each database only once, and null is left out when no app was composed.
            foreach (var app in _apps.Append(ServiceLocator.Instance.Container).Where(x => x != null).Distinct())
            {
                app.Resolve<IDataAccessSetup>().CloseDatabase();
            }
            // So that no pooled connection still holds a database file when the folder is deleted.
            SqliteConnection.ClearAllPools();
            Server?.Stop();
            foreach (var setting in settings)
            {
                // Null removes the variable, so a later test without a server sees none of these.
                Environment.SetEnvironmentVariable(setting, null);
            }
            Directory.Delete(Folder, true);
            Application.logMessageReceived -= logged;
            // Last, so the cleanup above runs even when an exception was logged.
            Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
        }
    }
}
