// Replacement of the TELTALIA app server: the exchange that ShareService calls. A sender reserves a space,
// uploads the file into it and sends it: a message goes to the inbox of each recipient with an account;
// recipients poll their inbox and download the file. Files are kept for 14 days.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TELTALIA.Server
{
    public class ExchangeEndpoints : IServerArea
    {
        private Accounts _accounts;
        private readonly Dictionary<long, byte[]> _files = new Dictionary<long, byte[]>();
        private readonly Dictionary<long, string> _owners = new Dictionary<long, string>();
        private readonly List<JObject> _messages = new List<JObject>();

        public void Register(ServerRoutes routes)
        {
            _accounts = routes.Shared<Accounts>();
            routes.Add("GET", "/app/exchange/2/reserve", reserve);
            routes.Add("POST", "/app/exchange/2/upload/{id}", upload);
            routes.Add("POST", "/app/exchange/2/send/{id}", send);
            routes.Add("POST", "/app/exchange/{version}/poll", poll);
            routes.Add("GET", "/app/exchange/2/download/{id}", download);
        }

        private ServerResponse reserve(ServerRequest request)
        {
            var id = _owners.Count + 1L;
            _owners[id] = request.User;
            return ServerResponse.Json(id);
        }

        private ServerResponse upload(ServerRequest request)
        {
            var id = long.Parse(request.RouteValues["id"]);
            if (!_owners.TryGetValue(id, out var owner) || owner != request.User)
            {
                return ServerResponse.Error(404, "Space with id " + id + " does not exists");
            }
            _files[id] = request.Data;
            return new ServerResponse();
        }

        private ServerResponse send(ServerRequest request)
        {
            var id = long.Parse(request.RouteValues["id"]);
            if (!_files.ContainsKey(id) || _owners[id] != request.User)
            {
                return ServerResponse.Error(404, "File with id " + id + " does not exists");
            }
            var body = JObject.Parse(request.Body);
            var sent = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var sentTo = new JArray();
            var failed = new JArray();
            foreach (var email in body["emails"].Select(e => (string)e))
            {
                var recipient = _accounts.Find(email);
                (recipient == null ? failed : sentTo).Add(email);
                if (recipient != null)
                {
                    _messages.Add(new JObject
                    {
                        { "to", recipient.Email.ToLowerInvariant() }, { "serverFileId", id }, { "sentFromEmail", body["userEmail"] }, { "sentFromId", body["userId"] },
                        { "sentDate", sent }, { "expiryDate", sent + 14 * 24 * 3600 }, { "message", body["message"] }, { "fileName", body["fileName"] }, { "fileType", body["fileType"] }
                    });
                }
            }
            return ServerResponse.Json(new JObject { { "sentTo", sentTo }, { "failed", failed } });
        }

        // Version 2 gives the messages sent since "time", version 3 those after the file "lastId".
        private ServerResponse poll(ServerRequest request)
        {
            var body = JObject.Parse(request.Body);
            var inbox = _messages.Where(m => (string)m["to"] == request.User);
            inbox = request.RouteValues["version"] == "2" ? inbox.Where(m => (long)m["sentDate"] >= (long)body["time"]) : inbox.Where(m => (long)m["serverFileId"] > (long)body["lastId"]);
            return ServerResponse.Json(inbox);
        }

        private ServerResponse download(ServerRequest request)
        {
            var id = long.Parse(request.RouteValues["id"]);
            if (!_messages.Any(m => (long)m["serverFileId"] == id && (string)m["to"] == request.User) && !(_owners.TryGetValue(id, out var owner) && owner == request.User && _files.ContainsKey(id)))
            {
                return ServerResponse.Error(404, "Message with id " + id + " does not exists");
            }
            return new ServerResponse { ContentType = "application/octet-stream", Body = _files[id] };
        }
    }
}
