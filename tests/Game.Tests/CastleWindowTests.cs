using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CastleWindowTests
    {
        static cuiWindow ManagedTopWindow()
        {
            cuiWindowManager_Unity manager = CastleTests.StartWindowManager();
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            top.Size = new Vector2i(Screen.width, Screen.height);
            manager.setTopWindow(top);
            return top;
        }

        static void Press(KeyCode key)
        {
            Engine.KeyDown(key);
            Engine.Frame();
            Engine.KeyUp(key);
            Engine.Frame();
        }

        static void Click(float x, float y)
        {
            Engine.MouseMove(x, y);
            Engine.MouseDown(0);
            Engine.Frame();
            Engine.MouseUp(0);
            Engine.Frame();
        }

        [Fact]
        public void APathWithAMissingSegmentFindsNoWindow()
        {
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            cuiWindow item = cuiWindow.makeWindow(cuiWindow.makeWindow(top, "Menu"), "Item");

            Assert.Same(item, top.getWindowByPath("Menu:Item"));
            Assert.Null(top.getWindowByPath("Menu:Missing"));
            Assert.Null(top.getWindowByPath<cuiWindow>("Menu:Missing"));
        }

        [Fact]
        public void AClickOrTheDownArrowPutsTheCursorAtTheTextUnderIt()
        {
            cuiWindow top = ManagedTopWindow();
            cuiTextField field = cuiTextField.makeTextField(top, "abcdef", "Field");
            field.Pos = new Vector2i(100, 300);
            field.Size = new Vector2i(200, 30);
            cuiTextArea area = cuiTextArea.makeTextArea(top, "abc\ndef\nghi", "Area");
            area.Pos = new Vector2i(100, 100);
            area.Size = new Vector2i(200, 100);

            top.WindowManager.setWindowFocus(field);
            Click(290, 310);
            Assert.Equal(6, field.CursorPosition);
            // After the cursor the drawn text holds its mark: "|abcdef", a click between a and b
            field.CursorPosition = 0;
            Click(116, 310);
            Assert.Equal(1, field.CursorPosition);

            top.WindowManager.setWindowFocus(area);
            Click(112, 126);
            Assert.Equal(5, area.CursorPosition);
            Press(KeyCode.DownArrow);
            Assert.Equal(9, area.CursorPosition);
        }

        [Fact]
        public void SelectingARadioButtonFromCodeReleasesTheOtherInAnExclusiveGroup()
        {
            cuiRadioButtonGroup group = cuiRadioButtonGroup.makeRadioButtonGroup(ManagedTopWindow(), "", "Group");
            cuiRadioButton.makeRadioButton(group, "A", "a");
            cuiRadioButton.makeRadioButton(group, "B", "b");

            group.CurrentSelection = group.getButton(0);
            group.CurrentSelection = group.getButton(1);

            Assert.Equal(cuiButton.ButtonState.Normal, group.getButton(0).State);
            Assert.Equal(cuiButton.ButtonState.Depressed, group.getButton(1).State);
        }

        [Fact]
        public void AScreenRelativeWidthOnlyPositionSetsXAndKeepsY()
        {
            cuiWindow panel = cuiWindow.makeWindow(ManagedTopWindow(), "Panel");
            panel.Pos = new Vector2i(100, 50);
            cuiWindow window = cuiWindow.makeWindow(panel, "Window");
            window.Pos = new Vector2i(7, 9);

            new cuiStylerScreenRelative { Target = window }.setPos(cuiStylerScreenRelative.RelativeOptions.WIDTHONLY, new Vector2f(0.5f, 0.25f));

            Assert.Equal(new Vector2i(Screen.width / 2 - 100, 9), window.Pos);
        }

        [Fact]
        public void AScrollingWindowScrollsByItsPaneAndPlacesAChildAtTheScreenPositionGiven()
        {
            cuiScrollingWindow scroll = cuiScrollingWindow.makeScrollingWindow(ManagedTopWindow(), "Scroll");
            scroll.Size = new Vector2i(100, 100);
            cuiWindow child = cuiWindow.makeWindow(scroll, "Child");
            scroll.ScrollSize = new Vector2i(100, 400);

            scroll.scrollPercent(new Vector2f(0, 1));
            Assert.Equal(new Vector2i(0, 100), scroll.ScrollPos);
            child.ScreenPos = new Vector2i(30, 40);
            Assert.Equal(new Vector2i(30, 40), child.ScreenPos);
        }

        [Fact]
        public void AColumnGroupSpreadsItsButtonsDownItsHeight()
        {
            cuiRadioButtonGroupLegacy column = cuiRadioButtonGroupLegacy.makeColumn(ManagedTopWindow(), 3);
            column.Size = new Vector2i(60, 300);

            Assert.Equal(new Vector2i(0, 200), column.getButton(2).Pos);
        }

        [Fact]
        public void AfterACommentLeavesItsStackTheNextSlidesBackToTheStacksScreenPosition()
        {
            cuiWindow panel = cuiWindow.makeWindow(ManagedTopWindow(), "Panel");
            panel.Pos = new Vector2i(200, 100);
            cuiWindow first = cuiWindow.makeWindow(panel, "First"), second = cuiWindow.makeWindow(panel, "Second");
            first.Pos = new Vector2i(10, 10);
            second.Pos = new Vector2i(10, 20);
            first.Size = second.Size = new Vector2i(100, 50);
            cauCommentStackManager stacks = new cauCommentStackManager();
            stacks.sortComment(first);
            stacks.sortComment(second);

            first.Show = false;
            for (int i = 0; i < 60; i++)
                Engine.Frame();
            Assert.Equal(new Vector2i(210, 110), second.ScreenPos);
        }

        [Fact]
        public void TheSignInScreensGuestButtonTakesTheForgotPasswordButtonsPlace()
        {
            cuiWindow top = ManagedTopWindow();
            AuthenticateUser_GUI screen = new AuthenticateUser_GUI(top.WindowManager, null);
            screen.ShowGuestButton = true;
            screen.start();

            cuiWindow login = screen.TopWindow.getWindowByName("Authenication.Login");
            Assert.Same(login, screen.TopWindow.getWindowByFocus(login.ScreenPos + login.Size / 2));
            Assert.Equal(screen.TopWindow.getWindowByName("Authenication.ForgotPassword").Pos, screen.TopWindow.getWindowByName("Authenication.GuestLogin").Pos);
        }

        [Fact]
        public void TheLetterIReachesTheKeyEvents()
        {
            cuiWindow top = ManagedTopWindow();
            bool down = false;
            top.WindowManager.OnKeyEvent += key => down |= key.keyDown(Defines.Keycode.I);

            Press(KeyCode.I);
            Assert.True(down);
        }

        [Fact]
        public void ATexturedWindowKeepsATextureMadeAtRunTime()
        {
            cuiTexturedWindow_Unity window = cuiTexturedWindow_Unity.makeTexturedWindow_Unity(ManagedTopWindow(), "Picture");
            Texture2D made = new Texture2D(32, 16);

            window.setTexture(made);
            Assert.Same(made, window.getTexture());
        }
    }
}
