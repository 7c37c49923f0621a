// Stand-in for ZentaVia's REST server (the project's own, not in this repository), on localhost:
// POST /login checks the user code and password hash against users.json and answers the user with a new
// sessionKey, kept in sessions.txt (else 401); POST /huts needs such a session's Cookie (else 401) and appends each hut to
// received-huts.json, a line each; GET …/version answers the newest app version it was started with.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace ZentaVia.Server
{
    public sealed class FieldServer : IDisposable
    {
        readonly HttpListener listener = new();
        readonly string version, received, sessions;

        public FieldServer(string url, string version, string folder)
        {
            this.version = version;
            received = Path.Combine(folder, "received-huts.json");
            sessions = Path.Combine(folder, "sessions.txt");
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            string Setting(string name, string otherwise) =>
                args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? otherwise;
            var url = Setting("--url", "http://localhost:5080");
            using var server = new FieldServer(url, Setting("--version", "1.0.0"), Setting("--data", "."));
            Console.WriteLine($"ZentaVia server stand-in on {url}, app version {server.version}, huts in {server.received}");
            Thread.Sleep(Timeout.Infinite);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                var request = context.Request;
                var body = new StreamReader(request.InputStream).ReadToEnd();
                var (status, answer) = request.HttpMethod == "GET" && request.Url.AbsolutePath.EndsWith("/version") ? (200, version)
                    : request.HttpMethod != "POST" ? (404, "")
                    : request.Url.AbsolutePath == "/login" ? Login(body)
                    : request.Url.AbsolutePath == "/huts" ? Huts(request, body)
                    : (404, "");
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        (int, string) Login(string body)
        {
            var user = JsonNode.Parse(body);
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json"))).AsArray();
            if (!users.Any(u => (string)u["userCode"] == (string)user["userCode"] && (string)u["password"] == (string)user["password"]))
                return (401, "");
            var sessionKey = Guid.NewGuid().ToString("N");
            File.AppendAllText(sessions, $"{sessionKey} {user["userCode"]}\n");
            user["sessionKey"] = sessionKey;
            return (200, user.ToJsonString());
        }

        (int, string) Huts(HttpListenerRequest request, string body)
        {
            var session = $"{request.Cookies["sessionKey"]?.Value} {request.Cookies["userCode"]?.Value}";
            if (!File.Exists(sessions) || !File.ReadLines(sessions).Contains(session))
                return (401, "");
            File.AppendAllText(received, JsonNode.Parse(body).ToJsonString() + "\n");
            return (200, "");
        }

        public void Dispose() => listener.Close();
    }
}
