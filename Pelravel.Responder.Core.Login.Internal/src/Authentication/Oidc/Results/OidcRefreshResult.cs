/*
 * Refresh result that carries only the shared result fields and adds none.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results
{
    public class OidcRefreshResult : OidcResult, IOidcRefreshResult
    {
    }
}
