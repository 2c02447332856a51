/*
 * Refresh result type that adds nothing beyond its base OidcResult.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;

public class OidcRefreshResult : OidcResult, IOidcRefreshResult { }
