/*
 * Hosts a set of PluginControl shapes on a panel whose coordinate origin is its center, paints a
 * faint crosshair behind them, and turns mouse input into selection, dragging and rotation.
 * MouseDown converts the click to center-based coordinates, picks the plugin or plugins under it,
 * and records IsMouseDown and the screen cursor position. MouseMove then either moves every
 * selected plugin (Default mode) or rotates Active from cursor deltas (Rotation mode), and MouseUp
 * ends the gesture. Resizing shifts each plugin's Offset so plugins keep their place relative to
 * the center. PluginSelected, PluginDeselected and Dragging are raised as these steps happen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

namespace Delusion
{
    /// <summary>
    /// Mode in which the Plugin Manipulator should operate in
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// The Default Mode that resembles a usual Rotation and Translation function
        /// </summary>
        Default,
        /// <summary>
        /// Rotation Mode: Switches from the use of the Translation to Rotation when Left/Right clicking
        /// </summary>
        Rotation

    }

    public class DisplayPanel : Panel
    {
        /// <summary>
        /// Added to every model's Z position in Model.Draw, so a model at Z 0 is drawn 450 units
        /// along negative Z before projection.
        /// </summary>
        public const float CameraZPosition = -450f;
        public const float CameraPerspective = 800f;


        /// <summary>
        /// Event for when a Plugin is Selected
        /// </summary>
        public event EventHandler PluginSelected;
        /// <summary>
        /// Event for when a Plugin is Deselected
        /// </summary>
        public event EventHandler PluginDeselected;
        /// <summary>
        /// Event for when the user is dragging a Plugin
        /// </summary>
        public event EventHandler Dragging;

        /// <summary>
        /// Double-buffered user painting avoids flicker when plugins are redrawn. OldSize and
        /// OldMousePosition get starting values so the first resize and the first mouse move have a
        /// baseline to subtract from.
        /// </summary>
        public DisplayPanel()
        {
            Plugins = new List<PluginControl>();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            Dock = DockStyle.Fill;
            BorderStyle = BorderStyle.Fixed3D;
            BackColor = Color.Silver;
            AllowDrop = true;
            OldSize = Size;
            MouseDown += DisplayPanel_MouseDown;
            MouseUp += DisplayPanel_MouseUp;
            MouseMove += DisplayPanel_MouseMove;
            Paint += DisplayPanel_Paint;
            SizeChanged += DisplayPanel_SizeChanged;
            OldMousePosition = Control.MousePosition;
            MultiSelectMenu = new ContextMenuStrip();
            MultiSelectedPlugins = new List<PluginControl>();
            // Applies the style bits set above to the window.
            UpdateStyles();
        }

        /// <summary>
        /// List of Plugins
        /// </summary>
        public List<PluginControl> Plugins;

        /// <summary>
        /// Moves each plugin by half of the size change so it keeps its distance from the panel
        /// center. For example, a width going from 800 to 1000 adds 100 to Offset.X. The division
        /// is integer, so an odd change of 5 pixels shifts by 2.
        /// </summary>
        private void DisplayPanel_SizeChanged(object sender, EventArgs e)
        {
            foreach (PluginControl control in Plugins)
            {
                control.Offset = new PointF(control.Offset.X + (Size.Width - OldSize.Width) / 2, control.Offset.Y + (Size.Height - OldSize.Height) / 2);
            }
            // Must be updated after the loop, otherwise the next resize would compute its delta
            // against a stale size and shift plugins twice.
            OldSize = Size;
        }

        private void DisplayPanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            Color color = Color.Black;
            // The guide lines are black on light backgrounds and white on dark ones, at alpha 40
            // so they stay faint.
            if (Utils.IsDark(BackColor))
            {

                color = Color.White;
            }
            color = Color.FromArgb(40, color);
            // With divisions at 2 the loop runs once (i = 1) and draws one vertical and one
            // horizontal line through the center. A value of 3 would draw two of each at thirds,
            // using integer division of the size.
            const int divisions = 2;
            for (var i = 1; i < divisions; i++)
            {
                using (var pen = new Pen(color))
                {
                    e.Graphics.DrawLine(pen, i*(Size.Width/divisions), 0, i*(Size.Width/divisions), Size.Height);
                    e.Graphics.DrawLine(pen, 0, i*(Size.Height/divisions), Size.Width, i*(Size.Height/divisions));
                }
            }

            // Plugins paint in list order after the guides, so later entries appear on top of
            // earlier ones.
            foreach (PluginControl plugin in Plugins)
            {
                plugin.Draw(e.Graphics);
            }
        }

        /// <summary>
        /// The Old Size of the Display Panel used to smooth out the Panel Transition when resized
        /// </summary>
        public Size OldSize { get; set; }
        /// <summary>
        /// Old mouse position
        /// </summary>
        public Point OldMousePosition { get; set; }
        /// <summary>
        /// Current Mode
        /// </summary>
        public Mode Mode { get; set; }
        /// <summary>
        /// Current Active Plugin
        /// </summary>
        public PluginControl Active { get; set; }
        /// <summary>
        /// Sets the Selected Plugin
        /// </summary>
        /// <param name="plugin">The Plugin to set Active</param>
        public void SetActive(PluginControl plugin)
        {
            // Every plugin is deselected first, so a non-null call leaves only the given plugin
            // selected.
            foreach (PluginControl pluginControl in Plugins)
            {
                pluginControl.IsSelected = false;
            }
            // A null argument only clears selection and raises PluginDeselected. Active is not
            // reset, so it still refers to the last plugin passed in.
            if (plugin == null)
            {
                PluginDeselected(this, new EventArgs());
                return;
            }
            
            plugin.IsSelected = true;
            Active = plugin;
            PluginSelected(this, new EventArgs());
        }

        private void DisplayPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Mouse coordinates are shifted so (0,0) is the panel center, the same space that
            // MouseDown passes to InBounds and SetLocation.
            var panelMousePosition = new Point(e.X - Size.Width/2, e.Y - Size.Height/2);
            switch (Mode)
            {
                case Mode.Rotation:
                    // Rotation mode only acts while a button is held, and it relies on Active
                    // having been set by an earlier selection.
                    if (IsMouseDown)
                    {
                        if (e.Button == MouseButtons.Left)
                        {
                            // A left drag tilts around X by vertical movement and turns around Y
                            // by horizontal movement. Moving the cursor 10 pixels down and 4 right
                            // adds 10 to X and subtracts 4 from Y. Deltas use screen coordinates
                            // from Control.MousePosition, matching how OldMousePosition is stored.
                            Active.Rotation = new Vector3D(Active.Rotation.X + (Control.MousePosition.Y - OldMousePosition.Y), Active.Rotation.Y + (OldMousePosition.X - Control.MousePosition.X), Active.Rotation.Z);
                        }
                        else if (e.Button == MouseButtons.Middle)
                        {
                            // A middle drag spins around Z by horizontal movement only.
                            Active.Rotation = new Vector3D(Active.Rotation.X, Active.Rotation.Y, Active.Rotation.Z + (Control.MousePosition.X - OldMousePosition.X));
                        }
                        // Applied after every branch, including buttons that changed nothing, with
                        // bounds 0 and 360 passed to Utils.Wrap.
                        Active.Rotation = Utils.Wrap(Active.Rotation, 0, 360);
                        Dragging(this, new EventArgs());
                        // Updating the stored position after each move makes the next delta
                        // incremental, instead of measured from the button press.
                        OldMousePosition = Control.MousePosition;
                    }
                    break;
                default:
                    if (IsMouseDown)
                    {
                        foreach (PluginControl plugin in Plugins)
                        {
                            if (!plugin.IsSelected) continue;

                            // Each selected plugin is placed at the cursor plus the DragOffset set
                            // in MouseDown, keeping the grab point under the cursor.
                            plugin.SetLocation(new Point(panelMousePosition.X + plugin.DragOffset.X, panelMousePosition.Y + plugin.DragOffset.Y));
                            
                        }
                        // Raised on every move while the button is down, even when no plugin is
                        // selected.
                        Dragging(this, new EventArgs());
                    }
                    break;
            }
            
        }

        private void DisplayPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Any button release clears the flag, ending both dragging and rotation.
            IsMouseDown = false;
        }

        /// <summary>
        /// If the mouse is clicked down
        /// </summary>
        public bool IsMouseDown { get; set; }

        /// <summary>
        /// Reused for every multi-hit click; its items are cleared and rebuilt each time.
        /// </summary>
        private ContextMenuStrip MultiSelectMenu;
        /// <summary>
        /// Rebuilt on each left click in Default mode with every plugin whose bounds contain the
        /// click.
        /// </summary>
        private List<PluginControl> MultiSelectedPlugins;

        private void DisplayPanel_MouseDown(object sender, MouseEventArgs e)
        {
            var panelMousePosition = new Point(e.X - Size.Width/2, e.Y - Size.Height/2);
            switch (Mode)
            {
                case Mode.Rotation:
                    if (e.Button == MouseButtons.Left)
                    {
                        // Clicking outside the active plugin deselects it and leaves Rotation
                        // mode; clicks inside it keep rotating. Other buttons don't change the
                        // mode.
                        if (!Active.InBounds(panelMousePosition))
                        {
                            SetActive(null);
                            Mode = Mode.Default;
                        }
                    }
                        break;
                default:
                    if (e.Button == MouseButtons.Left)
                    {
                        // Selection is cleared before hit testing, so a click on empty space
                        // deselects everything.
                        SetActive(null);
                        MultiSelectedPlugins = new List<PluginControl>();

                        foreach (PluginControl plugin in Plugins)
                        {
                            if (!plugin.InBounds(panelMousePosition)) continue;
                            
                            MultiSelectedPlugins.Add(plugin);
                        }

                        // When plugins overlap at the click, the user picks one from the menu
                        // rather than the code choosing.
                        if (MultiSelectedPlugins.Count > 1)
                        {
                            //Pop-up menu that lists the plugins the user has clicked on
                            MultiSelectMenu.Items.Clear();
                            foreach (PluginControl multiSelectedPlugin in MultiSelectedPlugins)
                            {
                                // Choosing an entry selects that marker.
                                MultiSelectMenu.Items.Add(multiSelectedPlugin.Name + multiSelectedPlugin.Parent.ID, null, (menuItem, args) => SetActive(multiSelectedPlugin));
                            }
                            // Shown at the screen cursor position. Nothing is selected until an
                            // entry is chosen, so mouse moves before that drag nothing.
                            MultiSelectMenu.Show(Control.MousePosition);
                        }
                        else if (MultiSelectedPlugins.Count == 1)
                        {
                            // Finds the single hit again; the break stops the loop at that plugin.
                            foreach (PluginControl plugin in Plugins)
                            {
                                if (!plugin.InBounds(panelMousePosition)) continue;

                                //Translate from camera z
                                Point pluginScreenPoint = Utils.To2D(Utils.PositionWithCameraZ(plugin.Position));
                                // DragOffset is the projected plugin point minus the click. If the
                                // plugin projects to (50, 20) and the click is at (45, 25), the
                                // offset is (5, -5), and a later cursor at (100, 100) places it at
                                // (105, 95).
                                plugin.DragOffset = new Point(pluginScreenPoint.X - panelMousePosition.X, pluginScreenPoint.Y - panelMousePosition.Y);
                                // Placing it at click plus offset puts it back at its own
                                // projected point, so grabbing it doesn't make it jump.
                                plugin.SetLocation(new Point(panelMousePosition.X + plugin.DragOffset.X, panelMousePosition.Y + plugin.DragOffset.Y));

                                SetActive(plugin);
                                break;
                            }
                        }
                    }
                    break;
            }
            
            // Set after the switch, so any button press starts a drag or rotation on the next
            // move, and rotation turns from where the button went down.
            IsMouseDown = true;
            // Stored in screen coordinates because MouseMove compares it with
            // Control.MousePosition, not with e.X and e.Y.
            OldMousePosition = Control.MousePosition;
        }

    }
}
