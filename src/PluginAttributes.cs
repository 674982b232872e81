using System.Runtime.InteropServices;

namespace Delusion
{
    /// <summary>
    /// The structure a plugin library's "Plugin" export points to; each field is a C string
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PluginAttributes
    {
        public string Name;
        public string Version;
        public string Description;
    }
}
