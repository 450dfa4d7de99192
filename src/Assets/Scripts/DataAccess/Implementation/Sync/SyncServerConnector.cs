/*
 * Exchanges sync logs with the server over HTTP. It downloads new logs into an incoming
 * repository, uploads the outgoing repository's logs, and asks whether the server has changes
 * after a given log id. Each call builds a URL from the application's server address, adding a
 * syncId query when an id is given, and refuses to run when the user id is 0. The request is then
 * handed to the authorization service to send. Large bodies pass through temporary files:
 * downloads are streamed to disk and parsed token by token, and uploads are written to disk as a
 * JSON array and posted from there. Apart from the exception for user id 0, results come back
 * through the supplied callbacks.
 */
using BestHTTP;
using GALLANIX;
using TELTALIA.Models.Queryable;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqliteExtensions.Logging;
using SqliteExtensions.Synchronization;
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;

namespace TELTALIA.DataAccess
{
    public class SyncServerConnector : IServerConnector
    {
        IAuthorizationService _authorizationService;
        IUSerSettings _userSettings;
        IHCVApplication _application;
        public SyncServerConnector(IAuthorizationService authorizationService, IUSerSettings userSettings, IHCVApplication application)
        {
            _authorizationService = authorizationService;
            _userSettings = userSettings;
            _application = application;
        }

