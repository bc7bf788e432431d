// Stand-in for the learning-platform server: what it keeps across restarts (<data>/state.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SableServer
{
    public class AttemptRecord
    {
        public string User { get; set; }
        public string AppKey { get; set; }
        public string Created { get; set; }
    }

    public class ProgressRecord
    {
        public string User { get; set; }
        public string AuthToken { get; set; }
        public string Date { get; set; }
        public string Data { get; set; }
    }

    public class ServerState
    {
        public int NextAttempt { get; set; } = 1;
        public int NextSession { get; set; } = 1;

        // Keyed by attempt number (as text, the form the client sends it back in).
        public Dictionary<string, AttemptRecord> Attempts { get; set; } = new Dictionary<string, AttemptRecord>();
        public Dictionary<string, ProgressRecord> Progress { get; set; } = new Dictionary<string, ProgressRecord>();

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            WriteIndented = true,
        };

        public static ServerState Load(string path)
        {
            if (!File.Exists(path))
            {
                return new ServerState();
            }
            ServerState state = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(path), Options);
            return state ?? new ServerState();
        }

        // The caller holds the server's lock. Written to a temporary file first, so that a
        // crash while writing leaves the previous state whole.
        public void Save(string path)
        {
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(this, Options));
            File.Move(temp, path, true);
        }
    }
}
