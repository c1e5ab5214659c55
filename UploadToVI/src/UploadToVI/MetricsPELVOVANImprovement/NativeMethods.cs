/*
 * Declares kernel32's LoadLibrary, GetProcAddress and FreeLibrary, so a native library can be
 * loaded and its exports looked up at run time.
 */
using System;
using System.Runtime.InteropServices;

namespace UploadToVI.MetricsPELVOVANImprovement
{
    /// <summary>
    /// The kernel32 calls DllInvoke loads its library through.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32", CharSet = CharSet.Ansi, BestFitMapping = false, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// ExactSpelling is needed because kernel32 exports GetProcAddress only as an ANSI name,
        /// with no A or W variant.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, BestFitMapping = false, ExactSpelling = true)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool FreeLibrary(IntPtr hModule);
    }
}
