/*
 * Attaches properties describing a CAD server-push event to a log scope, and each helper returns
 * the scope so calls chain. Add events go through CadEventResponse, which picks a path by event
 * subtype. Every path marks the scope as server push and adds item id, etag and an "add" operation
 * through the shared helper. The incident and unit paths then add item type, an alias or call
 * sign, and which event components were present; the unit location path adds item type and call
 * sign. Remove events get only item id, a mapped item type and a "remove" operation.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Cad.Services.Internal.Extensions;

/// <summary>
/// Adds CAD specific info onto a log scope
/// </summary>
public static class ILogScopeExtensions
{
    public static ILogScope CadEventResponse(this ILogScope scope, EventResponse response)
    {
        // Arms are tested in order; an event of any other subtype still gets the shared
        // properties, but no item type, alias or call sign.
        return response switch
        {
            EventResponseIncident incident => scope.CadAddIncidentEventResponse(incident),
            EventResponseUnit unit => scope.CadAddUnitEventResponse(unit),
            EventResponseUnitLocation unitLocation => scope.CadAddUnitLocationEventResponse(unitLocation),
            _ => scope.CadEventResponseShared(response)
        };
    }
    
    static ILogScope CadAddIncidentEventResponse(this ILogScope scope, EventResponseIncident incident)
    {
        var data = incident.Data;
        // The null-conditional reads let an event with no Data still log, with both component
        // flags false, so it is reported as "none".
        return 
            CadEventResponseShared(scope, incident).ItemType(ItemType.Incident)
                .IncidentAlias(data)
                .EventComponents(data?.IncidentDetail != null, data?.IncidentSummary != null);
    }

    static ILogScope CadAddUnitEventResponse(this ILogScope scope, EventResponseUnit unit)
    {
        var data = unit.Data;
        return 
            CadEventResponseShared(scope, unit).ItemType(ItemType.Unit)
                .CallSign(data)
                .EventComponents(data?.UnitDetail != null, data?.UnitSummary != null);
    }

    static ILogScope CadAddUnitLocationEventResponse(this ILogScope scope, EventResponseUnitLocation unitLocation)
    {
        return CadEventResponseShared(scope, unitLocation)
            .ItemType(ItemType.UnitLocation)
            .CallSign(unitLocation?.Data);
    }

    /// <summary>
    /// Remove events carry no etag, alias or call sign, so only the id, type and operation are
    /// recorded.
    /// </summary>
    public static ILogScope CadRemoveEventResponse(this ILogScope scope, RemoveEventResponse response)
    {
        return scope.ItemId(response.EntityId)
            .CadRemoveEventResponseType(response.Type)
            .CadEventOperation("remove");
    }

    /// <summary>
    /// Any remove type outside the three listed values is logged as ItemType.Unknown rather than
    /// failing.
    /// </summary>
    static ILogScope CadRemoveEventResponseType(this ILogScope scope, RemoveEventResponseType responseType) =>
        scope.ItemType(responseType switch
        {
            RemoveEventResponseType.Incident => ItemType.Incident,
            RemoveEventResponseType.Unit => ItemType.Unit,
            RemoveEventResponseType.UnitLocation => ItemType.UnitLocation,
            _ => ItemType.Unknown
        });
    
    static ILogScope CadEventResponseShared(this ILogScope scope, EventResponse response)
    {
        return scope.ServerPush().ItemId(response.EntityId).ETag(response.Etag).CadEventOperation("add");
    }

    static ILogScope ETag(this ILogScope scope, string eTag) => scope.AddProperty("etag", eTag);
    
    static ILogScope EventComponents(this ILogScope scope, bool hasDetails, bool hasSummary)
    {
        // For example, an incident event with detail but no summary yields "details"; with
        // neither, the discard arm yields "none".
        string eventComponent = (hasDetails, hasSummary) switch {
            (true, true) => "both",
            (true, false) => "details",
            (false, true) => "summary",
            _ => "none"
        };

        return scope.AddProperty("eventComponent", eventComponent);
    }

    static ILogScope CallSign(this ILogScope scope, UnitLocation? unitLocation) =>
        scope.AddProperty("callSign", unitLocation?.CallSignId);
    
    /// <summary>
    /// Prefers the call sign from the unit detail and falls back to the summary's unit handle; if
    /// both are missing, AddProperty receives null.
    /// </summary>
    static ILogScope CallSign(this ILogScope scope, EventResponseUnitData? unitData) => 
        scope.AddProperty("callSign", unitData?.UnitDetail?.CallSign ?? unitData?.UnitSummary?.UnitHandle?.CallSign);
    
    /// <summary>
    /// Same fallback as the unit call sign: detail alias first, then the summary handle's alias,
    /// otherwise null.
    /// </summary>
    static ILogScope IncidentAlias(this ILogScope scope, EventResponseIncidentData? incidentData) =>
        scope.AddProperty("incidentAlias", incidentData?.IncidentDetail?.Alias ?? incidentData?.IncidentSummary?.IncidentHandle?.Alias);

    static ILogScope CadEventOperation(this ILogScope scope, string eventOperation) =>
        scope.AddProperty("eventOperation", eventOperation);
}
