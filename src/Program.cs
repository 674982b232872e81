using System;
using System.IO;
using System.Windows.Forms;

namespace Delusion
{
    public static class Program
    {
        /// <summary>
        /// Delusion.exe MANIFEST: loads the libraries in the Plugins folder beside the program and
        /// opens MANIFEST, or starts it anew when the file does not exist yet
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var pluginManager = new PluginManager();
            string pluginFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
            if (Directory.Exists(pluginFolder))
            {
                pluginManager.Load(Directory.GetFiles(pluginFolder));
            }
            Application.Run(new MainForm(pluginManager, args[0]));
        }
    }
}
