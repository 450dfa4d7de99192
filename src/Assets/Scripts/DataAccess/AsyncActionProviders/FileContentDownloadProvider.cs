/*
 * Carries out file transfers for FileContent records and builds those transfers from sync logs.
 * ProcessOutgoingLogs turns local logs into upload (1) or remote delete (3) actions, and
 * ProcessIncomingLogs turns incoming logs into download (2) or local delete (4) actions. Execute
 * runs one action and reports the outcome through onFinish. Local copies live in a "files" folder
 * under the persistent data path, and remote copies live in the "appfiles" container under a name
 * built from the user id and the content id. Records whose additional_info starts with
 * "scene-uid:" are left out here. Private helpers convert logs to and from JSON and map server
 * error texts to error enums.
 */
using System.IO;
using SqliteExtensions.Synchronization;
using System.Collections.Generic;
using SqliteExtensions.Logging;
using TELTALIA.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTALIA.Models.Queryable;
using System.Linq;
using GALLANIX;

namespace TELTALIA.DataAccess.AsyncActionProviders
{
    using FileContent = TELTALIA.Models.Queryable.FileContent;

    public class FileContentDownloadProvider : IAsyncActionProvider<FileContenActionParameter>
    {
        /// <summary>
        /// Container name passed to every upload, download and remote delete call.
        /// </summary>
        private const string containerName = "appfiles";

        private SynchronizationService _syncService;
        /// <summary>
        /// Supplies UserId, the prefix of every remote file name.
        /// </summary>
        private IUSerSettings _userSettings;
        private AzureBlobStorageService _azureBlobStorageService;


        public FileContentDownloadProvider(SynchronizationService syncService, IUSerSettings userSettings, AzureBlobStorageService azureBlobStorageService)
        {
            _syncService = syncService;
            _userSettings = userSettings;
            _azureBlobStorageService = azureBlobStorageService;
        }

        //FileContenActionParameter.ActionType == 1 Upload File
        //FileContenActionParameter.ActionType == 2 Download File
        //FileContenActionParameter.ActionType == 3 Delete File
        //FileContenActionParameter.ActionType == 4 Delete File Local
        public void Execute(FileContenActionParameter parameters, System.Action<AsyncActionResult, object> onFinish)
        {
            // The four ActionType checks are separate ifs that test disjoint values, so one action
            // runs at most one branch; a value outside 1 to 4 matches none, and onFinish is never
            // called.
            if (parameters.ActionType == 1)
            {
                var filePath = getLocalFilePath(parameters);
                // A missing local file is reported as success without contacting storage.
                if (File.Exists(filePath))
                {
                    // The first lambda is the success callback and the second the failure
                    // callback, whose message becomes the result object; the content type is
                    // octet-stream whatever the extension.
                    _azureBlobStorageService.PutFile(() =>
                    {
                        onFinish(AsyncActionResult.Succesfull, null);
                    }
                        , (code, message) =>
                        {
                            onFinish(AsyncActionResult.Error, message);
                        }
                        , filePath, containerName, getRemoteFilePath(parameters), "application/octet-stream");
                }
                else
                {
                    onFinish(AsyncActionResult.Succesfull, null);
                }

            }
            if (parameters.ActionType == 2)
            {

                // The row is used only as an existence check, so a download runs only for a
                // FileContent row that exists locally; otherwise success is reported and nothing
                // is fetched.
                var fileMetadata = _syncService.Query<Models.FileContent>("SELECT * FROM FileContent WHERE id = @id", new { id = parameters.FileContentId }).FirstOrDefault();
                if (fileMetadata != null)
                {
                    var filePath = getLocalFilePath(parameters);
                    // The download writes to the same local path that uploads read from, so both
                    // sides agree on file names.
                    _azureBlobStorageService.GetFile(() =>
                    {
                        onFinish(AsyncActionResult.Succesfull, null); 
                    }
                        , (code, message) => {
                            onFinish(AsyncActionResult.Error, message); 
                            }
                        , filePath, containerName, getRemoteFilePath(parameters));

                }
                else
                {
                    onFinish(AsyncActionResult.Succesfull, null);
                }
            }
            if (parameters.ActionType == 3)
            {

                // Remote delete needs no local state and goes straight to storage.
                _azureBlobStorageService.DeleteFile(() => 
                {
                    onFinish(AsyncActionResult.Succesfull, null); 
                }
                    , (code,message) => {
                    onFinish(AsyncActionResult.Error, message); 
                }
                    , containerName, getRemoteFilePath(parameters));
            }
            if (parameters.ActionType == 4)
            //Delete the local file
            {    var filePath = getLocalFilePath(parameters);
                
                // Success is reported whether or not a file was there, so repeating a local delete
                // is harmless.
                if(File.Exists(filePath))
                
                    {
                        File.Delete(filePath);
                    }
                onFinish(AsyncActionResult.Succesfull, null); 
            }

        }


