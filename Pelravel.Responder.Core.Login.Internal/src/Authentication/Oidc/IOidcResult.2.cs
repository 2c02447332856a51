/*
 * Common outcome of an OIDC sign-in or refresh: tokens with the access-token expiry, or a
 * cancellation, or an error with a message and a category.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;

public interface IOidcResult
{
    string AccessToken { get; }

    string RefreshToken { get; }

    DateTimeOffset AccessTokenExpiration { get; }

    bool IsCancelled { get; }

    bool IsError { get; }

    string Error { get; }
    IOidcResult.ResultErrorType ErrorType { get; }

    public enum ResultErrorType
    {
        Failure,
        Exception,
        CommsError
    }
}
