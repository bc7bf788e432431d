// The host stands in for the engine's player program: it boots scene 0, runs the frame loop, reads
// typed commands from standard input, one a line, and prints the game's log, each scene it loads, and
// on "show" what a player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const string Usage = "usage: Host [--boot resolution|sign-in] [--quality 0-5]";

        /// <summary>True once "quit" ran or the game asked to quit.</summary>
        public static bool Done { get; private set; }

        public static int Main(string[] args)
        {
            string boot = string.Empty;
            int quality = 3;
            for (int i = 0; i < args.Length; i += 2)
            {
                if (i + 1 < args.Length && args[i] == "--boot" && (args[i + 1] == "resolution" || args[i + 1] == "sign-in")) boot = args[i + 1];
                else if (!(i + 1 < args.Length && args[i] == "--quality" && int.TryParse(args[i + 1], out quality) && quality >= 0 && quality <= 5)) { Console.Error.WriteLine(Usage); return 2; }
            }

            Start(boot, quality);
            string line;
            while (!Done && (line = Console.ReadLine()) != null) Console.Write(Run(line));
            if (!Done) Run("quit");
            return 0;
        }

        /// <summary>A fresh engine at the quality the player picked (3 by default, 0 the lowest) with the scenes
        /// registered; scene 0 loads and two frames run, in which it hands over to the title and the title's menus start.</summary>
        public static void Start(string boot, int quality = 3)
        {
            Engine.Reset();
            QualitySettings.SetQualityLevel(quality);
            Done = false;
            Engine.SceneLoaded += (index, name) => Console.WriteLine("Scene " + index + ": " + name);
            Scenes.Register(boot);
            Engine.LoadScene(0);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>Runs one command line and returns what it prints besides the log (for "show" the scene,
        /// the active menu and the visible texts; for a bad line, the reason).</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            string[] args = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            KeyCode key;
            int n, x, y;
            float seconds;
            switch (words[0])
            {
                case "key":
                    if (args.Length != 1 || !ParseKey(args[0], out key)) break;
                    Engine.KeyDown(key);
                    Frames(1);
                    Engine.KeyUp(key);
                    return Frames(1);
                case "hold":
                    if (args.Length != 2 || !ParseKey(args[0], out key) || !int.TryParse(args[1], out n) || n < 1) break;
                    Engine.KeyDown(key);
                    Frames(n);
                    Engine.KeyUp(key);
                    return Frames(1);
                case "type":
                    if (rest.Length == 0) break;
                    foreach (char c in rest)
                    {
                        // As a keyboard types, each character's key is pressed too (where it has one).
                        key = (KeyCode)char.ToLowerInvariant(c);
                        bool pressed = Enum.IsDefined(typeof(KeyCode), key);
                        if (pressed) Engine.KeyDown(key);
                        Engine.Type(c.ToString());
                        Frames(1);
                        if (pressed) Engine.KeyUp(key);
                    }
                    return string.Empty;
                case "click":
                    if (args.Length != 2 || !int.TryParse(args[0], out x) || !int.TryParse(args[1], out y)) break;
                    Engine.MouseMove(x, y);
                    Engine.MouseDown(0);
                    Frames(1);
                    Engine.MouseUp(0);
                    return Frames(1);
                case "frames":
                    if (args.Length != 1 || !int.TryParse(args[0], out n) || n < 0) break;
                    return Frames(n);
                case "seconds":
                    if (args.Length != 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0) break;
                    return Frames((int)Math.Round(seconds / Time.unscaledDeltaTime));
                case "show":
                    if (args.Length != 0) break;
                    return Show();
                case "quit":
                    if (args.Length != 0) break;
                    Quit();
                    return string.Empty;
            }
            return "unknown command: " + line.Trim() + Environment.NewLine
                + "commands: key <KeyCode>, hold <KeyCode> <frames>, type <text>, click <x> <y>, frames <n>, seconds <s>, show, quit" + Environment.NewLine;
        }

        static bool ParseKey(string name, out KeyCode key)
        {
            return Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }

        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>Runs frames, each taking its frame time on the clock as well (replies from the network come in
        /// real time), until the game asks to quit.</summary>
        static string Frames(int n)
        {
            double due = clock.Elapsed.TotalSeconds;
            for (int i = 0; i < n && !Done; i++)
            {
                Engine.Frame();
                if (Engine.QuitRequested) Quit();
                due += Time.unscaledDeltaTime;
                double wait = due - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            return string.Empty;
        }

        static void Quit()
        {
            if (Done) return;
            Done = true;
            Engine.Quit();
        }

        /// <summary>The scene, the active menu, then each visible text on its own line.</summary>
        public static string Show()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("scene: " + Application.loadedLevelName);
            GameObject menu = GameObject.Find("Menu");
            GameObject pause = GameObject.Find("PauseMenu");
            if (menu != null && Application.loadedLevelName == "LVL_TITLE")
            {
                string[] active = menu.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
                s.AppendLine("menu: " + MenuManager.currentMenu + " (" + string.Join(", ", active) + ")");
            }
            else s.AppendLine("menu: " + (pause != null ? "pause" : "none"));
            foreach (string text in Engine.VisibleTexts()) s.AppendLine("  " + text.Replace("\n", "\\n"));
            return s.ToString();
        }
    }
}
