/*
 * Contract for logging the user out of the app's services, either through a browser of a given
 * type that returns a result, or locally only.
 */
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;

using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Logout
{
    public interface ILogoutService
    {
        Task<LogoutResult> LogOutServicesAsync(BrowserType browserType, CancellationToken cancellationToken);
        Task LogOutServicesLocalOnlyAsync();
    }
}
