using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GALLANIX.Logging;
using TELTALIA.Helpers;
using TELTALIA.Server;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;

namespace TELTALIA.Tests
{
    /// <summary>The start as player/ runs it, fed with input lines.</summary>
    [Collection("Player loop")]
    public class StartTests
    {
        [Fact]
        public void OnANewDataFolder_ShowsTheLoginThenTheFileBrowserTheMenusViewsAndTheCreator()
        {
            var folder = Path.Combine(Path.GetTempPath(), "teltalia-start-" + Guid.NewGuid().ToString("N"));
            var server = new AppServer();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server.Start(port);
            var settings = new[] { "TELTALIA_SERVER_URL", "http://127.0.0.1:" + port, "TELTALIA_BLOB_URL", "http://127.0.0.1:" + port + "/blob", "TELTALIA_AZURE_KEY", "a2V5" };
            var id = server.Shared<Accounts>().Add("coach@club.example", SecurityHelper.EncryptPasswordAsString("secret"), true).Id;
            var output = new StringWriter();
            try
            {
                for (var i = 0; i < settings.Length; i += 2)
                {
                    Environment.SetEnvironmentVariable(settings[i], settings[i + 1]);
                }
                Application.persistentDataPath = folder;
                Directory.CreateDirectory(UnityLogger.GetLogDirectoryPath());
                Runner.Clear();
                UnityPlayer.Program.Run(false, new StringReader("set Email coach@club.example\ntype PasswordInput secret\ndo LoginCommand\nclick CalendarMenu\n"
                    + "click FilesMenu\ndo CreateNewFileCommand\ndo CreateNewAnimationCommand\ndo OpenPreviewCommand\n"), output);

                var shown = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                Assert.Equal("shows: MainView, PackageView, PackageBrowserView, LoginView", shown[0]);
                Assert.True(File.Exists(Path.Combine(folder, "ApplicationSettings", "PDF Fonts", "en-US-NunitoSans-Light.ttf")));
                Assert.True(File.Exists(Path.Combine(folder, id + ".db")));
                Assert.StartsWith("shows: MainView, FileBrowserView", shown[3]);
                Assert.StartsWith("shows: MainView, CalendarView", shown[4]);
                Assert.StartsWith("shows: MainView, EditFileView", shown[7]);
                Assert.Equal("shows: creator OBJECT_CREATOR", shown[8]);
            }
            finally
            {
                UnityLogger.GlobalLogLevel = LogLevel.None;
                Runner.Clear();
                server.Stop();
                for (var i = 0; i < settings.Length; i += 2)
                {
                    Environment.SetEnvironmentVariable(settings[i], null);
                }
                Mono.Data.Sqlite.SqliteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
