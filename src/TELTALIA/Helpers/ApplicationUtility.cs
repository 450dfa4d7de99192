/*
 * Checks whether the host and port in the application's ServerURL accept a TCP connection within
 * three seconds.
 */
using System;
using System.Net.Sockets;

namespace TELTALIA.Helpers
{
    public class ApplicationUtility
    {
        private readonly IHCVApplication _application;

        public ApplicationUtility(IHCVApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// True when the app server answers a connection within 3 seconds.
        /// </summary>
        public bool IsConnectionAviable()
        {
            // ServerURL must parse as an absolute URI; otherwise new Uri throws, and it does so
            // outside the try.
            var server = new Uri(_application.ServerURL);
            using (var client = new TcpClient())
            {
                try
                {
                    // Wait returns false on timeout, while a refused or failed connect surfaces
                    // from Wait as an AggregateException.
                    return client.ConnectAsync(server.Host, server.Port).Wait(3000) && client.Connected;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }
    }
}
