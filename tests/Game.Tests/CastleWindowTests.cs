using System;
using System.Collections.Generic;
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
            Assert.True(item.isAncestorOf(top));
            Assert.False(item.isAncestorOf(cuiWindow.makeWindow(null, "Other")));
            Assert.Same(item.Parent, cURL.getAddressable(new cURL("Menu:Item:.."), top));
            Assert.Same(item, cURL.getAddressable(new cURL("Menu:Item:."), top));
        }

        [Fact]
        public void ACapperAppliesOnceItHasATargetAndReportsTheDataUnderAnAncestor()
        {
            cuiWindow top = ManagedTopWindow();
            cuiWindow window = cuiWindow.makeWindow(top, "Window");
            window.Size = new Vector2i(200, 200);
            cuiStylerCapper capper = new cuiStylerCapper().capSize(new Vector2i(0, 0), new Vector2i(50, 50), Defines.ResolutionType.ANY);

            capper.apply();
            capper.Target = window;
            capper.apply();
            Assert.Equal(new Vector2i(50, 50), window.Size);
            Assert.Equal("Top", capper.calcAppliedWindowData(top).Name);
            Assert.Throws<Exception>(() => capper.calcAppliedWindowData(cuiWindow.makeWindow(null, "Other")));
        }

        [Fact]
        public void TextFitToItsBoxGrowsBackNoLargerThanItsFont()
        {
            cuiLabel label = cuiLabel.makeLabel(ManagedTopWindow(), "one two three four five six seven eight nine ten", "Label");
            label.Size = new Vector2i(100, 40);
            label.Font = dtFont.makeFont(null, "Test.Fit", "", "black", 20);
            cuiStylerFontFitToSize fit = new cuiStylerFontFitToSize { Source = label };
            Assert.True(label.Font.FontSize < 20);

            label.Value = "a";
            fit.apply();
            Assert.Equal(20f, label.Font.FontSize);
        }

        [Fact]
        public void AnAnimationWithNoKeysRunsBackwardsAndClears()
        {
            new cuiWindowAnimation(cuiWindow.makeWindow(null, "Window")) { Speed = -1 }.clear();
        }

        class PoseWidget : WYSWidget
        {
            public void MoveTo(cuiWindow window, int x, int y) { assign(window); updatePose(window.Size.x, window.Size.y, x, y); }
        }

        [Fact]
        public void MovingARelativelyPlacedWindowFromTheEdgeKeepsItRelative()
        {
            cuiWindow window = cuiWindow.makeWindow(ManagedTopWindow(), "Window");
            window.RelativePos = new Vector2f(0f, 0.5f);

            new PoseWidget().MoveTo(window, 512, 384);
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
            Engine.MouseMove(100, 50);
            Engine.Frame();
            Engine.MouseUp(0);
            Engine.Frame();
            Assert.True(list.Moving);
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
            Assert.Null(((cuiGameObjectWindowAnchor_Unity3DOrtho)shape.Anchor).Target);

            Camera camera = new GameObject("Cam").AddComponent<Camera>();
            cuiCameraWindow_Unity view = cuiCameraWindow_Unity.makeCameraWindow_Unity(null, "View");
            view.setWindowDataAttributes(new List<cuiAttributePair> { new cuiAttributePair("FOV", "40"), new cuiAttributePair("Camera", "Cam") });
            Assert.Equal(40f, camera.fieldOfView);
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
    }
}
