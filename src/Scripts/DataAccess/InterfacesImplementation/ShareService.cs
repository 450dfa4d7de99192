/*
 * Shares files between users through the server's exchange endpoints and turns received files into
 * locally stored scenes. Sending goes through ReserveSpace, whose id feeds
 * UploadFileToReservedSpace, and then SendMessage. Receiving goes through GetRecievedMessages,
 * which builds RecievedFile records with ToRecievedFile, and then DownloadAndImportRecievedFile,
 * which downloads via DownloadFile and writes scenes, previews, audio, media and new tags through
 * the repositories. Each network method builds a BestHTTP request, hands it to the authorization
 * service to send, and reports only through its callbacks. ImportScenesFromSharedPackage instead
 * works synchronously on a local package and throws on an invalid archive.
 */
namespace TELTALIA.DataAccess
{
    using BestHTTP;
    using GALLANIX;
    using GALLANIX.Localization;
    using TELTALIA.Models;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using UnityEngine;
    /// <summary>
    /// Holds only the readonly dependencies set in the constructor; each call builds its own
    /// request, parameters and paths locally.
    /// </summary>
    public class ShareService : IShareService
    {
        private readonly IAuthorizationService authorizationService;
        private readonly IHCVApplication applicationSettings;
        private readonly IRecievedFileRepository recievedFileRepository;
        private readonly ISceneRepository sceneRepository;
        private readonly Localizator localizator;
        private readonly TagRepository tagRepository;

        public ShareService(IAuthorizationService authorizationService, IHCVApplication application, IRecievedFileRepository recievedFileRepository, ISceneRepository sceneRepository, Localizator localizator, TagRepository tagRepository)
        {
            this.authorizationService = authorizationService;
            this.applicationSettings = application;
            this.recievedFileRepository = recievedFileRepository;
            this.sceneRepository = sceneRepository;
            this.localizator = localizator;
            this.tagRepository = tagRepository;
        }

        #region Public methods