        private string getLocalFilePath(FileContenActionParameter parameters)
        {
            // Example: FileContentId 42 and FileName "report.pdf" give
            // persistentDataPath/files/42.pdf; with no extension in FileName the name is just 42.
            return UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar + "files" + Path.DirectorySeparatorChar + parameters.FileContentId + Path.GetExtension(parameters.FileName);
        }

        private string getRemoteFilePath(FileContenActionParameter parameters)
        {
            // Example: UserId 7 and FileContentId 42 give "7-42"; the remote name carries no
            // extension.
            return _userSettings.UserId + "-" + parameters.FileContentId;
        }





        /// <summary>
        /// Maps incoming FileContent logs to download (2) or local delete (4) actions, with at most
        /// one action per entity; log types other than Insert, Update and Delete yield nothing.
        /// </summary>
        public List<FileContenActionParameter> ProcessIncomingLogs(LogRepository incomingLogrepository)
        {
            List<Log> fileContentLogs = incomingLogrepository
                .QueryLog("SELECT * FROM {0} WHERE TableName = @TableName ORDER BY OrderNumber",
                 new { TableName = nameof(FileContent) })
                // exclude scene files
                .Where(x =>
                {
                    // Every log's Data must be a FileContent; if the cast yields null, reading
                    // additional_info throws.
                    var fileContent = (x.Data as FileContent);
                    return fileContent.additional_info == null || !fileContent.additional_info.StartsWith("scene-uid:", System.StringComparison.OrdinalIgnoreCase);
                })
                .GroupBy(x => x.EntityKey)
                .Select(x => x.Last())
                .ToList();

            List<FileContenActionParameter> fileContentActionParameters = new List<FileContenActionParameter>();
            foreach (Log log in fileContentLogs)
            {
                if (log.Type == LogType.Insert || log.Type == LogType.Update)
                {
                    fileContentActionParameters.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 2
                    });
                }

