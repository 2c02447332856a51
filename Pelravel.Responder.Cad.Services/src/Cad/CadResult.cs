/*
 * Carries the outcome of a CAD operation: a success flag plus, on failure, an optional message and
 * error code. Instances come only from the Successful and Failure factories, because the
 * constructor is private.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Cad
{
    public class CadResult
    {
        public bool Success { get; }
        public string? Message { get; }

        public ApiErrorErrorCode ErrorCode { get; }

        private CadResult(bool success, string? errorMessage = null, ApiErrorErrorCode errorCode = ApiErrorErrorCode.COMMONINVALIDREQUEST)
        {
            Success = success;
            Message = errorMessage;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Failures made with the default code show the bare message. Any other code is put in
        /// front, so code X with message "m" displays as "X: m".
        /// </summary>
        public string DisplayError()
        {
            if (ErrorCode == ApiErrorErrorCode.COMMONINVALIDREQUEST)
            {
                return Message!;
            }

            return $"{ErrorCode}: {Message}";
        }

        public static CadResult Successful()
        {
            return new(true);
        }
        public static CadResult Failure(string? errorMessage = null, ApiErrorErrorCode errorCode = ApiErrorErrorCode.COMMONINVALIDREQUEST)
        {
            return new(false, errorMessage, errorCode);
        }
    }
}
