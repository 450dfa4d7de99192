using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALLANIX;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using TELTALIA.Server;
using UnityEngine;
using Xunit;
using Zenject;

namespace TELTALIA.Tests
{
    /// <summary>
    /// The services (account, configuration, sharing and inbox, drill store, archives, blob upload) against the app
    /// server replacement, started in-process on a loopback port; the settings point the app at it.
    /// </summary>
    public class ServiceTests : TestEnvironment
    {
        /// <summary>
        /// Registration must return the same id that a later sign-in reports, and after a password
        /// change only the new password signs in.
        /// </summary>
        [Fact]
        public void Account_RegisterLogInAndChangePassword()
        {
            var coach = new Device(this, "coach@club.org");
            var userId = coach.Register(ApplicationType.Coach);
            Assert.Equal(userId, coach.LogIn().UserId);

            string changed = null;
            // Passwords go to the server hashed by SecurityHelper, the same way Register and
            // verify send them.
            coach.Get<RegistrationService>().ChangePassword(coach.Email, hash("secret"), hash("new secret"), message => changed = message, error => changed = error.ToString());
            // The success message arrives JSON-encoded, so it still carries its quotes.
            Assert.Equal("\"Password changed\"", changed);
            // A wrong password for a known address gives InvalidPassword, not InvalidEmail.
            Assert.Equal(AuthorizationUserError.InvalidPassword, coach.LogInFailing("secret"));
            Assert.Equal(userId, coach.LogIn("new secret").UserId);
        }

        [Fact]
        public void Share_PackageArrivesInRecipientsInboxAndImportsWithItsDrills()
        {
            var sender = new Device(this, "sender@club.org");
            var recipient = new Device(this, "player@club.org");
            sender.Register(ApplicationType.Coach);
            recipient.Register(ApplicationType.Player);
            sender.LogIn();
            var archivePath = sender.ExportPackage(sender.CreatePackage("Powerplay", "Entry", "Breakout"));

            var share = sender.Get<IShareService>();
            string[] sentTo = null;
            // Each step runs inside the previous one's success callback: the space is reserved,
            // the archive is uploaded into it, and the message names that space. The assertion
            // right after relies on the whole chain finishing before ReserveSpace returns.
            share.ReserveSpace(spaceId =>
                share.UploadFileToReservedSpace(spaceId, File.OpenRead(archivePath), () =>
                    share.SendMessage("For Monday", new[] { recipient.Email, "nobody@club.org" }, sender.UserId, sender.Email, "Powerplay", RecievedFileType.Package, spaceId,
                        (to, failed) => sentTo = to, fail), fail, null), fail);
            // The second address has no account, so the success callback lists only the recipient.
            Assert.Equal(new[] { recipient.Email }, sentTo);

            // Signing in points the recipient's settings and database at its own user before its
            // inbox is read.
            recipient.LogIn();
            var inbox = recipient.Get<IRecievedFileRepository>();
            // Messages fetched from the server go straight into the local inbox repository.
            recipient.Get<IShareService>().GetRecievedMessages(recipient.UserId, null, inbox.AddRange, fail);
            var message = Assert.Single(inbox.GetAllNotDeletedBySentTimeDescending());
            Assert.Equal(("For Monday", sender.Email), (message.Message, message.SentFromEmail));

            // The status starts at InProgress, so a callback that never runs fails the assertion.
            var status = ImportingRecievedFileStatus.InProgress;
            recipient.Get<IShareService>().DownloadAndImportRecievedFile(message.Id, (s, title, text, tags) => status = s);
            Assert.Equal(ImportingRecievedFileStatus.Succesfull, status);
            // The import unpacks under the message's relative directory inside the app data
            // folder.
            var imported = new HockeyArchive(recipient.App.AppDataFolder + inbox.GetById(message.Id).RelativeDirectoryPath);
            Assert.Equal(new[] { "Entry", "Breakout" }, imported.Package.ScenesInPackage.Select(x => x.Name));
            Assert.True(imported.Package.ScenesInPackage.All(x => File.Exists(imported.GetSceneFilePath(x))));
        }

