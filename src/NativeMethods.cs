/*
 * P/Invoke declarations for shell32 icon extraction and for the kernel32 calls that load a native
 * library, look up an exported function in it and free it again.
 */
using System;
using System.Runtime.InteropServices;

namespace Delusion
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Each non-null handle array must hold at least nIcons entries.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern uint ExtractIconEx(
            string szFileName, int nIconIndex,
            IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
    }
}
