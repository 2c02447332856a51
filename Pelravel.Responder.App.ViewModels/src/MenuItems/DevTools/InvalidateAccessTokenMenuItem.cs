/*
 * Dev tools command that makes the current user tokens report an authentication failure, run
 * through the user session service as a fire-and-forget job. The job fetches the tokens from the
 * token source and calls NotifyAuthenticationFailure on them; the tokens are not invalidated at
 * the source here.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class InvalidateAccessTokenMenuItem : DevToolsSubMenuItem
{
    private readonly IUserTokensSource _userTokensSource;
    private readonly IUserSessionService _userSessionService;

    public InvalidateAccessTokenMenuItem(ILogger<InvalidateAccessTokenMenuItem> logger, IUserTokensSource userTokensSource, IUserSessionService userSessionService) : base(logger, Resources.App_InvalidateAccessTokenMenuItem)
    {
        _userTokensSource = userTokensSource;
        _userSessionService = userSessionService;
    }

    public override void ExecuteCommand()
    {
        _userSessionService.FireAndForgetInSession(ExpireTokensAsync);
    }

    private async Task ExpireTokensAsync(CancellationToken cancellationToken)
    {
        var tokens = await _userTokensSource.GetTokens(cancellationToken);
        // If the source returns null, the job ends with no effect and no exception.
        tokens?.NotifyAuthenticationFailure();
    }
}
