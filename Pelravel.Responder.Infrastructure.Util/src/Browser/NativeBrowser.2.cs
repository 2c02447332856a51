/*
 * Opens a URL either with the system's default handler or by launching chrome through the shell.
 */
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.Util.Browser
{
    public class NativeBrowser
    {
        public static void OpenBrowser(string url, bool forceChrome = false)
        {
            if (forceChrome)
            {
                // The URL is quoted as one argument, and embedded quotes are percent-encoded as
                // %22 so they can't end it.
                Process.Start(new ProcessStartInfo("chrome", "\"" + url.Replace("\"", "%22") + "\"") { UseShellExecute = true });
            }
            else
            {
                //open in whatever browser user has as default
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
        }
    }
}
