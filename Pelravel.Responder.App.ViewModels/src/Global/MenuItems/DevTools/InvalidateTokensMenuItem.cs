/*
 * Dev-tools menu action that asks the token source to invalidate all of the current tokens. The
 * click hands ExpireTokensAsync to the session service to run fire-and-forget, with the
 * cancellation token that the service supplies. Unlike the access-token item, nothing is told of
 * an authentication failure; the token source alone decides what invalidation means.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

/// <summary>
/// Menu item capable of invalidating the current tokens in the token source
/// </summary>
public class InvalidateTokensMenuItem : DevToolsSubMenuItem
{
    private readonly IUserTokensSource _userTokensSource;
    private readonly IUserSessionService _userSessionService;

    /// <inheritdoc />
    public InvalidateTokensMenuItem(
        ILogger<InvalidateTokensMenuItem> logger,
        IUiContext uiContext,
        IUserTokensSource userTokensSource,
        IUserSessionService userSessionService)
        : base(logger, uiContext, Resources.App_InvalidateTokensMenuItem)
    {
        _userTokensSource = userTokensSource;
        _userSessionService = userSessionService;
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        _userSessionService.FireAndForgetInSession(ExpireTokensAsync);
    }

    private async Task ExpireTokensAsync(CancellationToken cancellationToken)
    {
        // The token is passed on so the invalidation can stop if the session service cancels the
        // work.
        await _userTokensSource.InvalidateTokensAsync(cancellationToken);
    }
}
