/*
 * Removes the local copies of file contents that incoming logs mark with Type 2 in the FileContent
 * table. ProcessIncomingLogs turns each such log into a parameter holding the content id and name.
 * Execute then deletes the matching file under the application data folder's files directory.
 * Outgoing logs produce no work.
 */
using TELTALIA.Models.Queryable;
using SqliteExtensions.Logging;
using SqliteExtensions.Synchronization;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TELTALIA.DataAccess.AsyncActionProviders
{
    public class DeletedFileFromServerProvider : IAsyncActionProvider<DeletedFileFromServerParameter>
    {
        IHCVApplication _application;

        public DeletedFileFromServerProvider(IHCVApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// A missing file counts as success. Any exception, including one for a path outside the
        /// files folder, is reported as Error with the exception.
        /// </summary>
        public void Execute(DeletedFileFromServerParameter parameters, Action<AsyncActionResult, object> onFinish)
        {
            try
            {
                var path = getFilePath(parameters);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                onFinish.Invoke(AsyncActionResult.Succesfull, null);
            }
            catch (Exception e)
            {
                onFinish.Invoke(AsyncActionResult.Error, e);
                Debug.Log(e.ToString());
            }
        }

        public List<DeletedFileFromServerParameter> ProcessIncomingLogs(LogRepository incomingLogrepository)
        {
            List<DeletedFileFromServerParameter> result = new List<DeletedFileFromServerParameter>();
            // Matches on the table name taken from the FileContent type name. Parameters are
            // returned in OrderNumber order, one per matching log, duplicates included.
            var logs = incomingLogrepository.QueryLog("SELECT * FROM {0} WHERE TableName = @TableName AND Type = 2 ORDER BY OrderNumber", new { TableName = typeof(FileContent).Name });
            foreach (Log log in logs)
            {
                var fileContent = (log.Data as FileContent);
                result.Add(new DeletedFileFromServerParameter() { FileContentId = fileContent.id, FileContentName = fileContent.name });
            }
            return result;
        }

        public List<DeletedFileFromServerParameter> ProcessOutgoingLogs(LogRepository outgoingLogrepository)
        {
            return new List<DeletedFileFromServerParameter>();
        }

        string getFilePath(DeletedFileFromServerParameter parameters)
        {
            var folder = Path.GetFullPath(_application.AppDataFolder +
                            Path.DirectorySeparatorChar +
                            "files" +
                            Path.DirectorySeparatorChar);
            // The folder already ends with a separator, so the prefix test cannot accept a sibling
            // folder. For example, an id of ../x resolves outside files and throws.
            var path = Path.GetFullPath(Path.Combine(folder,
                            parameters.FileContentId +
                            Path.GetExtension(parameters.FileContentName)));
            if (!path.StartsWith(folder, StringComparison.Ordinal))
            {
                throw new ArgumentException("File path is outside of folder " + folder);
            }
            return path;
        }
    }
}
