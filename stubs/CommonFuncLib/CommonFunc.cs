// Stand-in for the maker's shared library CommonFuncLib, which can't be had: only the members this
// project calls, written from their callers.
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CommonFuncLib
{
    public static class CommonFunc
    {
        [DllImport("Shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);

        /// <summary>
        /// The known folder's path, or the empty string when the shell can't give one.
        /// </summary>
        public static string GetPathById(Guid rfid)
        {
            IntPtr pPath;
            if (SHGetKnownFolderPath(rfid, 0, IntPtr.Zero, out pPath) == 0)
            {
                string path = Marshal.PtrToStringUni(pPath);
                Marshal.FreeCoTaskMem(pPath);
                return path;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// The regions that GetRegionEnumValue names; Unknown stands for any other.
    /// </summary>
    public enum RegionEnum
    {
        Unknown,
        US,
        CA,
        GB,
        DE,
        FR,
        JP,
        CN,
        TW,
        HK,
        KR,
    }

    public class LocalizationSupport
    {
        public RegionEnum GetRegionEnumValue()
        {
            RegionEnum region;
            return Enum.TryParse(RegionInfo.CurrentRegion.TwoLetterISORegionName, out region) ? region : RegionEnum.Unknown;
        }

        public string GetCurrentCultureName()
        {
            return CultureInfo.CurrentCulture.Name;
        }
    }
}
