// Stand-in for the learning-platform server: the HTTP endpoints that the game's client code
// (cmSableAPI, cmWebConnection_SableAPI(_v2), and the research API connections) talks to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace SableServer
{
    public class Server
    {
        class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public string Body = "";
            public string Note = "";
        }

        class BadRequestException : Exception
        {
            public BadRequestException(string message) : base(message) { }
        }

        class TokenInfo
        {
            public string User;
            public string AppKey;
        }

        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions
        {
            // Keeps <, >, & and ' as they are; the client's own JSON reader is plain.
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        readonly string accountsFile;
        readonly string dataDir;
        readonly object gate = new object();
        readonly Dictionary<string, TokenInfo> tokens = new Dictionary<string, TokenInfo>();
        ServerState state;
        HttpListener listener;
        Thread acceptThread;

        public int Port { get; private set; }

        string StatePath { get { return Path.Combine(dataDir, "state.json"); } }
        string MetricsLog { get { return Path.Combine(dataDir, "metrics.log"); } }
        string ResearchLog { get { return Path.Combine(dataDir, "research_metrics.log"); } }

        // A port of 0 picks a free one; Port tells which after Start.
        public Server(int port, string accountsFile, string dataDir)
        {
            Port = port;
            this.accountsFile = accountsFile;
            this.dataDir = dataDir;
        }

        public void Start()
        {
            if (!File.Exists(accountsFile))
            {
                throw new FileNotFoundException("accounts file not found", accountsFile);
            }
            Directory.CreateDirectory(dataDir);
            state = ServerState.Load(StatePath);

            if (Port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();

            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "SableServer accept" };
            acceptThread.Start();
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            acceptThread.Join();
            listener = null;
        }

        void AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return; // Stop() closed the listener
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            Reply reply;
            try
            {
                reply = Route(request.HttpMethod, path, request);
            }
            catch (Exception ex) when (ex is JsonException || ex is BadRequestException)
            {
                reply = Json(new JsonObject { ["message"] = "Malformed request: " + ex.Message });
                reply.Status = 400;
                reply.Note = "400 malformed";
            }
            catch (Exception ex)
            {
                reply = Json(new JsonObject { ["message"] = "Server error" });
                reply.Status = 500;
                reply.Note = "500 " + ex.GetType().Name + ": " + ex.Message;
            }

            Console.WriteLine(request.HttpMethod + " " + path + " " + reply.Note);
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // the client went away, or Stop() closed the listener while the reply was being written
            }
        }

        Reply Route(string method, string path, HttpListenerRequest request)
        {
            if (EndsWith(path, "/validateLogin.php")) return Post(method) ?? ValidateLogin(ReadForm(request));
            if (EndsWith(path, "/getSession.php")) return Post(method) ?? GetSession(ReadForm(request));
            if (EndsWith(path, "/addMetric.php")) return Post(method) ?? AddMetric(ReadForm(request));

            switch (path)
            {
                case "/api/v1/tokens":
                    return Post(method) ?? Authenticate(ReadJson(request));
                case "/api/v1/assignments":
                    return Post(method) ?? NewAttempt(ReadJson(request));
                case "/api/v1/metrics":
                    return Post(method) ?? Metrics(ReadJson(request));
                case "/api/v1/assignments/save_progress":
                case "/api/v1/assignments/get_progress":
                    return Post(method) ?? DataStore(ReadJson(request));
            }
            Reply missing = Json(new JsonObject { ["message"] = "Not found" });
            missing.Status = 404;
            missing.Note = "404";
            return missing;
        }

        static bool EndsWith(string path, string page)
        {
            return path.EndsWith(page, StringComparison.OrdinalIgnoreCase);
        }

        // Null when the method is POST, so that the caller goes on to the handler.
        static Reply Post(string method)
        {
            return method == "POST" ? null : NotAllowed();
        }

        static Reply NotAllowed()
        {
            Reply reply = Json(new JsonObject { ["message"] = "Method not allowed" });
            reply.Status = 405;
            reply.Note = "405";
            return reply;
        }

        // ---- learning-platform API (JSON) ----

        Reply Authenticate(JsonElement body)
        {
            string user = Text(body, "username");
            string password = Text(body, "password");
            string serverTime = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);

            if (user == null || password == null || !AccountMatches(user.Trim(), password))
            {
                return Json(new JsonObject { ["message"] = "Invalid login name or password", ["server_time"] = serverTime },
                    "refused " + (user ?? "(no username)"));
            }

            string token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(20));
            lock (gate)
            {
                tokens[token] = new TokenInfo { User = user.Trim(), AppKey = Text(body, "app_key") };
            }
            return Json(new JsonObject { ["token"] = token, ["message"] = "success", ["server_time"] = serverTime },
                "user " + user.Trim());
        }

        Reply NewAttempt(JsonElement body)
        {
            TokenInfo who = FindToken(Text(body, "auth_token"));
            if (who == null)
            {
                return Json(new JsonObject { ["message"] = "Invalid token" }, "invalid token");
            }
            int id;
            lock (gate)
            {
                id = state.NextAttempt++;
                state.Attempts[id.ToString(CultureInfo.InvariantCulture)] = new AttemptRecord
                {
                    User = who.User,
                    AppKey = Text(body, "app_key") ?? who.AppKey,
                    Created = Now(),
                };
                state.Save(StatePath);
            }
            return Json(new JsonObject { ["assignment_attempt_id"] = id, ["message"] = "success" },
                "user " + who.User + " attempt " + id);
        }

        Reply Metrics(JsonElement body)
        {
            TokenInfo who = FindToken(Text(body, "auth_token"));
            if (who == null)
            {
                return Json(new JsonObject { ["message"] = "Invalid token", ["count"] = 0, ["messages"] = new JsonArray() },
                    "invalid token");
            }
            if (!body.TryGetProperty("tuples", out JsonElement tuples) || tuples.ValueKind != JsonValueKind.Array)
            {
                return Json(new JsonObject { ["message"] = "Missing tuples", ["count"] = 0, ["messages"] = new JsonArray() },
                    "user " + who.User + " no tuples");
            }

            string attempt = Text(body, "assignment_attempt_id") ?? "";
            string received = Now();
            StringBuilder lines = new StringBuilder();
            JsonArray messages = new JsonArray();
            int count = 0;
            int index = 0;
            foreach (JsonElement tuple in tuples.EnumerateArray())
            {
                if (tuple.ValueKind != JsonValueKind.Object)
                {
                    messages.Add("tuple " + index + " is not an object");
                    index++;
                    continue;
                }
                JsonObject line = new JsonObject
                {
                    ["received"] = received,
                    ["user"] = who.User,
                    ["assignment_attempt_id"] = attempt,
                };
                foreach (JsonProperty field in tuple.EnumerateObject())
                {
                    line[field.Name] = JsonNode.Parse(field.Value.GetRawText());
                }
                lines.Append(line.ToJsonString(JsonOut)).Append('\n');
                count++;
                index++;
            }
            lock (gate)
            {
                File.AppendAllText(MetricsLog, lines.ToString());
            }
            return Json(new JsonObject { ["message"] = "received", ["count"] = count, ["messages"] = messages },
                "user " + who.User + " attempt " + (attempt.Length > 0 ? attempt : "(none)") + " " + count + " tuples");
        }

        // Store, retrieve and list arrive on either of the two progress paths.
        Reply DataStore(JsonElement body)
        {
            TokenInfo who = FindToken(Text(body, "auth_token"));
            if (who == null)
            {
                return Json(new JsonObject { ["message"] = "Invalid token" }, "invalid token");
            }
            string kind = Text(body, "request_type");
            string attempt = Text(body, "attempt_id");

            if (kind == "list")
            {
                JsonArray packages = new JsonArray();
                lock (gate)
                {
                    List<KeyValuePair<string, ProgressRecord>> entries = new List<KeyValuePair<string, ProgressRecord>>(state.Progress);
                    entries.Sort((a, b) => AttemptOrder(a.Key, b.Key));
                    foreach (KeyValuePair<string, ProgressRecord> entry in entries)
                    {
                        if (entry.Value.User == who.User)
                        {
                            packages.Add(new JsonObject
                            {
                                ["date"] = entry.Value.Date,
                                ["auth_token"] = entry.Value.AuthToken,
                                ["attempt_id"] = entry.Key,
                            });
                        }
                    }
                }
                return Json(new JsonObject { ["message"] = "success", ["packages"] = packages },
                    "user " + who.User + " list " + packages.Count);
            }
            if (kind != "store" && kind != "retrieve")
            {
                return Json(new JsonObject { ["message"] = "Unknown request_type" }, "user " + who.User + " request_type " + kind);
            }
            if (string.IsNullOrEmpty(attempt))
            {
                return Json(new JsonObject { ["message"] = "Missing attempt_id" }, "user " + who.User + " " + kind + " no attempt");
            }

            lock (gate)
            {
                // An attempt is its user's: the one who asked for it, or else who first stored under it.
                string owner = state.Attempts.TryGetValue(attempt, out AttemptRecord issued) ? issued.User
                    : state.Progress.TryGetValue(attempt, out ProgressRecord earlier) ? earlier.User : null;
                if (owner != null && owner != who.User)
                {
                    return Json(new JsonObject { ["message"] = "Attempt belongs to another user", ["data"] = "" },
                        "user " + who.User + " " + kind + " attempt " + attempt + " refused");
                }

                if (kind == "store")
                {
                    string data = Text(body, "data");
                    if (data == null)
                    {
                        return Json(new JsonObject { ["message"] = "Missing data" }, "user " + who.User + " store no data");
                    }
                    state.Progress[attempt] = new ProgressRecord
                    {
                        User = who.User,
                        AuthToken = Text(body, "auth_token"),
                        Date = Now(),
                        Data = data,
                    };
                    state.Save(StatePath);
                    return Json(new JsonObject { ["message"] = "success" }, "user " + who.User + " store attempt " + attempt);
                }

                if (!state.Progress.TryGetValue(attempt, out ProgressRecord stored))
                {
                    return Json(new JsonObject { ["message"] = "No data", ["data"] = "" },
                        "user " + who.User + " retrieve attempt " + attempt + " none");
                }
                return Json(new JsonObject { ["message"] = "success", ["data"] = stored.Data },
                    "user " + who.User + " retrieve attempt " + attempt);
            }
        }

        // Attempt ids in number order; ids that are not numbers (the client may send its own) last.
        static int AttemptOrder(string a, string b)
        {
            bool aNumber = long.TryParse(a, out long x);
            bool bNumber = long.TryParse(b, out long y);
            if (aNumber && bNumber) return x.CompareTo(y);
            if (aNumber != bNumber) return aNumber ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        // ---- research API (form bodies, plain text replies) ----

        Reply ValidateLogin(Dictionary<string, string> form)
        {
            string user = Field(form, "loginName");
            bool ok = user != null && Field(form, "password") != null && AccountMatches(user.Trim(), form["password"]);
            return Plain(ok ? "1" : "0", (ok ? "user " : "refused ") + (user ?? "(no loginName)"));
        }

        Reply GetSession(Dictionary<string, string> form)
        {
            string login = Field(form, "login");
            if (login == null || !ReadAccounts().ContainsKey(login.Trim()))
            {
                // Both research clients take any non-empty body as the session ID.
                return Plain("", "refused " + (login ?? "(no login)"));
            }
            int id;
            lock (gate)
            {
                id = state.NextSession++;
                state.Save(StatePath);
            }
            return Plain(id.ToString(CultureInfo.InvariantCulture), "user " + login.Trim() + " session " + id);
        }

        Reply AddMetric(Dictionary<string, string> form)
        {
            JsonObject line = new JsonObject { ["received"] = Now() };
            foreach (KeyValuePair<string, string> field in form)
            {
                line[field.Key] = field.Value;
            }
            lock (gate)
            {
                File.AppendAllText(ResearchLog, line.ToJsonString(JsonOut) + "\n");
            }
            return Plain("1", "session " + (Field(form, "sessionID") ?? "(none)"));
        }

        // ---- helpers ----

        static string Now()
        {
            return DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
        }

        static Reply Json(JsonObject body, string note = "")
        {
            return new Reply { Body = body.ToJsonString(JsonOut), Note = note };
        }

        static Reply Plain(string body, string note)
        {
            return new Reply { ContentType = "text/plain; charset=utf-8", Body = body, Note = note };
        }

        static string ReadBody(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        static JsonElement ReadJson(HttpListenerRequest request)
        {
            using (JsonDocument document = JsonDocument.Parse(ReadBody(request)))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new BadRequestException("the body is not a JSON object");
                }
                return document.RootElement.Clone();
            }
        }

        // A string field as is; a number (the client may send ids either way) as its text.
        static string Text(JsonElement body, string name)
        {
            if (!body.TryGetProperty(name, out JsonElement value)) return null;
            if (value.ValueKind == JsonValueKind.String) return value.GetString();
            if (value.ValueKind == JsonValueKind.Number) return value.GetRawText();
            return null;
        }

        TokenInfo FindToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            lock (gate)
            {
                return tokens.TryGetValue(token, out TokenInfo who) ? who : null;
            }
        }

        // Read at each use, so that an account added to the file works without a restart.
        Dictionary<string, string> ReadAccounts()
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>();
            if (!File.Exists(accountsFile))
            {
                Console.WriteLine("accounts file " + accountsFile + " is missing");
                return accounts;
            }
            foreach (string raw in File.ReadAllLines(accountsFile))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    accounts[parts[0]] = parts[1].ToLowerInvariant();
                }
            }
            return accounts;
        }

        bool AccountMatches(string user, string passwordHash)
        {
            return ReadAccounts().TryGetValue(user, out string hash)
                && string.Equals(hash, passwordHash.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            return form.TryGetValue(name, out string value) ? value : null;
        }

        // Form fields from a POST body. The research clients build bodies by hand (a leading "&"
        // from an empty urlParams, "&db=" from the WebPlayer writer), so empty pieces are skipped.
        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            string text = ReadBody(request);
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string piece in text.Split('&'))
            {
                if (piece.Length == 0) continue;
                int equals = piece.IndexOf('=');
                string key = FormDecode(equals < 0 ? piece : piece.Substring(0, equals));
                string value = equals < 0 ? "" : FormDecode(piece.Substring(equals + 1));
                if (key.Length > 0) form[key] = value;
            }
            return form;
        }

        // The clients escape only three things: a space as %20, "&" as %amp% and a quote as
        // %quot%. Other %XX sequences are decoded as UTF-8 bytes; "+" stays a plus, since no
        // client writes it for a space. The custom escapes are matched before %XX, so "%amp%ab"
        // reads as "&ab".
        static string FormDecode(string text)
        {
            byte[] raw = Encoding.UTF8.GetBytes(text);
            MemoryStream output = new MemoryStream(raw.Length);
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] == '%')
                {
                    if (Matches(raw, i, "%amp%")) { output.WriteByte((byte)'&'); i += 4; continue; }
                    if (Matches(raw, i, "%quot%")) { output.WriteByte((byte)'"'); i += 5; continue; }
                    if (i + 2 < raw.Length && Uri.IsHexDigit((char)raw[i + 1]) && Uri.IsHexDigit((char)raw[i + 2]))
                    {
                        output.WriteByte((byte)Convert.ToInt32(Encoding.ASCII.GetString(raw, i + 1, 2), 16));
                        i += 2;
                        continue;
                    }
                }
                output.WriteByte(raw[i]);
            }
            return Encoding.UTF8.GetString(output.ToArray());
        }

        static bool Matches(byte[] raw, int at, string ascii)
        {
            if (at + ascii.Length > raw.Length) return false;
            for (int k = 0; k < ascii.Length; k++)
            {
                if (raw[at + k] != ascii[k]) return false;
            }
            return true;
        }
    }
}
