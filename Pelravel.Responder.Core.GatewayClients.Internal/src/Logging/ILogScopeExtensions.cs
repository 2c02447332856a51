/*
 * Extension methods that add properties to an ILogScope and return the same scope, so calls can be
 * chained. For a form request they record only whether its lists hold entries, never what the
 * entries contain.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public static partial class ILogScopeExtensions
{
    public static ILogScope IncidentId(this ILogScope scope, string incidentId)
    {
        return scope
            .AddProperty("incidentId", incidentId);
    }

    public static ILogScope AddSendFormProperties(
        this ILogScope scope, 
        FormSendRequestV3 request)
    {
        // A null list and an empty list both give false, and Any stops at the first element. The
        // version tag is the fixed value v3 for every request.
        return scope
            .AddProperty("formMetaVersion", "v3")
            .AddProperty("hasRecentHistory", 
                request.RecentHistory?.Any() ?? false)
            .AddProperty("hasCopiedFrom", 
                request.CopiedFrom?.Any() ?? false)
            .AddProperty("hasIssuedVictimReceipts", 
                request.IssuedVictimReceipts?.Any() ?? false);
    }
}
