// Plain stand-in for the DIALux host program's Landeno.Dialux.DIALuxProgram: DIALux itself is not rebuilt.
using System.Diagnostics;

namespace Landeno.Dialux
{
    /// <summary>
    /// The DIALux lighting design program.
    /// </summary>
    public static class DIALuxProgram
    {
        /// <summary>
        /// True while a process named DIALux runs.
        /// </summary>
        public static bool IsDialuxProcessRunning()
        {
            return Process.GetProcessesByName("DIALux").Length > 0;
        }
    }
}
