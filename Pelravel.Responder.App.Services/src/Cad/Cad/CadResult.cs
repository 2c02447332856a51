/*
 * Outcome of a CAD call. It can be built only through the three factories, so success, failure and
 * lost connectivity each take a consistent shape.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Cad
{
    public class CadResult
    {
        private CadResult(bool success, string? errorMessage = null, ApiErrorErrorCode errorCode = ApiErrorErrorCode.UnknownError, bool isNoInternetException = false, string? correlationId = null)
        {
            Success = success;
            Message = errorMessage;
            ErrorCode = errorCode;
            IsNoInternetException = isNoInternetException;
            CorrelationId = correlationId;
        }

        public bool Success { get; }

        public bool IsNoInternetException { get; }

        public string? Message { get; }
        public ApiErrorErrorCode ErrorCode { get; }

        public string? CorrelationId { get; }

        /// <summary>
        /// A success still carries the default UnknownError code, so read Success before ErrorCode.
        /// </summary>
        public static CadResult Successful()
        {
            return new CadResult(true);
        }

        public static CadResult Failure(string? errorMessage = null, ApiErrorErrorCode errorCode = ApiErrorErrorCode.UnknownError, string? correlationId = null)
        {
            return new CadResult(false, errorMessage, errorCode, false, correlationId);
        }

        /// <summary>
        /// Marks the failure as a connectivity problem, with UnknownError and no correlation id, so
        /// callers can tell it apart from other failures.
        /// </summary>
        public static CadResult NoInternetException(string errorMessage)
        {
            return new CadResult(false, errorMessage, ApiErrorErrorCode.UnknownError, true);
        }
    }
}
