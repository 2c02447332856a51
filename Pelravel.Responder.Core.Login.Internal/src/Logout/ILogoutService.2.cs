/*
 * Logs out the app's services, either through the chosen browser and returning a result, or
 * locally only.
 */
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.Internal.Logout;

public interface ILogoutService
{
    Task<LogoutResult> LogOutServicesAsync(BrowserType browserType, CancellationToken cancellationToken);
    
    Task LogOutServicesLocalOnlyAsync();
}
