// Replacement of the TELTALIA app server: what a handler gets of a request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace TELTALIA.Server
{
    public class ServerRequest
    {
        public ServerRequest(HttpListenerRequest request, byte[] data)
        {
            Method = request.HttpMethod;
            Path = request.Url.AbsolutePath;
            Query = request.QueryString;
            Data = data;
            Body = Encoding.UTF8.GetString(data);
            User = userOf(request.Headers["Authorization"]);
        }

        public string Method { get; private set; }
        public string Path { get; private set; }
        public NameValueCollection Query { get; private set; }
        public string Body { get; private set; }
        /// <summary>The body's bytes (uploaded files).</summary>
        public byte[] Data { get; private set; }
        public Dictionary<string, string> RouteValues { get; } = new Dictionary<string, string>();

        /// <summary>The user name of HTTP Basic authorization, "default" without it: the key of everything kept per user.</summary>
        public string User { get; private set; }

        private static string userOf(string authorization)
        {
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                return credentials.Split(':')[0].ToLowerInvariant();
            }
            return "default";
        }
    }
}
