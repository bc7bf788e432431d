using System;
using System.IO;
using System.Linq;
using Castle;
using Castle.Units;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class CastleTests
    {
        [Fact]
        public void EventsAtOrAboveThePriorityThresholdAreAppendedToTheSessionFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "castle-events-" + Guid.NewGuid());
            cmManager.SetPriorityThreshold(cmEvent.EventPriority.MID);
            cmManager.AddWriter(new cmWriter_Local(dir, "testapp"));

            cmManager.AddEvent("Test.kept", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.MID, cmEvent.EventInstance.INSTANCE, "a click", "button 1");
            cmManager.AddEvent("Test.dropped", cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.LOW, cmEvent.EventInstance.INSTANCE, "a click", "button 2");

            string[] lines = File.ReadAllLines(Directory.GetFiles(dir, "testapp_*.session").Single());
            Assert.StartsWith("'sessionID','Time','Priority','ID'", lines[0]);
            string row = lines.Single(l => l.Contains("Test.kept"));
            Assert.Contains("`MID`,`Test.kept`,`INSTANCE`,`a click`,`button 1`,`USER_ACTION`", row);
            Assert.DoesNotContain(lines, l => l.Contains("Test.dropped"));
        }

        [Fact]
        public void TextLoadedFromValueResolvesReferencesToOtherTexts()
        {
            dtManager dt = dtManager.getDTManager();
            dt.loadSourceFromValue("<castle_dynamictext>"
                + "<text><uid>Test.Name</uid><value>Osy</value></text>"
                + "<text><uid>Test.Greeting</uid><value>Hello $Test.Name, and $$5</value></text>"
                + "</castle_dynamictext>");

            Assert.Equal("Hello Osy, and $5", dt.getTextValue("Test.Greeting"));

            dt.getText("Test.Name").RawValue = "Bob";
            Assert.Equal("Hello Bob, and $5", dt.getTextValue("Test.Greeting"));
        }

        [Fact]
        public void TheWindowManagerPassesClicksToButtonsAndTypingToTheFocusedField()
        {
            Engine.Reset();
            cuiWindowManager_Unity manager = null;
            Engine.Build(() => manager = new GameObject("Castle").AddComponent<cuiWindowManager_Unity>());
            Engine.Frame();
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            top.Size = new Vector2i(Screen.width, Screen.height);
            cuiButton button = cuiButton.makeButton(top, "Press", "Button");
            button.Pos = new Vector2i(100, 100);
            button.Size = new Vector2i(200, 50);
            cuiTextField field = cuiTextField.makeTextField(top, string.Empty, "Field");
            field.Pos = new Vector2i(100, 300);
            field.Size = new Vector2i(200, 30);
            manager.setTopWindow(top);
            int clicks = 0;
            button.onClickDelegate += sender => clicks++;

            foreach (int y in new[] { 120, 200 })
            {
                Engine.MouseMove(150, y);
                Engine.MouseDown(0);
                Engine.Frame();
                Engine.MouseUp(0);
                Engine.Frame();
                Assert.Equal(1, clicks);
            }

            manager.setWindowFocus(field);
            foreach (char c in "osy")
            {
                Engine.Type(c.ToString());
                Engine.Frame();
            }
            Assert.Equal("osy", field.Value);
            Assert.Contains("osy|", Engine.VisibleTexts());
        }
    }
}
