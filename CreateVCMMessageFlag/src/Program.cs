/*
 * Writes status files into a per-user app folder for each local account, choosing the action from
 * the command-line words. Main maps each word to an action. Each action lists local accounts
 * through NetUserEnum and skips the account named "Administrator". For every other account it puts
 * the account name into the path template, creates the folder, and then writes a battery status
 * file or copies a version file. An error for one account is swallowed so the remaining accounts
 * are still processed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace CreateVCMMessageFlag
{
    public class Program
    {
        /// <summary>
        /// The CurrentUserName segment is replaced with each account name, so the path comes from
        /// the account name rather than from where that account's profile actually lives.
        /// </summary>
        const string FLAGPATHVCM = @"C:\Users\CurrentUserName\AppData\Local\Packages\BD9B8345.PELVOVANCare_05bme2bjq6sag\LocalState\troubleshooting";
        /// <summary>
        /// Appended to the folder path returned by GetPathById; the leading backslash supplies the
        /// separator.
        /// </summary>
        const string VERSIONPATH = @"\Sony Corporation\PELVOVAN Care\Version.txt";

        [DllImport("Netapi32.dll")]
        private static extern int NetUserEnum([MarshalAs(UnmanagedType.LPWStr)] string servername, int level, int filter, out IntPtr bufptr, int prefmaxlen, out int entriesread, out int totalentries, out int resume_handle);
        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr Buffer);
        [DllImport(@"Shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USER_INFO_0
        {
            /// <summary>
            /// A level 0 entry holds only a pointer to the account name, which is marshalled here
            /// as a Unicode string.
            /// </summary>
            public string UserName;
        }

        public static void Main(string[] args)
        {
            // Words are handled in order, so "goodbattery badbattery" leaves "NG" as the final
            // status; unknown words are ignored.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].Equals("goodbattery"))
                {
                    SetBattFlagForVCM("OK");
                }
                else if (args[i].Equals("badbattery"))
                {
                    SetBattFlagForVCM("NG");
                }
                else if (args[i].Equals("upgradesuccess"))
                {
                    SetUpgradeSuccessFlagForVCM();
                }
            }
        }
        private static List<string> GetAllUsersOfSystem()
        {
            List<string> allUsers = new List<string>();
            int entriesread; int totalentries;
            IntPtr ptr;
            // Filter 2 requests normal user accounts, and a prefmaxlen of -1 lets the API allocate
            // a buffer large enough to return every entry in one call. The return code is not
            // checked; only entriesread decides whether anything is read.
            NetUserEnum(null, 0, 2, out ptr, -1, out entriesread, out totalentries, out _);
            try
            {
                if (entriesread > 0)
                {
                    USER_INFO_0[] infoArray = new USER_INFO_0[entriesread];
                    IntPtr tmpBuf = ptr;
                    for (int i = 0; i < entriesread; i++)
                    {
                        infoArray[i] = (USER_INFO_0)Marshal.PtrToStructure(tmpBuf, typeof(USER_INFO_0));
                        // Entries sit back to back in the buffer, so the pointer advances by one
                        // struct size, which is one pointer wide.
                        tmpBuf = tmpBuf + Marshal.SizeOf(typeof(USER_INFO_0));
                        allUsers.Add(infoArray[i].UserName);
                    }
                    // The buffer is freed only when at least one entry was read.
                    NetApiBufferFree(ptr);
                }
            }
            catch (Exception) { }
            return allUsers;
        }
        public static void SetBattFlagForVCM(string battStatus)
        {
            // An empty account list means no file is written.
            List<string> list = GetAllUsersOfSystem();
            foreach (string user in list)
            {
                try
                {
                    if (!user.Equals("Administrator"))
                    {
                        string path = FLAGPATHVCM.Replace("CurrentUserName", user);
                        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                        // StreamWriter replaces any existing file, so Battery.txt holds only the
                        // latest status line.
                        using (StreamWriter streamWriter = new StreamWriter(path + "\\Battery.txt"))
                        {
                            streamWriter.WriteLine(battStatus);
                            streamWriter.Flush();
                            streamWriter.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static void SetUpgradeSuccessFlagForVCM()
        {
            try
            {
                List<string> list = GetAllUsersOfSystem();
                string path = GetPathById(new Guid("62AB5D82-FDC1-4DC3-A9DD-070D1D495D97"));
                path += VERSIONPATH;

                foreach (string user in list)
                {
                    try
                    {
                        if (!user.Equals("Administrator"))
                        {
                            string newpath = FLAGPATHVCM.Replace("CurrentUserName", user);
                            if (!Directory.Exists(newpath)) Directory.CreateDirectory(newpath);
                            // An existing Version.txt is never overwritten, so the first copy
                            // stays; a missing source file skips the copy without any error.
                            if (!File.Exists(newpath + "\\Version.txt") && File.Exists(path))
                            {
                                File.Copy(path, newpath + "\\Version.txt");
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        public static string GetPathById(Guid rfid)
        {
            IntPtr pPath = IntPtr.Zero;
            // A result of 0 means success. The string buffer belongs to the caller and is freed
            // with FreeCoTaskMem after it is copied into a managed string.
            if (SHGetKnownFolderPath(rfid, 0, IntPtr.Zero, out pPath) == 0)
            {
                string path = Marshal.PtrToStringUni(pPath);
                Marshal.FreeCoTaskMem(pPath);
                return path;
            }

            // On failure callers receive an empty string, which then turns the version path into
            // just VERSIONPATH.
            return string.Empty;
        }
    }
}