        [Fact]
        public void Shop_PublishedArticleIsListedAndDownloadsWithItsDrills()
        {
            var author = new Device(this, "author@club.org");
            author.Register(ApplicationType.Coach);
            // This makes the author admin of organisation 2 on the server. Creating, listing and
            // uploading below all use that same 2.
            Server.Shared<Accounts>().Find(author.Email).Organisations[2] = "ADMIN";
            author.LogIn();
            var shop = author.Get<ShopService>();
            var package = author.CreatePackage("Forecheck", "1-2-2", "Trap");
            var scenes = author.Get<IPackageRepository>().GetAllScenesInPackage(package).ToList();

            Article article = null;
            // The article is created first because its Uid becomes the package's Uid before the
            // update.
            shop.CreatePackage(2, "Forecheck", created => article = created, fail);
            foreach (var scene in scenes)
            {
                // Each upload stores the server's uid on the scene, and UpdatePackage then sends
                // these scenes.
                shop.UploadScene(scene, author.UserId, 2, new CancelationToken(), uid => scene.Uid = uid, fail, null);
            }
            package.Uid = article.Uid;
            DateTime? published = null;
            shop.UpdatePackage(package, article, scenes, date => published = date, fail);
            // The publication date is only set through the success callback.
            Assert.NotNull(published);

            IEnumerable<OneOf.OneOf<Article, ArticleGroup>> listed = null;
            shop.GetAvailableArticlesInOrganisation(2, articles => listed = articles, fail);
            // The listing mixes single articles and groups, so both are flattened before exactly
            // one article is expected.
            var listedArticle = Assert.Single(listed.SelectMany(x => x.IsT0 ? new[] { x.AsT0 } : x.AsT1.Articles.ToArray()));
            // Two drills were uploaded, so the article counts 2 animations.
            Assert.Equal(("Forecheck", 2), (listedArticle.Name, listedArticle.AnimationCount));

            string downloaded = null;
            shop.DownloadPackage(listedArticle, new CancelationToken(), path => downloaded = path, fail, null);
            var archive = new HockeyArchive(downloaded, Directory.CreateDirectory(Path.Combine(author.App.TemporaryFolderPath, "article")).FullName);
            Assert.Equal(new[] { "1-2-2", "Trap" }, archive.Package.ScenesInPackage.Select(x => x.Name));
        }

        [Fact]
        public void Archive_ExportedPackageImportsAgainWithItsDrills()
        {
            var coach = new Device(this, "archive@club.org");
            coach.Register(ApplicationType.Coach);
            coach.LogIn();
            var archivePath = coach.ExportPackage(coach.CreatePackage("Warm up", "Skating", "Passing"));

            ((ShareService)coach.Get<IShareService>()).ImportScenesFromSharedPackage(archivePath);

            // Only scenes flagged Imported count, which leaves out the originals from
            // CreatePackage. They are sorted because the import order is not asserted.
            var imported = coach.Get<ISceneRepository>().GetAll().Where(x => x.Flags == SceneFlags.Imported).ToList();
            Assert.Equal(new[] { "Passing", "Skating" }, imported.Select(x => x.Name).OrderBy(x => x));
            Assert.True(imported.All(x => File.Exists(coach.Get<ISceneRepository>().GetFilePath(x))));
        }

        [Fact]
        public void AllData_ArchivedAndUploadedArrivesAsBlob()
        {
            var coach = new Device(this, "backup@club.org");
            coach.Register(ApplicationType.Coach);
            coach.LogIn();
            coach.CreatePackage("Backup", "Drill");

            var reports = new List<string>();
            coach.Get<UtilityService>().ArchiveAndUploadAllData(reports.Add);
            // Only the last progress report is checked. The text, spelling included, must match
            // what the service reports.
            Assert.Equal("Data uploaded succesfully.", reports.Last());

            // Single() requires that exactly one data archive was written to the temporary folder.
            var archive = Directory.GetFiles(coach.App.TemporaryFolderPath, "user-data-for-*.zip").Single();
            var blob = Path.Combine(coach.App.TemporaryFolderPath, "blob.zip");
            var arrived = false;
            // The upload lands in the "misc" container under the archive's file name. Errors are
            // ignored here, which leaves arrived false.
            coach.Get<AzureBlobStorageService>().GetFile(() => arrived = true, (code, message) => { }, blob, "misc", Path.GetFileName(archive));
            Assert.True(arrived);
            Assert.Equal(File.ReadAllBytes(archive), File.ReadAllBytes(blob));
        }

