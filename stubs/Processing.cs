// Stand-in for the maker's Landeno.Processing (not to be had): starts, checks and ends processes.
using System;
using System.Diagnostics;

namespace Landeno
{
    /// <summary>
    /// Process handling.
    /// </summary>
    public static class Processing
    {
        /// <summary>
        /// Starts the file as a process.
        /// </summary>
        public static Process StartProcess(string fileName)
        {
            return StartProcess(fileName, ProcessWindowStyle.Normal, "", false);
        }

        /// <summary>
        /// Starts the file with its arguments, and waits for its end if asked to.
        /// </summary>
        public static Process StartProcess(string fileName, ProcessWindowStyle windowStyle, string arguments, bool waitForExit)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.WindowStyle = windowStyle;
            startInfo.UseShellExecute = false;
            Process process = Process.Start(startInfo);
            if (waitForExit)
                process.WaitForExit();
            return process;
        }

        /// <summary>
        /// True while a process with this id runs.
        /// </summary>
        public static bool IsProcessRunning(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the process with this id, if one runs.
        /// </summary>
        public static void KillProcess(int processId)
        {
            try
            {
                Kill(Process.GetProcessById(processId));
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Ends every process with this name.
        /// </summary>
        public static void KillProcess(string processName)
        {
            foreach (Process process in Process.GetProcessesByName(processName))
                Kill(process);
        }

        private static void Kill(Process process)
        {
            try
            {
                process.Kill();
                process.WaitForExit();
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
