/*
 * OIDC sign-in result that adds when the user authenticated and a settable user.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;

public interface IOidcLoginResult : IOidcResult
{
    DateTimeOffset AuthenticationTime { get; }
    
    IUser? User { get; set; }
}
