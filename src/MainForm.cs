using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Delusion
{
    /// <summary>
    /// Main window: the loaded plugins, a tool strip and the DisplayPanel showing the Manifest
    /// </summary>
    public class MainForm : Form
    {
        public MainForm(PluginManager pluginManager, string manifestPath)
        {
            PluginManager = pluginManager;
            Manifest = new Manifest { Path = manifestPath };
            if (File.Exists(manifestPath))
            {
                Manifest.Read(pluginManager, manifestPath);
            }
            Text = "Delusion - " + manifestPath;
            Size = new Size(1000, 700);

            // The panel is added first so that it fills what the list and the tool strip leave.
            Panel = new DisplayPanel();
            Controls.Add(Panel);
            PluginList = new ListBox { Dock = DockStyle.Left, Width = 250 };
            foreach (Plugin plugin in pluginManager.Plugins)
            {
                PluginList.Items.Add(plugin.Name + " " + plugin.Version + " - " + plugin.Description);
            }
            Controls.Add(PluginList);
            SaveButton = new ToolStripButton("Save");
            RotateButton = new ToolStripButton("Rotate") { Enabled = false };
            var toolStrip = new ToolStrip();
            toolStrip.Items.AddRange(new ToolStripItem[] { SaveButton, RotateButton });
            Controls.Add(toolStrip);

            // A manifest without a canvas colour takes the panel's, as a transparent BackColor is
            // refused.
            if (Manifest.Color.A == 0)
            {
                Manifest.Color = Panel.BackColor;
            }
            Panel.BackColor = Manifest.Color;
            // The panel shows the manifest's own list, so Save writes what the user sees.
            Panel.Plugins = Manifest.Plugins;
            foreach (PluginControl control in Panel.Plugins)
            {
                Join(control);
            }

            SaveButton.Click += (sender, e) => Manifest.Write();
            RotateButton.Click += (sender, e) => Panel.Mode = Mode.Rotation;
            Panel.PluginSelected += (sender, e) => RotateButton.Enabled = true;
            Panel.PluginDeselected += (sender, e) => RotateButton.Enabled = false;
            Panel.Dragging += (sender, e) => Panel.Invalidate();
            PluginList.MouseDown += PluginList_MouseDown;
            Panel.DragEnter += (sender, e) => e.Effect = DragDropEffects.Copy;
            Panel.DragDrop += Panel_DragDrop;
            // PluginControl.Draw advances spin and colour cycling once a frame.
            var timer = new Timer { Interval = 33 };
            timer.Tick += (sender, e) => Panel.Invalidate();
            timer.Start();
        }

        public PluginManager PluginManager { get; }
        public Manifest Manifest { get; }
        public DisplayPanel Panel { get; }
        public ListBox PluginList { get; }
        public ToolStripButton SaveButton { get; }
        public ToolStripButton RotateButton { get; }

        /// <summary>
        /// Places a marker on the panel; DisplayPanel measures from its centre and keeps the
        /// Offset there on resize
        /// </summary>
        private void Join(PluginControl control)
        {
            control.Container = Panel;
            control.Offset = new PointF(Panel.Size.Width / 2, Panel.Size.Height / 2);
        }

        private void PluginList_MouseDown(object sender, MouseEventArgs e)
        {
            int index = PluginList.IndexFromPoint(e.Location);
            if (index < 0) return;

            PluginList.DoDragDrop(PluginManager.Plugins[index], DragDropEffects.Copy);
        }

        private void Panel_DragDrop(object sender, DragEventArgs e)
        {
            var control = new PluginControl((Plugin)e.Data.GetData(typeof(Plugin)), Panel);
            Join(control);
            Point drop = Panel.PointToClient(new Point(e.X, e.Y));
            control.SetLocation(new Point(drop.X - Panel.Size.Width / 2, drop.Y - Panel.Size.Height / 2));
            Manifest.Plugins.Add(control);
            Panel.Invalidate();
        }
    }
}
