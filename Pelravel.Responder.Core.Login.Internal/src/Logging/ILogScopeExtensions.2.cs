/*
 * Extension methods that enrich a log scope for login: one marks the scope as a user event tagged
 * with the login operation, the other copies an OIDC response's error code, description and
 * additional-information URI as properties.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Login.Internal.Logging
{
    public static class ILogScopeExtensions
    {
        public static ILogScope Operation(this ILogScope scope, LoginOperation operation) => scope.OperationCategory(OperationCategory.UserEvent).AddProperty("operation", operation);
        public static ILogScope ErrorDetails(this ILogScope scope, IOidcResponse response) => scope
            .AddProperty("errorCode", response.ErrorCode)
            .AddProperty("errorDescription", response.ErrorDescription)
            .AddProperty("errorAdditionalInformation", response.ErrorAdditionInformationUri);
    }
}
