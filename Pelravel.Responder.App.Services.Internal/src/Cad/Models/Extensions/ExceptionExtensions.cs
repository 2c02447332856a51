/*
 * Turns an exception into a failed CadResult. It checks for a no-internet error first, then for an
 * API error, whose server message and error code are passed on. Otherwise it uses the exception's
 * own message, or null when includeStandardExceptionMessage is false.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.App.Services.Cad.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;

public static class ExceptionExtensions
{
    public static CadResult ToCadFailureResult(this Exception ex, bool includeStandardExceptionMessage = true)
    {
        return ex.IsNoInternetException()
            ? CadResult.NoInternetException(ex.Message)
            : ex is ApiException<ApiError> apiException
                ? CadResult.Failure(apiException.Result.Message, apiException.Result.ErrorCode)
                : CadResult.Failure(includeStandardExceptionMessage ? ex.Message : null);
    }
}
