/*
 * Implements the server connector without a network by keeping the server side on disk: a SQLite
 * database, config.db, and a folder of file copies, both in a Sync directory beside the persistent
 * data path. Downloads copy logs from that database into the incoming repository. Uploads append
 * the outgoing repository's logs to it and apply the same last-log id checks whose errors the HTTP
 * connector maps. File actions copy or delete files between the app's files folder and the Sync
 * folder. Database work runs before each call returns, while results are delivered through
 * MainThreadTaskScheduler with a delay argument of 1000.
 */
using GALLANIX;
using TELTALIA.DataAccess.AsyncActionProviders;
using TELTALIA.Models.Queryable;
using Mono.Data.Sqlite;
using SqliteExtensions.Logging;
using SqliteExtensions.Synchronization;
using SqliteExtensions.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using LogType = SqliteExtensions.Logging.LogType;

namespace TELTALIA.DataAccess
{
    public class TestServerConnector : IServerConnector
    {
        /// <summary>
        /// Opened in the constructor and kept open for the life of the object; every query and
        /// insert goes through it.
        /// </summary>
        SqliteConnection _databseConnection;
        IJsonSerializer _jsonSerializer;
        /// <summary>
        /// The Sync folder, which holds both config.db and the synced file copies.
        /// </summary>
        string _workingFolder;
        public TestServerConnector()
        {
            // CreateSubdirectory returns the existing directory when Sync is already there, so
            // repeated construction reuses the same database.
            DirectoryInfo sync = new DirectoryInfo(Application.persistentDataPath).Parent.CreateSubdirectory("Sync");
            _workingFolder = sync.FullName;

            _databseConnection = prepareDatabase(_workingFolder);
            _jsonSerializer = new JsonSerializer();
        }

        public void GetLogs(Guid lastEventId, LogRepository incomingLogRepository, Action<GetLogsResponse> onSuccess, Action<GetLogsError, string> onFail)
        {
            List<Log> logs = new List<Log>();

            using (var comm = _databseConnection.CreateCommand())
            {
                // An empty id means the caller has no logs yet, so every stored log is returned in
                // OrderNumber order.
                if (lastEventId == Guid.Empty)
                {
                    logs = comm.QueryLog("SELECT * FROM Log ORDER BY OrderNumber", _jsonSerializer);
                }
                else
                {
                    comm.CommandText = "SELECT COUNT(*) FROM Log WHERE Id = '" + lastEventId.ToString() + "'";
                    // The id is matched against the Id column. With no match, LogIdDoesNotEsist is
                    // scheduled and the incoming repository is left untouched. If more than one
                    // row matches, logs stays empty and success is still reported.
                    Int64 count = (Int64)comm.ExecuteScalar();
                    if (count == 0)
                    {
                        MainThreadTaskScheduler.ScheduleTask(() =>
                        {
                            onFail.Invoke(GetLogsError.LogIdDoesNotEsist, "");
                        }, 1000);
                        return;
                    }
                    else if (count == 1)
                    {
                        // Only logs ordered after the caller's last known log are returned. For
                        // example, with logs at OrderNumbers 1 to 5 and lastEventId at 3, logs 4
                        // and 5 are returned.
                        logs = comm.QueryLog("SELECT * FROM Log WHERE OrderNumber > (SELECT OrderNumber FROM Log WHERE  Id = '" + lastEventId.ToString() + "' )  ORDER BY OrderNumber", _jsonSerializer);
                    }
                }
            }

            // All fetched logs go through one add-log command and are committed together, before
            // any callback runs.
            using (var comm = incomingLogRepository.CreateAddLogCommand())
            {
                foreach (Log log in logs)
                {
                    comm.Execute(log);
                }
                comm.Commit();
            }


            MainThreadTaskScheduler.ScheduleTask(() =>
            {
                // ServerTime is the local UTC clock, read when the scheduled callback runs.
                onSuccess.Invoke(new GetLogsResponse() { ServerTime = DateTime.UtcNow });
            }, 1000);
        }

        /// <summary>
        /// Accepts an upload only when the caller's last known log is the newest one stored here,
        /// or when the caller passes Guid.Empty.
        /// </summary>
        public void UploadLogs(Guid lastEventId, LogRepository outgoingLogRepository, Action onSuccess, Action<UploadLogsError, string> onFail)
        {
            Log lastLog = null;
            using (var comm = _databseConnection.CreateCommand())
            {
                lastLog = comm.QueryLog("SELECT * FROM Log ORDER BY OrderNumber DESC LIMIT 1", _jsonSerializer).FirstOrDefault();
            }
            // An empty database yields Guid.Empty, so any non-empty lastEventId is then rejected.
            Guid lastLogId = lastLog == null ? Guid.Empty : lastLog.Id;


            // For example, if the newest stored log is A, lastEventId A or Empty uploads and
            // lastEventId B fails. Empty skips the check even when logs already exist.
            if (lastLogId != lastEventId && lastEventId != Guid.Empty)
            {
                MainThreadTaskScheduler.ScheduleTask(() =>
                {
                    onFail.Invoke(UploadLogsError.LogIdNotMatchingTheLastLogId, "");
                }, 1000);
            }
            else
            {
                // Every outgoing log is appended, whatever was uploaded before.
                addLogs(outgoingLogRepository.QueryLog("SELECT * FROM {0} ORDER BY OrderNumber"));

                MainThreadTaskScheduler.ScheduleTask(() =>
                {
                    onSuccess.Invoke();
                }, 1000);
            }
        }