        [Fact]
        public void ErrorPaths_UnknownAccountExpiredLicenceMissingMessage()
        {
            var coach = new Device(this, "limited@club.org");
            coach.Register(ApplicationType.Coach);
            // An address with no account gives InvalidEmail, whatever the password.
            Assert.Equal(AuthorizationUserError.InvalidEmail, new Device(this, "stranger@club.org").LogInFailing("secret"));

            // sign-in never grants a paid, unexpired coach licence: the coach works with the limits of an expired one
            var answer = coach.LogIn();
            Assert.True(answer.ExpirationDate <= DateTime.UtcNow);
            Assert.Equal(UserRight.ExpiredCoach, coach.Get<IUSerSettings>().UserRight);
            coach.Get<ConfigurationService>().LoadApplicationConfiguration();
            // The limited coach may create only 1 package.
            Assert.Contains(coach.Get<ConfigurationValueRepository>().GetAll(), x => x.Key == "CoachLimitedConfiguration:MaxNumberOfCreatedPackages" && x.Value == "1");

            var code = 0;
            // No file has this id. Success would set 200, so the assertion can tell success from
            // failure.
            coach.Get<IShareService>().DownloadFile(404404, null, path => code = 200, (c, message) => code = c, null);
            Assert.Equal(404, code);
        }

        private static string hash(string password) => SecurityHelper.EncryptPasswordAsString(password);

        /// <summary>
        /// Both overloads throw, so any error callback aborts the test with its code and message.
        /// </summary>
        private static void fail(int code, string message) => throw new Exception(code + " " + message);

        private static void fail(string message) => throw new Exception(message);

        /// <summary>The app of one user in its own folder, composed by the app's installers; logs in as LoginViewModel does.</summary>
        private class Device
        {
            private readonly DiContainer _container;

            public Device(ServiceTests test, string email)
            {
                Email = email;
                // persistentDataPath is static. Setting it before composing gives this device its
                // own folder, named after its email, under the test folder.
                Application.persistentDataPath = Path.Combine(test.Folder, email);
                _container = test.Compose();
                App = (TELTALIAApplication)Get<IHCVApplication>();
            }

            public string Email { get; }
            public TELTALIAApplication App { get; }
            public int UserId => Get<IUSerSettings>().UserId;

            public T Get<T>() => _container.Resolve<T>();

            public int Register(ApplicationType type)
            {
                var userId = 0;
                Get<RegistrationService>().RegisterUser(Email, hash("secret"), type, id => userId = id, error => throw new Exception(error.ToString()));
                return userId;
            }

            public AuthorizationResponseData LogIn(string password = "secret")
            {
                AuthorizationResponseData answer = null;
                verify(password, response => answer = response, error => throw new Exception(error.ToString()));
                var settings = Get<IUSerSettings>();
                // LogIn changes this static path again, so it follows the device that signed in
                // last.
                Application.persistentDataPath = App.AppDataFolder; // where the migrations make their folders
                Get<IDataAccessSetup>().SetupDatabaseForUser(answer.UserId);
                settings.ChangeUser(answer.UserId);
                settings.ApplicationType = answer.AppVersion;
                settings.ExpirationDate = answer.ExpirationDate;
                settings.Save();
                return answer;
            }

            public AuthorizationUserError LogInFailing(string password)
            {
                // Success throws, so this value is only replaced by a reported error.
                var error = AuthorizationUserError.UnknownError;
                verify(password, response => throw new Exception("logged in"), e => error = e);
                return error;
            }

            private void verify(string password, Action<AuthorizationResponseData> onSuccess, Action<AuthorizationUserError> onFail)
            {
                var settings = Get<IUSerSettings>();
                settings.Email = Email;
                settings.Password = hash(password);
                // The session id is generated on the first attempt and reused on every later
                // sign-in from this device.
                settings.SessionId = settings.SessionId ?? Guid.NewGuid().ToString();
                Get<RegistrationService>().VerifyCredentials(Email, settings.Password, settings.SessionId, RuntimePlatform.WindowsPlayer, true, onSuccess, onFail);
            }

            /// <summary>A package of animated drills.</summary>
            public Package CreatePackage(string name, params string[] drills)
            {
                return AddPackage(_container, name, null, drills.Select(x => AddDrill(_container, x, SceneType.Animation)).ToArray());
            }

            /// <summary>The package's archive as ShareViewModel writes it for sharing.</summary>
            public string ExportPackage(Package package)
            {
                var scenes = Get<ISceneRepository>();
                // A random file name keeps several exports in one temporary folder apart.
                var archivePath = Path.Combine(App.TemporaryFolderPath, Path.GetRandomFileName());
                package.ScenesInPackage = Get<IPackageRepository>().GetAllScenesInPackage(package).ToList();
                var archive = new HockeyArchive { Package = package };
                foreach (var scene in package.ScenesInPackage)
                {
                    archive.SetSceneFilePath(scene, scenes.GetFilePath(scene));
                    archive.SetScenePreviewPath(scene, scenes.GetPreviewPath(scene));
                }
                archive.Compress(archivePath);
                return archivePath;
            }
        }
    }
}
