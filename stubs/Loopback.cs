// Routing for the stand-ins: sends the fixed https addresses that GSTReturns names to a stand-in
// on this machine (http://127.0.0.1:port), keeping the path and query, without touching the code.
using System;
using System.Net;
using System.Net.Sockets;

namespace Stubs
{
    public class Loopback : IWebRequestCreate
    {
        private readonly int port;

        private Loopback(int port)
        {
            this.port = port;
        }

        public static void Route(string prefix, int port)
        {
            WebRequest.RegisterPrefix(prefix, new Loopback(port));
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateHttp("http://127.0.0.1:" + port + uri.PathAndQuery);
        }

        /// <summary>Starts an HttpListener on a free loopback port and returns it.</summary>
        public static HttpListener Listen(out int port)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            return listener;
        }
    }
}