                if (log.Type == LogType.Delete)
                {
                    fileContentActionParameters.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 4
                    });
                }
            }

            return fileContentActionParameters;
        }



        /// <summary>
        /// Mirrors ProcessIncomingLogs for local changes: Insert or Update becomes an upload (1)
        /// and Delete a remote delete (3).
        /// </summary>
        public List<FileContenActionParameter> ProcessOutgoingLogs(LogRepository outgoingLogrepository)
        {
            var fileContentLogs = outgoingLogrepository
                .QueryLog("SELECt * FROM {0} WHERE TableName = @TableName ORDER BY OrderNumber",
                    new { TableName = nameof(FileContent) })
                // exclude scene files
                .Where(x =>
                {
                    var fileContent = (x.Data as FileContent);
                    return fileContent.additional_info == null || !fileContent.additional_info.StartsWith("scene-uid:", System.StringComparison.OrdinalIgnoreCase);
                })
                    .GroupBy(x => x.EntityKey)
                    .Select(x => x.Last())
                    .ToList();

            List<FileContenActionParameter> fileContentActionParameters = new List<FileContenActionParameter>();

            foreach (Log log in fileContentLogs)
            {
                if (log.Type == LogType.Insert || log.Type == LogType.Update)
                {
                    fileContentActionParameters.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 1
                    });

                }
                if (log.Type == LogType.Delete)
                {
                    fileContentActionParameters.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 3
                    });
                }


            }
            return fileContentActionParameters;
        }

        private GetLogsError parseGetLogsError(int errorCode, string message)
        {
            // Only a 404 whose message contains both phrases counts as a missing log id; anything
            // else is UnknownError.
            if (errorCode == 404 && message.Contains("does not exists") && message.Contains("Log with id"))
            {
                return GetLogsError.LogIdDoesNotEsist;
            }
            return GetLogsError.UnknownError;
        }

        private UploadLogsError parseUploadLogsError(int errorCode, string message)
        {
            if (errorCode == 404 && message.Contains("does not exists") && message.Contains("Log with id"))
            {
                return UploadLogsError.LogIdNotFound;
            }
            // Checked after the missing-id test, so a message matching both rules is reported as
            // LogIdNotFound.
            if (errorCode == 404 && message.Contains("is not last log"))
            {
                return UploadLogsError.LogIdNotMatchingTheLastLogId;
            }
            return UploadLogsError.UnknownError;
        }

        /// <summary>
        /// Builds a JSON array with one object per log; creationDate goes out as Unix milliseconds
        /// and entityType as the name from LogHelper.
        /// </summary>
        private string convertToJson(List<Log> logs)
        {
            JArray logsArray = new JArray();
            foreach (var log in logs)
            {
                JObject jLog = new JObject();
                jLog.Add("syncId", log.Id.ToString());
                jLog.Add("type", (int)log.Type);
                jLog.Add("tableName", log.TableName);
                jLog.Add("entityKey", log.EntityKey);
                jLog.Add("creationDate", DateTimeHelper.ToUnixTimeStampInMilisecondsFromUtc(log.CreationDate));
                jLog.Add("entityType", LogHelper.GetEntityName(log.EntityType));
                // Data is serialized to a JSON string and stored as a string value inside the
                // object, not as a nested object.
                jLog.Add("data", JsonConvert.SerializeObject(log.Data));
                logsArray.Add(jLog);
            }

            return logsArray.ToString();
        }

        private FindAllResponse parseFindAllRespones(string json)
        {
            FindAllResponse response = new FindAllResponse();
            JObject jObject = JObject.Parse(json);
            // Expects an object with "utcTime" in Unix milliseconds and a "logs" array in the
            // shape convertToJson writes.
            response.UtcTime = DateTimeHelper.FromUnixTimeStampInMilisecondsToUtcTime((long)jObject["utcTime"]);
            response.Logs = convertToLogList((JArray)jObject["logs"]);

            UnityEngine.Debug.Log(response.UtcTime);

            return response;
        }

        /// <summary>
        /// Reverses convertToJson; each field must be present, or the indexer returns null and the
        /// conversion throws.
        /// </summary>
        private List<Log> convertToLogList(JArray logsAsJson)
        {
            List<Log> logs = new List<Log>();
            foreach (var jlog in logsAsJson)
            {
                Log log = new Log();
                log.Id = new System.Guid(jlog["syncId"].ToString());
                log.Type = (LogType)(int)jlog["type"];
                log.TableName = jlog["tableName"].ToString();
                log.EntityKey = jlog["entityKey"].ToString();
                log.CreationDate = DateTimeHelper.FromUnixTimeStampInMilisecondsToUtcTime((long)jlog["creationDate"]);
                // The entity type must be resolved before the data, because the data string is
                // deserialized into that type.
                log.EntityType = LogHelper.GetEntityTypeFromString(jlog["entityType"].ToString());
                log.Data = JsonConvert.DeserializeObject(jlog["data"].ToString(), log.EntityType);
                logs.Add(log);
            }

            return logs;
        }

    }
}
