/*
 * Fluent helpers that mark an OidcResult, or a derived type, as failed or cancelled and then
 * return the same instance, keeping its concrete type so the call can be chained.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;

public static class OidcResultExtensions
{
    public static T FromException<T>(this T result, Exception ex)
        where T : OidcResult
    {
        result.IsError = true;
        result.Error = ex.Message;
        result.ErrorType = IOidcResult.ResultErrorType.Exception;

        return result;
    }

    public static T FromFailure<T>(this T result, string failureMessage)
        where T : OidcResult
    {
        result.IsError = true;
        result.Error = failureMessage;
        result.ErrorType = IOidcResult.ResultErrorType.Failure;

        return result;
    }

    public static T FromCancellation<T>(this T result)
        where T : OidcResult
    {
        // Cancellation is not an error: IsError is cleared, while Error and ErrorType are left as
        // they were.
        result.IsError = false;
        result.IsCancelled = true;

        return result;
    }
}
