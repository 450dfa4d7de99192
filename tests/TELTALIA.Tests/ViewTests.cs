using System;
using System.Linq;
using System.Reflection;
using Noesis;
using TELTALIA.ViewModels.Coach;
using TELTALIA.ViewModels.Shared;
using TELTALIA.Views;
using TELTALIA.Views.Coach;
using UnityEngine.PlayerLoop;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    /// <summary>The screens on the root XAML as player/'s main scene composes them, run by clicks, keys and drags.</summary>
    public class ViewTests : TestEnvironment
    {
        private readonly DiContainer _app;
        private readonly FrameworkElement _root;

        public ViewTests()
        {
            StartServer();
            _root = UnityPlayer.MainScene.Build(false).Content;
            Runner.Frame(0.02f);
            _app = ServiceLocator.Instance.Container;
            LogIn(_app);
        }

        [Fact]
        public void EveryViewOpensWithTheElementsItLooksUp()
        {
            // Fields whose full name ends with one of these suffixes may stay null. A bare suffix
            // such as "ScrollViewer" exempts every such field in every view.
            var unset = new[] { "._lastPackageItemDragedOver", "._dragedContentPresenter", "ScrollViewer", "Mobile.ArticleBrowserView._scrollViewer",
                "EditNoteWindow._discardButton", "EditTeamWindow._playerPositionSelection", "EditTeamWindow._playerSideSelection" };
            var views = typeof(MainView).Assembly.GetTypes()
                .Where(t => t.Namespace != null && t.Namespace.StartsWith("TELTALIA.Views.") && typeof(UserControl).IsAssignableFrom(t));
            foreach (var type in views)
            {
                // Each view needs a parameterless constructor. Views that implement IMainView are
                // started first, so fields they set in Start are checked too.
                var view = Activator.CreateInstance(type);
                (view as IMainView)?.Start();
                // Only private instance fields declared on the view itself are checked. Inherited
                // fields and fields that don't hold a DependencyObject are never checked.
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
            AddDrill(_app, "Breakout");
            AddDrill(_app, "Backcheck");
            var view = new FileBrowserView();
            view.NavigateTo((name, args) => { }, true);
            var model = (FileBrowserViewModel)view.DataContext;
            // Descending order is set first so the header click has an order to flip.
            model.ListSorting = FileBrowserViewModel.SceneSorting.NameDescending;
            Eventually(() => Assert.Equal(new[] { "Breakout", "Backcheck" }, model.Scenes.Select(x => x.Name)));
            Find<Button>(view, "NameHeader").PerformClick();
            Eventually(() => Assert.Equal(new[] { "Backcheck", "Breakout" }, model.Scenes.Select(x => x.Name)));
            Assert.Equal(FontWeight.Bold, Find<TextBlock>(view, "NameHeaderText").FontWeight);
        }

        [Fact]
        public void ThePackagePanelOpensAPackagesDetailsFromTheListAndClosesThem()
        {
            AddPackage(_app, "Power play", null, AddDrill(_app, "Breakout"), AddDrill(_app, "Backcheck"));
            var view = new PackageView();
            view.NavigateTo((name, args) => { });
            Find<Button>(view, "PackageButton").PerformClick();
            var browser = Find<PackageBrowserView>(view, "BrowserView");
            ((PackageBrowserViewModel)browser.DataContext).Packages.Single().ShowDetailsCommand.Execute(null); // what a click on the package does
            var details = Find<PackageDetailsView>(view, "DetailsView");
            Eventually(() => Assert.Equal(new[] { "Breakout", "Backcheck" }, ((PackageDetailsViewModel)details.DataContext).ScenesInSelectedPackage.Select(x => x.Name)));
            Assert.Equal(Visibility.Visible, details.Visibility);

            // A second click on the same button hides the details and shows the list again.
            Find<Button>(view, "PackageButton").PerformClick();
            Assert.Equal(new[] { Visibility.Collapsed, Visibility.Visible }, new[] { details.Visibility, browser.Visibility });
        }

        [Fact]
        public void TheLineupViewMovesAPlayerDraggedFromTheListIntoALine()
        {
            var team = AddTeam(_app, "U15", new Models.Player { FirstName = "Ann", LastName = "Kerr" });
            var view = new LineupsView();
            view.NavigateTo((name, args) => { }, team);
            var model = (LineupsViewModel)view.DataContext;
            model.EditLineCommand.Execute(model.Lines.Last());
            var list = Find<ListBox>(view, "PlayerList");
            list.ItemsSource = model.Players; // what the XAML's binding would do
            list.SelectedIndex = 0;

            // Two moves with the left button held, 20 units apart, make the list see the pointer
            // travel while pressed.
            list.RaiseEvent(new MouseEventArgs(UIElement.MouseMoveEvent, new Point(10, 10)) { LeftButton = MouseButtonState.Pressed });
            list.RaiseEvent(new MouseEventArgs(UIElement.MouseMoveEvent, new Point(30, 10)) { LeftButton = MouseButtonState.Pressed });
            var center = Find<FrameworkElement>(view, "CenterPlaceholder");
            // This gives the screen origin in the placeholder's coordinates, which is minus its
            // screen position. If the placeholder sits at screen (200, 50), this is (-200, -50),
            // and the release below lands at (210, 60), 10 units inside its corner.
            var drop = center.PointFromScreen(new Point(0, 0));
            // The release goes to the root's "Floating" element rather than the view.
            Find<UIElement>(_root, "Floating").RaiseEvent(new MouseButtonEventArgs(UIElement.MouseUpEvent, new Point(10 - drop.X, 10 - drop.Y)));

            Assert.Equal("Ann", model.EditedLine.Center.FirstName);
        }

        [Fact]
        public void TheShareWindowSendsADrillToATypedAddress()
        {
            var window = new ShareWindow();
            window.NavigateTo((name, args) => { }, AddDrill(_app, "Breakout"));
            var model = (ShareViewModel)window.DataContext;
            Find<RadioButton>(window, "OtherButton").PerformClick();
            Find<Button>(window, "NextButton").PerformClick();
            var email = Find<TextBox>(window, "EmailTextBox");
            email.Text = Email;
            // Enter confirms the typed address before moving on.
            email.RaiseEvent(new KeyEventArgs(UIElement.KeyDownEvent, Key.Enter));
            Find<Button>(window, "NextButton").PerformClick();
            var send = Find<Button>(window, "SendButton");
            send.Command = model.SendCommand; // what the XAML's binding would do
            send.PerformClick();

            Eventually(() => Assert.Equal(new[] { Email }, model.SentToAdress));
            Assert.Equal(Visibility.Visible, Find<FrameworkElement>(window, "MessageResults").Visibility);
        }
    }
}
