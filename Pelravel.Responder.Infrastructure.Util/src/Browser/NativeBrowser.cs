/*
 * Opens a URL with the shell's default handler and offers a helper that puts a caret before each
 * ampersand.
 */
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.Util.Browser
{
    public class NativeBrowser
    {
        /// <summary>
        /// Open a url in default browser
        /// </summary>
        public static void OpenBrowser(string url)
        {
            var psi = new ProcessStartInfo(url)
            {
                UseShellExecute = true
            };
            
            Process.Start(psi);
        }

        /// <summary>
        /// For example, a=1&amp;b=2 becomes a=1^&amp;b=2.
        /// </summary>
        public static string PrepareUrl(string url)
        {
            return url.Replace("&", "^&");
        }
    }
}
