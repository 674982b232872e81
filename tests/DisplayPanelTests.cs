/*
 * Drives a DisplayPanel subclass through its protected mouse handlers and checks the results:
 * selecting, dragging, deselecting, choosing between overlapping markers, rotation mode and
 * recentring on resize. Each test builds a fresh 800x600 TestPanel and joins markers as the main
 * window does. It then reads the outcome from the counted events, the panel's Active marker, each
 * marker's state and the OnScreen projection.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Xunit;

namespace Delusion.Tests
{
    public class DisplayPanelTests
    {
        /// <summary>
        /// An 800x600 panel driven through its own mouse events, counting the events it raises
        /// </summary>
        private class TestPanel : DisplayPanel
        {
            public int Selected, Deselected, Dragged;

            public TestPanel()
            {
                Size = new Size(800, 600);
                PluginSelected += (sender, e) => Selected++;
                PluginDeselected += (sender, e) => Deselected++;
                Dragging += (sender, e) => Dragged++;
            }

            /// <summary>
            /// Joins a marker as the main window does: its Offset is the panel centre
            /// </summary>
            public PluginControl Join(string name, int x, int y)
            {
                // The ID is the list length before adding, so markers are numbered 0, 1, ... in
                // join order, which the overlap test reads back in the menu texts; the Offset
                // comes to (400, 300).
                var control = new PluginControl(new Plugin(Plugins.Count, name), this) { Offset = new PointF(Size.Width / 2, Size.Height / 2) };
                control.SetLocation(new Point(x, y));
                Plugins.Add(control);
                return control;
            }

            /// <summary>
            /// A click count of 1 marks a press; Drag passes 0 with the button still held, and
            /// Release always reports the left button.
            /// </summary>
            public void Press(int x, int y, MouseButtons button = MouseButtons.Left)
            {
                OnMouseDown(new MouseEventArgs(button, 1, x, y, 0));
            }

            public void Drag(int x, int y, MouseButtons button = MouseButtons.Left)
            {
                OnMouseMove(new MouseEventArgs(button, 0, x, y, 0));
            }

            public void Release(int x, int y)
            {
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        /// <summary>
        /// Gives the marker's screen point measured from the panel centre, as the drag test's
        /// numbers show.
        /// </summary>
        private static Point OnScreen(PluginControl control)
        {
            return Utils.To2D(Utils.PositionWithCameraZ(control.Position));
        }

        [Fact]
        public void ClickSelectsDragMovesWithThePointerAndClickOnEmptySpaceDeselects()
        {
            var panel = new TestPanel();
            PluginControl marker = panel.Join("Sphere", 0, 0);

            panel.Press(410, 305);
            Assert.True(marker.IsSelected);
            Assert.Same(marker, panel.Active);
            Assert.Equal(1, panel.Selected);

            // Grabbed 10 right of and 5 below its centre, which stays that far from the pointer.
            panel.Drag(510, 405);
            // Pointer (510, 405) less the (400, 300) Offset is (110, 105), and less the (10, 5)
            // grab that leaves (100, 100).
            Assert.Equal(new Point(100, 100), OnScreen(marker));
            Assert.Equal(1, panel.Dragged);
            panel.Release(510, 405);

            // Taken before the press, so the check counts exactly one deselection from the click
            // on empty space.
            int deselected = panel.Deselected;
            panel.Press(750, 50);
            Assert.False(marker.IsSelected);
            Assert.Equal(deselected + 1, panel.Deselected);
            // With nothing selected, a drag must leave the marker where it was.
            panel.Drag(700, 100);
            Assert.Equal(new Point(100, 100), OnScreen(marker));
        }

        [Fact]
        public void ClickOnOverlapListsBothAndChoosingOneSelectsIt()
        {
            var panel = new TestPanel();
            PluginControl first = panel.Join("Sphere", 0, 0), second = panel.Join("Cube", 10, 10);

            // (405, 305) falls on both markers, at (0, 0) and (10, 10) from the centre, so the
            // press selects neither and instead lists each hit by name and ID in join order.
            panel.Press(405, 305);
            Assert.False(first.IsSelected || second.IsSelected);
            var menu = (ContextMenuStrip)typeof(DisplayPanel).GetField("MultiSelectMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            Assert.Equal(new[] { "Sphere0", "Cube1" }, new[] { menu.Items[0].Text, menu.Items[1].Text });

            menu.Items[1].PerformClick();
            Assert.True(second.IsSelected);
            Assert.False(first.IsSelected);
            Assert.Same(second, panel.Active);
            menu.Close();
        }

        [Fact]
        public void RotationModeTurnsFromThePressAndClickOffTheMarkerGoesBackToDefault()
        {
            var panel = new TestPanel();
            PluginControl marker = panel.Join("Sphere", 0, 0);
            // The plain press and release select the marker before rotation mode is switched on.
            panel.Press(400, 300);
            panel.Release(400, 300);
            panel.Mode = Mode.Rotation;

            // The turn follows the pointer on screen: a degree a pixel from where it went down, and
            // -10 about Y wraps to 360.
            Cursor.Position = new Point(100, 100);
            panel.Press(405, 300);
            Cursor.Position = new Point(110, 120);
            panel.Drag(415, 320);
            Assert.True(marker.IsSelected);
            Assert.Equal(Mode.Rotation, panel.Mode);
            Assert.Equal(new Vector3D(20, 360, 0), marker.Rotation);
            panel.Release(415, 320);

            // (750, 50) is far from the marker at the centre, so this press deselects it and also
            // leaves rotation mode.
            panel.Press(750, 50);
            Assert.False(marker.IsSelected);
            Assert.Equal(Mode.Default, panel.Mode);
        }

        [Fact]
        public void ResizeKeepsMarkersAtTheCentre()
        {
            var panel = new TestPanel();
            PluginControl first = panel.Join("Sphere", 0, 0), second = panel.Join("Cube", 100, 50);

            // Both markers get the new centre (500, 350) whatever their locations.
            panel.Size = new Size(1000, 700);

            Assert.Equal(new PointF(500, 350), first.Offset);
            Assert.Equal(new PointF(500, 350), second.Offset);
        }
    }
}
