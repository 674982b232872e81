/*
 * Loads native plugin libraries and records what each reports about itself. Load calls LoadLibrary
 * for each path, looks up an exported function named Plugin, and calls it to get a pointer to a
 * PluginAttributes structure. It copies that structure into managed memory and adds a Plugin whose
 * ID is its list position. FindPlugin later maps a name from a manifest back to one of these
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Delusion
{
    public class PluginManager
    {
        /// <summary>
        /// Matches an export that takes no arguments and returns a pointer, called with the cdecl
        /// convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate IntPtr GetInModulePtr();

        public List<Plugin> Plugins;

        public PluginManager()
        {
            Plugins = new List<Plugin>();
        }

        /// <summary>
        /// Loads Plugin Dlls
        /// </summary>
        /// <param name="paths">Paths of the Plugin Dlls</param>
        public void Load(params string[] paths)
        {
            foreach (string path in paths)
            {
                IntPtr phMod = NativeMethods.LoadLibrary(path);
                if (phMod == IntPtr.Zero)
                {
                    // A load failure is reported, and the remaining paths are still tried.
                    MessageBox.Show("Error Loading DLL.. Error Code: " + Marshal.GetLastWin32Error() + "\n" + path);
                    continue;
                }
                // When the export is missing, GetProcAddress returns zero and
                // GetDelegateForFunctionPointer throws ArgumentNullException. GetMethod turns that
                // into null, and the library is freed and skipped.
                GetInModulePtr function = GetMethod(phMod, typeof(GetInModulePtr), "Plugin") as GetInModulePtr;
                if (function == null)
                {
                    NativeMethods.FreeLibrary(phMod);
                    continue;
                }

                IntPtr attributesPointer = function();
                // The native structure must match the layout of PluginAttributes for this copy to
                // read the right fields.
                var attributes = (PluginAttributes) Marshal.PtrToStructure(attributesPointer, typeof (PluginAttributes));

                // Using the current count as the ID makes each ID equal the plugin's index, as
                // long as only Load adds entries.
                var plugin = new Plugin(Plugins.Count, attributes.Name)
                                 {
                                     Version = attributes.Version,
                                     Description = attributes.Description
                                 };

                Plugins.Add(plugin);
                
                
            }
        }

        /// <summary>
        /// Gets the Plugin using its unique name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Plugin FindPlugin(string name)
        {
            // Returns the first plugin with that exact name, or null when none matches.
            return Plugins.Find(findPlugin => findPlugin.Name == name);
        }

        private object GetMethod(IntPtr pDll, Type type, string methodName)
        {
            IntPtr address = NativeMethods.GetProcAddress(pDll, methodName);
            try
            {
                return Marshal.GetDelegateForFunctionPointer(address, type);
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }
    }
}
