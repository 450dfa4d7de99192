// Replacement of the TELTALIA app server (the real one is not available here): an HttpListener on 127.0.0.1
// answering the routes of every area (classes implementing IServerArea), one request at a time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace TELTALIA.Server
{
    public class AppServer
    {
        private readonly ServerRoutes _routes = new ServerRoutes();
        private HttpListener _listener;
        private Thread _thread;

        public AppServer()
        {
            foreach (var type in typeof(AppServer).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(IServerArea).IsAssignableFrom(t)))
            {
                ((IServerArea)Activator.CreateInstance(type)).Register(_routes);
            }
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(listen) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>State the areas share (accounts, shop ...): for a test's own calls, e.g. to set an article paid.</summary>
        public T Shared<T>() where T : new()
        {
            return _routes.Shared<T>();
        }

        public void Stop()
        {
            _listener.Close();
            _thread.Join();
        }

        private void listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                handle(context);
            }
        }

        private void handle(HttpListenerContext context)
        {
            ServerResponse response;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var request = new ServerRequest(context.Request, body.ToArray());
                response = _routes.Dispatch(request) ?? ServerResponse.Error(404, "No route for " + request.Method + " " + request.Path);
            }
            catch (Exception e)
            {
                response = ServerResponse.Error(500, e.Message.Replace('\r', ' ').Replace('\n', ' '));
            }

            try
            {
                context.Response.StatusCode = response.StatusCode;
                if (response.StatusDescription != null)
                {
                    context.Response.StatusDescription = response.StatusDescription;
                }
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort(); // the client went away
            }
        }
    }
}
