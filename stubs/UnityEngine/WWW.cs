// Stand-in for the Unity engine (engine not available here): the old WWW download, a real GET on a worker thread.
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool _done;

        public WWW(string url)
        {
            Task.Run(() =>
            {
                try { bytes = Networking.UnityWebRequest.Fetch(url, out long _); }
                catch (Exception e) { error = e.Message; bytes = new byte[0]; }
                _done = true;
            });
        }

        public bool isDone => _done;
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting => !_done;

        public void Dispose() { }
    }
}
