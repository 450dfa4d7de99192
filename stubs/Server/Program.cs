// Replacement of the TELTALIA app server (the real one is not available here): the console start.
// Port: first argument, else TELTALIA_SERVER_PORT, else 5080. Runs until Ctrl+C.
using System;
using System.Threading;

namespace TELTALIA.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TELTALIA_SERVER_PORT");
            var port = string.IsNullOrEmpty(portText) ? 5080 : int.Parse(portText);
            var server = new AppServer();
            server.Start(port);
            Console.WriteLine("TELTALIA server listening on http://127.0.0.1:" + port + "/");
            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            stopped.WaitOne();
            server.Stop();
        }
    }
}
