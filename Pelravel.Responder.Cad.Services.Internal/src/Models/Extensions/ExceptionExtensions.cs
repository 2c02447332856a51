/*
 * Maps any exception to a failed CadResult. Connectivity failures get the generic comms message,
 * and a gateway ApiException<ApiError> keeps the server's own message and error code. Any other
 * exception gets its message, or null when includeStandardExceptionMessage is false. Every failure
 * that is not from the API is reported with ErrorInGateway.
 */
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Extensions
{
    public static class ExceptionExtensions
    {
        public static CadResult ToCadFailureResult(this Exception ex, bool includeStandardExceptionMessage = true)
        {
            if (ex.IsNoInternetException())
            {
                return CadResult.Failure(Resources.Infrastructure_CommsError, ApiErrorErrorCode.ErrorInGateway);
            }

            if (ex is not ApiException<ApiError> apiEx)
            {
                return CadResult.Failure(includeStandardExceptionMessage ? ex.Message : null, ApiErrorErrorCode.ErrorInGateway);
            }

            return CadResult.Failure(apiEx.Result.Message, apiEx.Result.ErrorCode);
        }
    }
}
