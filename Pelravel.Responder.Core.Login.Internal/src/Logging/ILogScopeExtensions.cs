/*
 * Two fluent helpers that add login-specific properties to a log scope and return the same scope
 * for chaining.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Login.Internal.Logging;

public static class ILogScopeExtensions
{
    /// <summary>
    /// Tags the scope as an Application operation and records which login operation it is.
    /// </summary>
    public static ILogScope Operation(this ILogScope scope, LoginOperation operation)
    {
        return scope
            .OperationCategory(OperationCategory.Application)
            .AddProperty("operation", operation);
    }

    /// <summary>
    /// Copies the OIDC response's error code, description and additional-information URI onto the
    /// scope; the response must not be null.
    /// </summary>
    public static ILogScope ErrorDetails(this ILogScope scope, IOidcResponse response)
    {
        return scope
            .AddProperty("errorCode", response.ErrorCode)
            .AddProperty("errorDescription", response.ErrorDescription)
            .AddProperty("errorAdditionalInformation", response.ErrorAdditionalInformationUri);
    }
}
