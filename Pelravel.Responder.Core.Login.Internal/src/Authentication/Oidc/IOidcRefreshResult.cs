/*
 * Token refresh result contract: the tokens and user of a refresh, with the shared result fields.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;

public interface IOidcRefreshResult : IOidcResult
{
}
