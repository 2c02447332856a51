/*
 * Helpers that mark an existing result as failed or cancelled and return the same instance, typed
 * as its own subclass, so a caller can write new OidcLoginResult().FromFailure(message) in one
 * expression.
 */
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results
{
    public static class OidcResultExtensions
    {
        public static T FromException<T>(this T result, Exception ex) where T : OidcResult
        {
            result.IsError = true;
            result.Error = ex.Message;
            result.ErrorType = IOidcResult.ResultErrorType.Exception;

            return result;
        }

        public static T FromFailure<T>(this T result, string failureMessage) where T : OidcResult
        {
            result.IsError = true;
            result.Error = failureMessage;
            result.ErrorType = IOidcResult.ResultErrorType.Failure;

            return result;
        }

        /// <summary>
        /// Cancellation does not count as an error, and Error and ErrorType keep whatever values
        /// they already had.
        /// </summary>
        public static T FromCancellation<T>(this T result) where T : OidcResult
        {
            result.IsError = false;
            result.IsCancelled = true;

            return result;
        }
    }
}