        /// <summary>
        /// Asks the server to reserve upload space with an authorized GET and passes the reserved
        /// id to onSuccess; that id is the spaceId UploadFileToReservedSpace expects.
        /// </summary>
        public void ReserveSpace(Action<long> onSuccess, Action<int, string> onFail)
        {
            HTTPRequest request = new HTTPRequest(new Uri(applicationSettings.ServerURL + "/app/exchange/2/reserve"), HTTPMethods.Get, (req, resp) =>
            {
                // A null response is treated as no connection and reported with status 503 and a
                // fixed message, the same three-way split used by every request in this class.
                if (resp == null)
                {
                    // no internet
                    onFail?.Invoke(503, "No internet connection.");
                }
                else if (resp.IsSuccess)
                {
                    // The whole response body is read as a decimal number, for example "42" gives
                    // 42; a body that is not a plain integer makes Convert.ToInt64 throw inside
                    // the callback.
                    long spaceId = Convert.ToInt64(resp.DataAsText);

                    onSuccess?.Invoke(spaceId);
                }
                else
                {
                    Debug.Log(resp.Message);
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            // The request is sent through the authorization service, and the status code and
            // message of any result it reports to this second callback are passed on to onFail.
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Streams the given data as the body of a POST to the space reserved earlier and reports
        /// success without reading any response body.
        /// </summary>
        public void UploadFileToReservedSpace(long spaceId, Stream stream, Action onSuccess, Action<int, string> onFail, Action<long, long> onProgress)
        {
            HTTPRequest request = new HTTPRequest(new Uri(applicationSettings.ServerURL + "/app/exchange/2/upload/" + spaceId.ToString()), HTTPMethods.Post, (req, resp) =>
             {
                 if (resp == null)
                 {
                     // no internet
                     onFail?.Invoke(503, "No internet connection.");
                 }
                 else if (resp.IsSuccess)
                 {
                     onSuccess?.Invoke();
                 }
                 else
                 {
                     Debug.Log(resp.Message);
                     onFail?.Invoke(resp.StatusCode, resp.Message);
                 }
             });

            // Caching is turned off and the caller's stream becomes the upload body; the stream is
            // not disposed here, so closing it stays with the caller.
            request.MethodType = BestHTTP.HTTPMethods.Post;
            request.DisableCache = true;
            request.UploadStream = stream;

            // Byte counts reported by the library are forwarded unchanged, and only when the
            // caller supplied onProgress.
            request.OnUploadProgress += (myRequest, uploaded, total) =>
            {
                if (onProgress != null)
                {
                    onProgress(uploaded, total);
                }
            };

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Posts a JSON body describing the shared file and its recipients to the send endpoint for
        /// fileId, and on success returns two lists of addresses from the reply: those it was sent
        /// to and those that failed.
        /// </summary>
        public void SendMessage(string message, string[] emails, int userId, string userEmail, string fileName, RecievedFileType fileTYpe, long fileId, Action<string[], string[]> onSuccess, Action<int, string> onFail)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("message", message);
            parameters.Add("emails", emails);
            parameters.Add("userId", userId);
            parameters.Add("userEmail", userEmail);
            parameters.Add("fileName", fileName);
            // The enum is mapped to the upper-case names the server uses, the same names
            // ToRecievedFile maps back; any other value leaves the fileType key out of the body.
            switch (fileTYpe)
            {
                case RecievedFileType.Animation:
                    parameters.Add("fileType", "ANIMATION");
                    break;
                case RecievedFileType.Picture:
                    parameters.Add("fileType", "PICTURE");
                    break;
                case RecievedFileType.Video:
                    parameters.Add("fileType", "VIDEO");
                    break;
                case RecievedFileType.Package:
                    parameters.Add("fileType", "PACKAGE");
                    break;
                default:
                    break;
            }

            HTTPRequest request = new HTTPRequest(new Uri(applicationSettings.ServerURL + "/app/exchange/2/send/" + fileId.ToString()), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    // no internet
                    onFail?.Invoke(503, "No internet connection.");
                }
                else if (resp.IsSuccess)
                {
                    // The reply must be an object with "sentTo" and "failed" arrays; each element
                    // becomes a string, so {"sentTo":["a"],"failed":[]} yields one sent address
                    // and an empty failed array.
                    var j = JToken.Parse(resp.DataAsText);

                    var sentTo = (j["sentTo"] as JArray).Select(x => x.ToString()).ToArray();
                    var failed = (j["failed"] as JArray).Select(x => x.ToString()).ToArray();

                    onSuccess?.Invoke(sentTo, failed);
                }
                else
                {
                    Debug.Log(resp.Message);
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });
            // The timeout is raised to five minutes for this request only; the other requests here
            // keep the library default.
            request.Timeout = new TimeSpan(0, 5, 0);
            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            // The dictionary is serialized as one JSON object, so emails becomes a JSON array and
            // userId a number in the body.
            request.RawData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(parameters));

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Polls the server for files sent to the user and returns them as RecievedFile records;
        /// the endpoint and body depend on whether the caller already knows the last received file.
        /// </summary>
        public void GetRecievedMessages(int userId, long? lastRecievedFileId, Action<IEnumerable<RecievedFile>> onSuccess, Action<int, string> onFail)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string url = "";
            // Without a last id, version 2 of the poll is used with a start time 14 days before
            // now, so a first run fetches the past two weeks.
            if (lastRecievedFileId is null)
            {
                // at first start
                url = "/app/exchange/2/poll";
                parameters.Add("userId", userId.ToString());
                // The time is a Unix timestamp computed from a UTC value, matching the UTC helper
                // it is passed to.
                parameters.Add("time", DateTimeHelper.ToUnixTimeStampFromUtc(DateTime.UtcNow.AddDays(-14)));
            }
            else
            {
                // With a last id, version 3 of the poll takes that id instead of a time; in both
                // cases userId is sent as a string, unlike the number SendMessage sends.
                url = "/app/exchange/3/poll";
                parameters.Add("userId", userId.ToString());
                parameters.Add("lastId", lastRecievedFileId);
            }

            HTTPRequest request = new HTTPRequest(new Uri(applicationSettings.ServerURL + url), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    // no internet
                    onFail?.Invoke(503, "No internet connection.");
                }
                else if (resp.IsSuccess)
                {
                    // The reply must be a JSON array; each element becomes a RecievedFile through
                    // ToRecievedFile, and an empty array gives an empty list.
                    List<RecievedFile> files = JArray.Parse(resp.DataAsText).Select(x => ToRecievedFile(x)).ToList();

                    onSuccess?.Invoke(files);
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(parameters));

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail?.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Builds a download request that writes into the temporary folder and sends it authorized;
        /// the caller's callbacks are handed straight to the helper that creates the request.
        /// </summary>
        public void DownloadFile(long fileId, string filePath, Action<string> onSuccess, Action<int, string> onFail, Action<int, int> onProgress)
        {
            // The name joins the server file id with a random file name, so two downloads of the
            // same id, for example 42, land in different files that both start with
            // "downloadedMessageFile42".
            string destinationFile = applicationSettings.TemporaryFolderPath + "/downloadedMessageFile" + fileId.ToString() + Path.GetRandomFileName();
            var request = HTTPUtilities.CreateDownloadFileRequestFromUrl(applicationSettings.ServerURL + "/app/exchange/2/download/" + fileId.ToString(),
                destinationFile, onSuccess, onFail, onProgress);

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Downloads a received file by its local record id and imports it, reporting each stage
        /// through progress as a status, a translated title, a message and an optional payload.
        /// </summary>
        public void DownloadAndImportRecievedFile(Guid recievedFileId, Action<ImportingRecievedFileStatus, string, string, object> progress)
        {
            // The record supplies the server file id for the download and the file type that
            // chooses between the package branch and the single-scene branch.
            var model = recievedFileRepository.GetById(recievedFileId);

            this.DownloadFile(
                model.ServerFileId,
                applicationSettings.TemporaryFolderPath + "/" + model.ServerFileId.ToString() + "-imported-file",
                (string fileName) =>
                {
                    if (model.FileType == RecievedFileType.Package)
                    {
                        // Packages are handed whole to the received-file repository; a non-null
                        // return is its error text and is shown as the message of the Error
                        // status.
                        var error = recievedFileRepository.AddDownoadedPackage(model, fileName);

                        if (error != null)
                        {
                            progress(ImportingRecievedFileStatus.Error, localizator.GetTranslationByKey("Import_Error_Title"), error, null);
                        }
                        else
                        {
                            progress(ImportingRecievedFileStatus.Succesfull, localizator.GetTranslationByKey("Import_Succesfully_Title").ToUpper(), localizator.GetTranslationByKey("Import_Succesfully_Message"), null);
                        }
                    }
                    else
                    {
                        // Single files are unpacked into a folder named after the server file id;
                        // Directory.CreateDirectory does nothing when that folder already exists.
                        var temporaryPath = applicationSettings.TemporaryFolderPath + "/" + model.ServerFileId.ToString() + "-recieved-file";

                        Directory.CreateDirectory(temporaryPath);

                        var hockeyArchive = new HockeyArchive(fileName, temporaryPath);

                        // An invalid archive ends the import with the first error message and logs
                        // the archive's exception; nothing is written to the repositories.
                        if (hockeyArchive.IsValid == false)
                        {
                            progress(ImportingRecievedFileStatus.Error, localizator.GetTranslationByKey("Import_Error_Title"), localizator.GetTranslationByKey("Import_Error_Message_1"), null);

                            Debug.LogException(hockeyArchive.Exception);
                        }
                        else
                        {
                            // scene
                            var scene = hockeyArchive.Scene;
                            // A valid archive without a scene ends with the second error message,
                            // again before any repository write.
                            if (scene == null)
                            {
                                progress(ImportingRecievedFileStatus.Error, localizator.GetTranslationByKey("Import_Error_Title"), localizator.GetTranslationByKey("Import_Error_Message_2"), null);
                            }
                            else
                            {
                                // add scene to database
                                scene.Flags = SceneFlags.Imported;
                                // The scene is flagged as imported and stored first; the
                                // received-file record, new tags, preview, audio comment and media
                                // are written after it in this order.
                                sceneRepository.Add(scene);

                                // set downloaded flag in database
                                model.IsDownloaded = true;
                                // Marking the record downloaded and storing the new scene id links
                                // the received file to the imported scene.
                                model.SceneId = scene.Id;
                                this.recievedFileRepository.Update(model);

                                // try to create tags
                                var tagHashes = new HashSet<string>(scene.Tags);
                                // Only tag names not yet in the repository are kept; with scene
                                // tags {"a","b"} and an existing tag "b", only "a" is saved.
                                tagHashes.ExceptWith(this.tagRepository.GetAll().Select(t => t.Name));
                                // New tags are created hidden but removable and renamable; the
                                // same set of new names is later passed as the payload of the
                                // success status.
                                this.tagRepository.Save(tagHashes.Select(t => new Models.Tag2(t) { CanBeRemoved = true, CanBeRenamed = true, Visible = false }));

                                // add preview of scene
                                this.sceneRepository.AddPreview(scene, File.ReadAllBytes(hockeyArchive.GetScenePreviewPath(scene)));

                                // add audio comment of scene, if scene has one
                                if (hockeyArchive.GetAudioCommentFilePath(scene) != null)
                                {
                                    this.sceneRepository.AddAudioComment(scene, hockeyArchive.GetAudioCommentFilePath(scene));
                                }

                                // import animation
                                if (scene.Type == SceneType.Animation)
                                {
                                    // At most one media call runs for a scene, chosen by its type;
                                    // a type other than animation, picture or video gets only the
                                    // preview and audio comment.
                                    this.sceneRepository.AddAnimation(scene, hockeyArchive.GetSceneFilePath(scene));
                                }
                                // import picture
                                if (scene.Type == SceneType.Picture)
                                {
                                    this.sceneRepository.AddPicture(scene, hockeyArchive.GetSceneFilePath(scene));
                                }
                                // import video
                                if (scene.Type == SceneType.Video)
                                {
                                    this.sceneRepository.AddVideo(scene, hockeyArchive.GetSceneFilePath(scene));
                                }

                                // Success reports the upper-cased translated title and hands the
                                // caller the set of newly created tag names.
                                progress(ImportingRecievedFileStatus.Succesfull, localizator.GetTranslationByKey("Import_Succesfully_Title").ToUpper(), localizator.GetTranslationByKey("Import_Succesfully_Message"), tagHashes);
                            }
                        }
                    }
                },
                (code, message) => // error
                {
                    // Download failures are reported with translated text only; the code and
                    // message from the download are not passed on.
                    progress(ImportingRecievedFileStatus.Error, localizator.GetTranslationByKey("Import_Error_During_Download_Ttile"), localizator.GetTranslationByKey("Import_Error_During_Download_Message"), null);
                },
                (uploaded, total) =>
                {
                    // The percentage is truncated for display, for example 3 of 4 gives 75.0 and
                    // "75%", and 2 of 3 gives 66.66 and "66%".
                    var download = (double)uploaded / total * 100;

                    progress(ImportingRecievedFileStatus.InProgress, localizator.GetTranslationByKey("Import_Download_Title"), localizator.GetTranslationByKey("Import_Download_Message") + "\n" + ((int)download).ToString() + "%", null);
                }
                );
        }

        /// <summary>
        /// Imports scenes from a local shared archive synchronously, unpacking it into a new
        /// temporary folder and adding each scene with its preview, audio comment and media to the
        /// scene repository.
        /// </summary>
        public void ImportScenesFromSharedPackage(string packageFolderPath)
        {
            // create destination folder
            var destinationFolder = Path.Combine(this.applicationSettings.TemporaryFolderPath, Guid.NewGuid().ToString());

            // A fresh Guid-named folder keeps each import's unpacked files apart from earlier
            // imports.
            Directory.CreateDirectory(destinationFolder);
            var archive = new HockeyArchive(packageFolderPath, destinationFolder);

            // An invalid archive aborts with an exception before any scene is stored.
            if (archive.IsValid == false)
            {
                throw new Exception("Archive is not in a valid format.");
            }

            // scenes
            if (archive.Package != null)
            {
                // Package scenes and a single scene are handled by two separate checks, so an
                // archive carrying both has all of them imported.
                foreach (var scene in archive.Package.ScenesInPackage)
                {
                    // Each scene gets a new Id, Uid 0, the imported flag and owner id 5130 before
                    // it is stored, so the stored copy does not keep the Id it had in the archive.
                    scene.Id = Guid.NewGuid();
                    scene.Uid = 0;
                    scene.Flags = SceneFlags.Imported;
                    scene.OwnerId = 5130;

                    this.sceneRepository.Add(scene);

                    // add preview of scene
                    this.sceneRepository.AddPreview(scene, File.ReadAllBytes(archive.GetScenePreviewPath(scene)));

                    // add audio comment of scene, if scene has one
                    if (archive.GetAudioCommentFilePath(scene) != null)
                    {
                        this.sceneRepository.AddAudioComment(scene, archive.GetAudioCommentFilePath(scene));
                    }

                    // import animation
                    if (scene.Type == SceneType.Animation)
                    {
                        this.sceneRepository.AddAnimation(scene, archive.GetSceneFilePath(scene));
                    }
                    // import picture
                    if (scene.Type == SceneType.Picture)
                    {
                        this.sceneRepository.AddPicture(scene, archive.GetSceneFilePath(scene));
                    }
                    // import video
                    if (scene.Type == SceneType.Video)
                    {
                        this.sceneRepository.AddVideo(scene, archive.GetSceneFilePath(scene));
                    }
                }
            }
            // scene
            if (archive.Scene != null)
            {
                // The same field resets and import steps as for package scenes apply to the single
                // scene; unlike DownloadAndImportRecievedFile, no tags are created and no
                // received-file record is touched.
                var scene = archive.Scene;
                scene.Id = Guid.NewGuid();
                scene.Uid = 0;
                scene.Flags = SceneFlags.Imported;
                scene.OwnerId = 5130;

                this.sceneRepository.Add(scene);

                // add preview of scene
                this.sceneRepository.AddPreview(scene, File.ReadAllBytes(archive.GetScenePreviewPath(scene)));

                // add audio comment of scene, if scene has one
                if (archive.GetAudioCommentFilePath(scene) != null)
                {
                    this.sceneRepository.AddAudioComment(scene, archive.GetAudioCommentFilePath(scene));
                }

                // import animation
                if (scene.Type == SceneType.Animation)
                {
                    this.sceneRepository.AddAnimation(scene, archive.GetSceneFilePath(scene));
                }
                // import picture
                if (scene.Type == SceneType.Picture)
                {
                    this.sceneRepository.AddPicture(scene, archive.GetSceneFilePath(scene));
                }
                // import video
                if (scene.Type == SceneType.Video)
                {
                    this.sceneRepository.AddVideo(scene, archive.GetSceneFilePath(scene));
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps one element of the poll reply to a RecievedFile; the keys sentFromEmail,
        /// sentFromId, sentDate, message, fileName, serverFileId and fileType are read without a
        /// presence check, and only expiryDate may be absent.
        /// </summary>
        private RecievedFile ToRecievedFile(JToken token)
        {
            var file = new RecievedFile();

            file.SentFromEmail = token["sentFromEmail"].ToString();
            file.SentFromId = (int)token["sentFromId"];
            file.SentDate = (long)token["sentDate"];
            file.Message = token["message"].ToString();
            file.FileName = token["fileName"].ToString();
            file.ServerFileId = (long)token["serverFileId"];
            // A missing expiryDate key becomes 0 instead of a timestamp.
            if (token["expiryDate"] == null)
            {
                file.ExpirationDate = 0;
            }
            else
            {
                file.ExpirationDate = (long)token["expiryDate"];
            }

            // Reverses the fileType mapping of SendMessage; an unknown name leaves FileType at
            // whatever value a new RecievedFile starts with.
            switch (token["fileType"].ToString())
            {
                case "ANIMATION":
                    file.FileType = RecievedFileType.Animation;
                    break;

                case "PICTURE":
                    file.FileType = RecievedFileType.Picture;
                    break;

                case "VIDEO":
                    file.FileType = RecievedFileType.Video;
                    break;

                case "PACKAGE":
                    file.FileType = RecievedFileType.Package;
                    break;

                default:
                    break;
            }

            return file;
        }

        #endregion
    }
}
