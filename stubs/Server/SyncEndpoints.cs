// Replacement of the TELTALIA app server: the change-log sync API that SyncServerConnector calls.
// Each user's log is kept in memory in upload order; a log is identified by its syncId.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TELTALIA.Server
{
    public class SyncEndpoints : IServerArea
    {
        private readonly Dictionary<string, List<JObject>> _logs = new Dictionary<string, List<JObject>>();

        public void Register(ServerRoutes routes)
        {
            routes.Add("GET", "/app/sync/logs/1/findAll", findAll);
            routes.Add("POST", "/app/sync/logs/1/update", update);
            routes.Add("GET", "/app/sync/logs/1/check", check);
        }

        // The logs after syncId (all without it).
        private ServerResponse findAll(ServerRequest request)
        {
            var logs = logsOf(request.User);
            var syncId = request.Query["syncId"];
            var index = indexOf(logs, syncId);
            if (index == -2)
            {
                return notFound(syncId);
            }
            return ServerResponse.Json(new JObject
            {
                { "utcTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "logs", new JArray(logs.Skip(index + 1)) }
            });
        }

        // Appends the logs only when syncId is the last log kept (none for a user without logs).
        private ServerResponse update(ServerRequest request)
        {
            var logs = logsOf(request.User);
            var syncId = request.Query["syncId"];
            var index = indexOf(logs, syncId);
            if (index == -2)
            {
                return notFound(syncId);
            }
            if (index != logs.Count - 1)
            {
                return ServerResponse.Error(404, "Log with id " + syncId + " is not last log");
            }
            logs.AddRange(JArray.Parse(request.Body).Cast<JObject>());
            return new ServerResponse();
        }

        private ServerResponse check(ServerRequest request)
        {
            var logs = logsOf(request.User);
            return ServerResponse.Json(new JObject { { "hasChanges", indexOf(logs, request.Query["syncId"]) != logs.Count - 1 } });
        }

        private List<JObject> logsOf(string user)
        {
            if (!_logs.TryGetValue(user, out var logs))
            {
                _logs[user] = logs = new List<JObject>();
            }
            return logs;
        }

        // -1 without a syncId, -2 for an unknown one.
        private static int indexOf(List<JObject> logs, string syncId)
        {
            if (string.IsNullOrEmpty(syncId))
            {
                return -1;
            }
            var index = logs.FindIndex(l => string.Equals((string)l["syncId"], syncId, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? -2 : index;
        }

        private static ServerResponse notFound(string syncId)
        {
            return ServerResponse.Error(404, "Log with id " + syncId + " does not exists");
        }
    }
}
