/*
 * Deletes a fixed scheduled task by running schtasks.exe without a window and with preset
 * arguments, locating the executable through a known-folder lookup and waiting for it to exit; any
 * failure is swallowed.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Utilities
{
    public sealed class TaskschedulerUtilities
    {
        /// <summary>
        /// /F forces the deletion without a confirmation prompt; the task name is quoted because
        /// its path contains spaces.
        /// </summary>
        const string ARGUMENTS_DELETE_TASK_SCHEDULER =
            "/Delete /TN \"Sony Corporation\\PELVOVAN Care\\UploadToVI\" /F";

        [DllImport("Shell32.dll")]
        static extern int SHGetKnownFolderPath(
            [MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
            uint dwFlags, IntPtr hToken, out IntPtr pszPath);

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static void DeleteTaskscheduler()
        {
            try
            {
                ExecuteWinSchtasksExe(ARGUMENTS_DELETE_TASK_SCHEDULER);
            }
            catch (System.Exception)
            {
            }
        }

        private static string GetPathById(Guid rfid)
        {
            IntPtr intPtrRetPath = IntPtr.Zero;
            string strPath;
            int hr;

            // Zero flags and a null token ask for the current user's folder; an HRESULT of 0 means
            // success.
            hr = SHGetKnownFolderPath(rfid, 0, IntPtr.Zero, out intPtrRetPath);
            if (hr == 0)
            {
                strPath = Marshal.PtrToStringUni(intPtrRetPath);
                // The shell allocates the path buffer, so it is freed with the COM task allocator
                // after copying to a managed string; on failure an empty string is returned and
                // nothing is freed.
                Marshal.FreeCoTaskMem(intPtrRetPath);
                return strPath;
            }
            else
                return string.Empty;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        private static bool ExecuteWinSchtasksExe(string arguments)
        {
            bool retSucc = true;

            try
            {
                Process schtasksProcess = new Process();

                // Construct path to system32 directory, since that's where schtasks resides...
                //
                string schtasksPath = GetPathById(new Guid("1AC14E77-02E7-4E5D-B744-2EB1AE5198B7"));
                schtasksProcess.StartInfo.FileName = schtasksPath + @"\schtasks.exe";

                schtasksProcess.StartInfo.UseShellExecute = false;
                schtasksProcess.StartInfo.RedirectStandardInput = true;
                schtasksProcess.StartInfo.RedirectStandardOutput = true;
                schtasksProcess.StartInfo.RedirectStandardError = true;
                schtasksProcess.StartInfo.CreateNoWindow = true;

                schtasksProcess.StartInfo.Arguments = arguments;

                // Success means only that the process started and ended; its exit code is not
                // read.
                schtasksProcess.Start();

                // Launched - now, wait for it to finish...
                schtasksProcess.WaitForExit();
                schtasksProcess.Close();
            }
            catch
            {
                retSucc = false;
            }

            return retSucc;
        }
    }
}
