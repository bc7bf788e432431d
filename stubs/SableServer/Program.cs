// Stand-in for the learning-platform server: the console start. It serves until Ctrl-C or a
// termination signal.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace SableServer
{
    public static class Program
    {
        const string Usage = "usage: SableServer [--port <n>] [--accounts <file>] [--data <dir>]";

        public static int Main(string[] args)
        {
            int port = 8642;
            string accounts = Path.Combine(AppContext.BaseDirectory, "accounts.txt");
            string data = Path.Combine(Directory.GetCurrentDirectory(), "sable-data");

            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--port" && value != null && int.TryParse(value, out port) && port >= 0 && port <= 65535) { i++; }
                else if (args[i] == "--accounts" && value != null) { accounts = value; i++; }
                else if (args[i] == "--data" && value != null) { data = value; i++; }
                else
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            Server server = new Server(port, Path.GetFullPath(accounts), Path.GetFullPath(data));
            try
            {
                server.Start();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is IOException)
            {
                Console.Error.WriteLine("SableServer cannot start: " + ex.Message);
                return 1;
            }
            Console.WriteLine("SableServer listening on http://127.0.0.1:" + server.Port + "/");

            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; done.Set(); });

            done.Wait();
            server.Stop();
            Console.WriteLine("SableServer stopped");
            return 0;
        }
    }
}
