using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Noesis;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using TELTALIA.Server;
using TELTALIA.ViewModels.Coach;
using TELTALIA.ViewModels.Shared;
using TELTALIA.Views;
using TELTALIA.Views.Coach;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;
using Zenject;
using Path = System.IO.Path;

namespace TELTALIA.Tests
{
    /// <summary>The screens on the root XAML as the app composes them, run by clicks, keys and drags.</summary>
    [Collection("Application.persistentDataPath")]
    public class ViewTests : IDisposable
    {
        private const string Email = "coach@club.example";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "teltalia-views-" + Guid.NewGuid().ToString("N"));
        private readonly AppServer _server = new AppServer();
        private readonly DiContainer _container;
        private readonly FrameworkElement _root;

        public ViewTests()
        {
            Directory.CreateDirectory(_folder);
            Application.persistentDataPath = _folder;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server.Start(port);
            Environment.SetEnvironmentVariable("TELTALIA_SERVER_URL", "http://127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("TELTALIA_BLOB_URL", "http://127.0.0.1:" + port + "/blob");
            Environment.SetEnvironmentVariable("TELTALIA_AZURE_KEY", "a2V5");

            _root = UnityPlayer.MainScene.Build(false).Content;
            Directory.CreateDirectory(UnityLogger.GetLogDirectoryPath()); // fixed on the logger's first use, maybe by an earlier test
            Runner.Frame(0.02f);
            _container = ServiceLocator.Instance.Container;

            var password = SecurityHelper.EncryptPasswordAsString("secret");
            var settings = _container.Resolve<IUSerSettings>();
            settings.Email = Email;
            settings.Password = password;
            settings.ApplicationType = ApplicationType.Coach;
            settings.ChangeUser(_server.Shared<Accounts>().Add(Email, password, true).Id);
            _container.Resolve<IDataAccessSetup>().SetupDatabaseForUser(settings.UserId);
        }

        public void Dispose()
        {
            for (int i = 0; i < 5; i++)
            {
                Frames(10);
            }
            _container.Resolve<IDataAccessSetup>().CloseDatabase();
            Runner.Clear();
            UnityLogger.GlobalLogLevel = GALLANIX.Logging.LogLevel.None;
            foreach (var setting in new[] { "TELTALIA_SERVER_URL", "TELTALIA_BLOB_URL", "TELTALIA_AZURE_KEY" })
            {
                Environment.SetEnvironmentVariable(setting, null);
            }
            _server.Stop();
            Directory.Delete(_folder, true);
        }

        private static T Find<T>(FrameworkElement view, string name) => (T)view.FindName(name);

        private static void Frames(int milliseconds)
        {
            Thread.Sleep(milliseconds);
            Runner.Frame(0.02f);
        }

        private Scene AddDrill(string name)
        {
            var scene = new Scene { Name = name, Type = SceneType.Picture, Flags = SceneFlags.MyFiles };
            var scenes = _container.Resolve<ISceneRepository>();
            var picture = Path.Combine(_folder, name + ".jpg");
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            scenes.Add(scene);
            scenes.AddPicture(scene, picture);
            scenes.AddPreview(scene, new byte[] { 1, 2, 3 });
            return scene;
        }

        [Fact]
        public void EveryViewOpensWithTheElementsItLooksUp()
        {
            var unset = new[] { "._lastPackageItemDragedOver", "._dragedContentPresenter", "ScrollViewer", "Mobile.ArticleBrowserView._scrollViewer",
                "EditNoteWindow._discardButton", "EditTeamWindow._playerPositionSelection", "EditTeamWindow._playerSideSelection" };
            var views = typeof(MainView).Assembly.GetTypes()
                .Where(t => t.Namespace != null && t.Namespace.StartsWith("TELTALIA.Views.") && typeof(UserControl).IsAssignableFrom(t));
            foreach (var type in views)
            {
                var view = Activator.CreateInstance(type);
                (view as IMainView)?.Start();
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => typeof(DependencyObject).IsAssignableFrom(f.FieldType) && !unset.Any((type.FullName + "." + f.Name).EndsWith)))
                {
                    Assert.True(field.GetValue(view) != null, type.FullName + "." + field.Name);
                }
            }
        }

        [Fact]
        public void TheFileBrowserListsMyDrillsSortedByTheClickedHeader()
        {
            AddDrill("Breakout");
            AddDrill("Backcheck");
            var view = new FileBrowserView();
            view.NavigateTo((name, args) => { }, true);
            var model = (FileBrowserViewModel)view.DataContext;
            model.ListSorting = FileBrowserViewModel.SceneSorting.NameDescending;
            Frames(40);
            Assert.Equal(new[] { "Breakout", "Backcheck" }, model.Scenes.Select(x => x.Name));
            Find<Button>(view, "NameHeader").PerformClick();
            Frames(40);
            Assert.Equal(new[] { "Backcheck", "Breakout" }, model.Scenes.Select(x => x.Name));
            Assert.Equal(FontWeight.Bold, Find<TextBlock>(view, "NameHeaderText").FontWeight);
        }

        [Fact]
        public void ThePackagePanelShowsAPackagesDrillsInItsDetailsView()
        {
            var package = new Package { Name = "Power play", Type = PackageType.Single };
            var packages = _container.Resolve<IPackageRepository>();
            packages.Add(package);
            foreach (var drill in new[] { AddDrill("Breakout"), AddDrill("Backcheck") })
            {
                packages.UpdateSceneInPackage(package, PackageHelper.AddSceneToPackage(drill, package, packages.GetAllScenesInPackage(package)));
            }
            var view = new PackageView();
            view.NavigateTo((name, args) => { }, package);
            Frames(20);
            var details = Find<PackageDetailsView>(view, "DetailsView");
            Assert.Equal(Visibility.Visible, details.Visibility);
            Assert.Equal(new[] { "Breakout", "Backcheck" }, ((PackageDetailsViewModel)details.DataContext).ScenesInSelectedPackage.Select(x => x.Name));
        }

        [Fact]
        public void TheMainViewSwitchesItsScreensByTheMenu()
        {
            var main = new MainView();
            Find<ContentControl>(_root, "MainViewContainer").Content = main;
            main.Start();
            Frames(40);
            var content = Find<ContentPresenter>(main, "MainContent");
            Assert.IsType<FileBrowserView>(content.Content);
            Find<Button>(main, "CoachCornerMenu").PerformClick();
            Assert.IsType<CoachCornerView>(content.Content);
            Find<Button>(main, "FilesMenu").PerformClick();
            Assert.IsType<FileBrowserView>(content.Content);
        }

        [Fact]
        public void TheLineupViewMovesAPlayerDraggedFromTheListIntoALine()
        {
            var team = new Team { Name = "U15" };
            var teams = _container.Resolve<ITeamRepository>();
            teams.Add(team);
            var player = new Models.Player { FirstName = "Ann", LastName = "Kerr" };
            _container.Resolve<IPlayerRepository>().Add(player);
            teams.AddPlayerToTeamIfNeded(team, player);
            var lines = new[] { new Line() };
            _container.Resolve<ILineRepository>().Add(lines);
            teams.UpdateLinesInTeam(team, lines);
            var view = new LineupsView();
            view.NavigateTo((name, args) => { }, team);
            var model = (LineupsViewModel)view.DataContext;
            model.EditLineCommand.Execute(model.Lines.First());
            var list = Find<ListBox>(view, "PlayerList");
            list.ItemsSource = model.Players; // what the XAML's binding would do
            list.SelectedIndex = 0;

            list.RaiseEvent(new MouseEventArgs(UIElement.MouseMoveEvent, new Point(10, 10)) { LeftButton = MouseButtonState.Pressed });
            list.RaiseEvent(new MouseEventArgs(UIElement.MouseMoveEvent, new Point(30, 10)) { LeftButton = MouseButtonState.Pressed });
            var center = Find<FrameworkElement>(view, "CenterPlaceholder");
            var drop = center.PointFromScreen(new Point(0, 0));
            Find<UIElement>(_root, "Floating").RaiseEvent(new MouseButtonEventArgs(UIElement.MouseUpEvent, new Point(10 - drop.X, 10 - drop.Y)));

            Assert.Equal("Ann", model.EditedLine.Center.FirstName);
        }

        [Fact]
        public void TheMobileLoginViewClearsItsPasswordBoxesWhenTheModelResetsThePassword()
        {
            var view = new Views.Mobile.LoginView();
            Find<PasswordBox>(view, "PasswordInput").Password = "secret";
            Assert.Equal("secret", ((LoginViewModel)view.DataContext).Password);
            view.NavigateTo((name, args) => { });
            Assert.Equal("", Find<PasswordBox>(view, "PasswordInput").Password);
            Assert.Equal("", Find<PasswordBox>(view, "PasswordRegisterInput").Password);
        }

        [Fact]
        public void TheShareWindowSendsADrillToATypedAddress()
        {
            var window = new ShareWindow();
            window.NavigateTo((name, args) => { }, AddDrill("Breakout"));
            var model = (ShareViewModel)window.DataContext;
            Find<RadioButton>(window, "OtherButton").PerformClick();
            Find<Button>(window, "NextButton").PerformClick();
            var email = Find<TextBox>(window, "EmailTextBox");
            email.Text = Email;
            email.RaiseEvent(new KeyEventArgs(UIElement.KeyDownEvent, Key.Enter));
            Find<Button>(window, "NextButton").PerformClick();
            var send = Find<Button>(window, "SendButton");
            send.Command = model.SendCommand; // what the XAML's binding would do
            send.PerformClick();
            Frames(150);

            Assert.Equal(new[] { Email }, model.SentToAdress);
            Assert.Equal(Visibility.Visible, Find<FrameworkElement>(window, "MessageResults").Visibility);
        }
    }
}
