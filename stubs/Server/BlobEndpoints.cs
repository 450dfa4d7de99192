// Replacement of Azure blob storage (the real one is not available here): blobs kept in memory under
// /blob/{container}/{blob} (TELTALIA_BLOB_URL points the app at /blob). The SharedKey header is accepted unchecked.
using System.Collections.Generic;

namespace TELTALIA.Server
{
    public class BlobEndpoints : IServerArea
    {
        private readonly Dictionary<string, byte[]> _blobs = new Dictionary<string, byte[]>();

        public void Register(ServerRoutes routes)
        {
            routes.Add("PUT", "/blob/{container}/{blob}", r =>
            {
                _blobs[key(r)] = r.Data;
                return new ServerResponse { StatusCode = 201 };
            });
            routes.Add("GET", "/blob/{container}/{blob}", r => _blobs.TryGetValue(key(r), out var data)
                ? new ServerResponse { ContentType = "application/octet-stream", Body = data }
                : ServerResponse.Error(404, "The specified blob does not exist."));
            routes.Add("DELETE", "/blob/{container}/{blob}", r => _blobs.Remove(key(r))
                ? new ServerResponse { StatusCode = 202 }
                : ServerResponse.Error(404, "The specified blob does not exist."));
        }

        private static string key(ServerRequest request)
        {
            return request.RouteValues["container"] + "/" + request.RouteValues["blob"];
        }
    }
}
