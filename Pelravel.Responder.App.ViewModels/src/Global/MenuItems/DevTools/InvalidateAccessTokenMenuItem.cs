/*
 * Dev-tools menu action that fetches the current tokens from the token source inside the user
 * session and tells them authentication failed. The click only hands ExpireTokensAsync to the
 * session service and returns at once. The lookup and the notification then run asynchronously
 * with the cancellation token that the session service supplies.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

/// <summary>
/// Menu item capable of invalidating the current access token in the token source
/// </summary>
public class InvalidateAccessTokenMenuItem : DevToolsSubMenuItem
{
    private readonly IUserTokensSource _userTokensSource;
    private readonly IUserSessionService _userSessionService;

    /// <inheritdoc />
    public InvalidateAccessTokenMenuItem(
        ILogger<InvalidateAccessTokenMenuItem> logger,
        IUiContext uiContext,
        IUserTokensSource userTokensSource,
        IUserSessionService userSessionService)
        : base(logger, uiContext, Resources.App_InvalidateAccessTokenMenuItem)
    {
        _userTokensSource = userTokensSource;
        _userSessionService = userSessionService;
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        // Returns straight away, so the UI thread never waits on the token source; the session
        // service decides when ExpireTokensAsync runs and which token it gets.
        _userSessionService.FireAndForgetInSession(ExpireTokensAsync);
    }

    private async Task ExpireTokensAsync(CancellationToken cancellationToken)
    {
        var tokens = await _userTokensSource.GetTokens(cancellationToken);

        // A null result from GetTokens makes the click do nothing instead of throwing.
        tokens?.NotifyAuthenticationFailure();
    }
}
