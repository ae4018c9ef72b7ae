// Stand-in for the game's servers (time, offers, festival, tracking, score and binding).
// They are not rebuilt: one small HTTP/1.1 server on 127.0.0.1 answers the requests the game's
// scripts make, from the data files in ServerData/ beside it. The hosts named in the scripts
// reach it as a proxy through the standard http_proxy setting, so each route is keyed by the
// host and path of the absolute URL in the request line; a "*" path segment matches any one
// segment. https_proxy points here too, so an https request reaches no outside host: this plain
// HTTP server refuses its tunnel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServerStandIn
{
    public class Request
    {
        public string Method;
        public Uri Url;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];
        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body = new byte[0];

        public static Response Text(string text, int status = 200)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Response Bytes(byte[] bytes)
        {
            return new Response { ContentType = "application/octet-stream", Body = bytes };
        }
    }

    public partial class GameServers : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Dictionary<string, Func<Request, Response>> routes = new Dictionary<string, Func<Request, Response>>();
        private Thread thread;
        private volatile bool running;

        /// <summary>Every request answered, in order ("GET http://host/path").</summary>
        public readonly List<string> Log = new List<string>();

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public string ProxyUrl { get { return "http://127.0.0.1:" + Port; } }

        public static string DataFolder { get { return Path.Combine(AppContext.BaseDirectory, "ServerData"); } }

        public GameServers()
        {
            // TimeManager's and NetworkTime's time hosts.
            foreach (var host in new[] { "time.example", "timeserver.example" })
                Route(host, "/time", r => Response.Text(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()));
            OfferAndFestivalRoutes();
            TrackingRoutes();
            SocialRoutes();
        }

        // Each set of routes is in its own file beside this one.
        partial void OfferAndFestivalRoutes();
        partial void TrackingRoutes();
        partial void SocialRoutes();

        /// <summary>Answers host + path (the query string aside) with the handler.</summary>
        public void Route(string host, string path, Func<Request, Response> handler)
        {
            lock (routes)
                routes[host.ToLowerInvariant() + path] = handler;
        }

        public GameServers Start()
        {
            listener.Start();
            running = true;
            thread = new Thread(Serve) { IsBackground = true, Name = "GameServers" };
            thread.Start();
            return this;
        }

        /// <summary>Starts the servers and points http_proxy and https_proxy at them.</summary>
        public static GameServers StartAsProxy()
        {
            var servers = new GameServers().Start();
            Environment.SetEnvironmentVariable("http_proxy", servers.ProxyUrl);
            Environment.SetEnvironmentVariable("https_proxy", servers.ProxyUrl);
            return servers;
        }

        public void Dispose()
        {
            // Read before Stop: a stopped listener no longer knows its port.
            string url = ProxyUrl;
            running = false;
            listener.Stop();
            foreach (string name in new[] { "http_proxy", "https_proxy" })
            {
                if (Environment.GetEnvironmentVariable(name) == url)
                    Environment.SetEnvironmentVariable(name, null);
            }
        }

        private void Serve()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        private void Handle(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var request = Read(stream);
                    if (request == null)
                        return;
                    Response response;
                    Func<Request, Response> handler;
                    lock (routes)
                        handler = Find(request.Url.Host.ToLowerInvariant() + request.Url.AbsolutePath);
                    response = handler != null ? handler(request) : Response.Text("Not Found", 404);
                    lock (Log)
                        Log.Add(request.Method + " " + request.Url + " " + response.Status);
                    Write(stream, response);
                }
                catch (Exception e)
                {
                    try { Write(stream, Response.Text(e.Message, 500)); } catch { }
                }
            }
        }

        // An exact route, else the first whose "*" segments match any segment.
        private Func<Request, Response> Find(string key)
        {
            Func<Request, Response> handler;
            if (routes.TryGetValue(key, out handler))
                return handler;
            string[] parts = key.Split('/');
            foreach (var route in routes)
            {
                string[] pattern = route.Key.Split('/');
                if (pattern.Length == parts.Length && pattern.Select((p, i) => p == "*" || p == parts[i]).All(m => m))
                    return route.Value;
            }
            return null;
        }

        private static Request Read(Stream stream)
        {
            var head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                    break;
            }
            var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
            var first = lines[0].Split(' ');
            if (first.Length < 2)
                return null;
            var request = new Request { Method = first[0] };
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                    request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            string host;
            request.Headers.TryGetValue("Host", out host);
            request.Url = first[1].StartsWith("http", StringComparison.OrdinalIgnoreCase) ? new Uri(first[1]) : new Uri("http://" + host + first[1]);
            string length;
            if (request.Headers.TryGetValue("Content-Length", out length))
            {
                request.Body = new byte[int.Parse(length)];
                int read = 0;
                while (read < request.Body.Length)
                {
                    int n = stream.Read(request.Body, read, request.Body.Length - read);
                    if (n <= 0)
                        break;
                    read += n;
                }
            }
            return request;
        }

        private static void Write(Stream stream, Response response)
        {
            var head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                response.Status, response.Status == 200 ? "OK" : response.Status == 404 ? "Not Found" : "Error", response.ContentType, response.Body.Length);
            var bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }
    }
}
