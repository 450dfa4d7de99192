/*
 * Downloads scene archives from the shop for scenes whose FileContent records come in through
 * sync, then puts the scene file and its preview into the app's "files" folder.
 * ProcessIncomingLogs turns logs tagged "scene-uid:" into one parameter per tag. Execute looks up
 * the FileContent rows that the Scene row references, downloads the archive through _shopService,
 * opens it as a HockeyArchive and moves out only the files not yet present. No actions come from
 * outgoing logs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using TELTALIA.Models.Queryable;
using SqliteExtensions.Logging;
using SqliteExtensions.Synchronization;

namespace TELTALIA.DataAccess.AsyncActionProviders
{
    using FileContent = TELTALIA.Models.Queryable.FileContent;

    /// <summary>
    /// Holds the numeric scene uid parsed from a "scene-uid:" tag.
    /// </summary>
    public class SceneFileDownloadParameter
    {
        public long SceneUid { get; set; }
    }

    public class SceneFileDownloadProvider : IAsyncActionProvider<SceneFileDownloadParameter>
    {
        private SynchronizationService _synchronizationService;
        private IHCVApplication _application;
        private ShopService _shopService;

        public SceneFileDownloadProvider(SynchronizationService synchronizationService, IHCVApplication application, ShopService shopService)
        {
            _synchronizationService = synchronizationService;
            _application = application;
            _shopService = shopService;
        }

        public void Execute(SceneFileDownloadParameter parameters, System.Action<AsyncActionResult, object> onFinish)
        {
            try
            {
                // The shop works with the uid, while the local Scene table is queried by the id
                // that SceneMapper derives from it.
                var sceneId = SceneMapper.UidToId(parameters.SceneUid).ToString();

                // The subquery follows Scene.file_id; the result is null when the scene or the
                // file row is missing, and the matching move is then skipped.
                FileContent sceneFileContent = _synchronizationService
                    .Query<FileContent>("SELECT * FROM FileContent WHERE id = (SELECT file_id FROM Scene WHERE id = @id)", new { id = sceneId })
                    .FirstOrDefault();

                FileContent previewFileContent = _synchronizationService
                    .Query<FileContent>("SELECT * FROM FileContent WHERE id = (SELECT preview_id FROM Scene WHERE id = @id)", new { id = sceneId })
                    .FirstOrDefault();

                // The success callback receives the downloaded file's path; the failure callback's
                // own message is replaced by a fixed text, and the progress callback does nothing.
                _shopService.DownloadScene(parameters.SceneUid, (path) =>
                {
                    var hockeyArchive = new HockeyArchive(path, _application.TemporaryFolderPath);

                    // An invalid archive reports an error before any file is moved.
                    if (!hockeyArchive.IsValid)
                    {
                        onFinish(AsyncActionResult.Error, "There was a problem when importing the file.");
                        return;
                    }

                    var scene = hockeyArchive.Scene;

                    // move preview file to app folder if needed
                    if (previewFileContent != null && !File.Exists(getFilePath(previewFileContent)))
                    {
                        File.Move(hockeyArchive.GetScenePreviewPath(scene), getFilePath(previewFileContent));
                    }

                    // move map / scene file to app folder if needed
                    if (sceneFileContent != null && !File.Exists(getFilePath(sceneFileContent)))
                    {
                        File.Move(hockeyArchive.GetSceneFilePath(scene), getFilePath(sceneFileContent));
                    }

                    onFinish(AsyncActionResult.Succesfull, null);

                }, (message) =>
                {
                    onFinish(AsyncActionResult.Error, "Error during the download of the file");
                },
                (uploaded, total) =>
                {
                });
            }
            catch (System.Exception e)
            {
                onFinish(AsyncActionResult.Error, e);
                UnityEngine.Debug.Log(e.ToString());
            }
        }

        private string getFilePath(FileContent fileContent)
        {
            // Same files/<id><extension> layout as the other provider, but rooted at
            // AppDataFolder.
            return _application.AppDataFolder + Path.DirectorySeparatorChar + "files" + Path.DirectorySeparatorChar
            + fileContent.id + Path.GetExtension(fileContent.name);
        }

        public List<SceneFileDownloadParameter> ProcessIncomingLogs(LogRepository incomingLogrepository)
        {
            // get file content logs and filter them to only files related to scenes
            List<Log> fileContentLogs = incomingLogrepository
                .QueryLog("SELECT * FROM {0} WHERE TableName = @TableName  AND (Type = 0 OR Type = 1) ORDER BY OrderNumber",
                 new { TableName = nameof(FileContent) })
                .Select(x => new { AdditionalInfo = (x.Data as FileContent).additional_info, Log = x })
                .Where(x => x.AdditionalInfo != null && x.AdditionalInfo.StartsWith("scene-uid:", System.StringComparison.OrdinalIgnoreCase))
                .GroupBy(x => x.AdditionalInfo)
                .Select(x => x.Last().Log)
                .ToList();

            List<SceneFileDownloadParameter> sceneFileDownloadParameters = new List<SceneFileDownloadParameter>();
            foreach (var fileContentLog in fileContentLogs)
            {
                // Example: "scene-uid:12" becomes 12.
                long sceneUid = long.Parse((fileContentLog.Data as FileContent).additional_info.Replace("scene-uid:", ""));
                SceneFileDownloadParameter sceneFileDownloadParameter = new SceneFileDownloadParameter()
                {
                    SceneUid = sceneUid
                };
                sceneFileDownloadParameters.Add(sceneFileDownloadParameter);
            }

            return sceneFileDownloadParameters;
        }

        public List<SceneFileDownloadParameter> ProcessOutgoingLogs(LogRepository outgoingLogrepository)
        {
            // this provider does not produce AsyncActions for the outgoing logs.
            return new List<SceneFileDownloadParameter>();
        }
    }
}
