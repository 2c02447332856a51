/*
 * Turns an exception into a failed CadResult. Loss of internet gives the comms resource message. A
 * gateway ApiException carries through the server's own message and error code. Any other
 * exception is reported as ErrorInGateway, with its message or, when
 * includeStandardExceptionMessage is false, no message.
 */
using System;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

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

            // The pattern match binds apiEx only for ApiException<ApiError>; every other exception
            // type takes this branch.
            if (ex is not ApiException<ApiError> apiEx)
            {
                return CadResult.Failure(includeStandardExceptionMessage ? ex.Message : null, ApiErrorErrorCode.ErrorInGateway);
            }

            return CadResult.Failure(apiEx.Result.Message, apiEx.Result.ErrorCode);
        }
    }
}
