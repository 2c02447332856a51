/*
 * Declares a call into the Windows API that registers the running process to be restarted by the
 * system.
 */
using System.Runtime.InteropServices;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Update;

internal static class RelaunchHelper
{
    /// <summary>
    /// Bit flags that can be combined; each set bit rules out restarting for one cause, and NONE
    /// rules out none.
    /// </summary>
    [Flags]
    internal enum RestartFlags
    {
        NONE = 0,
        RESTART_NO_CRASH = 1,
        RESTART_NO_HANG = 2,
        RESTART_NO_PATCH = 4,
        RESTART_NO_REBOOT = 8,
    }

    /// <summary>
    /// Returns an HRESULT as uint, where zero means success.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    internal static extern uint RegisterApplicationRestart(string? pwzCommandLine, RestartFlags dwFlags);
}
