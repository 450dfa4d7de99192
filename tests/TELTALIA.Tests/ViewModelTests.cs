using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using Mono.Data.Sqlite;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using TELTALIA.Server;
using TELTALIA.ViewModels.Coach;
using TELTALIA.ViewModels.Shared;
using UnityEngine;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    /// <summary>The view models as the views create them, through the container of the app, with the dialogs and pickers of
    /// the root XAML (UIBindingInstaller's); a stand-in for the creator and the PDF viewer.</summary>
    public class ViewModelTests : TestEnvironment
    {
        /// <summary>
        /// Its members do nothing, so the creator and the PDF viewer return at once and
        /// onExitCreator is never called.
        /// </summary>
        private readonly Ui _ui = new Ui();
        private readonly List<string> _views = new List<string>();
        private readonly DiContainer _app;
        private readonly Noesis.FrameworkElement _root;

        public ViewModelTests()
        {
            // Each test instance composes its own app on its own folder.
            _app = Compose();
            _root = AddGui(_app).Content;
            // Bound after the installers, on the same container the view models are instantiated
            // from.
            _app.Bind<IPdfPresenter>().FromInstance(_ui);
            _app.Bind<ICreatorPresenter>().FromInstance(_ui);
        }

        private T Resolve<T>() => _app.Resolve<T>();

        private IUSerSettings Settings => Resolve<IUSerSettings>();

        private static void click(Noesis.FrameworkElement view, string button) => Find<Noesis.Button>(view, button).PerformClick();

        /// <summary>Types the text into the text input dialog and presses OK (or the button given).</summary>
        private void answer(string text, string button = "OkButton")
        {
            // The presenter that UIBindingInstaller binds is the dialog element itself, hence the
            // cast.
            var dialog = (TextInputDialog)Resolve<ITextInputDialogPresenter>();
            Find<Noesis.TextBox>(dialog, "Input").Text = text;
            click(dialog, button);
        }

        /// <summary>Presses the option dialog's left button (Yes).</summary>
        private void confirm() => click((DialogBox)Resolve<IOptionDialogPresenter>(), "LeftButton");

        /// <summary>A 40 x 20 PNG image chosen in the file dialog shown.</summary>
        private void chooseImage() => choose(Path.Combine(Folder, "logo.png"), new Texture2D(40, 20).EncodeToPNG());

        /// <summary>Writes the file, then in the file dialog shown opens the folders down to it, selects it and presses Open.</summary>
        private void choose(string path, byte[] content)
        {
            File.WriteAllBytes(path, content);
            var fileDialog = (OpenFileDialog)_root.FindName("FileDialog");
            // Visible only if the preceding command opened the dialog.
            Assert.Equal(Noesis.Visibility.Visible, fileDialog.Visibility);
            // Walks down from the first root item, expanding each one so its children are listed.
            // The added "/" makes a folder match only on a whole name: for ".../run/ab/logo.png" a
            // sibling ".../run/a" is not taken. First throws when nothing matches.
            var item = (Noesis.TreeViewItem)((Noesis.TreeView)fileDialog.FindName("foldersItem")).Items[0];
            while (((OpenFileDialog.FileDescription)item.Header).Path != path)
            {
                item.IsExpanded = true;
                item = item.Items.OfType<Noesis.TreeViewItem>().First(i => (path + "/").StartsWith(((OpenFileDialog.FileDescription)i.Header).Path + "/")
                    || ((OpenFileDialog.FileDescription)i.Header).Path == path);
            }
            item.IsSelected = true;
            click(fileDialog, "OpenButton");
            // Collapsed again means the chosen file was taken.
            Assert.Equal(Noesis.Visibility.Collapsed, fileDialog.Visibility);
        }

        private static int widthOf(byte[] image)
        {
            var texture = new Texture2D(1, 1);
            // LoadImage sizes the texture to the image, and returns false for bytes it cannot
            // read.
            Assert.True(texture.LoadImage(image));
            return texture.width;
        }

        private T Open<T>(params object[] parameters)
        {
            // Through ServiceLocator's container, as the views do; it holds this test's app.
            var viewModel = ServiceLocator.Instance.Container.Instantiate<T>();
            // The callback records only the view's name and drops its arguments. The parameters
            // reach NavigateTo as a single array.
            typeof(T).GetMethod("NavigateTo").Invoke(viewModel, new object[] { new Action<string, object[]>((view, args) => _views.Add(view)), parameters });
            return viewModel;
        }

        [Fact]
        public void ARegisteredCoachIsWarnedOfAWrongPasswordThenLogsInWithTheLicenceExpired()
        {
            // Registered first, so the account exists on the server for the logins below.
            var login = Open<LoginViewModel>();
            login.Email = Email;
            login.Password = login.ConfirmPassword = "secret";
            login.ConfirmedNewsletterApproval = true;
            login.RegisterCommand.Execute(null);
            Assert.Equal("We sent a confirmation e-mail to " + Email + ".", login.MessageText);

            login.Password = "wrong";
            login.LoginCommand.Execute(null);
            Assert.Equal("Wrong e-mail address or password.", login.WarningText);

            // Chosen before the successful login. The last assert reads the saved settings as the
            // next start would.
            login.SelectedLanguage = login.SupportedLanguages.Single(x => x.Tag == LanguageTag.de);
            login.Password = "secret";
            login.LoginCommand.Execute(null);
            Assert.Equal("FileBrowserView", _views.Last());
            Assert.True(Resolve<IDataAccessSetup>().IsDatabaseSetup);
            Assert.Equal(UserRight.ExpiredCoach, Settings.UserRight);
            Assert.Equal("Ja", Resolve<Localizator>().GetTranslationByKey("Yes_Text"));
            Assert.Equal(LanguageTag.de, new XMLUserSettings(Resolve<IHCVApplication>()).SelectedLanguageTag); // at the next start
        }

        [Fact]
        public void TheMainViewOpensTheLoggedInUsersFilesAfterARestartAndAsksOnceForTheNewsletter()
        {
            Open<MainViewModel>().NavigateFrom(() => { });
            Assert.Equal("LoginView", _views.Last());

            LogIn(_app);
            // Saved, then read back by a new XMLUserSettings as a restart would.
            Settings.Save();
            var restarted = new XMLUserSettings(Resolve<IHCVApplication>());
            Assert.Equal(Email, restarted.Email);
            Assert.Equal(UserRight.Coach, restarted.UserRight);

            // Cleared so only the second main view's navigations are compared. The newsletter view
            // follows over frames, hence Eventually.
            _views.Clear();
            Open<MainViewModel>();
            Eventually(() => Assert.Equal(new[] { "FileBrowserView", "NewsletterConfirmationView" }, _views));
            Open<NewsletterConfirmationViewModel>().ConfirmCommand.Execute(null);
            Assert.Equal(NewsletterConfirmationState.Submitted, Settings.NewsletterConfirmationState);
            Assert.True(Server.Shared<Accounts>().Find(Email).Newsletter);
        }

        [Fact]
        public void APictureDrillMadeInTheEditorIsFilteredSearchedSortedDuplicatedAndDeletedInTheFileBrowser()
        {
            LogIn(_app);
            AddDrill(_app, "Breakout");
            var editor = Open<EditFileViewModel>(new Scene { Type = SceneType.Picture }, null, null, true);
            editor.Scene.Name = "Backcheck";
            File.WriteAllBytes(Path.Combine(ProcessState.RunFolder.Root, "club.png"), new byte[0]); // in the dialog's root, beside the test's folder
            editor.ImportImageFromGalleryCommand.Execute(null);
            chooseImage();
            // 40 is the chosen PNG's width.
            Assert.Equal(40, widthOf(editor.Preview));
            editor.SaveCommand.Execute(null);
            Assert.Equal("FileBrowserView", _views.Last());

            var browser = Open<FileBrowserViewModel>(true);
            // The list fills over frames. With no sorting chosen it is in ascending name order.
            Eventually(() => Assert.Equal(new[] { "Backcheck", "Breakout" }, browser.Scenes.Select(x => x.Name)));
            browser.ListSorting = FileBrowserViewModel.SceneSorting.NameDescending;
            // "B" keeps both drills, so only the descending sort changes the order.
            browser.SearchPattern = "B";
            Eventually(() => Assert.Equal(new[] { "Breakout", "Backcheck" }, browser.Scenes.Select(x => x.Name)));
            // Both drills are pictures, so the animation filter empties the list.
            browser.AnimationChecked = true;
            Eventually(() => Assert.Empty(browser.Scenes));
            browser.AnimationChecked = false;
            browser.SearchPattern = "check";
            // Assert.Single throws until exactly one drill is listed; only then is it selected.
            Eventually(() => browser.SelectedScene = Assert.Single(browser.Scenes));
            browser.OpenPreviewCommand.Execute(null);
            var imageView = (ImageView)_root.FindName("ImageView");
            Assert.Equal(40, ((Noesis.TextureSource)Find<Noesis.Image>(imageView, "Image").Source).UnityTexture.width);
            click(imageView, "CloseButton");
            Assert.Equal(Noesis.Visibility.Collapsed, imageView.Visibility);
            browser.DuplicateSceneCommand.Execute(null);
            // The duplicate keeps the name. Deleting the selected one leaves one.
            Assert.Equal(2, browser.Scenes.Count(x => x.Name == "Backcheck"));
            browser.DeleteSceneCommand.Execute(null);
            confirm();
            Assert.Single(Resolve<ISceneRepository>().GetAll(), x => x.Name == "Backcheck");
        }

        [Fact]
        public void AVideoDrillMadeInTheEditorIsSavedWithTheChosenVideoAndAPreviewOfIt()
        {
            LogIn(_app);
            var editor = Open<EditFileViewModel>(new Scene { Type = SceneType.Video }, null, null, true);
            editor.Scene.Name = "Breakout";
            var video = Mp4(640, 360, 90, 30);
            File.WriteAllBytes(Path.Combine(Folder, "drill.mp4"), video); // listed with the longer one
            editor.ImportVideoFromGalleryCommand.Execute(null);
            // 46 * 30 frames at 30 per second is 46 s, over the 45 s limit. The file is only a few
            // hundred bytes, so only the length exceeds a limit.
            choose(Path.Combine(Folder, "game.mp4"), Mp4(640, 360, 46 * 30, 30));
            Eventually(() => Assert.Equal("The video may have at most 15 MB and 45 seconds.", Find<Noesis.TextBlock>((WarningDialog)Resolve<IWarningDialogPresenter>(), "Text").Text));
            // The rejected video leaves no preview.
            Assert.Null(editor.Preview);
            editor.ImportVideoFromGalleryCommand.Execute(null);
            choose(Path.Combine(Folder, "drill.mp4"), video);
            // 640 is the width written in the header's tkhd.
            Eventually(() => Assert.Equal(640, widthOf(editor.Preview)));
            editor.SaveCommand.Execute(null);

            var scenes = Resolve<ISceneRepository>();
            // The stored video is byte for byte the chosen file.
            Assert.Equal(video, File.ReadAllBytes(scenes.GetVideo(scenes.GetAll().Single(x => x.Name == "Breakout"))));
        }

        [Fact]
        public void AnExpiredCoachIsSentToTheLicenceWindowAtEachLimit()
        {
            LogIn(_app, true);
            AddDrill(_app, "Breakout", SceneType.Animation);
            var package = AddPackage(_app, "Power play", null);
            AddTeam(_app, "U15");
            AddTeam(_app, "U17");

            // Each of these five steps reaches a limit and opens the licence window once; for the
            // calendar, AddPackage also returns false.
            Open<CreateNewFileViewModel>().CreateNewAnimationCommand.Execute(null);
            Open<PackageBrowserViewModel>().CreateNewPackageCommand.Execute(null);
            Open<RosterViewModel>().CreateNewTeamCommand.Execute(null);
            Assert.False(Open<CalendarViewModel>().AddPackage(package, DateTime.Now.Date));
            var browser = Open<FileBrowserViewModel>(true);
            Eventually(() => browser.SelectedScene = Assert.Single(browser.Scenes));
            browser.DuplicateSceneCommand.Execute(null);
            Assert.Equal(5, _views.Count(x => x == "PurchuaseCoachLicenseWindow"));

            var window = Open<PurchuaseCoachLicenseViewModel>("Sales text");
            Assert.Equal("Sales text", window.Message);
            Assert.False(window.BuyCommand.CanExecute(null));
        }

        [Fact]
        public void TagsAreAddedAndMergedAndLevelsAdded()
        {
            LogIn(_app);
            var tags = Open<EditTagsViewModel>();
            foreach (var tag in new[] { "backcheck", "forecheck", "powerplay" })
            {
                tags.AddTagCommand.Execute(null);
                // powerplay is cancelled, so it is never added. Names are kept in upper case.
                answer(tag, tag == "powerplay" ? "CancelButton" : "OkButton");
            }
            Assert.DoesNotContain(tags.Tags, x => x.Tag.Name == "POWERPLAY");
            tags.StartMergingTagCommand.Execute(null);
            tags.SelectedTag = tags.Tags.Single(x => x.Tag.Name == "BACKCHECK");
            tags.PrepareMergeCandidatesCommand.Execute(null);
            tags.MergeCandidates.Single(x => x.Item.Tag.Name == "FORECHECK").IsChecked = true;
            tags.MergeTagsCommand.Execute(null);
            // The merged tag becomes the only synonym of the selected one.
            Assert.Equal("FORECHECK", tags.Tags.Single(x => x.Tag.Name == "BACKCHECK").Synonyms.Single().Tag.Name);

            var levels = Open<EditLevelsViewModel>();
            levels.AddLevelCommand.Execute(null);
            levels.Levels.Last().Name = "U9";
            levels.SaveCommand.Execute(null);
            Assert.Contains(Resolve<LevelRepository>().GetAll(), x => x.Name == "U9");
        }

        [Fact]
        public void ATeamGetsTwelveLinesAPlayerAndALineupAndIsRenamed()
        {
            LogIn(_app);
            var roster = Open<RosterViewModel>();
            roster.CreateNewTeamCommand.Execute(null);
            answer("U15");
            var team = roster.SelectedTeam;
            // A new team gets twelve lines.
            Assert.Equal(12, Resolve<ITeamRepository>().GetAllLinesInTeam(team).Count());

            var player = Open<EditPlayerViewModel>(new Models.Player());
            player.Player.FirstName = "Ann";
            player.SelectedPlayerPosition = player.PlayerPositions.Single(x => x.Item == PlayerPosition.Center);
            player.Teams.Single(x => x.Item.Name == "U15").IsChecked = true;
            player.SavePlayerCommand.Execute(null);
            roster.RefreshTeamsCommand.Execute(null);
            Assert.Equal("Ann", roster.Players.Single().FirstName);
            var coach = Open<EditPlayerViewModel>(new Models.Player());
            coach.Player.FirstName = "Bo";
            coach.Player.Email = Email;
            coach.SavePlayerCommand.Execute(null);
            Assert.Equal(Models.UserStatus.ExistingUser, Open<RosterViewModel>().Players.Single(x => x.FirstName == "Bo").UserStatus); //Ann has no e-mail

            var lineups = Open<LineupsViewModel>(team);
            lineups.EditLineCommand.Execute(lineups.Lines.First());
            // Ann is the team's only player.
            lineups.EditedLine.Center = lineups.Players.Single();
            lineups.CloseEditedLineCommand.Execute(null);
            // Of the twelve lines, only the edited one has a centre.
            Assert.Equal("Ann", Resolve<ITeamRepository>().GetAllLinesInTeam(team).Select(x => x.Center).Single(x => x != null).FirstName);

            var edit = Open<EditTeamViewModel>(team);
            edit.Name = "U16";
            edit.SaveCommand.Execute(null);
            Assert.Equal("U16", Resolve<ITeamRepository>().GetById(team.Id).Name);
        }

        [Fact]
        public void PackagesAreCreatedFilledGroupedAndShownWithTheirDrillsInOrder()
        {
            LogIn(_app);
            var first = AddDrill(_app, "Breakout");
            var second = AddDrill(_app, "Backcheck");
            AddTeam(_app, "U15");
            var browser = Open<PackageBrowserViewModel>();
            browser.CreateNewPackageCommand.Execute(null);
            answer("Power play");
            browser.CreateNewPackageGroupCommand.Execute(null);
            answer("Season");
            var package = browser.Packages.Single(x => x.Package.Name == "Power play");
            package.AddSceneCommand.Execute(first);
            package.AddSceneCommand.Execute(second);
            // A drill already in the package cannot be added again.
            Assert.False(package.AddSceneCommand.CanExecute(first));
            browser.UpdatePackageList();
            // The package and the group.
            Assert.Equal(2, browser.Packages.Count);

            var group = browser.Packages.Single(x => x.Package.Type == PackageType.Group).Package;
            var add = Open<AddPackageToGroupViewModel>(group);
            add.SelectedPackage = add.Packages.Single();
            add.AddPackageCommand.Execute(null);
            Assert.Equal("Power play", Open<PackageGroupViewModel>(group).Packages.Single().Package.Name);

            var details = Open<PackageDetailsViewModel>(package.Package);
            Assert.Equal(new[] { "Breakout", "Backcheck" }, details.ScenesInSelectedPackage.Select(x => x.Name));
            // Two drills, 20 minutes in all.
            Assert.Equal(20, details.ScenesInSelectedPackage.Sum(x => x.Minutes));
            details.MoveSceneDownCommand.Execute(null);
            var team = Open<AddTeamViewModel>(package.Package);
            team.SelectedTeam = team.Teams.Single(x => x.Name == "U15");
            team.AddTeamCommand.Execute(null);
            details.NavigateFrom(() => { });
            // Read after leaving the details view, in the order the move left.
            Assert.Equal(new[] { "Backcheck", "Breakout" }, Resolve<IPackageRepository>().GetAllScenesInPackage(package.Package).OrderBy(x => x.Order).Select(x => x.Name));
            Assert.Equal("U15", Resolve<IPackageRepository>().GetTeamInPackage(package.Package).Name);

            details = Open<PackageDetailsViewModel>(package.Package);
            details.DeletePackageCommand.Execute(null);
            confirm();
            details.NavigateFrom(() => _views.Add("left"));
            // Deleting navigates to the package browser; the callback given to NavigateFrom runs
            // on leaving.
            Assert.Equal(new[] { "PackageBrowser", "left" }, _views.Skip(_views.Count - 2));
            Assert.DoesNotContain(Resolve<IPackageRepository>().GetAll(), x => x.Id == package.Package.Id);
        }

        [Fact]
        public void TheMainViewSynchronizesDrillsWithTheirFilesAndAGroupBetweenTwoDevicesAndShowsChangesWaitingOnTheServer()
        {
            LogIn(_app);
            var main = Open<MainViewModel>();
            var browser = Open<FileBrowserViewModel>(true);
            var scenes = Resolve<ISceneRepository>();
            var breakout = AddDrill(_app, "Breakout", SceneType.Animation);
            var forecheck = AddDrill(_app, "Forecheck");
            Resolve<IPackageRepository>().Add(new Package { Name = "Season", Description = "", Keypoints = "", Type = PackageType.Group });
            // The first synchronization uploads everything and leaves no changes.
            main.SynchronizeCommand.Execute(null);
            Assert.False(main.HasDataChanges);

            SwitchDevice("a", "b"); // a new one
            main.SynchronizeCommand.Execute(null);
            // The new device downloads the drills, their files and the group.
            Assert.Equal(new[] { "Breakout", "Forecheck" }, scenes.GetAll().Select(x => x.Name).OrderBy(x => x));
            Assert.True(File.Exists(scenes.GetAnimationPath(breakout)) && File.Exists(scenes.GetPicture(forecheck)) && File.Exists(scenes.GetPreviewPath(forecheck)));
            Assert.Equal("Season", Resolve<IPackageRepository>().GetTopPackages().Single().Name);
            // Kept before the removal. The path is the same on both devices, since each device's
            // files go back to "files".
            var forecheckFile = scenes.GetPicture(forecheck);
            breakout.Name = "Breakout 2-1-2";
            scenes.Update(breakout);
            scenes.Remove(forecheck);
            main.SynchronizeCommand.Execute(null);

            // Back on device a, the data is as first uploaded. The server's newer changes show
            // only after it is asked, hence the false and then Eventually.
            SwitchDevice("b", "a");
            Assert.False(main.HasDataChanges);
            Eventually(() => Assert.True(main.HasDataChanges && browser.Scenes.Count == 2));
            main.SynchronizeCommand.Execute(null);
            Eventually(() => Assert.Equal("Breakout 2-1-2", Assert.Single(browser.Scenes).Name)); // the shown list at once
            // Removing the drill on device b also removes its file on device a.
            Assert.False(File.Exists(forecheckFile));
            Assert.False(main.HasDataChanges || Settings.LastSynchronizationFinishedWithErrors);
            Assert.Equal("Synchronization completed.", Find<Noesis.TextBlock>((ProgressDialog)Resolve<IProgressPresenter>(), "Text").Text);
        }

        [Fact]
        public void ASynchronizationWithTheServerStoppedShowsItsFailureAndLeavesTheDataAsItWas()
        {
            LogIn(_app);
            var main = Open<MainViewModel>();
            AddDrill(_app, "Breakout");
            Server.Stop();
            main.SynchronizeCommand.Execute(null);
            var warning = (WarningDialog)Resolve<IWarningDialogPresenter>();
            Assert.Equal("Synchronization failed: The changes could not be got from the server.", Find<Noesis.TextBlock>(warning, "Title").Text + ": " + Find<Noesis.TextBlock>(warning, "Text").Text);
            Assert.True(Settings.LastSynchronizationFinishedWithErrors);
            Assert.True(main.HasDataChanges);
            Assert.Equal("Breakout", Resolve<ISceneRepository>().GetAll().Single().Name);
        }

        /// <summary>The user's database and files go aside into the folder from, those kept in the folder to come back (none there: a new device).</summary>
        private void SwitchDevice(string from, string to)
        {
            // Closed and pools cleared, so no connection holds the database file while it moves.
            Resolve<IDataAccessSetup>().CloseDatabase();
            SqliteConnection.ClearAllPools();
            // The database lies beside the "files" folder and is named by user id: user 7 has
            // 7.db.
            var database = Settings.UserId + ".db";
            Directory.Move(Path.Combine(Folder, "files"), Path.Combine(Folder, from));
            File.Move(Path.Combine(Folder, database), Path.Combine(Folder, from, database));
            // A device seen before gets its database and files back; otherwise the setup below
            // starts an empty database.
            if (Directory.Exists(Path.Combine(Folder, to)))
            {
                File.Move(Path.Combine(Folder, to, database), Path.Combine(Folder, database));
                Directory.Move(Path.Combine(Folder, to), Path.Combine(Folder, "files"));
            }
            Resolve<IDataAccessSetup>().SetupDatabaseForUser(Settings.UserId);
        }

        [Fact]
        public void APackageAndANoteArePlacedOnACalendarDay()
        {
            LogIn(_app);
            AddTeam(_app, "U15");
            var package = AddPackage(_app, "Power play", null);
            var calendar = Open<CalendarViewModel>();
            var today = DateTime.Now.Date;
            // Six in the evening of today, which is the calendar's current day.
            Assert.True(calendar.AddPackage(package, today.AddHours(18)));
            Assert.Equal("Power play", calendar.CurrentCalendarDay.Packages.Single().Name);

            // U15 is the only team, so it is the selected one.
            var note = Open<EditNoteViewModel>(new Note { Date = today, TeamId = calendar.SelectedTeam.Id });
            note.Title = "Bring pucks";
            note.SaveCommand.Execute(null);
            Assert.Equal("Bring pucks", calendar.CurrentCalendarDay.Notes.Single().Title);
            calendar.NextCommand.Execute(null);
            calendar.NextCommand.Execute(null); //today is not in that month's grid
            calendar.AddNoteCommand.Execute(null);
            Assert.Equal("EditCalendarEvent", _views.Last());
        }

        [Fact]
        public void ADrillSharedByEMailArrivesInTheInboxIsImportedAndDeleted()
        {
            LogIn(_app);
            // Sent to the coach's own address, so the drill arrives in this user's inbox.
            var share = Open<ShareViewModel>(AddDrill(_app, "Breakout"));
            share.CurrentSelection = ShareViewModel.TypeSelection.Other;
            share.Email = Email;
            share.SendCommand.Execute(null);
            Eventually(() => Assert.Equal(new[] { Email }, share.SentToAdress));

            var messages = Open<MessagesViewModel>();
            Assert.Equal("Breakout", messages.Messages.Single().Name);
            var message = Open<MessageDetailsViewModel>(messages.Messages.Single().File.Id.ToString());
            message.DownloadMessageCommand.Execute(null);
            // The download asks first. The warning then marks its end, with the progress dialog
            // gone.
            confirm();
            var warning = (WarningDialog)Resolve<IWarningDialogPresenter>();
            Eventually(() => Assert.Equal(Noesis.Visibility.Visible, warning.Visibility));
            var progress = (ProgressDialog)Resolve<IProgressPresenter>();
            Assert.Equal(Noesis.Visibility.Collapsed, progress.Visibility);
            // The imported copy sits beside the original.
            Assert.Equal(2, Resolve<ISceneRepository>().GetAll().Count(x => x.Name == "Breakout"));
            click(warning, "CloseButton");
            // Closing the warning clears the shown message.
            Assert.Null(message.Message);

            messages.SelectedMessage = messages.Messages.Single();
            messages.DeleteSelectedMessageCommand.Execute(null);
            confirm();
            Assert.Empty(messages.Messages);
        }

        [Fact]
        public void SettingsChangeThePasswordClubIconAndBackgroundAndLogOut()
        {
            LogIn(_app);
            var settings = Open<SettingsViewModel>();
            settings.Password = "secret";
            settings.NewPassword = settings.ConfirmPassword = "better";
            settings.ChangePasswordCommand.Execute(null);
            Assert.Equal("Your password was changed.", settings.WarningMessage);
            // The server keeps the new password encrypted, as LogIn stores the first.
            Assert.Equal(SecurityHelper.EncryptPasswordAsString("better"), Server.Shared<Accounts>().Find(Email).Password);

            settings.ChangeClubIconCommand.Execute(null);
            chooseImage();
            Assert.Equal(40, widthOf(Resolve<SynchronizedUserSettings>().ClubIcon));
            settings.SelectedBackgroundColor = settings.BackgroundColors.Last();
            Assert.Equal(settings.BackgroundColors.Last().Id, Settings.AppBackgroundId);

            settings.LogoutCommand.Execute(null);
            Assert.Equal("LoginView", _views.Last());
            // Logging out saves user id 0.
            Assert.Equal(0, new XMLUserSettings(Resolve<IHCVApplication>()).UserId);
        }

        [Fact]
        public void TheShopSendsADesktopBuyerToTheWebStoreUnpaidAndTutorialsArrive()
        {
            LogIn(_app);
            // Composed with mobileVersion false, so buying opens the web store, with the article's
            // uid at the end of the address, and marks nothing bought.
            var shop = Open<ShopViewModel>();
            shop.SelectedArticle = new ShopViewModel.ArticleViewModel { Article = new Article { Uid = 77, Price = 9 } };
            Assert.True(shop.BuyCommand.CanExecute(null));
            shop.BuyCommand.Execute(null);
            Assert.Contains(Application.OpenedUrls, x => x.EndsWith("/77"));
            Assert.False(shop.SelectedArticle.IsArticleBought);

            var tutorials = Open<VideoTutorialsViewModel>();
            Eventually(() => Assert.NotEmpty(tutorials.Tutorials));
        }

        [Fact]
        public void AnOwnDrillPublishedToAnOrganisationsArticleIsDownloadedByAMemberAndRestoredAfterAnEdit()
        {
            var portal = Open<ArticleBrowserViewModel>(joinOrganisation(Email, OrganisationMemberType.Admin));
            var drill = AddDrill(_app, "Breakout");
            portal.CreateNewArticleCommand.Execute(null);
            answer("Forecheck");
            portal.ShowArticleDetailsCommand.Execute(portal.Articles.Single()); // the group of the articles in no group
            // The scene is read back from the repository, not taken from the drill AddDrill
            // returned.
            var publish = new AddSceneToArticleCommandParameter { Scene = Resolve<ISceneRepository>().GetById(drill.Id), ArticleItem = portal.Articles.Single().AsT0 };
            Assert.True(portal.AddSceneToArticleCommand.CanExecute(publish));
            portal.AddSceneToArticleCommand.Execute(publish);
            var uid = publish.Scene.Uid;
            Assert.Equal(2, Resolve<ISceneRepository>().GetByUid(uid).OrganisationUid); // as read after a restart
            Open<PackageDetailsViewModel>(publish.ArticleItem.Article, false);
            Assert.NotEqual(Noesis.Visibility.Visible, ((DialogBox)Resolve<IOptionDialogPresenter>()).Visibility); // the author is not asked to download the article again

            // A second user logs in on the same app, with a database of its own.
            var memberPortal = Open<ArticleBrowserViewModel>(joinOrganisation("member@club.example", OrganisationMemberType.Member));
            memberPortal.ShowArticleDetailsCommand.Execute(memberPortal.Articles.Single());
            var article = memberPortal.Articles.Single().AsT0.Article;
            Open<PackageDetailsViewModel>(article, false);
            confirm(); // asked to download it, and downloaded
            var files = Open<FileBrowserViewModel>(true);
            files.FlagItems.Single(x => x.Item.Value is MemberInOrganisation).IsChecked = true; // the filter by organisation
            Eventually(() => Assert.Equal(uid, Assert.Single(files.Scenes).Uid));
            // The edit marks the member's copy as edited. Restoring brings back the published name
            // and clears the mark.
            var editor = Open<EditFileViewModel>(Resolve<ISceneRepository>().GetByUid(uid), null, null, false);
            editor.Scene.Name = "Mine";
            editor.SaveCommand.Execute(null);
            var details = Open<PackageDetailsViewModel>(article, false);
            details.SelectedSceneInPackage = details.ScenesInSelectedPackage.Single();
            details.RestoreSceneCommand.Execute(null);
            var restored = Resolve<ISceneRepository>().GetByUid(uid);
            Assert.Equal(("Breakout", false), (restored.Name, restored.IsEdited));
        }

        /// <summary>The user of the email logged in as a member of organisation 2 (organisations are managed outside the app).</summary>
        private MemberInOrganisation joinOrganisation(string email, OrganisationMemberType type)
        {
            LogIn(_app, email: email);
            // Keyed by organisation uid, with the member type in upper case: Admin gives "ADMIN".
            Server.Shared<Accounts>().Find(email).Organisations[2] = type.ToString().ToUpper();
            var organisation = new MemberInOrganisation { OrganisationUid = 2, OrganisationName = "Organisation 2", MemberType = type };
            // The app's settings get the membership too, set separately from the server's record.
            Settings.Organisations = new List<MemberInOrganisation> { organisation };
            return organisation;
        }

        private class Ui : IPdfPresenter, ICreatorPresenter
        {
            public void Show(string pdfFilePath, string fileName) { }
            public void Edit(Spielfeld_DataModel model, AudioClip audioComment, Action<Spielfeld_DataModel, byte[], AudioClip> onExitCreator) { }
            public void EditVideo(Spielfeld_DataModel model, string videoPath, AudioClip audioComment, Action<Spielfeld_DataModel, byte[], AudioClip> onExitCreator) { }
            public void Show(Spielfeld_DataModel model, string name, string audioCommentPath) { }
            public void ShowVideo(Spielfeld_DataModel model, string videoPath, string audioCommentPath) { }
            public bool SupportsModel(Spielfeld_DataModel model) => true;
        }
    }
}