        /// <summary>
        /// Does nothing, so onSuccess is never called.
        /// </summary>
        public void HasChangesOnServer(Guid logId, Action<bool> onSuccess)
        {
        }

        /// <summary>
        /// Opens config.db in the working folder, and creates the log table only when the file did
        /// not exist before this call.
        /// </summary>
        SqliteConnection prepareDatabase(string workingFolder)
        {
            var databasePath = Path.Combine(workingFolder, "config.db");

            bool first = false;
            // Existence is checked before opening, because opening the connection creates the file
            // and would hide a first run.
            if (!File.Exists(databasePath))
                first = true;

            Uri uri = new Uri(databasePath);
            string connectionString = null;
            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                connectionString = "URI=" + uri.ToString().Replace("file:///", "file:/") + ", version=3";
            }
            else
            {
                connectionString = "URI=" + uri.ToString().Replace("file:///", "file://") + ", version=3";
            }

            SqliteConnection databseConnection = new SqliteConnection(connectionString);
            databseConnection.Open();

            if (first)
            {
                using (var comm = databseConnection.CreateCommand())
                {
                    LogTableCreation tableForSync = new LogTableCreation();
                    tableForSync.Migrate(comm);
                }
            }

            return databseConnection;
        }
        /// <summary>
        /// Inserts all logs in one transaction, so a failing insert leaves none stored: the
        /// uncommitted transaction rolls back when disposed.
        /// </summary>
        void addLogs(List<Log> logs)
        {
            using (var transaction = _databseConnection.BeginTransaction())
            using (var comm = _databseConnection.CreateCommand())
            {
                // The command has to be enlisted in the transaction explicitly.
                comm.Transaction = transaction;
                foreach (Log log in logs)
                {
                    comm.CommandText = "INSERT INTO LOG (Id, Type, CreationDate, EntityType, EntityKey, TableName, Data) VALUES (@Id, @Type, @CreationDate, @EntityType, @EntityKey, @TableName, @Data)";
                    // A log without an id gets a fresh Guid, so the row still has a key.
                    comm.Parameters.Add(new SqliteParameter("@Id", log.Id == Guid.Empty ? Guid.NewGuid().ToString() : log.Id.ToString()));
                    comm.Parameters.Add(new SqliteParameter("@Type", log.Type));
                    comm.Parameters.Add(new SqliteParameter("@CreationDate", log.CreationDate));
                    // Both the entity name and the table name come from LogHelper applied to
                    // log.EntityType.
                    comm.Parameters.Add(new SqliteParameter("@EntityType", LogHelper.GetEntityName(log.EntityType)));
                    comm.Parameters.Add(new SqliteParameter("@EntityKey", log.EntityKey));
                    comm.Parameters.Add(new SqliteParameter("@TableName", LogHelper.GetTableName(log.EntityType)));
                    comm.Parameters.Add(new SqliteParameter("@Data", _jsonSerializer.Serialize(log.Data)));
                    comm.ExecuteNonQuery();
                    // Parameters are cleared so the next log's values do not pile up on the reused
                    // command.
                    comm.Parameters.Clear();
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Performs one file action after the scheduled delay. Code 1 copies the local file into
        /// the Sync folder, 2 copies the Sync copy to the local path, 3 deletes the Sync copy and 4
        /// deletes the local file, and copies overwrite existing files. A missing source is only
        /// logged and still reported as successful. An ActionType outside 1 to 4 never calls
        /// onFinish.
        /// </summary>
        public void Execute(FileContenActionParameter parameters, Action<AsyncActionResult, object> onFinish)
        {
            MainThreadTaskScheduler.ScheduleTask(() =>
            {
                string localPath;
                string syncPath;
                try
                {
                    // Path resolution throws when a computed path leaves its folder. That is
                    // reported as Error, with the exception as the result object.
                    localPath = getLocalFilePath(parameters);
                    syncPath = getSyncFilePath(parameters);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onFinish.Invoke(AsyncActionResult.Error, e);
                    return;
                }

                //upload
                if (parameters.ActionType == 1)
                {
                    var localFilePath = localPath;
                    if (File.Exists(localFilePath))
                    {
                        File.Copy(localFilePath, syncPath, true);
                    }
                    else
                    {
                        Debug.Log("File at path " + localFilePath + " does not exist");
                    }
                    onFinish.Invoke(AsyncActionResult.Succesfull, null);
                }

                //download
                if (parameters.ActionType == 2)
                {
                    var syncFilePath = syncPath;
                    var localFilePath = localPath;
                    if (File.Exists(syncFilePath))
                    {
                        File.Copy(syncFilePath, localFilePath, true);
                    }
                    else
                    {
                        Debug.Log("File at path " + syncFilePath + " does not exist");
                    }
                    onFinish.Invoke(AsyncActionResult.Succesfull, null);
                }

                //delete from server
                if (parameters.ActionType == 3)
                {
                    var syncFilePath = syncPath;
                    if (File.Exists(syncFilePath))
                    {
                        File.Delete(syncFilePath);
                    }
                    else
                    {
                        Debug.Log("File at path " + syncFilePath + " does not exist");
                    }
                    onFinish.Invoke(AsyncActionResult.Succesfull, null);
                }

                //delete local
                if (parameters.ActionType == 4)
                {
                    var localFilePath = localPath;
                    if (File.Exists(localFilePath))
                    {
                        File.Delete(localFilePath);
                    }
                    else
                    {
                        Debug.Log("File at path " + localFilePath + " does not exist");
                    }
                    onFinish.Invoke(AsyncActionResult.Succesfull, null);
                }
            }, 1000);
        }

        /// <summary>
        /// Local copies live in persistentDataPath/files and are named by the content id plus the
        /// extension of FileName. For example, id abc with name photo.png gives files/abc.png.
        /// </summary>
        string getLocalFilePath(FileContenActionParameter parameters)
        {
            return resolveInFolder(Application.persistentDataPath +
                            Path.DirectorySeparatorChar +
                            "files",
                            parameters.FileContentId +
                            Path.GetExtension(parameters.FileName));
        }

        /// <summary>
        /// The Sync copy uses the bare content id, for example Sync/abc.
        /// </summary>
        string getSyncFilePath(FileContenActionParameter parameters)
        {
            return resolveInFolder(_workingFolder, parameters.FileContentId);
        }

        /// <summary>
        /// Resolves fileName inside folder and throws for any result outside it.
        /// </summary>
        string resolveInFolder(string folder, string fileName)
        {
            var root = Path.GetFullPath(folder);
            // The trailing separator keeps a sibling folder such as files2 from passing the prefix
            // test for files.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            var path = Path.GetFullPath(Path.Combine(root, fileName));
            // For example, root /d/files/ with fileName ../x resolves to /d/x, which lacks the
            // prefix and throws. A rooted fileName replaces the root in Path.Combine and is
            // rejected the same way.
            if (!path.StartsWith(root, StringComparison.Ordinal))
                throw new ArgumentException("File path is outside of folder " + root);
            return path;
        }
        public List<FileContenActionParameter> ProcessIncomingLogs(IEnumerable<Log> logs)
        {
            // Logs are grouped by entity key and only the last one in input order is kept, so the
            // final change per file wins. For example, Insert then Delete on one key yields a
            // single delete-local action.
            var filesLogs =
                logs.Where(x => x.EntityType == typeof(FileContent))
                    .GroupBy(x => x.EntityKey)
                    .Select(x => x.Last())
                    .ToList();

            List<FileContenActionParameter> result = new List<FileContenActionParameter>();
            foreach (Log log in filesLogs)
            {
                // Insert and Update both mean the Sync copy should be fetched (code 2), and Delete
                // removes the local file (code 4). Any other log type adds nothing.
                if ((int)log.Type == (int)LogType.Insert || (int)log.Type == (int)LogType.Update)
                {
                    // Data is cast with as, so a log whose Data is not a FileContent throws a
                    // NullReferenceException here.
                    result.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 2
                    });
                }
                if ((int)log.Type == (int)LogType.Delete)
                {
                    result.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 4
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors ProcessIncomingLogs for local changes. The last log per key becomes an upload
        /// (code 1) for Insert or Update, and a server-side delete (code 3) for Delete.
        /// </summary>
        public List<FileContenActionParameter> ProcessOutgoingLogs(IEnumerable<Log> logs)
        {
            var filesLogs =
                   logs.Where(x => x.EntityType == typeof(FileContent))
                       .GroupBy(x => x.EntityKey)
                       .Select(x => x.Last())
                       .ToList();

            List<FileContenActionParameter> result = new List<FileContenActionParameter>();
            foreach (Log log in filesLogs)
            {
                if ((int)log.Type == (int)LogType.Insert || (int)log.Type == (int)LogType.Update)
                {
                    result.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 1
                    });
                }
                if ((int)log.Type == (int)LogType.Delete)
                {
                    result.Add(new FileContenActionParameter()
                    {
                        FileContentId = (log.Data as FileContent).id,
                        FileName = (log.Data as FileContent).name,
                        ActionType = 3
                    });
                }
            }

            return result;
        }
    }
}
