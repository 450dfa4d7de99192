// Stand-in for the Unity engine (engine not available here): UnityWebRequest doing real GETs of file:// and
// http(s) URLs through System.Net on a worker thread; audio downloads are decoded into an AudioClip.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// SendWebRequest runs Fetch on a thread-pool task and sets responseCode, result and error from
    /// its outcome; it sets isDone on the request and on the returned operation last. A
    /// WebException carrying an HTTP response becomes a protocol error, and one without becomes a
    /// connection error. Fetched bytes go to the DownloadHandler, which decodes audio into an
    /// AudioClip.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; }
        public DownloadHandler downloadHandler { get; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        volatile bool _done;
        public bool isDone => _done;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(() =>
            {
                try
                {
                    byte[] bytes = Fetch(url, out long code);
                    responseCode = code;
                    downloadHandler.Receive(bytes);
                    result = Result.Success;
                }
                catch (WebException e)
                {
                    responseCode = (long?)(e.Response as HttpWebResponse)?.StatusCode ?? 0;
                    result = responseCode > 0 ? Result.ProtocolError : Result.ConnectionError;
                    error = responseCode > 0 ? "HTTP/1.1 " + responseCode + " " + (e.Response as HttpWebResponse)?.StatusDescription : e.Message;
                }
                catch (IOException e)
                {
                    result = Result.ConnectionError;
                    error = e.Message;
                }
                catch (Exception e)
                {
                    result = Result.DataProcessingError;
                    error = e.Message;
                }
                op.isDone = _done = true;
            });
            return op;
        }

        /// <summary>GET of a file:// or http(s) URL (a plain path is read as a file).</summary>
        internal static byte[] Fetch(string url, out long code)
        {
            code = 0;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.IsFile)
                return File.ReadAllBytes(uri != null ? uri.LocalPath : url);
            var request = (HttpWebRequest)WebRequest.Create(uri);
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var ms = new MemoryStream())
            {
                code = (long)response.StatusCode;
                response.GetResponseStream().CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Dispose does nothing here, whereas Unity's frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public abstract class DownloadHandler
    {
        internal abstract void Receive(byte[] bytes);
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly AudioType _type;
        AudioClip _clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { _type = audioType; }

        internal override void Receive(byte[] bytes)
        {
            _clip = AudioDecoder.Decode(bytes, _type);
        }

        public AudioClip audioClip => _clip;

        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, new DownloadHandlerAudioClip(uri, audioType));
    }
}
