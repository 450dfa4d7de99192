// Stand-in for BestHTTP (HTTP client not available here): a request handed on to System.Net's HttpWebRequest.
// Send() performs the request on the calling thread and invokes the callback before it returns,
// so callbacks run on the thread that sent (the main thread, as with BestHTTP's callbacks in Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        public HTTPRequestStates State { get; private set; }

        public Exception Exception { get; private set; }

        public byte[] RawData { get; set; }

        // Sent as the body and disposed after the upload, as BestHTTP does.
        public Stream UploadStream { get; set; }

        // No cache here: only held.
        public bool DisableCache { get; set; }

        public int StreamFragmentSize { get; set; } = 4096;

        // Only held: System.Net's read/write timeout applies to every read anyway.
        public bool EnableTimoutForStreaming { get; set; }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        // Only held: the connection is covered by Timeout.
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

        // With a handler the body is handed over in fragments and the response's Data stays null.
        public event OnStreamingDataDelegate OnStreamingData;

        public event OnUploadProgressDelegate OnUploadProgress;

        public void AddHeader(string name, string value)
        {
            if (!_headers.TryGetValue(name, out var values))
            {
                _headers[name] = values = new List<string>();
            }
            values.Add(value);
        }

        public void SetHeader(string name, string value)
        {
            _headers[name] = new List<string> { value };
        }

        public string GetFirstHeaderValue(string name) => _headers.TryGetValue(name, out var values) && values.Count > 0 ? values[0] : null;

        public void EnumerateHeaders(Action<string, List<string>> callback)
        {
            foreach (var header in _headers)
            {
                callback(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Send blocks here until the request is done, so Abort can only take effect from an
        /// OnUploadProgress or OnStreamingData handler (or another thread), where it stops the loop
        /// at the next fragment and the callback gets a null response. BestHTTP, by contrast, lets
        /// Abort be called at any time before the request completes.
        /// </summary>
        public void Abort()
        {
            if (State == HTTPRequestStates.Processing)
            {
                State = HTTPRequestStates.Aborted;
            }
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Exception = null;
            HTTPResponse response = null;
            try
            {
                response = Perform();
                if (State == HTTPRequestStates.Processing)
                {
                    State = HTTPRequestStates.Finished;
                }
            }
            catch (Exception e)
            {
                Exception = e;
                // A connect timeout also ends as TimedOut here, because web.Timeout covers the
                // connection; BestHTTP reports that case as ConnectionTimedOut.
                State = (e as WebException)?.Status == WebExceptionStatus.Timeout ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
            }
            Callback?.Invoke(this, State == HTTPRequestStates.Finished ? response : null);
            return this;
        }

        private HTTPResponse Perform()
        {
            var web = (HttpWebRequest)WebRequest.Create(Uri);
            web.Method = MethodType.ToString().ToUpperInvariant();
            web.Proxy = null;
            web.Timeout = web.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
            web.ServicePoint.Expect100Continue = false;
            foreach (var header in _headers)
            {
                foreach (var value in header.Value)
                {
                    switch (header.Key.ToLowerInvariant())
                    {
                        case "content-type": web.ContentType = value; break;
                        case "content-length": web.ContentLength = long.Parse(value); break;
                        default: web.Headers.Add(header.Key, value); break;
                    }
                }
            }

            var body = UploadStream ?? (RawData != null ? new MemoryStream(RawData) : null);
            if (body != null)
            {
                using (body)
                {
                    long total = body.Length, uploaded = 0;
                    if (web.ContentLength < 0)
                    {
                        web.ContentLength = total;
                    }
                    using (var requestStream = web.GetRequestStream())
                    {
                        var buffer = new byte[StreamFragmentSize];
                        int read;
                        while (State == HTTPRequestStates.Processing && (read = body.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            requestStream.Write(buffer, 0, read);
                            uploaded += read;
                            OnUploadProgress?.Invoke(this, uploaded, total);
                        }
                    }
                }
            }
            else if (MethodType == HTTPMethods.Post || MethodType == HTTPMethods.Put)
            {
                web.ContentLength = 0;
            }
            if (State != HTTPRequestStates.Processing)
            {
                return null;
            }

            HttpWebResponse webResponse;
            try
            {
                webResponse = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                webResponse = (HttpWebResponse)e.Response;
            }
            using (webResponse)
            using (var stream = webResponse.GetResponseStream())
            {
                var response = new HTTPResponse(webResponse);
                if (OnStreamingData == null)
                {
                    var data = new MemoryStream();
                    stream.CopyTo(data);
                    response.Data = data.ToArray();
                    return response;
                }
                var fragment = new byte[StreamFragmentSize];
                int read;
                while (State == HTTPRequestStates.Processing && (read = stream.Read(fragment, 0, fragment.Length)) > 0)
                {
                    OnStreamingData(this, response, fragment, read);
                }
                return response;
            }
        }
    }
}
