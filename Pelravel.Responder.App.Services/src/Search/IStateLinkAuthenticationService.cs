/*
 * Handles StateLink sign-in. Callers get a form, turn it into a login request with its ToDto,
 * submit that request asynchronously, and follow AuthenticationStatus through StatusUpdated.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.App.Services.Search;

public interface IStateLinkAuthenticationService
{
    event EventHandler<StateLinkAuthenticationStatus>? StatusUpdated;
    StateLinkAuthenticationStatus AuthenticationStatus { get; }

    IStateLinkAuthenticationForm GetAuthenticationForm();
    Task SubmitAuthenticationRequestAsync(StateQueryLoginRequest request);
}
