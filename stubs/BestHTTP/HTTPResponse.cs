// Stand-in for BestHTTP (HTTP client not available here): the answer of a request, read from System.Net's HttpWebResponse.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        internal HTTPResponse(HttpWebResponse response)
        {
            StatusCode = (int)response.StatusCode;
            Message = response.StatusDescription;
            foreach (string key in response.Headers.AllKeys)
            {
                _headers[key] = new List<string>(response.Headers.GetValues(key));
            }
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;

        public byte[] Data { get; internal set; }

        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);

        public bool HasHeader(string name) => _headers.ContainsKey(name);

        public string GetFirstHeaderValue(string name) => _headers.TryGetValue(name, out var values) && values.Count > 0 ? values[0] : null;
    }
}
