using System;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services;

/// <summary>
/// Provides methods to request and check the status of the user's authentication with StateLink
/// </summary>
public interface IStateLinkAuthenticationService
{
    event EventHandler<StateLinkAuthenticationStatus> StatusUpdated;
    StateLinkAuthenticationStatus AuthenticationStatus { get; }
    IStateLinkAuthenticationForm GetAuthenticationForm();
    Task SubmitAuthenticationRequestAsync(StateQueryLoginRequest request);
}
