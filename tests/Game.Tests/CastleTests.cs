/*
 * xUnit tests that drive the Castle text, metrics, sound, layout, session, page-book and window
 * code, with input passed in through Engine calls (MouseMove, MouseDown, Type) and each step
 * followed by Engine.Frame before its result is checked. Much of what is tested sits in
 * process-wide state: dtManager.getDTManager, cmManager, the sound manager, SessionLogManager and
 * static delegates. For that reason the assembly attribute runs tests one at a time, and tests
 * pick distinct uids and Guid-named temp paths. Tests that need a window manager start with
 * StartWindowManager, which CastleWindowTests also calls, and a test that changes shared state
 * undoes it before it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Tests share the singletons named above, so one that adds registrations or static handlers
    /// removes them again, and one that needs a window manager starts a new engine.
    /// </summary>
    public class CastleTests
    {
        /// <summary>A fresh engine with a window manager on a GameObject, started.</summary>
        internal static cuiWindowManager_Unity StartWindowManager()
        {
            // The engine is reset first, so the new manager does not sit beside windows or
            // GameObjects left by an earlier test.
            Engine.Reset();
            cuiWindowManager_Unity manager = null;
            // The component is made inside the Build callback, and the lambda writes it into the
            // captured local, so the caller gets that same instance back.
            Engine.Build(() => manager = new GameObject("Castle").AddComponent<cuiWindowManager_Unity>());
            // One frame runs before the manager is returned, so callers always get a manager that
            // has already been through a frame.
            Engine.Frame();
            return manager;
        }

        [Fact]
        public void EventsAtOrAboveThePriorityThresholdAreAppendedToTheSessionFile()
        {
            // A new Guid-named folder means the single session file found below can only come from
            // this test's writer.
            string dir = Path.Combine(Path.GetTempPath(), "castle-events-" + Guid.NewGuid());
            // With the threshold at MID, the MID event is kept and the LOW event below it is
            // dropped.
            cmManager.SetPriorityThreshold(cmEvent.EventPriority.MID);
            cmManager.AddWriter(new cmWriter_Local(dir, "testapp"));

            cmManager.AddEvent("Test.kept", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.MID, cmEvent.EventInstance.INSTANCE, "a click", "button 1");
            cmManager.AddEvent("Test.dropped", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.LOW, cmEvent.EventInstance.INSTANCE, "a click", "button 2");

            // Single also asserts that the writer made exactly one file matching its "testapp_"
            // prefix and ".session" extension in the folder.
            string[] lines = File.ReadAllLines(Directory.GetFiles(dir, "testapp_*.session").Single());
            // The header names its columns in single quotes, while the data rows quote their
            // fields with backticks.
            Assert.StartsWith("'sessionID','Time','Priority','ID'", lines[0]);
            string row = lines.Single(l => l.Contains("Test.kept"));
            // Field order in a row is priority, uid, instance, description, detail, then event
            // class.
            Assert.Contains("`MID`,`Test.kept`,`INSTANCE`,`a click`,`button 1`,`USER_ACTION`", row);
            Assert.DoesNotContain(lines, l => l.Contains("Test.dropped"));
        }

        [Fact]
        public void TextLoadedFromValueResolvesReferencesToOtherTexts()
        {
            dtManager dt = dtManager.getDTManager();
            // $Test.Name is replaced by the value of that text, and $$ stands for a literal dollar
            // sign: "Hello $Test.Name, and $$5" with Test.Name = "Osy" gives "Hello Osy, and $5".
            dt.loadSourceFromValue("<castle_dynamictext>"
                + "<text><uid>Test.Name</uid><value>Osy</value></text>"
                + "<text><uid>Test.Greeting</uid><value>Hello $Test.Name, and $$5</value></text>"
                + "</castle_dynamictext>");

            Assert.Equal("Hello Osy, and $5", dt.getTextValue("Test.Greeting"));

            // Setting RawValue on the referenced text alone updates the text that refers to it.
            dt.getText("Test.Name").RawValue = "Bob";
            Assert.Equal("Hello Bob, and $5", dt.getTextValue("Test.Greeting"));

            // Two texts that name each other: a change is passed on once, not back and forth without end
            int changes = 0;
            // Test.Pong does not exist yet when Ping is made. The delegate fails the test once ten
            // changes have been seen, so a loop between the two texts stops instead of hanging.
            dtText.makeText("Test.Ping", "a $Test.Pong").addOnValueChangeDelegate(value => Assert.True(++changes < 10));
            // Making Pong completes the cycle; Ping must then be told of one change, as the next
            // line checks.
            dtText.makeText("Test.Pong", "b $Test.Ping");
            Assert.Equal(1, changes);
        }

        [Fact]
        public void ATextRenamedToAFreeUidIsFoundUnderItAlone()
        {
            dtManager dt = dtManager.getDTManager();
            dtText text = dtText.makeText("Test.OldName", "kept");
            // Renaming re-keys the same object: it is found under the new uid, and the old uid is
            // no longer known.
            dt.changeTextUID(text, "Test.NewName");

            Assert.Same(text, dt.getText("Test.NewName"));
            Assert.False(dt.hasText("Test.OldName"));
        }

        [Fact]
        public void UnderACommaDecimalLocaleFractionsAndTimesAreWrittenAndReadInvariantly()
        {
            // The current culture is saved here and restored in finally, so later tests do not run
            // under fi-FI even if an assertion fails.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // fi-FI writes decimals with a comma, so a value written with the current culture
            // would read back as "0,5".
            CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
            try
            {
                cuiWindow top = cuiWindow.makeWindow(null, "Top");
                cuiWindow panel = cuiWindow.makeWindow(top, "Panel");
                panel.RelativePos = new Vector2f(0.5f, 0.25f);
                // The window data is written out and rebuilt under top by cuiFactory. The
                // fractional RelativePos must come back unchanged.
                Assert.Equal(new Vector2f(0.5f, 0.25f), cuiFactory.make(panel.getWindowData(), top).RelativePos);

                cuiStylerAnchorVector3 anchor = new cuiStylerAnchorVector3 { AnchorVector3 = new Vector3(1.5f, 2.25f, 3f) }, read = new cuiStylerAnchorVector3();
                read.setSerialAttributes(anchor.getSerialAttributes());
                Assert.Equal(anchor.AnchorVector3, read.AnchorVector3);

                // A layout written elsewhere, with a decimal point
                cuiStylerAnimation animation = new cuiStylerAnimation();
                // The string "0.5" uses a decimal point. Read under fi-FI, it must still give 0.5
                // and not fail or give a different number.
                animation.setSerialAttributes(new List<cuiAttributePair> { new cuiAttributePair("Speed", "0.5") });
                Assert.Equal(0.5f, animation.Speed);

                cmEvent ev = cmEvent.makeEvent("Test.time", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.HIGH, cmEvent.EventInstance.INSTANCE, "a click", "button");
                // The packet is JSON, and the event's time is sent as tuples[0].client_time.
                string sent = JsonDocument.Parse(cmSableAPI.createMetricPacket("token", "none", new List<cmEvent> { ev })).RootElement.GetProperty("tuples")[0].GetProperty("client_time").GetString();
                string seconds = ev.FullTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // The sent time has a zone offset and whole seconds, so both sides are compared as
                // invariant "yyyy-MM-dd HH:mm:ss" strings.
                Assert.Equal(seconds, DateTime.ParseExact(sent, "ddd, dd MMM yyyy HH:mm:ss zzz", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                // SafeTime must give that same invariant string, whatever the current culture.
                Assert.Equal(seconds, ev.SafeTime);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnXmlFileThatBeginsWithItsDeclarationIsRead()
        {
            string file = Path.Combine(Path.GetTempPath(), "castle-list-" + Guid.NewGuid() + ".xml");
            dtFileList list = new dtFileList();
            // addSample fills the list, so the comparison below checks real entries and not two
            // empty lists.
            list.addSample();
            File.WriteAllText(file, cauSerializer.serializeString(list));

            // Assert.Equal compares the two Files collections item by item.
            Assert.Equal(list.Files, cauSerializer.deserializeFromFile<dtFileList>(file).Files);
        }

        [Fact]
        public void AnUnregisteredSoundLeftToTheCollectorKeepsTheNewSoundUnderItsId()
        {
            casSoundManager mgr = casSoundManager_Unity.getSoundManager();
            // NoInlining keeps the "old" sound's only references inside this local function's
            // frame, so the sound can be collected once the function returns.
            [MethodImpl(MethodImplOptions.NoInlining)]
            void makeAndDrop()
            {
                casSound.makeSound(mgr, "Test.sound", "old");
                // The old sound is unregistered but not otherwise released. Its cleanup is left to
                // the collector.
                mgr.removeSound("Test.sound");
            }
            makeAndDrop();
            casSound current = casSound.makeSound(mgr, "Test.sound", "new");
            // Collecting and waiting for finalizers lets the old sound be finalized after the new
            // one has taken "Test.sound". The assertion shows that this must not remove the new
            // sound's registration.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.Same(current, mgr.getSound("Test.sound"));
            // The sound is removed so it does not stay in the shared sound manager for later
            // tests.
            mgr.removeSound("Test.sound");
        }

        [Fact]
        public void TheWindowManagerPassesClicksToButtonsAndTypingToTheFocusedField()
        {
            cuiWindowManager_Unity manager = StartWindowManager();
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            // The top window covers the whole screen, so every point clicked below lies inside it.
            top.Size = new Vector2i(Screen.width, Screen.height);
            cuiButton button = cuiButton.makeButton(top, "Press", "Button");
            // The button spans x 100 to 300 and y 100 to 150, and the field below spans y 300 to
            // 330.
            button.Pos = new Vector2i(100, 100);
            button.Size = new Vector2i(200, 50);
            cuiTextField field = cuiTextField.makeTextField(top, string.Empty, "Field");
            field.Pos = new Vector2i(100, 300);
            field.Size = new Vector2i(200, 30);
            manager.setTopWindow(top);
            int clicks = 0;
            button.onClickDelegate += sender => clicks++;
            string changed = null;
            field.onValueChange += value => changed = value;

            // y = 120 falls on the button and counts one click. y = 200 falls between the button
            // and the field, so the count must stay at 1.
            foreach (int y in new[] { 120, 200 })
            {
                Engine.MouseMove(150, y);
                // Press and release fall in separate frames, as Click in CastleWindowTests also
                // does.
                Engine.MouseDown(0);
                Engine.Frame();
                Engine.MouseUp(0);
                Engine.Frame();
                Assert.Equal(1, clicks);
            }

            // Typing goes to the focused window, so the field is given focus before any key is
            // sent.
            manager.setWindowFocus(field);
            foreach (char c in "osy")
            {
                Engine.Type(c.ToString());
                Engine.Frame();
            }
            Assert.Equal("osy", field.Value);
            Assert.Equal("osy", changed);
            // The drawn text carries the cursor mark "|" after the typed text.
            Assert.Contains("osy|", Engine.VisibleTexts());
        }

        [Fact]
        public void TheEditorInputCollectorKeepsTheMousePositionOnAFrameWithoutMouseEvents()
        {
            cuiInputCollector_UnityEditor input = new cuiInputCollector_UnityEditor();
            // A single MouseDown at (30, 40) is queued. The first update takes it in, and the
            // second has no mouse event at all.
            input.addUnityEvent(new UnityEngine.Event { type = EventType.MouseDown, button = 0, mousePosition = new Vector2(30, 40) });
            input.update();
            input.update();
            // After a frame with no mouse events, the collector must still report the last
            // position and not reset it.
            Assert.Equal(new Vector2i(30, 40), input.getMousePos(null));
        }

        [Fact]
        public void ALayoutReadsTheLayoutFileItReferences()
        {
            string file = Path.Combine(Path.GetTempPath(), "castle-layout-" + Guid.NewGuid() + ".xml");
            // The referenced file holds a window named Inner with Pos "5,6".
            File.WriteAllText(file, "<castleUiLayout><wdt name=\"Inner\" type=\"cuiWindow\"><wdt-attr key=\"Pos\">5,6</wdt-attr></wdt></castleUiLayout>");
            cuiLayoutReader_XML reader = new cuiLayoutReader_XML();
            // The outer layout's wdt-ref gives the file's path and the name Panel. The assertion
            // shows that the loaded window is found under the name Panel and keeps the Pos from
            // the file.
            reader.loadValue("<castleUiLayout><wdt name=\"Top\" type=\"cuiWindow\"><wdt-ref path=\"" + file + "\" name=\"Panel\"/></wdt></castleUiLayout>");

            Assert.Equal(new Vector2i(5, 6), reader.getTopWindow().getWindowByName("Panel").Pos);
        }

        [Fact]
        public void AMarkedUpTextComesBackFromExportAndImport()
        {
            string file = Path.Combine(Path.GetTempPath(), "castle-texts-" + Guid.NewGuid() + ".xml");
            dtManager dt = dtManager.getDTManager();
            // The value mixes b, i and u tags with the entity &amp;. This is the markup that must
            // survive the save and load.
            dtText text = dtText.makeText("Test.Marked", "Be <b>bold</b>, Tom &amp; Jerry: <i>10</i> <u>up</u>");
            dtWriter_CSharpXML writer = new dtWriter_CSharpXML();
            writer.addText(new List<dtTextInterface> { text });
            writer.saveToPath(file);
            // The text is removed before loading, so the text read back comes from the file and
            // not from the earlier object.
            dt.removeText(text);

            dt.loadSourceFromPath(file);
            // DomValue keeps the markup and the entity exactly as written.
            Assert.Equal("Be <b>bold</b>, Tom &amp; Jerry: <i>10</i> <u>up</u>", dt.getText("Test.Marked").DomValue);
            // getTextValue drops the tags and turns &amp; into &.
            Assert.Equal("Be bold, Tom & Jerry: 10 up", dt.getTextValue("Test.Marked"));
            // Index 1 falls on c, not on the empty <b></b> between a and c.
            Assert.Equal("c", new TextDOM("a<b></b>c").getNodeAtIndex(1).text);
        }

        [Fact]
        public void ASavedSessionRestoresAWindowsPositionAndATextAtLoad()
        {
            cuiWindowManager_Unity manager = StartWindowManager();
            // The save path points to a new Guid-named temp location, so this test's save is not
            // mixed with files from other runs.
            SessionLogManager.get().DefaultSavePath = Path.Combine(Path.GetTempPath(), "castle-session-" + Guid.NewGuid());
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            cuiWindow panel = cuiWindow.makeWindow(top, "Panel");
            panel.Pos = new Vector2i(10, 20);
            manager.setTopWindow(top);
            dtText title = dtText.makeText("Test.Title", "Saved");

            SessionLogManager.defaultSaveAllSession();
            panel.Pos = new Vector2i(300, 400);
            title.RawValue = "Changed";
            // Loading must put back both the window position and the text value saved before the
            // changes just above.
            SessionLogManager.defaultLoadAllSession();

            Assert.Equal(new Vector2i(10, 20), panel.Pos);
            Assert.Equal("Saved", title.Value);
        }

        [Fact]
        public void APageHandedToABookOrToATabIsKeptThere()
        {
            // A page added last to an empty book is found at index 0.
            cauPageController page = new cauPageController_Base();
            cauBookController book = new cauBookController_Base();
            book.addPageLast(page);
            Assert.Same(page, book.getPage(0));

            cauTabbedBookController tabs = new cauTabbedBookController_Base();
            tabs.addTab("Intro", 0);
            tabs.addPageToOrder("Intro", 0, page);
            Assert.Same(page, tabs.getPage("Intro", 0));
            Assert.Equal(1, tabs.getTotalPageCount());
            cauPageController second = new cauPageController_Base();
            // Adding at order 0, where a page already is, inserts: second takes index 0 and the
            // first page moves to index 1.
            tabs.addPageToOrder("Intro", 0, second);
            Assert.Same(second, tabs.getPage("Intro", 0));
            Assert.Same(page, tabs.getPage("Intro", 1));
            tabs.removeTab("Intro");
            // Removing the only tab leaves getTabs empty.
            Assert.Empty(tabs.getTabs());
        }

        [Fact]
        public void APageAddedToATabNotYetListedCreatesTheTab()
        {
            cauPageController first = new cauPageController_Base(), second = new cauPageController_Base();
            cauTabbedBookController tabs = new cauTabbedBookController_Base();
            tabs.addTab("Intro", 0);

            // A tab that is not listed yet is made and added after the existing ones, giving the
            // order Intro, Extra.
            tabs.addPageToOrder("Extra", 0, first);
            // The int overload names the tab by the number's text, so 5 is listed as "5" and found
            // again by getPage(5, 0).
            tabs.addPageToOrder(5, 0, second);
            Assert.Equal(new[] { "Intro", "Extra", "5" }, tabs.getTabs());
            Assert.Same(first, tabs.getPage("Extra", 0));
            Assert.Same(second, tabs.getPage(5, 0));
        }

        class Page : cauPage
        {
            /// <summary>
            /// Each page uses the shared dtManager.
            /// </summary>
            public Page(cauBook book, cuiWindow parent) : base(book, parent, dtManager.getDTManager()) { }
        }

        /// <summary>A book whose books and pages are added by name; Logs keeps them for leaving the session log.</summary>
        class Book : cauBook
        {
            /// <summary>
            /// The list is static and collects every Book and Page made through this class, so a
            /// test can deregister them all from SessionLogManager when it ends.
            /// </summary>
            public static readonly List<SessionLog> Logs = new List<SessionLog>();
            /// <summary>
            /// Each book gets its own top window named "Book", sized 100 by 100.
            /// </summary>
            public Book(cauBook parent) : base(parent, cuiWindow.makeWindow(null, "Book"), dtManager.getDTManager(), new Vector2i(100, 100)) { Logs.Add(this); }
            /// <summary>
            /// Books are keyed by name, so adding a second book under the same name replaces the
            /// first. Add returns this so calls can be chained.
            /// </summary>
            public Book Add(string name, Book book) { bookDict[name] = book; return this; }
            public Book Add(string name)
            {
                // Pages are built on the book's pagesTopWindow.
                pageDict[name] = new Page(this, pagesTopWindow);
                Logs.Add(pageDict[name]);
                return this;
            }
        }

        [Fact]
        public void ABookOpensANestedPathAndStepsBackFromAnUnknownPage()
        {
            Book root = new Book(null), outer = new Book(root), inner = new Book(outer);
            // The tree that results is root, then Outer (with page Start and book Inner), then
            // Inner's pages First and Second.
            root.Add("Outer", outer.Add("Start").Add("Inner", inner.Add("First").Add("Second")));

            // Each colon-separated segment opens the next book down, and the last segment names
            // the page.
            root.openURL("Outer:Inner:Second");
            Assert.Equal("Second", inner.getCurrentPage());
            // Page sets no window name, so its top window has the name "InsertYourPageName".
            Assert.Equal("InsertYourPageName", inner.getPage("Second").getTopWindow().Name);
            inner.showPage("Missing");
            inner.ShowPreviousPage();
            // After an unknown page is shown and then a step back is taken, the current name is
            // still "Missing", and there is no page object for it.
            Assert.Equal("Missing", inner.getCurrentPage());
            Assert.Null(inner.getCurrentPageObject());
            // Deregistering keeps these books and pages out of later tests' session saves and
            // loads.
            Book.Logs.ForEach(SessionLogManager.deregister);
        }

        [Fact]
        public void AResourceProviderMadeAfterTheFirstLookupIsFound()
        {
            Engine.Reset();
            foreach (string name in new[] { "First", "Second" })
            {
                caResourceProvider provider = new GameObject(name).AddComponent<caResourceProvider>();
                // Each provider holds one texture named after the loop's name, for example
                // "Second.png".
                provider.resources = new UnityEngine.Object[] { new Texture2D(1, 1) { name = name + ".png" } };
                provider.alternateNames = new string[0];
                // On the second pass, a provider made after the first lookup must still be found.
                Assert.Same(provider.resources[0], caResourceProvider.getResource(name + ".png"));
                UnityEngine.Object.Destroy(provider.gameObject);
                // The frame lets the Destroy take effect before the next provider is made.
                Engine.Frame();
            }
        }

        [Fact]
        public void TheLayoutEditorControlAndA3DManagerStartAndLeaveCleanly()
        {
            Engine.Reset();
            // Adding the component must also give it a WysWidget.
            Assert.NotNull(new GameObject("Editor").AddComponent<CastleLayoutEditorControl>().WysWidget);

            int[] layers = new int[2];
            for (int i = 0; i < 2; i++)
            {
                cuiWindowManager_Unity3DOrtho manager = new GameObject("Castle3D").AddComponent<cuiWindowManager_Unity3DOrtho>();
                Engine.Frame();
                // Each manager is made, run for a frame, and destroyed in turn, and the layer each
                // one picked is recorded.
                layers[i] = manager.CASTLE_LAYER;
                UnityEngine.Object.Destroy(manager.gameObject);
                Engine.Frame();
            }
            // The setting is put back to UNITY_GUI before the assertion, so later tests get it
            // whether or not the assertion passes.
            Defines.UseCastleImpl = Defines.CastleImplementation.UNITY_GUI;
            Assert.Equal(layers[0], layers[1]);
        }

        [Fact]
        public void ARemovedOrReplacedPageLeavesTheBooksGroup()
        {
            cauPageController first = new cauPageController_Base(), second = new cauPageController_Base();
            cauBookController book = new cauBookController_Base();
            book.addPageToOrder(1, first);
            // setPageOrder puts second at order 1 in place of first, so first is no longer in the
            // book.
            book.setPageOrder(1, second);
            Assert.False(book.has(first));

            book.remove(second);
            Assert.False(book.has(second));
            // With its last page removed, the book's group is empty.
            Assert.Empty(book.getGroup());
        }

        [Fact]
        public void TheCoroutineAgentRunsItsProcessOverFrames()
        {
            Engine.Reset();
            List<object> steps = new List<object>();
            // The process records its param, yields null, and then records a second step. Two
            // frames are run so both steps are done before the check.
            IEnumerator process(CoroutineAgentInterface sender, object param)
            {
                steps.Add(param);
                yield return null;
                steps.Add("next frame");
            }

            CoroutineAgent_Unity.makeAgent().startCoroutine(process, "start");
            Engine.Frame();
            Engine.Frame();
            Assert.Equal(new object[] { "start", "next frame" }, steps);
        }

        [Fact]
        public void TheMobileFieldAndAreaTakeTheOnScreenKeyboardsText()
        {
            cuiWindowManager_Unity manager = StartWindowManager();
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            cuiTextField_MobileUnity3D field = cuiTextField_MobileUnity3D.makeTextField_MobileUnity3D(top, string.Empty, "Mobile");
            manager.setTopWindow(top);
            int closed = 0;
            cuiVirtualKeyboard.onKeyboardCloseDelegate onClose = () => closed++;
            // The close event is static, so the handler is removed again below to keep later tests
            // from counting closes.
            cuiVirtualKeyboard.onKeyboardCloseEvent += onClose;

            manager.setWindowFocus(field);
            // The "\n" ends the input, which must close the keyboard exactly once.
            foreach (string typed in new[] { "o", "s", "y", "\n" })
            {
                Engine.Type(typed);
                Engine.Frame();
            }
            cuiVirtualKeyboard.onKeyboardCloseEvent -= onClose;
            cuiTextArea_MobileUnity3D area = cuiTextArea_MobileUnity3D.makeTextArea_MoblieUnity3D(top, string.Empty, "MobileArea");
            manager.setWindowFocus(area);
            // All of "bit" is typed in a single frame.
            Engine.Type("bit");
            Engine.Frame();
            // Out of the manager before the next test's reset: its OnDestroy would destroy the field, whose 3D anchor asks for a manager gone by then.
            manager.setTopWindow(null);
            Assert.Equal("osy", field.Value);
            Assert.Equal(1, closed);
            Assert.Equal("bit", area.Value);
        }
    }
}
