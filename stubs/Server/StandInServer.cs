// Stand-in for the game's server: the HTTP side (listener on 127.0.0.1, request log, routing) and the public API
// that the player and the tests use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class StandInServer : IDisposable
    {
        public const int FallbackPort = 8085;

        readonly HttpListener listener;
        readonly Thread loop;
        readonly List<string> log = new List<string>();
        readonly Api api;
        volatile bool stopping;

        public int Port { get; }

        /// <summary>One line per request: method, path, headers, form fields (plus the OTP lines it "sends").</summary>
        public IReadOnlyList<string> Log { get { lock (log) return log.ToList(); } }

        /// <summary>GAME_SERVER_PORT if set to a number, else 8085.</summary>
        public static int DefaultPort()
        {
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            return int.TryParse(env, out int p) && p > 0 ? p : FallbackPort;
        }

        /// <summary>Starts a server on 127.0.0.1:port (0 = the setting, see DefaultPort). Throws if the port is taken.
        /// With a state file it starts from what that file holds (if it exists) and writes each change to it.</summary>
        public static StandInServer Start(int port = 0, string stateFile = null)
        {
            return new StandInServer(port <= 0 ? DefaultPort() : port, stateFile);
        }

        /// <summary>True when something already accepts connections on 127.0.0.1:port.</summary>
        public static bool IsRunning(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    var task = client.ConnectAsync(IPAddress.Loopback, port);
                    return task.Wait(500) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        StandInServer(int port, string stateFile)
        {
            if (IsRunning(port)) throw new InvalidOperationException("Port " + port + " is already in use on 127.0.0.1");
            Port = port;
            api = new Api(DataFolder(), stateFile, Write);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            loop = new Thread(Run) { IsBackground = true, Name = "StandInServer:" + port };
            loop.Start();
        }

        static string DataFolder()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Data");
            if (Directory.Exists(dir)) return dir;
            return Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location) ?? ".", "Data");
        }

        void Write(string line)
        {
            lock (log) log.Add(line);
            Console.Out.WriteLine("[Server] " + line);
        }

        void Run()
        {
            while (!stopping)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                Request req = Request.Read(ctx.Request);
                Write(req.Describe());
                Reply reply = api.Answer(req);
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception e)
            {
                Write("error: " + e.Message);
                try { ctx.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            stopping = true;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        // ---- the only way an account gets VIP days ----
        public void GrantVipDays(int userId, int days) { api.Store.GrantVipDays(userId, days); }

        // ---- plain accessors for tests ----
        public int DaysVip(int userId) { return api.Store.DaysVip(userId); }
        public string LastOtp(string phone) { return api.Store.LastOtp(phone); }
        public float? PartPoint(int profileId, int partId) { return api.Store.PartPoint(profileId, partId); }
        public float? CategoryPoint(int profileId, int stepId) { return api.Store.CategoryPoint(profileId, stepId); }
        public float? CategoryPoint(int profileId, string stepId) { return api.Store.CategoryPoint(profileId, stepId); }
        public float? LiveClassPoint(int profileId, int liveId, int gameId) { return api.Store.LiveClassPoint(profileId, liveId, gameId); }
        public IReadOnlyList<int> UnlockedStickers(int profileId) { return api.Store.UnlockedStickers(profileId); }
        public string Setting(int profileId, string hash, string key) { return api.Store.Setting(profileId, hash, key); }
        public int OrderCount(int userId) { return api.Store.OrderCount(userId); }
        public bool CodeUsed(string code) { return api.Store.CodeUsed(code); }
        public int ProfileOf(int userId) { return api.Store.ProfileOf(userId); }
    }

    /// <summary>One HTTP request as the handlers read it: headers and form fields by name (case-insensitive).</summary>
    sealed class Request
    {
        public string Method;
        public string Path;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Files = new List<string>();

        /// <summary>A parameter from the headers, else from the form fields, else "" (the code sends each one in one place).</summary>
        public string this[string name]
        {
            get
            {
                if (Headers.TryGetValue(name, out string v)) return v;
                if (Form.TryGetValue(name, out v)) return v;
                return "";
            }
        }

        public bool Has(string name) { return Headers.ContainsKey(name) || Form.ContainsKey(name); }

        public static Request Read(HttpListenerRequest r)
        {
            var req = new Request { Method = r.HttpMethod, Path = Uri.UnescapeDataString(r.Url.AbsolutePath) };
            foreach (string key in r.Headers.AllKeys)
                if (key != null) req.Headers[key] = Utf8(r.Headers[key]);
            byte[] body;
            using (var ms = new MemoryStream())
            {
                r.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = r.ContentType ?? "";
            if (body.Length > 0)
            {
                if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)) req.ReadMultipart(body, type);
                else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)) req.ReadUrlEncoded(Encoding.UTF8.GetString(body));
            }
            return req;
        }

        /// <summary>Header bytes arrive as Latin-1 text; UTF-8 sent by the client is decoded back.</summary>
        static string Utf8(string s)
        {
            if (s == null) return "";
            if (s.All(c => c < 128)) return s;
            try
            {
                byte[] b = Encoding.Latin1.GetBytes(s);
                return new UTF8Encoding(false, true).GetString(b);
            }
            catch (Exception) { return s; }
        }

        void ReadUrlEncoded(string text)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? "" : pair.Substring(eq + 1);
                Form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
            }
        }

        void ReadMultipart(byte[] body, string type)
        {
            int bi = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (bi < 0) return;
            string boundary = type.Substring(bi + 9);
            int semi = boundary.IndexOf(';');
            if (semi >= 0) boundary = boundary.Substring(0, semi);
            boundary = boundary.Trim().Trim('"');
            string text = Encoding.Latin1.GetString(body);
            foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0) continue;
                string head = part.Substring(0, split);
                string value = part.Substring(split + 4);
                if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
                string name = DispositionName(head);
                if (name == null) continue;
                if (head.IndexOf("filename=", StringComparison.OrdinalIgnoreCase) >= 0)
                    Files.Add(name + " (" + value.Length + " bytes)");
                else
                    Form[name] = Utf8(value);
            }
        }

        /// <summary>The name parameter of a part's Content-Disposition, quoted or not.</summary>
        static string DispositionName(string head)
        {
            foreach (string piece in head.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string t = piece.Trim();
                if (t.StartsWith("name=", StringComparison.OrdinalIgnoreCase)) return t.Substring(5).Trim('"');
            }
            return null;
        }

        public string Describe()
        {
            var sb = new StringBuilder();
            sb.Append(Method).Append(' ').Append(Path);
            sb.Append(" headers{").Append(string.Join("; ", Headers.Select(h => h.Key + "=" + h.Value))).Append('}');
            if (Form.Count > 0) sb.Append(" form{").Append(string.Join("; ", Form.Select(f => f.Key + "=" + f.Value))).Append('}');
            if (Files.Count > 0) sb.Append(" files{").Append(string.Join("; ", Files)).Append('}');
            return sb.ToString();
        }
    }

    sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body = new byte[0];

        public static Reply Json(JToken token)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(token.ToString(Formatting.None)) };
        }

        public static Reply Bytes(byte[] data, string type)
        {
            return new Reply { Body = data, ContentType = type };
        }

        public static Reply NotFound(string what)
        {
            return new Reply { Status = 404, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes("not found: " + what) };
        }
    }
}
