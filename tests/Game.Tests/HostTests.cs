// The game's jobs through the host, run in-process as `dotnet run --project host` runs them, each from
// a fresh engine and empty data folders.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor and Dispose bracket every test.
    /// Each test gets fresh data folders and captured console output, and ends with a check that
    /// nothing printed an exception.
    /// </summary>
    public class HostTests : IDisposable
    {
        /// <summary>
        /// The real console writer is kept so that Dispose can put it back once capturing is over.
        /// </summary>
        readonly TextWriter console = Console.Out;
        /// <summary>
        /// Collects everything the host prints. Tests search it for scene loads, metrics and
        /// OpenURL lines, and Dispose scans it for exceptions.
        /// </summary>
        readonly StringWriter output = new StringWriter();

        public HostTests()
        {
            // A new GUID folder for each test keeps the saved progress of one test out of the
            // next.
            string dir = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(dir, "Data"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Path.Combine(dir, "Persistent"));
            // Output is redirected before Start so that boot messages, such as the scene list
            // checked in the first test, land in output.
            Console.SetOut(output);
            Host.Program.Start("");
        }

        public void Dispose()
        {
            // Quit runs before the console is restored, so anything printed during shutdown is
            // still scanned below.
            Host.Program.Run("quit");
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
            // (?m) makes ^ match at every line start, so a line beginning with Exception from any
            // step fails the test.
            Assert.DoesNotMatch("(?m)^Exception", output.ToString());
        }

        static string Run(params string[] lines)
        {
            string shown = string.Empty;
            // Concatenates what each host command returns, in order, so one call can run a whole
            // input sequence.
            foreach (string line in lines) shown += Host.Program.Run(line);
            return shown;
        }

        [Fact]
        public void BootReachesTheTitleWhoseStartMenuShowsNewGameWithNoSavedProgress()
        {
            string shown = Run("show");
            Assert.Equal("LVL_TITLE", Application.loadedLevelName);
            // The entry NEW GAME followed directly by a newline holds only while no level is
            // saved. After progress is saved, the later test expects CONTINUE instead.
            Assert.Contains("menu: Start (StartMenu)" + Environment.NewLine + "  NEW GAME" + Environment.NewLine, shown);

            Run("key Return");
            Assert.Equal("LVL_01", Application.loadedLevelName);
            // (.|\n)* spans lines, so this only requires that Boot was logged as scene 0 before
            // the title was logged as scene 1.
            Assert.Matches("Scene 0: Boot(.|\n)*Scene 1: LVL_TITLE", output.ToString());
        }

        [Fact]
        public void TakingEveryStarOfALevelLoadsTheNextAndSavesTheProgress()
        {
            // From the first level, the held arrows steer Osy through every star. Taking the last
            // star must load LVL_02 and store level 2.
            Run("key Return", "seconds 1", "hold RightArrow 35", "hold UpArrow 35", "hold LeftArrow 25", "seconds 1");
            Assert.Equal("LVL_02", Application.loadedLevelName);
            // GetInt returns the default 1 when nothing was saved, so reading 2 proves the
            // progress was written.
            Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("level", 1));

            // The pause object must still be found after two Escapes, and a third Escape must show
            // PAUSED, so repeated toggling leaves the menu working.
            Run("key Escape", "key Escape");
            Assert.NotNull(GameObject.Find("pause"));
            Run("key Escape");
            Assert.Contains("PAUSED", Run("show"));
            // DownArrow and then Return picks the second pause entry, which goes back to the
            // title. CONTINUE showing there means the saved level was read back.
            Run("key DownArrow", "key Return", "seconds 1");
            Assert.Equal("LVL_TITLE", Application.loadedLevelName);
            Assert.Contains("  CONTINUE", Run("show"));
        }

        /// <summary>Starts again with the second level saved, and continues there.</summary>
        static void ContinueAtLevelTwo(int quality = 3)
        {
            // Saving level 2 before rebooting makes the title offer CONTINUE, so Return goes
            // straight to LVL_02. quality is passed to Start, and 0 is used below for the lowest
            // setting.
            PreviewLabs.PlayerPrefs.SetInt("level", 2);
            Host.Program.Start("", quality);
            Run("key Return", "seconds 1");
            Assert.Equal("LVL_02", Application.loadedLevelName);
        }

        [Fact]
        public void TheDemoLeadsTheLevelPastItsLimitInTheLevelSelectToTheBuyMenu()
        {
            // Clicks are in screen pixels. These two hit the level select entry on the title and
            // then the level past the demo's limit.
            Run("click 512 151");
            Assert.Contains("menu: LevelSelect", Run("show"));
            Run("click 512 229");
            Assert.Contains("menu: Buy", Run("show"));
        }

        [Fact]
        public void FinishingTheDemosLastLevelLeadsToTheBuyMenu()
        {
            ContinueAtLevelTwo();
            // Level 2 is the demo's last, so finishing it returns to the title with the Buy menu
            // open instead of loading another level.
            Run("hold LeftArrow 50", "hold DownArrow 40", "seconds 1");
            Assert.Equal("LVL_TITLE", Application.loadedLevelName);
            Assert.Contains("menu: Buy", Run("show"));
        }

        [Fact]
        public void ATutorialTextShowsWhileOsyIsInItsZone()
        {
            Run("key Return", "seconds 1");
            Assert.Contains("Move Osy with the arrow keys and take every star.", Run("show"));
            Run("hold DownArrow 30");
            Assert.DoesNotContain("Move Osy", Run("show"));

            // The key is held directly through Engine rather than with hold, so it stays down
            // while the frames run. That way the wake sound is checked while Osy is still moving,
            // and the key is released afterwards.
            Engine.KeyDown(KeyCode.LeftArrow);
            Run("frames 5");
            Assert.True(Global.osySphere.GetComponent<OsyWakeSFX>().myAudioSource.isPlaying);
            Engine.KeyUp(KeyCode.LeftArrow);
        }

        [Fact]
        public void OsyPushesTheMovableCrystal()
        {
            ContinueAtLevelTwo();
            Transform crystal = GameObject.Find("MovableCrystal").transform;
            Run("hold LeftArrow 35");
            // The message shows where the crystal ended up when the push fell short.
            Assert.True(crystal.position.x < -3, "crystal at " + crystal.position);
        }

        [Fact]
        public void AParticleVentReleasesBitsThatTheWaterSolvates()
        {
            ContinueAtLevelTwo();
            Run("hold LeftArrow 35", "hold UpArrow 35", "seconds 1");
            UnsolvatedEnviroParticle[] bits = GameObject.Find("ParticleVent").GetComponentsInChildren<UnsolvatedEnviroParticle>();
            // Exactly three bits must sit under the vent, and after the extra second each must
            // have its solvatedWater object active.
            Assert.Equal(3, bits.Length);
            Assert.All(bits, bit => Assert.True(bit.solvatedWater.activeSelf));
        }

        [Fact]
        public void AnAbandonedClearDataPromptDoesNotClearTheProgressWhenALinkIsOpened()
        {
            PreviewLabs.PlayerPrefs.SetInt("level", 2);
            Host.Program.Start("");
            Run("click 512 384");
            Assert.Contains("Are you sure you want to delete saved progress?", Run("show"));
            // Escape abandons the delete prompt, and then a link is clicked and Return is pressed.
            // The saved level must still be 2, so the abandoned prompt must not act on that later
            // Return.
            Run("key Escape", "click 512 462", "key Return");

            Assert.Contains("OpenURL: https://example.com/", output.ToString());
            Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("level", 1));

            // Confirming the prompt with Return does clear the progress, so GetInt falls back to
            // its default 1.
            Run("click 512 384", "key Return");
            Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("level", 1));
        }

        [Fact]
        public void AnotherMenuHidesTheIBookPanel()
        {
            MenuManager.singleton.MenuTransition(MenuManager.Menus.iBook);
            MenuManager.singleton.MenuTransition(MenuManager.Menus.Start);
            // Moving from the iBook menu to Start must deactivate the iBook panel's parent.
            Assert.False(MenuManager.singleton.iBookParent.activeSelf);
        }

        [Fact]
        public void LoggingInWithNoConnectionShowsTheLoginAndBackAgain()
        {
            CastleSetup.get().castleConnection = null; // as with CastleUserAuthentication off
            // Opens the login from the title, types the name, moves down to the password, types
            // it, and moves down to confirm. With no connection, the login screen stays up showing
            // its entries and the error.
            Run("click 512 617", "type student", "key DownArrow", "key Return", "type student123", "key DownArrow", "key Return");
            string shown = Run("show");
            Assert.Contains("  LOG IN" + Environment.NewLine, shown);
            Assert.Contains("  BACK" + Environment.NewLine, shown);
            Assert.Contains("Error: Could not connect to server", shown);
            // DownArrow and Return picks BACK to leave the login screen.
            Run("key DownArrow", "key Return");
        }

        [Fact]
        public void DraggingTheMusicSliderSetsTheVolumeOfTheMusicOnTheTitleAndInTheLevels()
        {
            Run("click 512 229", "seconds 2");
            Assert.Contains("menu: Audio", Run("show"));
            // The handle's world position goes through the camera into viewport space, 0 to 1 with
            // y up. It is then scaled to pixels with y flipped to match the host's mouse
            // coordinates.
            Vector3 handle = Camera.main.WorldToViewportPoint(GameObject.Find("MusicSlider").GetComponent<VerticalSlider>().handle.transform.position);
            float x = handle.x * Screen.width, y = (1 - handle.y) * Screen.height;

            Engine.MouseMove(x, y);
            Engine.MouseDown(0);
            Run("frames 1");
            // Dragging 60 pixels down moves the handle, and the volume that results must land
            // strictly inside 0.1 to 0.9.
            Engine.MouseMove(x, y + 60);
            Run("frames 1");
            Engine.MouseUp(0);
            Run("frames 1");

            float volume = PreviewLabs.PlayerPrefs.GetFloat("MusicVolume", 1);
            Assert.InRange(volume, 0.1f, 0.9f);
            // The menu shows the volume as a truncated whole percentage. For example, 0.456 shows
            // as 45.
            Assert.Contains("  " + (int)(volume * 100), Run("show"));
            Assert.Equal(volume, Global.singleton.audio.volume);

            // Escape and then Return leaves the Audio menu and starts the first level. The saved
            // volume must still apply there, with the music playing.
            Run("key Escape", "key Return", "seconds 1");
            Assert.Equal("LVL_01", Application.loadedLevelName);
            Assert.Equal(volume, Global.singleton.audio.volume);
            Assert.True(Global.singleton.audio.isPlaying);
        }

        [Fact]
        public void TheStartMenuShowsTheVersion()
        {
            Assert.Contains("  version 1.0" + Environment.NewLine, Run("show"));
        }

        [Fact]
        public void DyingOnADeathCrystalReportsTheDeathMetric()
        {
            Run("key Return", "seconds 1", "hold LeftArrow 35");
            // The death position text must start with "( -", so only a negative x position is
            // accepted.
            Assert.Contains("metric Osy Died:deathCrystal / Death Position: ( -", output.ToString());
            Run("seconds 3");
            // Three more seconds let the respawn finish, after which Global.respawning must be
            // false.
            Assert.False(Global.respawning);
        }

        [Fact]
        public void TheOxygenVentsBubblesAreLeftOutAtTheLowestQualityOnly()
        {
            ContinueAtLevelTwo();
            Assert.True(GameObject.Find("OxyVent/Bubbles").GetComponent<ParticleSystem>().isPlaying);

            // At quality 0, the vent itself is still built but its Bubbles child is left out.
            ContinueAtLevelTwo(0);
            Assert.NotNull(GameObject.Find("OxyVent"));
            Assert.Null(GameObject.Find("OxyVent/Bubbles"));
        }

        [Fact]
        public void TheNextLevelReusesTheWaterTilesOfThePoolInsteadOfMakingMore()
        {
            Run("key Return", "seconds 1");
            // FindObjectsOfTypeAll also counts inactive objects, so pooled tiles are included. The
            // count stays the same only if the next level made no new tiles.
            int tiles = Resources.FindObjectsOfTypeAll<Solvation>().Length;
            Run("key Escape", "key DownArrow", "key Return", "seconds 1", "key Return", "seconds 1");
            Assert.Equal("LVL_01", Application.loadedLevelName);
            Assert.Equal(tiles, Resources.FindObjectsOfTypeAll<Solvation>().Length);
        }
    }
}
