// Stand-in for the content server (Login, Clients, Client/{id}, File/{mediaId}/{formatId}), serving a content folder over HTTP on localhost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;

namespace Stubs
{
    public class ContentServer : IDisposable
    {
        public static string DefaultContentDir => Path.Combine(AppContext.BaseDirectory, "content");

        private readonly string _user;
        private readonly string _password;
        private HttpListener _listener;

        public string ContentDir { get; }
        public int Port { get; private set; }
        public string BaseUrl => "http://localhost:" + Port + "/";
        public Action<string> Log { get; set; }

        /// <summary>
        /// Port 0 picks a free port on Start.
        /// </summary>
        public ContentServer(string contentDir = null, int port = 0, string user = "renlavel", string password = "renlavel")
        {
            ContentDir = contentDir ?? DefaultContentDir;
            Port = port;
            _user = user;
            _password = password;
        }

        public void Start()
        {
            if (Port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var listener = _listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            Task.Run(() => Loop(listener));
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            listener?.Close();
        }

        public void Dispose() => Stop();

        private async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            try
            {
                var (body, contentType) = Route(context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(), context.Request);
                if (body == null)
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("Not found");
                    contentType = "text/plain";
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                status = 500;
                context.Response.StatusCode = status;
                Log?.Invoke(e.ToString());
            }
            finally
            {
                Log?.Invoke(status + " " + context.Request.Url.PathAndQuery);
                try { context.Response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Routes under /Api/v{n}/ as ServerInfoProvider builds them (Login takes a POSTed form); a null body is a 404.
        /// </summary>
        private (byte[], string) Route(string[] path, HttpListenerRequest request)
        {
            if (path.Length < 3 || path[0] != "Api" || !path[1].StartsWith("v"))
                return (null, null);
            var args = path.Skip(3).ToArray();
            switch (path[2])
            {
                case "Login" when args.Length == 0 && request.HttpMethod == "POST":
                    var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                    return Text(form["username"] == _user && form["password"] == _password ? "OK" : "Refused");
                case "Clients" when args.Length == 0:
                    var venues = LoadVenues().Values;
                    var clients = new Data
                    {
                        ApiVersion = venues.Select(v => v.ApiVersion).FirstOrDefault(),
                        RootId = CoreGuids.ClientsFolder,
                        Formats = new List<MediaFormatMetadata>(),
                        Nodes = venues.Select(v => v.Nodes.Single(n => n.SemanticId == NodeSemantic.Client.Id)).ToList()
                    };
                    return (Encoding.UTF8.GetBytes(DataSerializationHelper.Serialize(clients)), "application/xml");
                case "Client" when args.Length == 1 && Guid.TryParse(args[0], out var clientId):
                    var venue = LoadVenues().FirstOrDefault(v => v.Value.RootId == clientId).Key;
                    return venue == null ? (null, null) : (File.ReadAllBytes(venue), "application/xml");
                case "File" when args.Length == 2 && Guid.TryParse(args[0], out var mediaId) && int.TryParse(args[1], out var formatId):
                    var media = LoadVenues().Values.SelectMany(v => v.Nodes).SelectMany(n => n.Medias ?? new List<MediaData>()).FirstOrDefault(m => m.Id == mediaId);
                    var file = media == null || !MediaFormat.IdsFromMask(media.AvailableFormatsMask).Contains(formatId) ? null
                        : Directory.GetFiles(Path.Combine(ContentDir, "media"), mediaId + ".*").FirstOrDefault();
                    return file == null ? (null, null) : (File.ReadAllBytes(file), media.ContentTypeName ?? "application/octet-stream");
                default:
                    return (null, null);
            }
        }

        /// <summary>
        /// Each venue is one data file in the content folder, read anew on every request.
        /// </summary>
        private Dictionary<string, Data> LoadVenues()
        {
            return Directory.GetFiles(ContentDir, "*.xml").OrderBy(f => f)
                .ToDictionary(f => f, f => DataSerializationHelper.Deserialize<Data>(File.ReadAllText(f)));
        }

        private static (byte[], string) Text(string text) => (Encoding.UTF8.GetBytes(text), "text/plain");
    }
}
