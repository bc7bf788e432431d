// The host's boot, run in-process as `dotnet run --project host` runs it: scene 0 hands over to the
// title, whose start menu offers a new game when nothing is saved.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HostTests
    {
        [Fact]
        public void BootReachesTheTitleWhoseStartMenuShowsNewGameWithNoSavedProgress()
        {
            Engine.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "host-boot-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(dir, "Data"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Path.Combine(dir, "Persistent"));
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Host.Program.Start("");
                string shown = Host.Program.Run("show");
                Assert.Equal("LVL_TITLE", Application.loadedLevelName);
                Assert.Contains("menu: Start (StartMenu)" + Environment.NewLine + "  NEW GAME" + Environment.NewLine, shown);

                Host.Program.Run("key Return");
                Assert.Equal("LVL_01", Application.loadedLevelName);
                Host.Program.Run("quit");
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
                Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
            }
            Assert.Contains("Scene 0: Boot" + Environment.NewLine + "Scene 1: LVL_TITLE", output.ToString());
            Assert.Contains("Scene 2: LVL_01", output.ToString());
            Assert.DoesNotContain("Exception", output.ToString());
        }
    }
}
