using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;

/// <summary>
/// Mutable implementation of IOidcResult; every property has a setter, so a result can be filled in
/// step by step, for example by the FromException, FromFailure and FromCancellation extensions.
/// </summary>
public class OidcResult : IOidcResult
{
    public string AccessToken { get; set; }

    public string RefreshToken { get; set; }

    public DateTimeOffset AccessTokenExpiration { get; set; }
    public bool IsError { get; set; }
    public bool IsCancelled { get; set; }
    public string Error { get; set; }
    public IOidcResult.ResultErrorType ErrorType { get; set; }
}
