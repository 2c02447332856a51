/*
 * Read-only contract for global preferences that declares a getter and offers no way to change the
 * value.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public interface IGlobalPreferences
    {
        /// <summary>
        /// Gets the presently saved login browser type.
        /// </summary>
        BrowserType LoginBrowserType { get; }
    }
}
