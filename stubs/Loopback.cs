// Routing and serving for the stand-ins: sends the fixed https addresses that GSTReturns names to a
// stand-in on this machine (http://127.0.0.1:port), keeping the path and query, without touching
// the code, and serves a stand-in's JSON answers there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class Loopback : IWebRequestCreate
    {
        /// <summary>Answers one request; the status is 200 unless the handler sets another.</summary>
        public delegate object Handler(Request request, ref int status);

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

        /// <summary>
        /// Serves the handler's answers as JSON on a free loopback port, one request at a time, and
        /// returns the port. A request that the handler can't read is answered 400. A request
        /// without Content-Length has no body (HTTP/1.1), as the code's body-less POSTs expect.
        /// </summary>
        public static int Serve(Handler handle)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        try
                        {
                            NetworkStream stream = client.GetStream();
                            int status = 200;
                            object answer;
                            try
                            {
                                answer = handle(new Request(stream), ref status);
                            }
                            catch (Exception exp) when (!(exp is IOException))
                            {
                                status = 400;
                                answer = new { message = exp.Message };
                            }
                            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: application/json\r\n"
                                + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(body, 0, body.Length);
                        }
                        catch (IOException)
                        {
                            // The client went away; serve the next one.
                        }
                    }
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }
    }

    /// <summary>One HTTP request as a stand-in reads it.</summary>
    public class Request
    {
        public readonly string Method, Path, Body;
        /// <summary>The query's parameters; the code writes "&amp;&amp;" between them.</summary>
        public readonly Dictionary<string, string> Query;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Request(NetworkStream stream)
        {
            List<byte> head = new List<byte>();
            while (!Encoding.ASCII.GetString(head.ToArray()).EndsWith("\r\n\r\n"))
            {
                int next = stream.ReadByte();
                if (next < 0)
                    throw new IOException("The connection closed before the request's end");
                head.Add((byte)next);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines.Skip(1))
                headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
            if (Header("Expect") == "100-continue")
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            byte[] body = new byte[Header("Content-Length") == "" ? 0 : int.Parse(Header("Content-Length"))];
            for (int read = 0; read < body.Length; )
                read += stream.Read(body, read, body.Length - read);
            Body = Encoding.UTF8.GetString(body);
            Method = lines[0].Split(' ')[0];
            Uri url = new Uri("http://127.0.0.1" + lines[0].Split(' ')[1]);
            Path = url.AbsolutePath;
            Query = url.Query.TrimStart('?').Split('&').Where(a => a.IndexOf('=') > 0)
                .ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => Uri.UnescapeDataString(a.Substring(a.IndexOf('=') + 1)));
        }

        /// <summary>
        /// The body as JSON, read as RFC 8259 has it: Newtonsoft alone also takes a comma before a
        /// closing bracket, which a strict server refuses.
        /// </summary>
        public JToken Json()
        {
            if (Regex.IsMatch(Body, "^(?:[^\"]|\"(?:[^\"\\\\]|\\\\.)*\")*?,\\s*[}\\]]"))
                throw new JsonReaderException("A comma before a closing bracket");
            return JToken.Parse(Body);
        }

        public string Header(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : "";
        }
    }
}
