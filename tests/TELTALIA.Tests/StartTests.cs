using System;
using System.IO;
using System.Linq;
using TELTALIA.Helpers;
using TELTALIA.Server;
using Xunit;

namespace TELTALIA.Tests
{
    /// <summary>The start as player/ runs it on a new data folder, fed with input lines; it prints what it shows after each.</summary>
    public class StartTests : TestEnvironment
    {
        /// <summary>
        /// The database file is named after this id.
        /// </summary>
        private readonly int _userId;

        public StartTests()
        {
            StartServer();
            // The account exists on the server before each test starts the app.
            _userId = Server.Shared<Accounts>().Add(Email, SecurityHelper.EncryptPasswordAsString("secret"), true).Id;
        }

        private static string[] Run(bool mobileVersion, params string[] input)
        {
            var output = new StringWriter();
            UnityPlayer.Program.Run(mobileVersion, new StringReader(string.Join("\n", input)), output);
            // The app prints one line for each input line, and empty lines are dropped.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void TheCoachAppShowsTheLoginThenTheFileBrowserEachMenusViewAndTheCreator()
        {
            var shown = Run(false, "set Email " + Email, "type PasswordInput secret", "do LoginCommand", "do ConfirmCommand", "click CalendarMenu", "click CoachCornerMenu", "click ShopMenu",
                "click FilesMenu", "do CreateNewFileCommand", "do CreateNewAnimationCommand", "do OpenPreviewCommand");

            // The start copies the PDF fonts into the data folder and creates the user's database
            // as <userId>.db.
            Assert.True(File.Exists(Path.Combine(Folder, "ApplicationSettings", "PDF Fonts", "en-US-NunitoSans-Light.ttf")));
            Assert.True(File.Exists(Path.Combine(Folder, _userId + ".db")));
            var login = "shows: MainView, PackageView, LoginView";
            var newsletter = "shows: MainView, FileBrowserView, PackageView, NewsletterConfirmationWindow";
            var views = new[] { "FileBrowserView, PackageView", "CalendarView, PackageView", "CoachCornerView, SettingsView", "ShopView", "FileBrowserView, PackageView", "CreateNewFileView", "EditFileView" }
                .Select(x => "shows: MainView, " + x);
            // Eleven inputs give eleven lines. The three before sign-in completes show the login.
            // LoginCommand opens the newsletter window, which ConfirmCommand closes. Each menu and
            // command then shows one view, and the preview prints the creator.
            Assert.Equal(Enumerable.Repeat(login, 3).Concat(new[] { newsletter }).Concat(views).Concat(new[] { "shows: creator OBJECT_CREATOR: CREATE_PLAYER, Tor -26.7 0.0 turned 270, Tor 26.7 0.0 turned 90" }), shown);
        }

        [Fact]
        public void TheLicenceWindowOfALimitIsClosedAgain()
        {
            var shown = Run(false, "set Email " + Email, "type PasswordInput secret", "do LoginCommand", "do ConfirmCommand", "click PackageButton",
                "do CreateNewPackageCommand", "type Input Monday", "click OkButton", "do CreateNewPackageCommand", "do CloseCommand");

            // The first CreateNewPackageCommand creates "Monday". The second opens the licence
            // window, and CloseCommand closes it again.
            Assert.Equal("shows: MainView, FileBrowserView, PackageView, PackageBrowserView, PurchuaseCoachLicenseWindow", shown[shown.Length - 2]);
            Assert.Equal("shows: MainView, FileBrowserView, PackageView, PackageBrowserView", shown.Last());
        }

        [Fact]
        public void TheHelpMenuOpensTheVideoTutorialsWhichAMenuLeavesAgain()
        {
            var shown = Run(false, "set Email " + Email, "type PasswordInput secret", "do LoginCommand", "click HelpMenu", "click FilesMenu");

            // Without ConfirmCommand the newsletter window stays open over every view.
            Assert.Equal(new[] { "VideoTutorialsView", "FileBrowserView, PackageView" }.Select(x => "shows: MainView, " + x + ", NewsletterConfirmationWindow"),
                shown.Skip(4));
        }

        [Fact]
        public void AfterALogoutTheNextUserOpensHisOwnPackageListAndPortal()
        {
            // The first user is admin of organisation 2 and the second only a member, so after the
            // switch the second user may not create articles.
            Server.Shared<Accounts>().Find(Email).Organisations[2] = "ADMIN";
            Server.Shared<Accounts>().Add("member@club.example", SecurityHelper.EncryptPasswordAsString("secret"), true).Organisations[2] = "MEMBER";
            var shown = Run(false, "set Email " + Email, "type PasswordInput secret", "do LoginCommand", "do ConfirmCommand", "click PackageButton",
                "do Organisations[0].ShowArticlesCommand", "click CoachCornerMenu", "do LogoutCommand", "set Email member@club.example", "type PasswordInput secret",
                "do LoginCommand", "do ConfirmCommand", "click PackageButton", "do Organisations[0].ShowArticlesCommand", "get CanCreateNewArticle");

            Assert.Equal("shows: MainView, FileBrowserView, PackageView, PackageBrowserView", shown[shown.Length - 4]);
            Assert.Equal("CanCreateNewArticle: False", shown[shown.Length - 2]);
        }

        [Fact]
        public void TheMobileAppShowsTheLoginThenEachTabsView()
        {
            var shown = Run(true, "set Email " + Email, "type PasswordInput secret", "do LoginCommand", "click PackagesButton", "click MessagesButton",
                "click SettingsButton", "click FileBrowserButton");

            // The mobile app has no newsletter window: signing in goes straight to the file
            // browser.
            Assert.Equal(new[] { "LoginView", "LoginView", "LoginView", "FileBrowserView", "PackagesView, ArticleBrowserView", "MessagesView", "SettingsView", "FileBrowserView" }
                .Select(x => "shows: MainView, " + x), shown);
        }
    }
}
