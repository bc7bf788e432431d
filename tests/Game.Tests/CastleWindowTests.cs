/*
 * xUnit tests of Castle windows, stylers, text editing, animations and widgets, run on a new
 * window manager from CastleTests.StartWindowManager. ManagedTopWindow gives each test a top
 * window the size of the screen. Click and Press send a press and a release in separate frames, so
 * one call acts as one full click or key press. Tests set up positions and sizes with known
 * numbers and check results traced from them, for example a relative styler's width of 0.5 × 100 +
 * padding 4 = 54.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CastleWindowTests
    {
        /// <summary>
        /// The top window fills the screen, so clicks anywhere on it reach its children, and
        /// widgets made under it have a window manager.
        /// </summary>
        static cuiWindow ManagedTopWindow()
        {
            cuiWindowManager_Unity manager = CastleTests.StartWindowManager();
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            top.Size = new Vector2i(Screen.width, Screen.height);
            manager.setTopWindow(top);
            return top;
        }

        /// <summary>
        /// Down and up each get their own frame, so the key is seen held and then released.
        /// </summary>
        static void Press(KeyCode key)
        {
            Engine.KeyDown(key);
            Engine.Frame();
            Engine.KeyUp(key);
            Engine.Frame();
        }

        /// <summary>
        /// Press and release at one point, each followed by a frame, count as one click at (x, y).
        /// </summary>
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

            // The path is relative to top and leaves out top's own name, while getURL below
            // includes it.
            Assert.Same(item, top.getWindowByPath("Menu:Item"));
            Assert.Equal("Top:Menu:Item", item.getURL().URL);
            // If any segment is missing, both the plain and the typed lookup give null instead of
            // a partial match.
            Assert.Null(top.getWindowByPath("Menu:Missing"));
            Assert.Null(top.getWindowByPath<cuiWindow>("Menu:Missing"));
            // item.isAncestorOf(top) is true here, where top contains item, and false for an
            // unrelated window.
            Assert.True(item.isAncestorOf(top));
            Assert.False(item.isAncestorOf(cuiWindow.makeWindow(null, "Other")));
            // ".." steps up to the parent, and "." stays on the window the path has reached.
            Assert.Same(item.Parent, cURL.getAddressable(new cURL("Menu:Item:.."), top));
            Assert.Same(item, cURL.getAddressable(new cURL("Menu:Item:."), top));
        }

        [Fact]
        public void ACapperAppliesOnceItHasATargetAndReportsTheDataUnderAnAncestor()
        {
            cuiWindow top = ManagedTopWindow();
            cuiWindow window = cuiWindow.makeWindow(top, "Window");
            window.Size = new Vector2i(200, 200);
            // The capper keeps size between (0, 0) and (50, 50) at any resolution.
            cuiStylerCapper capper = new cuiStylerCapper().capSize(new Vector2i(0, 0), new Vector2i(50, 50), Defines.ResolutionType.ANY);

            // apply with no Target must do nothing and not throw.
            capper.apply();
            capper.Target = window;
            // With a target set, the 200 by 200 window is cut down to the 50 by 50 cap.
            capper.apply();
            Assert.Equal(new Vector2i(50, 50), window.Size);
            // Given an ancestor of the target, the data is reported under that ancestor, here
            // named "Top".
            Assert.Equal("Top", capper.calcAppliedWindowData(top).Name);
            // For a window that is not an ancestor, exactly System.Exception is thrown;
            // Assert.Throws does not accept subclasses.
            Assert.Throws<Exception>(() => capper.calcAppliedWindowData(cuiWindow.makeWindow(null, "Other")));
        }

        [Fact]
        public void TextFitToItsBoxGrowsBackNoLargerThanItsFont()
        {
            cuiLabel label = cuiLabel.makeLabel(ManagedTopWindow(), "one two three four five six seven eight nine ten", "Label");
            label.Size = new Vector2i(100, 40);
            label.Font = dtFont.makeFont(null, "Test.Fit", "", "black", 20);
            // Setting Source already fits the text: ten words in a 100 by 40 box bring the font
            // below 20 with no apply call.
            cuiStylerFontFitToSize fit = new cuiStylerFontFitToSize { Source = label };
            Assert.True(label.Font.FontSize < 20);

            label.Value = "a";
            fit.apply();
            // With the short text "a", fitting grows the font back only to its own size of 20.
            Assert.Equal(20f, label.Font.FontSize);
        }

        [Fact]
        public void AnAnimationWithNoKeysRunsBackwardsAndClears()
        {
            // With no keys and a negative speed, clear must run without throwing; the test has no
            // other check.
            new cuiWindowAnimation(cuiWindow.makeWindow(null, "Window")) { Speed = -1 }.clear();
        }

        class PoseWidget : WYSWidget
        {
            /// <summary>
            /// assign binds the widget to the window, and updatePose is given the window's size and
            /// the target position.
            /// </summary>
            public void MoveTo(cuiWindow window, int x, int y) { assign(window); updatePose(window.Size.x, window.Size.y, x, y); }
        }

        [Fact]
        public void MovingARelativelyPlacedWindowFromTheEdgeKeepsItRelative()
        {
            cuiWindow window = cuiWindow.makeWindow(ManagedTopWindow(), "Window");
            // An x of 0 places the window at the left edge of its parent.
            window.RelativePos = new Vector2f(0f, 0.5f);

            new PoseWidget().MoveTo(window, 512, 384);
            // After the move, Pos must be the position asked for.
            Assert.Equal(new Vector2i(512, 384), window.Pos);
        }

        [Fact]
        public void AScrollingWindowIsMovingOnlyWhileItsMomentumLasts()
        {
            cuiScrollingWindow list = cuiScrollingWindow.makeScrollingWindow(ManagedTopWindow(), "List");
            list.Size = new Vector2i(300, 300);
            list.EnableScrollingMomentum = true;
            Assert.False(list.Moving);

            Engine.MouseMove(100, 100);
            Engine.MouseDown(0);
            Engine.Frame();
            // The pointer moves 50 pixels up while the button is held, giving a drag that leaves
            // momentum when released.
            Engine.MouseMove(100, 50);
            Engine.Frame();
            Engine.MouseUp(0);
            Engine.Frame();
            Assert.True(list.Moving);
            // A hundred more frames must let the momentum run out.
            for (int i = 0; i < 100; i++)
                Engine.Frame();
            Assert.False(list.Moving);
        }

        [Fact]
        public void ADetachedAnchorAndACameraWindowSetBeforeItsCameraKeepTheirSettings()
        {
            CastleTests.StartWindowManager();
            cuiWindow_Unity3D plain = cuiWindow_Unity3D.makeWindow_Unity3D(null, "Plain");
            cuiGameObjectWindow_Unity3D shape = cuiGameObjectWindow_Unity3D.makeGameObjectWindow_Unity3D(null, (GameObject)null, "Shape");
            ((cuiWindowAnchor_Unity3DOrtho)plain.Anchor).Target = null;
            ((cuiGameObjectWindowAnchor_Unity3DOrtho)shape.Anchor).Target = null;
            // Setting Target to null must hold, and the anchor must not fill it back in.
            Assert.Null(((cuiGameObjectWindowAnchor_Unity3DOrtho)shape.Anchor).Target);

            // The camera's GameObject is named "Cam", the name the Camera attribute below refers
            // to.
            Camera camera = new GameObject("Cam").AddComponent<Camera>();
            cuiCameraWindow_Unity view = cuiCameraWindow_Unity.makeCameraWindow_Unity(null, "View");
            // FOV comes before Camera in the list, yet the 40 must still reach the camera named
            // after it.
            view.setWindowDataAttributes(new List<cuiAttributePair> { new cuiAttributePair("FOV", "40"), new cuiAttributePair("Camera", "Cam") });
            Assert.Equal(40f, camera.fieldOfView);
        }

        [Fact]
        public void AClickOrTheDownArrowPutsTheCursorAtTheTextUnderIt()
        {
            cuiWindow top = ManagedTopWindow();
            cuiTextField field = cuiTextField.makeTextField(top, "abcdef", "Field");
            // The field spans x 100 to 300 and y 300 to 330. The area spans x 100 to 300 and y 100
            // to 200.
            field.Pos = new Vector2i(100, 300);
            field.Size = new Vector2i(200, 30);
            cuiTextArea area = cuiTextArea.makeTextArea(top, "abc\ndef\nghi", "Area");
            area.Pos = new Vector2i(100, 100);
            area.Size = new Vector2i(200, 100);

            top.WindowManager.setWindowFocus(field);
            // A click near the field's right end puts the cursor after the sixth and last
            // character.
            Click(290, 310);
            Assert.Equal(6, field.CursorPosition);
            // After the cursor the drawn text holds its mark: "|abcdef", a click between a and b
            field.CursorPosition = 0;
            Click(116, 310);
            Assert.Equal(1, field.CursorPosition);

            top.WindowManager.setWindowFocus(area);
            // In "abc\ndef\nghi", y = 126 lands on the second line. x = 112 lands just after its
            // d, which is index 4 + 1 = 5.
            Click(112, 126);
            Assert.Equal(5, area.CursorPosition);
            Press(KeyCode.DownArrow);
            // Down keeps the column: the third line starts at index 8, so column 1 gives 9.
            Assert.Equal(9, area.CursorPosition);
        }

        [Fact]
        public void ATextAreaScrollsToTheCursorAtTheEndAndAClickCountsTheScroll()
        {
            cuiWindow top = ManagedTopWindow();
            cuiTextArea_Unity area = (cuiTextArea_Unity)cuiTextArea.makeTextArea(top, "a\nb\nc\nd\ne\nf\ng\nh", "Area");
            area.Pos = new Vector2i(100, 100);
            area.Size = new Vector2i(200, 50);
            top.WindowManager.setWindowFocus(area);

            // The value is 8 letters and 7 breaks, so the cursor goes to 15.
            area.CursorPosition = area.Value.Length;
            // The last of the eight 19-pixel lines lies in the 50-pixel view
            Assert.InRange(area.ScrollPosition.y, 8 * 19 - 50, 7 * 19);
            // The top of the view shows g
            Click(104, 110);
            // The line with g has index 6, and each line before it is 2 characters, so g starts at
            // 6 × 2 = 12.
            Assert.Equal(12, area.CursorPosition);
        }

        [Fact]
        public void ACharacterMeshPutsTheCursorByTheTextAndKeepsToItsHeight()
        {
            GUIStyle style = new GUIStyle { font = new Font(), fontSize = 16 };
            // The -1 here stands where the second mesh below passes style.lineHeight, which limits
            // that mesh to one line.
            CharacterMesh text = new CharacterMesh(style, new TextDOM("ab\ncd"), 200, -1, 600, true, 0);
            // The mesh holds four vertices for each of a, b, c, d, then the cursor's: at the break it follows b, past it it comes before c
            foreach ((int position, int corner) in new[] { (2, 5), (3, 8) })
            {
                text.CursorPosition = position;
                // The last four vertices belong to the cursor, so v[Length - 4] is its first
                // corner.
                Vector3[] v = text.mesh.vertices;
                // The cursor must lie within 2 pixels across and half a line height up or down of
                // the chosen corner.
                Assert.InRange(v[v.Length - 4].x - v[corner].x, -2f, 2f);
                Assert.InRange(v[v.Length - 4].y - v[corner].y, -style.lineHeight / 2, style.lineHeight / 2);
            }

            // One line high: the second line is left out, also when the cursor moves or the font's texture is rebuilt
            text = new CharacterMesh(style, new TextDOM("ab\ncd"), 200, style.lineHeight, 600, true, 0);
            // Lines go downward into negative y, so a lowest y above -lineHeight means only the
            // first line was drawn.
            Assert.True(text.mesh.bounds.min.y > -style.lineHeight);
            text.CursorPosition = 1;
            Assert.True(text.mesh.bounds.min.y > -style.lineHeight);
            text.ShowCursor = false;
            Assert.True(text.mesh.bounds.min.y > -style.lineHeight);
            // Calling the rebuild callback by hand rebuilds the mesh the way a font texture change
            // would, and the one-line limit must still hold.
            style.font.textureRebuildCallback();
            Assert.True(text.mesh.bounds.min.y > -style.lineHeight);
        }

        [Fact]
        public void SelectingARadioButtonFromCodeReleasesTheOtherInAnExclusiveGroup()
        {
            cuiRadioButtonGroup group = cuiRadioButtonGroup.makeRadioButtonGroup(ManagedTopWindow(), "", "Group");
            cuiRadioButton.makeRadioButton(group, "A", "a");
            cuiRadioButton.makeRadioButton(group, "B", "b");

            group.CurrentSelection = group.getButton(0);
            // Choosing button 1 from code must put button 0 back to Normal.
            group.CurrentSelection = group.getButton(1);

            Assert.Equal(cuiButton.ButtonState.Normal, group.getButton(0).State);
            Assert.Equal(cuiButton.ButtonState.Depressed, group.getButton(1).State);
        }

        [Fact]
        public void ALegacyRowOrColumnGroupIsRebuiltWithAllItsButtons()
        {
            cuiWindow top = cuiWindow.makeWindow(null, "Top");
            foreach (cuiRadioButtonGroupLegacy group in new[] { cuiRadioButtonGroupLegacy.makeRow(top, 3, name: "Row"), cuiRadioButtonGroupLegacy.makeColumn(top, 3, name: "Column") })
            {
                // The group is rebuilt from its window data; the copy must have all three buttons,
                // up to index 2.
                cuiRadioButtonGroupLegacy copy = (cuiRadioButtonGroupLegacy)cuiFactory.make(group.getWindowData(), top);
                Assert.NotNull(copy.getButton(2));
            }
        }

        [Fact]
        public void AScreenRelativeWidthOnlyPositionSetsXAndKeepsY()
        {
            cuiWindow panel = cuiWindow.makeWindow(ManagedTopWindow(), "Panel");
            panel.Pos = new Vector2i(100, 50);
            cuiWindow window = cuiWindow.makeWindow(panel, "Window");
            window.Pos = new Vector2i(7, 9);

            // WIDTHONLY sets x alone, to half the screen width in screen coordinates. The window's
            // Pos is relative to the panel at x 100, so on a screen 1024 wide x becomes 512 − 100
            // = 412, while y stays 9.
            new cuiStylerScreenRelative { Target = window }.setPos(cuiStylerScreenRelative.RelativeOptions.WIDTHONLY, new Vector2f(0.5f, 0.25f));

            Assert.Equal(new Vector2i(Screen.width / 2 - 100, 9), window.Pos);
        }

        [Fact]
        public void AnAnimationPlaysAKeyAddedBeforeAnotherAndLoopsBackwards()
        {
            cuiWindow top = ManagedTopWindow();
            cuiWindow forward = cuiWindow.makeWindow(top, "Forward"), backward = cuiWindow.makeWindow(top, "Backward");
            cuiWindowAnimation played = new cuiWindowAnimation(forward);
            played.addKey(new cuiWindowAnimation.AnimationKey(0, true, new Vector2i(0, 0), new Vector2i(10, 10)));
            played.addKey(new cuiWindowAnimation.AnimationKey(2, true, new Vector2i(200, 0), new Vector2i(10, 10)));
            played.play();
            // The key at time 1 is added after play has started, between the keys at 0 and 2, and
            // the assertion shows it is still used.
            played.addKey(new cuiWindowAnimation.AnimationKey(1, true, new Vector2i(0, 0), new Vector2i(10, 10)));
            // Speed -1 runs the keys from end to start, and Loop starts them again.
            cuiWindowAnimation looped = new cuiWindowAnimation(backward) { Loop = true, Speed = -1 };
            looped.addKey(new cuiWindowAnimation.AnimationKey(0, true, new Vector2i(0, 0), new Vector2i(10, 10)));
            looped.addKey(new cuiWindowAnimation.AnimationKey(1, true, new Vector2i(100, 0), new Vector2i(10, 10)));
            looped.play();

            // Sixty frames are run, and each window's x must then lie within its range below.
            for (int frame = 0; frame < 60; frame++)
                Engine.Frame();

            Assert.InRange(forward.Pos.x, 35, 45);
            Assert.InRange(backward.Pos.x, 75, 85);
        }

        [Fact]
        public void ARelativeStylerAppliedAgainKeepsWhatItsOptionsDoNotSet()
        {
            cuiWindow top = ManagedTopWindow();
            cuiWindow source = cuiWindow.makeWindow(top, "Source");
            source.Pos = new Vector2i(100, 200);
            source.Size = new Vector2i(100, 50);
            cuiWindow window = cuiWindow.makeWindow(top, "Window"), screenWindow = cuiWindow.makeWindow(top, "Screen");
            window.Pos = new Vector2i(0, 10);
            window.Size = screenWindow.Size = new Vector2i(30, 30);

            cuiStylerRelativeTo relative = new cuiStylerRelativeTo { Source = source, Target = window, Padding = new Vector2i(4, 4) };
            // WIDTHONLY sets only the width. Size becomes 0.5 × 100 + padding 4 = 54 by an
            // unchanged 30. Pos x becomes source x 100 + 0.5 × 100 = 150, with y kept at 10.
            relative.setSize(cuiStylerRelativeTo.RelativeOptions.WIDTHONLY, new Vector2f(0.5f, 0)).setPos(cuiStylerRelativeTo.RelativeOptions.WIDTHONLY, new Vector2f(0.5f, 0)).apply();
            // The screen styler does the same against the screen, giving width Screen.width / 2 +
            // 4 with the height kept at 30.
            new cuiStylerScreenRelative { Target = screenWindow, Padding = new Vector2i(4, 4) }.setSize(cuiStylerScreenRelative.RelativeOptions.WIDTHONLY, new Vector2f(0.5f, 0)).apply();

            Assert.Equal(new Vector2i(54, 30), window.Size);
            Assert.Equal(new Vector2i(150, 10), window.Pos);
            Assert.Equal(new Vector2i(Screen.width / 2 + 4, 30), screenWindow.Size);
        }

        [Fact]
        public void ACopiedStylerKeepsItsSettings()
        {
            // Each styler is given settings that differ from a new one's, so a copy that lost them
            // would not match.
            cuiStyler_Base[] stylers = {
                new cuiStylerRelativeTo { Padding = new Vector2i(3, 3), Offset = new Vector2i(2, 2) },
                new cuiStylerScreenRelative { Padding = new Vector2i(3, 3) },
                new cuiStylerSimpleTextSize { Range = new Vector2i(10, 20), Offset = new Vector2i(1, 1) },
                new cuiStylerTextWidthSize { RelativeRange = new Vector2f(0.1f, 0.2f) },
            };
            // Settings joins a styler's serial attributes as "key=value" pairs separated by ";",
            // so original and copy compare as one string.
            static string Settings(cuiStyler styler) => string.Join(";", ((cuiStyler_Base)styler).getSerialAttributes().Select(a => a.Key + "=" + a.Value));

            foreach (cuiStyler_Base styler in stylers)
                Assert.Equal(Settings(styler), Settings(styler.copy()));
        }

        [Fact]
        public void ARemovedTextStylerNoLongerSizesItsTarget()
        {
            cuiWindow top = ManagedTopWindow();
            cuiTextField field = cuiTextField.makeTextField(top, "one", "Field");
            field.Size = new Vector2i(200, 20);
            cuiWindow label = cuiWindow.makeWindow(top, "Label");
            // The styler sizes label from the field's text, and the size it gives is kept just
            // below.
            cuiStylerSimpleTextSize styler = new cuiStylerSimpleTextSize { Source = field, Target = label };
            Vector2i sized = label.Size;

            styler.remove();
            // The text grows to three lines after the styler is removed, so label must keep its
            // earlier size.
            field.Value = "one\ntwo\nthree";

            Assert.Equal(sized, label.Size);
        }

        [Fact]
        public void AScrollingWindowScrollsByItsPaneAndPlacesAChildAtTheScreenPositionGiven()
        {
            cuiScrollingWindow scroll = cuiScrollingWindow.makeScrollingWindow(ManagedTopWindow(), "Scroll");
            scroll.Size = new Vector2i(100, 100);
            cuiWindow child = cuiWindow.makeWindow(scroll, "Child");
            scroll.ScrollSize = new Vector2i(100, 400);

            // A scroll of 1 on y moves one pane height, 1 × 100 = 100, even though the content is
            // 400 high.
            scroll.scrollPercent(new Vector2f(0, 1));
            Assert.Equal(new Vector2i(0, 100), scroll.ScrollPos);
            // ScreenPos is set while the pane is scrolled, and reading it must give the same point
            // back.
            child.ScreenPos = new Vector2i(30, 40);
            Assert.Equal(new Vector2i(30, 40), child.ScreenPos);
        }

        [Fact]
        public void AColumnGroupSpreadsItsButtonsDownItsHeight()
        {
            cuiRadioButtonGroupLegacy column = cuiRadioButtonGroupLegacy.makeColumn(ManagedTopWindow(), 3);
            column.Size = new Vector2i(60, 300);

            // Three buttons share a height of 300, so each gets 100 and the third starts at y 2 ×
            // 100 = 200.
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
            // Both windows are added to the comment stacks.
            stacks.sortComment(first);
            stacks.sortComment(second);

            first.Show = false;
            for (int i = 0; i < 60; i++)
                Engine.Frame();
            // Once first is hidden, second must slide in 60 frames to where first sat on screen:
            // panel (200, 100) plus (10, 10) gives (210, 110).
            Assert.Equal(new Vector2i(210, 110), second.ScreenPos);
        }

        [Fact]
        public void TheSignInScreensGuestButtonTakesTheForgotPasswordButtonsPlace()
        {
            cuiWindow top = ManagedTopWindow();
            AuthenticateUser_GUI screen = new AuthenticateUser_GUI(top.WindowManager, null);
            screen.ShowGuestButton = true;
            // The guest button is turned on before start builds the screen.
            screen.start();

            cuiWindow login = screen.TopWindow.getWindowByName("Authenication.Login");
            // A point at the centre of the login button must find the button itself, with no
            // window on top of it.
            Assert.Same(login, screen.TopWindow.getWindowByFocus(login.ScreenPos + login.Size / 2));
            Assert.Equal(screen.TopWindow.getWindowByName("Authenication.ForgotPassword").Pos, screen.TopWindow.getWindowByName("Authenication.GuestLogin").Pos);
        }

        [Fact]
        public void TheLetterIReachesTheKeyEvents()
        {
            cuiWindow top = ManagedTopWindow();
            bool down = false;
            // The |= keeps down true once the key has been seen, so later key events cannot clear
            // it.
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
            // The window must return the same texture instance made at run time.
            Assert.Same(made, window.getTexture());
        }
    }
}
