/*
 * Exercises the game's learning-platform connections against a SableServer.Server listening on
 * loopback. Most tests write a server.conf for one server type, rebuild a scene holding the window
 * manager and CastleSetup, and use the connection CastleSetup made. Requests finish
 * asynchronously, so FramesUntil and HostFramesUntil keep advancing frames until a reply flag, a
 * connection state or a server file shows the outcome. What arrived is read back from the files
 * the server writes, such as metrics.log, research_metrics.log and state.json. The later tests
 * drive the whole host through its screens and check that stored progress reaches PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Castle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The learning-platform connections, each built by CastleSetup from a server.conf that points at a
    /// stand-in server started on a free loopback port for the test.</summary>
    public class PlatformTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so each test gets its own accounts file, server
        /// folder and data folders.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "platform-" + Guid.NewGuid());
        readonly SableServer.Server server;

        public PlatformTests()
        {
            Directory.CreateDirectory(dir);
            string accounts = Path.Combine(dir, "accounts.txt");
            // Each account line holds the name and the lowercase hex SHA-256 of the ASCII
            // password. Signing in with student123 must match it, and any other password must not.
            File.WriteAllText(accounts, "student " + Convert.ToHexString(SHA256.HashData(Encoding.ASCII.GetBytes("student123"))).ToLowerInvariant() + "\n");
            // The files the server writes go under dir/server, which is where ServerFile reads
            // them.
            server = new SableServer.Server(0, accounts, Path.Combine(dir, "server"));
            server.Start();
            // The game's data folders point into this test's directory, so server.conf and saved
            // progress stay separate from other tests.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(dir, "data"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Path.Combine(dir, "persistent"));
        }

        /// <summary>
        /// Some tests stop the server themselves, so for them Stop runs a second time here.
        /// </summary>
        public void Dispose() { server.Stop(); }

        /// <summary>Writes server.conf for the server type, pointing at the test's server.</summary>
        void WriteServerConf(cmConfiguration.ServerType type)
        {
            // Port is read only after Start, so this URL has the port actually in use. Each kind
            // of request then gets its own path under that base.
            string url = "http://127.0.0.1:" + server.Port;
            cmConfiguration.Write(Path.Combine(Application.dataPath, cmConfiguration.CONF_NAME), new cmConfiguration
            {
                Server = type, ServerURL = url + "/research", AuthenticationURL = url + "/api/v1/tokens",
                AssignmentURL = url + "/api/v1/assignments", MetricURL = url + "/api/v1/metrics",
                SaveDataURL = url + "/api/v1/assignments/save_progress", DataSaveURL = url + "/api/v1/assignments/get_progress"
            });
        }

        /// <summary>Writes server.conf, and starts a scene with the window manager and CastleSetup.</summary>
        cmWebConnectionInterface Connect(cmConfiguration.ServerType type)
        {
            WriteServerConf(type);
            Engine.Reset();
            Engine.Build(() =>
            {
                GameObject managers = new GameObject("Managers");
                managers.AddComponent<cuiWindowManager_Unity>();
                CastleSetup setup = managers.AddComponent<CastleSetup>();
                setup.applicationStub = "osy";
                setup.EventPriorityThreshold = cmEvent.EventPriority.MID;
            });
            // This frame must run before castleConnection is read, so that CastleSetup has had its
            // first update in the new scene.
            Engine.Frame();
            return CastleSetup.get().castleConnection;
        }

        /// <summary>Runs frames until the condition holds, for at most 20 seconds.</summary>
        static void FramesUntil(Func<bool> condition)
        {
            // The deadline is wall-clock time, since the reply depends on the server and not on a
            // frame count. The assert fails with timed out instead of looping forever, and the 20
            // ms sleep gives the server time between frames.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Engine.Frame();
                Thread.Sleep(20);
            }
        }

        cmWebConnectionInterface SignIn(cmConfiguration.ServerType type, string password)
        {
            cmWebConnectionInterface connection = Connect(type);
            connection.startAuthenication("student", password);
            // ATTEMPT_AUTH is the in-progress state. Any other state means the attempt ended in
            // success, failure or no server.
            FramesUntil(() => connection.AuthenticationStatus != cmWebConnectionState.ATTEMPT_AUTH);
            return connection;
        }

        string ServerFile(string name)
        {
            string path = Path.Combine(dir, "server", name);
            // A missing file reads as empty, so Contains checks inside the loops keep waiting
            // until the server has written the file.
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        [Fact]
        public void SignInWithTheRightPasswordSucceeds()
        {
            cmWebConnectionInterface connection = SignIn(cmConfiguration.ServerType.SABLEv2, "student123");
            Assert.Equal(cmWebConnectionState.AUTH_SUCCESS, connection.AuthenticationStatus);
            Assert.False(string.IsNullOrEmpty(connection.SessionToken));
        }

        [Fact]
        public void SignInWithAWrongPasswordOrNoServerFails()
        {
            Assert.Equal(cmWebConnectionState.AUTH_FAILED, SignIn(cmConfiguration.ServerType.SABLEv2, "wrong").AuthenticationStatus);

            server.Stop();
            // With the server stopped, the right password yields CANNOT_FIND_SERVER, which is kept
            // distinct from AUTH_FAILED.
            Assert.Equal(cmWebConnectionState.CANNOT_FIND_SERVER, SignIn(cmConfiguration.ServerType.SABLEv2, "student123").AuthenticationStatus);
        }

        [Fact]
        public void AnAssignmentAttemptIsNumberedByTheServer()
        {
            cmWebConnectionInterface connection = SignIn(cmConfiguration.ServerType.SABLEv2, "student123");
            string replied = null;
            // A failure is mapped to the text failed, so replied leaves null on any reply, good or
            // bad.
            connection.onAssignmentRequestReply += (sender, success, id) => replied = success ? id : "failed";
            connection.requestAssignmentID();
            FramesUntil(() => replied != null);
            // The server numbers this first attempt 1, and the connection must also hand that ID
            // to SessionLogManager.
            Assert.Equal("1", replied);
            Assert.Equal("1", SessionLogManager.SessionID);
        }

        [Fact]
        public void MetricEventsAreReceivedByTheServer()
        {
            SignIn(cmConfiguration.ServerType.SABLEv2, "student123");
            cmManager.AddEvent("Test.v2metric", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.HIGH, cmEvent.EventInstance.INSTANCE, "a click", "button");
            // There is no assert after this. The test passes once the event name appears in
            // metrics.log, and FramesUntil fails it after 20 seconds otherwise.
            FramesUntil(() => ServerFile("metrics.log").Contains("Test.v2metric"));
        }

        [Fact]
        public void SavedProgressLoadsBackAndIsListed()
        {
            cmWebConnection_SableAPI_v2 connection = (cmWebConnection_SableAPI_v2)SignIn(cmConfiguration.ServerType.SABLEv2, "student123");
            connection.assignAssignmentID("5");
            cmSableAPI.StoreDatePacketReply? stored = null;
            cmPacket sent = null;
            // The callback receives the packet sent and the reply. Nullable replies let null mean
            // not yet answered.
            connection.saveToDataStore(connection.AssignmentID, "3 0 1 0.5", (p, reply) => { sent = p; stored = reply; });
            FramesUntil(() => stored != null);
            Assert.True(stored.Value.success);
            // The packet's send time must have been set, and its reply time must not come before
            // it.
            Assert.True(sent.TimeSent > DateTime.MinValue && sent.TimeReplied >= sent.TimeSent);

            cmSableAPI.RetrieveDatePacketReply? loaded = null;
            connection.loadFromDataStore("5", (p, reply) => loaded = reply);
            FramesUntil(() => loaded != null);
            Assert.True(loaded.Value.success);
            // Loading by assignment ID 5 must return exactly the string stored under it.
            Assert.Equal("3 0 1 0.5", loaded.Value.data);

            cmSableAPI.ListStoreDataPacketReply? listed = null;
            connection.requestDataStoreList((p, reply) => listed = reply);
            FramesUntil(() => listed != null);
            Assert.True(listed.Value.success);
            // Only the one save made here is listed, since this test's server folder started
            // empty.
            Assert.Single(listed.Value.packages);
        }

        [Theory]
        [InlineData(cmConfiguration.ServerType.SABLEv2)]
        [InlineData(cmConfiguration.ServerType.SABLE)]
        public void AnAccentedLetterIsStoredAndReadBackWhole(cmConfiguration.ServerType type)
        {
            cmWebConnectionInterface connection = SignIn(type, "student123");
            string url = "http://127.0.0.1:" + server.Port + "/api/v1/assignments/save_progress", reply, status;
            string head = "{\"auth_token\":\"" + connection.SessionToken + "\",\"attempt_id\":\"7\",\"request_type\":\"";
            // Raw JSON is posted straight to save_progress, first storing and then retrieving
            // under attempt 7. For both server types the reply must hold café unchanged.
            Assert.True(connection.sendURL(url, head + "store\",\"data\":\"café\"}", out reply, out status));
            connection.sendURL(url, head + "retrieve\"}", out reply, out status);
            Assert.Contains("\"data\":\"café\"", reply);
        }

        [Fact]
        public void AnEmptyPacketQueueThrowsAndStaysUsable()
        {
            cmPacketQueue queue = new cmPacketQueue();
            // dequeue on an empty queue throws. An enqueue from another thread must then finish
            // within 2 seconds, so the failed dequeue must not leave the queue blocked.
            Assert.Throws<InvalidOperationException>(() => queue.dequeue());
            Thread other = new Thread(() => queue.enqueue(new cmPacket())) { IsBackground = true };
            other.Start();
            Assert.True(other.Join(2000));
        }

        [Fact]
        public void SableVersionOneSignsInAndSendsMetrics()
        {
            cmWebConnectionInterface connection = SignIn(cmConfiguration.ServerType.SABLE, "student123");
            Assert.IsType<cmWebConnection_SableAPI>(connection);
            Assert.Equal(cmWebConnectionState.AUTH_SUCCESS, connection.AuthenticationStatus);

            cmManager.AddEvent("Test.v1metric", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.HIGH, cmEvent.EventInstance.INSTANCE, "a click", "button");
            FramesUntil(() => ServerFile("metrics.log").Contains("Test.v1metric"));

            bool? replied = null;
            connection.onAssignmentRequestReply += (sender, success, id) => replied = success;
            // The server is stopped before the request, and the handler must still be called, with
            // success false.
            server.Stop();
            connection.requestAssignmentID();
            FramesUntil(() => replied != null);
            Assert.False(replied.Value);
        }

        [Fact]
        public void ResearchSignsInStartsASessionAndSendsMetrics()
        {
            // Starting with the server down shows that a failed research sign-in leaves the
            // connection able to retry once the server is back.
            server.Stop();
            cmWebConnectionInterface connection = SignIn(cmConfiguration.ServerType.RESEARCH, "student123");
            Assert.Equal(cmWebConnectionState.CANNOT_FIND_SERVER, connection.AuthenticationStatus);
            server.Start();
            connection.startAuthenication("student", "student123");
            FramesUntil(() => connection.AuthenticationStatus != cmWebConnectionState.ATTEMPT_AUTH);
            Assert.Equal(cmWebConnectionState.AUTH_SUCCESS, connection.AuthenticationStatus);
            bool? sessionStarted = null;
            connection.onAssignmentRequestReply += (sender, success, id) => sessionStarted = success;
            connection.requestAssignmentID();
            FramesUntil(() => sessionStarted != null);
            Assert.True(sessionStarted.Value);

            cmManager.AddEvent("Test.researchmetric", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.HIGH, cmEvent.EventInstance.INSTANCE, "a café click", "button");
            FramesUntil(() => ServerFile("research_metrics.log").Contains("Test.researchmetric"));
            // The accented text must also arrive whole in the research log.
            Assert.Contains("a café click", ServerFile("research_metrics.log"));
        }

        [Fact]
        public void TheWebPlayerConnectionTellsEachSignInItsOwnOutcome()
        {
            // The connection Connect returns is not used. makeWebConnection builds the one under
            // test.
            Connect(cmConfiguration.ServerType.RESEARCH);
            server.Stop();
            cmWebConnectionInterface web = cmWebConnection_WebPlayer.makeWebConnection("http://127.0.0.1:" + server.Port + "/research");
            List<cmWebConnectionState> told = new List<cmWebConnectionState>();
            web.onAuthentication += (sender, state) => told.Add(state);
            bool? sessionStarted = null;
            web.onAssignmentRequestReply += (sender, success, id) => sessionStarted = success;
            // Each sign-in waits on AuthenticationDone, so the outcomes are collected one at a
            // time and in order.
            void SignInWeb(string password) { web.startAuthenication("student", password); FramesUntil(() => web.AuthenticationDone); }
            SignInWeb("student123");
            server.Start();
            SignInWeb("student123");
            web.requestAssignmentID();
            FramesUntil(() => sessionStarted != null);
            SignInWeb("wrong");
            // onAuthentication must fire once per attempt with that attempt's own state: no
            // server, then success, then a wrong password.
            Assert.Equal(new[] { cmWebConnectionState.CANNOT_FIND_SERVER, cmWebConnectionState.AUTH_SUCCESS, cmWebConnectionState.AUTH_FAILED }, told);
            Assert.True(sessionStarted);
            // After the last, failed attempt, AuthenticationSuccess must reflect that failure and
            // not the earlier success.
            Assert.False(web.AuthenticationSuccess);
        }

        /// <summary>Boots the host's sign-in screen, types the name and password, and presses Return.</summary>
        string SignInOnScreen(string password)
        {
            WriteServerConf(cmConfiguration.ServerType.SABLEv2);
            // The argument sign-in makes Start boot to the sign-in screen instead of the title.
            Host.Program.Start("sign-in");
            // Tab moves from the name field to the password field.
            foreach (string line in new[] { "type student", "key Tab", "type " + password })
                Host.Program.Run(line);
            // The password field must show one asterisk per character, followed by |.
            Assert.Contains(new string('*', password.Length) + "|", Engine.VisibleTexts());
            Host.Program.Run("key Return");
            // Connecting must be visible as soon as Return is pressed, before any reply is
            // handled.
            Assert.Contains("Connecting", Engine.VisibleTexts());
            // Waits for either outcome, the title loading or an Error text appearing. The returned
            // level name tells which one happened.
            HostFramesUntil(() => Application.loadedLevelName == "LVL_TITLE" || Engine.VisibleTexts().Exists(t => t.StartsWith("Error")));
            return Application.loadedLevelName;
        }

        [Fact]
        public void TheSignInScreenGoesOnToTheTitleWithTheRightPassword()
        {
            Assert.Equal("LVL_TITLE", SignInOnScreen("student123"));
        }

        [Fact]
        public void TheSignInScreenShowsTheErrorForAWrongPassword()
        {
            // A failed sign-in leaves the host on the Boot scene.
            Assert.Equal("Boot", SignInOnScreen("wrong"));
            Assert.Contains("Error: Your login name and password do not match.", Engine.VisibleTexts());
        }

        /// <summary>Runs host frames until the condition holds, for at most 20 seconds.</summary>
        static void HostFramesUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // Unlike FramesUntil, this steps through the host five frames at a time with no
                // sleep.
                Host.Program.Run("frames 5");
            }
        }

        static void SignInFromTheTitleMenu()
        {
            // Clicks the log-in entry on the title, fills in the name and password, and confirms.
            // Then it waits until the shown text says logged in as.
            foreach (string line in new[] { "click 512 617", "type student", "key DownArrow", "key Return", "type student123", "key DownArrow", "key Return" })
                Host.Program.Run(line);
            HostFramesUntil(() => Host.Program.Show().Contains("logged in as"));
        }

        [Fact]
        public void ABootSignInIsTheGamesSignInAndLoadsTheStoredProgress()
        {
            cmWebConnection_SableAPI_v2 connection = (cmWebConnection_SableAPI_v2)SignIn(cmConfiguration.ServerType.SABLEv2, "student123");
            cmSableAPI.StoreDatePacketReply? stored = null;
            // Progress 2 0 1 1 is stored under attempt 4, and the student key is then set to 4, so
            // signing in at boot must load that progress and set level to 2.
            connection.saveToDataStore("4", "2 0 1 1", (p, reply) => stored = reply);
            FramesUntil(() => stored != null);
            PreviewLabs.PlayerPrefs.SetString("student", "4");
            try
            {
                Assert.Equal("LVL_TITLE", SignInOnScreen("student123"));
                HostFramesUntil(() => PreviewLabs.PlayerPrefs.GetInt("level", 1) == 2);
                // Show prints a literal backslash and n between the label and the name, which is
                // matched here as \\n.
                Assert.Contains("logged in as\\nstudent", Host.Program.Show());
            }
            finally
            {
                // Quitting in finally ends the host even when an assert above throws.
                Host.Program.Run("quit");
            }
        }

        [Fact]
        public void ASignedInPlayerStaysSignedInAcrossLevelsAndAfterLogOutTheNextSignInLoadsTheStoredProgress()
        {
            WriteServerConf(cmConfiguration.ServerType.SABLEv2);
            Host.Program.Start("");
            try
            {
                SignInFromTheTitleMenu();
                // The server numbers the first attempt 1, and the game must store it under the
                // student key.
                HostFramesUntil(() => PreviewLabs.PlayerPrefs.GetString("student", "") == "1");

                // Starts the first level and takes every star. This must save 2 0 1 1 to the
                // server's state.json and send an OsyLevel metric.
                foreach (string line in new[] { "key Escape", "key Return", "seconds 1", "hold RightArrow 35", "hold UpArrow 35", "hold LeftArrow 25", "seconds 1" })
                    Host.Program.Run(line);
                Assert.Equal("LVL_02", Application.loadedLevelName);
                HostFramesUntil(() => ServerFile("state.json").Contains("2 0 1 1"));
                HostFramesUntil(() => ServerFile("metrics.log").Contains("OsyLevel"));

                // Goes from the pause menu back to the title, where the player must still be shown
                // as logged in.
                foreach (string line in new[] { "key Escape", "key DownArrow", "key Return", "seconds 1" })
                    Host.Program.Run(line);
                Assert.Contains("logged in as\\nstudent", Host.Program.Show());

                // While signed in, the log-in entry and then the next click log out, which resets
                // the local level to 1.
                foreach (string line in new[] { "click 512 617", "click 512 229" })
                    Host.Program.Run(line);
                Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("level", 1));
                SignInFromTheTitleMenu();
                // Signing in again must load the stored level 2 from the server.
                HostFramesUntil(() => PreviewLabs.PlayerPrefs.GetInt("level", 1) == 2);

                // The connection logged out of no longer sends.
                cmManager.AddEvent("Test.afterLogOut", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.HIGH, cmEvent.EventInstance.INSTANCE, "a click", "button");
                HostFramesUntil(() => ServerFile("metrics.log").Contains("Test.afterLogOut"));
                Host.Program.Run("seconds 3.5");
                // After the event shows up once, 3.5 more seconds run. The event must still appear
                // on exactly one line, so the logged-out connection did not send it as well.
                Assert.Single(ServerFile("metrics.log").Split('\n'), line => line.Contains("Test.afterLogOut"));
            }
            finally
            {
                Host.Program.Run("quit");
            }
        }
    }
}
