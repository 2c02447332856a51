using System;
using System.Runtime.InteropServices;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Update
{
    /// <summary>
    /// Provides the native call for registering the application for restart.
    /// </summary>
    internal static class RelaunchHelper
    {
        #region Methods

        /// <summary>
        /// Registers the application to be restarted with the given command line.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern uint RegisterApplicationRestart(string pwzCommandLine, RestartFlags dwFlags);
        #endregion

        /// <summary>
        /// Represents the flags for relaunch.
        /// </summary>
        [Flags]
        internal enum RestartFlags : int
        {
            /// <summary>
            /// `None`.
            /// </summary>
            NONE                    = 0,

            /// <summary>
            /// Do not restart the process if it terminates due to an unhandled exception.
            /// </summary>
            RESTART_NO_CRASH        = (1 << 0),

            /// <summary>
            /// Do not restart the process if it terminates due to the application not responding.
            /// </summary>
            RESTART_NO_HANG         = (1 << 1),

            /// <summary>
            /// Do not restart the process if it terminates due to issuing an update.
            /// </summary>
            RESTART_NO_PATCH        = (1 << 2),

            /// <summary>
            /// Do not restart the process if the system is restarted due to an update.
            /// </summary>
            RESTART_NO_REBOOT       = (1 << 3)
        }
    }
}
