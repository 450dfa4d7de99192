/*
 * Wraps a set of server calls and one data-export job for the app. Each network method builds a
 * BestHTTP request against application.ServerURL, with a JSON body where one is needed, and
 * returns results only through the onSuccess or onFail callbacks, never by return value. Only the
 * version check sends its request directly; all the others go through
 * authorizationService.AuthorizeAndSendRequest, whose failure callback is forwarded to onFail.
 * ArchiveAndUploadAllData zips local app data into the temporary folder with addFileToZip and
 * hands the finished file to blobService, reporting progress as plain strings. Every response
 * callback turns a null response into status 503 before it reads IsSuccess.
 */
using System;
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.IO;
using TELTALIA.Models;
using TELTALIA.DataAccess;
using System.Text;
using GALLANIX;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// Holds no state of its own beyond the injected services, so calls do not depend on each other
    /// and may run in any order.
    /// </summary>
    public class UtilityService
    {   
        /// <summary>
        /// Used to authorize and send every request except the version check, and to report
        /// authorization failures.
        /// </summary>
        private readonly IAuthorizationService authorizationService;
        /// <summary>
        /// Supplies ServerURL for every endpoint and the AppDataFolder and TemporaryFolderPath used
        /// by the archive job.
        /// </summary>
        private readonly IHCVApplication application;
        private readonly AzureBlobStorageService blobService;
        /// <summary>
        /// Read only for UserId, which goes into the archive file name.
        /// </summary>
        private readonly IUSerSettings userSettings;

        public UtilityService(IAuthorizationService authorizationService, IHCVApplication application,
            AzureBlobStorageService blobService,
            IUSerSettings userSettings) 
        {
            this.authorizationService = authorizationService;
            this.application = application;
            this.blobService = blobService;
            this.userSettings = userSettings;
        }

        /// <summary>
        /// Asks the server for the latest version and build number for a platform and app type; the
        /// request is sent with request.Send() and no authorization, so it also works before
        /// sign-in.
        /// </summary>
        public void CheckApplicationVersion(Platform platform, ApplicationType applicationType, Action<string, int> onSuccess, Action<int, string> onFail)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // A platform with no case here adds no operatingSystem key, and the body is sent
            // without it.
            switch (platform)
            {
                case Platform.Android:
                    dic.Add("operatingSystem", "ANDROID");
                    break;
                case Platform.iOs:
                    dic.Add("operatingSystem", "IOS");
                    break;
                case Platform.Mac:
                    dic.Add("operatingSystem", "MAC");
                    break;
                case Platform.Windows:
                    dic.Add("operatingSystem", "WINDOWS");
                    break;
            }
            // ApplicationType.None or any other unlisted value leaves applicationType out of the
            // body.
            switch (applicationType)
            {
                case ApplicationType.Coach:
                    dic.Add("applicationType", "COACH");
                    break;
                case ApplicationType.Player:
                    dic.Add("applicationType", "PLAYER");
                    break;
                default:
                    break;
            }
            HTTPRequest request = new HTTPRequest(new Uri($"{application.ServerURL}/teltalia/version/latest/"), HTTPMethods.Post, (req, resp) =>
            {
                    // BestHTTP passes a null response when none arrived, so this is reported as
                    // status 503 rather than read.
                    if (resp == null)
                    {
                        onFail?.Invoke(503, "No internet connection.");
                        return;
                    }

                    if (resp.IsSuccess)
                    {
                        var jsonObj = JToken.Parse(resp.DataAsText);
                        string version = jsonObj["version"].ToString();
                        // The parse result is ignored, so a buildNumber that is not an integer
                        // reaches onSuccess as 0.
                        int.TryParse(jsonObj["buildNumber"].ToString(), out var buildNumber);
                        onSuccess?.Invoke(version, buildNumber);
                    }
                    else
                    {
                        onFail?.Invoke(resp.StatusCode, resp.Message);
                    }
            });
            request.AddHeader("Content-Type", "application/json");

            // The dictionary is serialized to JSON and set as the raw UTF-8 body, which matches
            // the Content-Type header added above.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dic));
            request.Send();
        }

        /// <summary>
        /// Sends a list of emails and gets back those that belong to existing accounts, each mapped
        /// to an ExistingUser.
        /// </summary>
        public void GetExistingUsers(string[] emails, Action<IEnumerable<ExistingUser>> onSuccess, Action<int, string> onFail)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("emails", emails);
            HTTPRequest request = new HTTPRequest(new Uri($"{application.ServerURL}/app/sc/2/existing-users/"), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    var jsonObj = JToken.Parse(resp.DataAsText);
                    List<ExistingUser> users = new List<ExistingUser>();
                    // Each element of the users array becomes one ExistingUser; entries whose id
                    // does not parse as an int are skipped without error.
                    foreach(var user in jsonObj["users"])
                    {
                        if (int.TryParse(user["id"].ToString(), out var id))
                        {
                            ApplicationType appType = ApplicationType.None;
                            // Maps the server's rights level to the app type: for example id 7
                            // with rightsLevel PRO becomes ExistingUser(7, email, Coach), PLAYER
                            // becomes Player, and any other value becomes None.
                            switch (user["rightsLevel"].ToString())
                            {
                                case "PRO":
                                    appType = ApplicationType.Coach;
                                    break;
                                case "PLAYER":
                                    appType = ApplicationType.Player;
                                    break;
                            }
                            users.Add(new ExistingUser(id, user["email"].ToString(), appType));
                        }
                    }
                    onSuccess?.Invoke(users);
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dic));
            // The request is sent through the authorization service; if authorization fails, its
            // status code and message go to onFail as if the request itself had failed.
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail?.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Posts an email and userId to the invite endpoint; success carries no data, only the call
        /// to onSuccess.
        /// </summary>
        public void SendInvitation(string email, int userId, Action onSuccess, Action<int, string> onFail)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("email", email);
            dic.Add("userId", userId);
            HTTPRequest request = new HTTPRequest(new Uri($"{application.ServerURL}/app/sc/2/invite/"), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dic));
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Zips settings.xml, every .db file, and the sceneFiles and files folders from
        /// AppDataFolder, then uploads the zip; progress and the final outcome are sent to report
        /// as text.
        /// </summary>
        public void ArchiveAndUploadAllData(Action<string> report)
        {
            // The name joins UserId with a UTC timestamp in the format yy-MM-dd-H-mm-ss; H gives
            // the hour without a leading zero, so 9:05:03 appears as 9-05-03.
            string zipFilePath = application.TemporaryFolderPath + "/user-data-for-" + userSettings.UserId + "-" + DateTime.UtcNow.ToString("yy-MM-dd-H-mm-ss") + ".zip";
            report("Archiving files");
            FileStream ostream = File.Create(zipFilePath);
            ZipOutputStream zipOStream = new ZipOutputStream((Stream)ostream);

            // settings.xml and the .db files go in at the zip root, while scene and other files
            // are placed under matching folder names in the archive.
            addFileToZip(zipOStream, Path.Combine(application.AppDataFolder, "settings.xml"));
            var dbFiles = Directory.GetFiles(application.AppDataFolder, "*.db");
            foreach (var dbFile in dbFiles)
            {
                addFileToZip(zipOStream, dbFile);
            }
            // Directory.GetFiles here is not recursive, so only files directly in these folders
            // are added, and each folder must exist or the call throws.
            var sceneFiles = Directory.GetFiles(application.AppDataFolder + "/sceneFiles");
            foreach (var sceneFile in sceneFiles)
            {
                addFileToZip(zipOStream, sceneFile, "sceneFiles");
            }
            var files = Directory.GetFiles(application.AppDataFolder + "/files");
            foreach (var file in files)
            {
                addFileToZip(zipOStream, file, "files");
            }
            // The zip must be finished and both streams closed before the upload, so that the
            // central directory is written and the file on disk is complete.
            zipOStream.Finish();
            zipOStream.Close();
            ostream.Close();
            report("Start uploading file to server. Please wait!");
            // The upload goes into the misc container under the zip's file name; both outcomes
            // reach the caller only as report messages, and the failure code and message are not
            // passed on.
            blobService.PutFile(() => { report("Data uploaded succesfully."); }, (code, message) =>
            {
                report("Error when uploading data.");
            }, zipFilePath, "misc", Path.GetFileName(zipFilePath), "application/octet-stream");
        }

        /// <summary>
        /// Returns a fixed list of six tutorials built here in code, with no network request; the
        /// list is handed to onSuccess through MainThreadTaskScheduler.ScheduleTask with an
        /// argument of 1000.
        /// </summary>
        public void GetVideoTutorials(Action<List<VideoTutorial>> onSuccess, Action<int, string> onFail)
        {
            MainThreadTaskScheduler.ScheduleTask(() =>
            {
                onSuccess(new List<VideoTutorial>()
                {
                    new VideoTutorial()
                    {
                         Title = "test 1",
                         VideoUrl = "https://bitdash-a.akamaihd.net/content/sintel/hls/playlist.m3u8",
                         ThumbnailUrl = "https://www.gstatic.com/webp/gallery3/1.sm.png",
                         Description = "Topics \n\n - Create objects\n - Asnimate\n - Save drills",
                         Tags = new string[]{ "test1" },
                         SubtitleUrl = ""
                    },
                    new VideoTutorial()
                    {
                         Title = "test 2",
                         VideoUrl = "http://clips.vorwaerts-gmbh.de/VfE_html5.mp4",
                         ThumbnailUrl = "https://www.gstatic.com/webp/gallery/4.sm.jpg",
                         Tags = new string[]{ "test2" },
                         Description = "Topics \n\n - Create objects\n - Asnimate\n - Save drills",
                         SubtitleUrl = ""
                    },
                    new VideoTutorial()
                    {
                         Title = "test 1",
                         VideoUrl = "http://techslides.com/demos/sample-videos/small.mp4",
                         ThumbnailUrl = "https://www.gstatic.com/webp/gallery3/1.sm.png",
                         Description = "Topics \n\n - Create objects\n - Asnimate\n - Save drills",
                         Tags = new string[]{ "test1" },
                         SubtitleUrl = ""
                    },
                    new VideoTutorial()
                    {
                         Title = "test 2",
                         VideoUrl = "http://clips.vorwaerts-gmbh.de/VfE_html5.mp4",
                         ThumbnailUrl = "https://www.gstatic.com/webp/gallery/4.sm.jpg",
                         Tags = new string[]{ "test2" },
                         Description = "Topics \n\n - Create objects\n - Asnimate\n - Save drills",
                         SubtitleUrl = ""
                    },
                    new VideoTutorial()
                    {
                         Title = "test 1",
                         VideoUrl = "http://techslides.com/demos/sample-videos/small.mp4",
                         ThumbnailUrl = "https://www.gstatic.com/webp/gallery3/1.sm.png",
                         Description = "Topics \n\n - Create objects\n - Asnimate\n - Save drills",
                         Tags = new string[]{ "test1" },
                         SubtitleUrl = ""
                    },
                    new VideoTutorial()
                    {
                         Title = "test 2",
                         VideoUrl = "https://mnmedias.api.telequebec.tv/m3u8/29880.m3u8",
                         ThumbnailUrl = "https://www.gstatic.com/webp/gallery/4.sm.jpg",
                         Tags = new string[]{ "test2" },
                         Description = "Topics \n\n - Create objects\n - Asnimate\n - Save drills",
                         SubtitleUrl = ""
                    }
                });
            }, 1000);
        }

        /// <summary>
        /// Reads the user's newsletter consent with an authorized GET and passes the parsed flag to
        /// onSuccess.
        /// </summary>
        public void HasUserAgreedToReceiveNewsletters(Action<bool> onSuccess, Action<int, string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/user/newsletter"), HTTPMethods.Get, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    // bool.Parse accepts only the text true or false, ignoring case and
                    // surrounding whitespace; any other body throws inside this callback instead
                    // of reaching onFail.
                    onSuccess?.Invoke(bool.Parse(resp.DataAsText));
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Records newsletter consent with an authorized PUT to the same endpoint the GET reads; no
        /// body is sent and success carries no data.
        /// </summary>
        public void UserHasConfirmedToReceiveNewsletter(Action onSuccess, Action<int, string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/user/newsletter"), HTTPMethods.Put, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Writes one file as a new entry in an open zip stream; the caller owns the stream and
        /// must Finish and Close it after the last entry.
        /// </summary>
        private static void addFileToZip(ZipOutputStream zipOStream, string filePath, string directory = null)
        {
            string tmpEntry = null;
            if (directory != null)
            {
                // CleanName turns the entry into a relative path with forward slashes, so a
                // directory of sceneFiles gives entries such as sceneFiles/name.ext.
                tmpEntry = ZipEntry.CleanName(directory + "/" + Path.GetFileName(filePath));
            }
            else
            {
                tmpEntry = ZipEntry.CleanName(Path.GetFileName(filePath));
            }

            ZipEntry entry = new ZipEntry(tmpEntry);
            // PutNextEntry has to come before any Write, because everything written afterward
            // belongs to this entry until the next one starts.
            zipOStream.PutNextEntry(entry);
            // Opening a missing file throws here, after the entry has been started.
            FileStream fs = File.OpenRead(filePath);

            try
            {
                byte[] transferBuffer = new byte[1024];
                int sourceBytes;
                // Copies the file in 1024-byte chunks; the last pass reads 0 bytes and writes
                // nothing, which ends the loop.
                do
                {
                    sourceBytes = fs.Read(transferBuffer, 0, transferBuffer.Length);
                    zipOStream.Write(transferBuffer, 0, sourceBytes);
                } while (sourceBytes > 0);
            }
            finally
            {
                // Closing in finally releases the file handle even when a read or write throws.
                fs.Close();
            }
        }

        /// <summary>
        /// Holds the result of GetExistingUsers; the setters are private, so values are fixed once
        /// the constructor has run.
        /// </summary>
        public class ExistingUser
        {
            public int Id { get; private set; }

            public string Email { get; private set; }

            public ApplicationType ApplicationType { get; private set; }

            public ExistingUser(int id, string email, ApplicationType applicationType)
            {
                this.Id = id;
                this.Email = email;
                this.ApplicationType = applicationType;
            }
        }
    }
}