        public void GetLogs(Guid lastEventId, LogRepository incomingLogRepository, Action<GetLogsResponse> onSuccess, Action<GetLogsError, string> onFail)
        {
            // A user id of 0 aborts with an exception before any file or request is created.
            if (_userSettings.UserId == 0)
            {
                throw new Exception();
            }

            string url = _application.ServerURL + "/app/sync/logs/1/findAll";
            // Guid.Empty means the caller knows no last log, so the URL carries no syncId at all.
            if (lastEventId != System.Guid.Empty)
            {
                url += "?syncId=" + lastEventId.ToString();
            }

            // The response body goes to a new file named by a fresh Guid in the temporary folder,
            // so a download of any size is not held in memory. The completion callback later
            // rewinds this same stream and reads it.
            var fs = new FileStream(Path.Combine(_application.TemporaryFolderPath, Guid.NewGuid().ToString()), FileMode.OpenOrCreate);

            HTTPRequest request = new HTTPRequest(new Uri(url),
                    (req, resp) =>
                    {
                        // Only the Finished state counts as a server answer. Every other state,
                        // such as an abort, a timeout or a connection error, falls to the default
                        // branch and is reported as no connection.
                        switch (req.State)
                        {
                            case HTTPRequestStates.Finished:
                                if (resp.IsSuccess)
                                {
                                    try
                                    {
                                        // Rewinding is needed because the streaming handler left
                                        // the position at the end of the written data. The
                                        // parser's StreamReader then disposes this stream.
                                        fs.Position = 0;
                                        // The parser adds the logs to the incoming repository and
                                        // commits them before success is reported. If it throws
                                        // midway, nothing was committed, and the failure carries
                                        // the exception message.
                                        FindAllResponse result = parseFindAllRespones(fs, incomingLogRepository);
                                        onSuccess.Invoke(
                                           new GetLogsResponse()
                                           {
                                               ServerTime = result.UtcTime,
                                           }
                                           );
                                    }
                                    catch (Exception e)
                                    { 
                                         fs.Close();
                                        onFail.Invoke(GetLogsError.UnknownError,e.Message); 
                                    }

                                }
                                else
                                {
                                    // Whatever the streaming handler wrote to the file is read
                                    // back whole as UTF-8. It is used both to pick the error code
                                    // and as the message passed to onFail.
                                    fs.Position = 0;
                                    var bytes = new byte[fs.Length];
                                    fs.Read(bytes, 0, bytes.Length);
                                    var message = System.Text.Encoding.UTF8.GetString(bytes);

                                    fs.Close();
                                    if (onFail != null)
                                        onFail(parseGetLogsError(resp.StatusCode, message), message);
                                }
                                break;
                            default:
                                fs.Close();
                                if (onFail != null)
                                    onFail(GetLogsError.UnknownError, "No internet connection.");
                                break;
                        }

                    });
            // Body fragments of up to 1 MB are handed to OnStreamingData instead of the whole
            // response being buffered.
            request.StreamFragmentSize = 1024 * 1024;
            request.DisableCache = true;
            // With streaming timeouts enabled, the exchange may take up to 10 minutes and the
            // connection up to 5 minutes.
            request.EnableTimoutForStreaming = true;
            request.Timeout = new TimeSpan(0, 10, 0);
            request.ConnectTimeout = new TimeSpan(0, 5, 0);
            request.MethodType = HTTPMethods.Get;

            // Each fragment is appended in arrival order. The file position is only rewound once
            // the request finishes.
            request.OnStreamingData += (req, resp, dataFragment, dataFragmentLength) =>
            {
                // Write to fs
                fs.Write(dataFragment, 0, dataFragmentLength);

                return true;
            };

            // If authorization fails, onFail gets UnknownError with the authorization result's
            // message.
            _authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(GetLogsError.UnknownError, result.Message);
            });
        }

        /// <summary>
        /// Writes every log from the outgoing repository to a temporary JSON file first, then posts
        /// that file. A failure while writing is reported through onFail, and nothing is sent.
        /// </summary>
        public void UploadLogs(Guid lastEventId, LogRepository outgoingLogRepository, Action onSuccess, Action<UploadLogsError, string> onFail)
        {
            if (_userSettings.UserId == 0)
            {
                throw new Exception();
            }

            string url = _application.ServerURL + "/app/sync/logs/1/update";
            if (lastEventId != System.Guid.Empty)
            {
                url += "?syncId=" + lastEventId.ToString();
            }

            var creationPath = Path.Combine(_application.TemporaryFolderPath, Guid.NewGuid().ToString());

            FileStream fs = null;
            try
            {
                fs = new FileStream(creationPath, FileMode.OpenOrCreate);
                // writeLogsToFileStream disposes fs through its StreamWriter, so the file is
                // closed and complete before it is reopened below as the upload stream.
                writeLogsToFileStream(fs, outgoingLogRepository);
            }
            catch (Exception e)
            {
                if (fs != null)
                    fs.Close();

                onFail.Invoke(UploadLogsError.UnknownError, e.Message);
                UnityEngine.Debug.Log(e.ToString());
                return;
            }

            var request = new HTTPRequest(new Uri(url), (req, resp) =>
            {
                // A null response means the request got no answer, which is reported as no
                // connection.
                if (resp == null)
                {
                    if (onFail != null)
                        onFail.Invoke(UploadLogsError.UnknownError, "No internet connection.");
                    return;
                }
                if (resp.IsSuccess)
                {
                    if (onSuccess != null)
                        onSuccess();
                }
                else
                {
                    if (onFail != null)
                    {
                        UnityEngine.Debug.Log(resp.Message);
                        // The response's Message text, not its body, decides the error code here.
                        onFail(parseUploadLogsError(resp.StatusCode, resp.Message), resp.Message);
                    }
                }
            });
            request.DisableCache = true;
            // A second stream on the same path supplies the request body, because the first one
            // was already closed by the writer.
            request.UploadStream = new FileStream(creationPath, FileMode.OpenOrCreate);
            request.MethodType = HTTPMethods.Post;
            request.EnableTimoutForStreaming = true;
            request.Timeout = new TimeSpan(0, 10, 0);
            request.ConnectTimeout = new TimeSpan(0, 5, 0);
            request.AddHeader("Content-Type", "application/json");




            _authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(UploadLogsError.UnknownError, result.Message);
            });
        }

        /// <summary>
        /// Asks whether the server holds logs after logId, and passes the hasChanges flag from the
        /// JSON body to onSuccess. A null response, an unsuccessful response or an authorization
        /// failure produces no callback at all, so the caller gets no signal in those cases.
        /// </summary>
        public void HasChangesOnServer(Guid logId, Action<bool> onSuccess)
        {
            if (_userSettings.UserId == 0)
            {
                throw new Exception();
            }

            string url = _application.ServerURL + "/app/sync/logs/1/check";
            if (logId != System.Guid.Empty)
            {
                url += "?syncId=" + logId.ToString();
            }

            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, resp) =>
            {
                if (resp != null)
                {
                    if (resp.IsSuccess)
                    {
                        // A body without hasChanges makes the indexer return null, and the
                        // ToObject call then throws inside this callback.
                        onSuccess.Invoke(JToken.Parse(resp.DataAsText)["hasChanges"].ToObject<bool>());
                    }
                }
            });
            request.MethodType = HTTPMethods.Get;
            _authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {

            });
        }

        /// <summary>
        /// A missing log is recognised by status 404 together with both message fragments. For
        /// example, 404 with "Log with id X does not exists" gives LogIdDoesNotEsist. A 404 with
        /// other text, or any other status, gives UnknownError.
        /// </summary>
        GetLogsError parseGetLogsError(int errorCode, string message)
        {
            if (errorCode == 404 && message.Contains("does not exists") && message.Contains("Log with id"))
            {
                return GetLogsError.LogIdDoesNotEsist;
            }
            else
            {
                return GetLogsError.UnknownError;
            }
        }

        /// <summary>
        /// The checks run in order. A 404 message containing both "Log with id" and "does not
        /// exists" maps to LogIdNotFound even if it also says "is not last log". A 404 with only
        /// "is not last log" maps to LogIdNotMatchingTheLastLogId.
        /// </summary>
        UploadLogsError parseUploadLogsError(int errorCode, string message)
        {
            if (errorCode == 404 && message.Contains("does not exists") && message.Contains("Log with id"))
            {
                return UploadLogsError.LogIdNotFound;
            }
            else if (errorCode == 404 && message.Contains("is not last log"))
            {
                return UploadLogsError.LogIdNotMatchingTheLastLogId;
            }
            else
            {
                return UploadLogsError.UnknownError;
            }
        }



        /// <summary>
        /// Maps one downloaded log object to a QueryableLog, using the same property names that
        /// convertToJson writes. Text fields are kept as strings, type is cast to int, and
        /// creationDate is read as a 64-bit millisecond value. A missing property makes its indexer
        /// return null, and the conversion then throws.
        /// </summary>
        QueryableLog convertJTokenToQueryableLog(JToken token)
        {
            return new QueryableLog()
            {
                Id = token["syncId"].ToString(),
                Type = (int)token["type"],
                TableName = token["tableName"].ToString(),
                EntityKey = token["entityKey"].ToString(),
                CreationDate = DateTimeHelper.FromUnixTimeStampInMilisecondsToUtcTime(token["creationDate"].ToObject<Int64>()),
                EntityType = token["entityType"].ToString(),
                Data = token["data"].ToString()
            };
        }

        /// <summary>
        /// Builds one log as a JSON object. Data is already a string, so it is written as a JSON
        /// string value rather than as nested JSON.
        /// </summary>
        string convertToJson(QueryableLog log)
        {
            JObject o = new JObject
            {
               { "syncId",log.Id.ToString() },
               { "type",log.Type},
               { "tableName",log.TableName},
               { "entityKey",log.EntityKey},
               { "creationDate",DateTimeHelper.ToUnixTimeStampInMilisecondsFromUtc(log.CreationDate)},
               { "entityType",log.EntityType},
               { "data",log.Data }
            };

            return o.ToString();
        }

        /// <summary>
        /// Reads the downloaded document as a token stream, so neither the whole text nor all the
        /// logs are held in memory at once. It expects an object with a utcTime number and an array
        /// of log objects.
        /// </summary>
        public FindAllResponse parseFindAllRespones(FileStream fs, LogRepository incomingLogRepository)
        {
            // This stays 0 when no utcTime property appears, and that 0 is converted like any
            // other timestamp.
            Int64 serverUtcTimeFromJson = 0;
            using (var logRepository = incomingLogRepository.CreateAddLogCommand())
            {
                using (var sr = new StreamReader(fs))
                using (var reader = new JsonTextReader(sr))
                {
                    while (reader.Read())
                    {
                        // Json.NET reports integers as Int64, so the value after utcTime can be
                        // unboxed directly. A non-integer value there makes the cast throw.
                        if (reader.TokenType == JsonToken.PropertyName
                            && (reader.Value as string) == "utcTime")
                        {
                            reader.Read();
                            serverUtcTimeFromJson = (Int64)reader.Value;
                        }
                        // Any array reached by this outer loop is treated as the log list. Arrays
                        // nested inside a log object are consumed by JToken.ReadFrom and never
                        // reach this check.
                        if (reader.TokenType == JsonToken.StartArray)
                        {
                            while (reader.Read())
                            {
                                if (reader.TokenType == JsonToken.EndArray)
                                {
                                    break;
                                }
                                else
                                {
                                    // Load each object from the stream and do something with it
                                    JToken obj = JToken.ReadFrom(reader);
                                    // ReadFrom consumes the whole element and leaves the reader on
                                    // its last token. The next Read then moves to the following
                                    // element or to the closing bracket.
                                    logRepository.Execute(convertJTokenToQueryableLog(obj));
                                }
                            }
                        }
                    }
                    // Commit runs once, after the full document has been read, so logs are stored
                    // only if parsing reaches the end.
                    logRepository.Commit();
                    return new FindAllResponse() { UtcTime = DateTimeHelper.FromUnixTimeStampInMilisecondsToUtcTime(serverUtcTimeFromJson) };
                }
            }
        }

        /// <summary>
        /// Produces a JSON array of every outgoing log, reading the repository in pages of 1000 by
        /// OrderNumber so the full set is never loaded at once. Logs are written with WriteRaw,
        /// which does not track array state, so the separating commas are added by hand.
        /// </summary>
        void writeLogsToFileStream(FileStream fs, LogRepository outgoingLogrepository)
        {
            using (var sw = new StreamWriter(fs))
            using (var writer = new JsonTextWriter(sw))
            {

                writer.WriteStartArray();
                Int64 lastWrittenOrderNumber = 0;
                // Despite its name, this holds the highest OrderNumber at the start, which marks
                // the one log that gets no trailing comma. For an empty repository it is 0, and
                // the output is just [].
                Int64 lastLogCreationDate = outgoingLogrepository.QueryQueryableLog("SELECT * FROM {0} ORDER BY OrderNumber DESC LIMIT 1")
                    .Select(x => x.OrderNumber).FirstOrDefault();

                while (true)
                {
                    // Each page asks for rows above the last OrderNumber written. With logs
                    // numbered 1 to 2500, the pages end at 1000, 2000 and 2500, and the fourth
                    // query returns nothing and ends the loop.
                    var logs = outgoingLogrepository.QueryQueryableLog("SELECT * FROM {0} WHERE OrderNumber > @OrderNumber LIMIT @MaxRecords", new { OrderNumber = lastWrittenOrderNumber, MaxRecords = 1000 });
                    if (logs.Count == 0)
                    {
                        break;
                    }
                    for (int i = 0; i < logs.Count; i++)
                    {
                        writer.WriteRaw(convertToJson(logs[i]));
                        // For example, with OrderNumbers 1, 2 and 3 the output is
                        // [log1,log2,log3], with the comma skipped only after 3.
                        if (logs[i].OrderNumber != lastLogCreationDate)
                        {
                            writer.WriteRaw(",");
                        }
                    }
                    lastWrittenOrderNumber = logs.Last().OrderNumber;
                }
                writer.WriteEndArray();
            }
        }
    }
}
