using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories;

public class SavedGlobalPreferences : IGlobalPreferences
{
    public BrowserType LoginBrowserType { get; set; }
}
